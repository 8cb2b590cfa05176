/*
 * Hosts a local WebSocket endpoint through which connected clients register callable function
 * names and send back results for requests forwarded to them. StartQdWebSocket tries ports 9100,
 * 9101 and 9102 in order and stops at the first server that starts. Each connection is a
 * QDProgress kept in a static table by session ID; a message starting with '[' registers that
 * session's function list, a JSON object with id and data completes a pending task, and any other
 * text adds subscription IDs used by SendAll. Callers use SendOne to forward a JSON request with a
 * func field and record a pending task, then poll isTaskEnded with the same id until the reply
 * arrives. ArrayLock guards the session and function tables and lock_ready guards the task list.
 */
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace FaPiaoService
{
    class QDWebSocketService
    {
        /// <summary>
        /// Reassigned on every start attempt, so after failures it holds the last server
        /// constructed.
        /// </summary>
        private static WebSocketServer ws;

        public static bool IsListening
        {
            get
            {
                if (ws == null) return false;
                return ws.IsListening;
            }
        }
        public static void StartQdWebSocket()
        {
            List<int> ports = new List<int> { 9100, 9101, 9102 };
            foreach (int i in ports)
            {
                string url = "ws://127.0.0.1:" + i;
                if (StartWebSocketService(url))
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Returns false when constructing or starting the server throws, letting StartQdWebSocket
        /// move on to the next port.
        /// </summary>
        public static bool StartWebSocketService(string url)
        {
            LogHelper.Log("QDWebSocketService", "star=>" + url);

            try
            {
                ws = new WebSocketServer(url);
                // The library creates a separate QDProgress for each connection at the root path.
                ws.AddWebSocketService<QDProgress>("/");
                ws.Start();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Requires a previous start attempt to have assigned ws.
        /// </summary>
        public static void StopWebSocketService()
        {
            ws.Stop();
        }
        public delegate void MyOnMessage(MessageEventArgs e);//定义事件委托
        public static event MyOnMessage MyWebSocketServiceOnMessage1;//定义事件委托变量(因为委托就相当于一个类)

        private static void Progress_MyOnMessage1(MessageEventArgs e)
        {
            if (MyWebSocketServiceOnMessage1 != null)
                MyWebSocketServiceOnMessage1.Invoke(e);//一且service收到消息，通知客户端。
        }
    }
    class QDProgress : WebSocketBehavior
    {
        private static string LogFileName = "QDWebSocketService";

        /// <summary>
        /// Open sessions by session ID: added in OnOpen, removed in OnClose.
        /// </summary>
        static Dictionary<String, QDProgress> ProgressArray = new Dictionary<string, QDProgress>();//链接列表
        /// <summary>
        /// Subscription IDs of this session; written and read under ArrayLock because SendAll scans
        /// all sessions.
        /// </summary>
        private List<String> ProgressIds = new List<string>();
        /// <summary>
        /// Function names each session registered with a '[' message.
        /// </summary>
        static Dictionary<String, String[]> ProgressArray_func_list = new Dictionary<string, string[]>();//每个链接上的方法列表
        /// <summary>
        /// Requests sent by SendOne that still await a reply or are not yet collected.
        /// </summary>
        static List<QDJMData> TaskList = new List<QDJMData>();//任务列表

        public delegate void MyOnMessage(MessageEventArgs e);//定义事件委托
        public static event MyOnMessage MyOnMessage1 = null;//定义事件委托变量(因为委托就相当于一个类)

        /// <summary>
        /// Takes a snapshot of matching sessions under the lock and sends outside it; a failing
        /// send is logged and the remaining sessions are still tried.
        /// </summary>
        public static void SendAll(string progressId, string data)
        {
            List<QDProgress> targets;
            lock (ArrayLock)
            {
                targets = ProgressArray.Values.Where(o => o.ProgressIds.Contains(progressId)).ToList();
            }
            foreach (QDProgress t in targets)
            {
                try
                {
                    t.SendAsync(data, null);
                    LogHelper.Log(LogFileName, "SendAll()=>" + data);
                }
                catch (Exception ex)
                {
                    LogHelper.Log(LogFileName, "SendAll()=>" + ex.ToString());
                }

            }
        }
        /// <summary>
        /// Picks the session whose registered list contains the request's func; when several do,
        /// the last one in table order wins. The pending task is recorded before sending so a fast
        /// reply already finds it. Every failure returns false with errmsg set.
        /// </summary>
        public static bool SendOne(string id, string data, out string errmsg)
        {
            try
            {
                errmsg = "";
                QDProgress p = null;
                JObject job = JObject.Parse(data);
                string func = job["func"].ToString();
                lock (ArrayLock)
                {
                    var matches = ProgressArray_func_list.Where(o => o.Value.Contains(func));
                    if (matches.Any())
                    {
                        string ProgressArray_func_list_id = matches.Last().Key;
                        p = ProgressArray.Values.Where(o => o.ID == ProgressArray_func_list_id).LastOrDefault();
                    }
                }

                if (p == null)
                {
                    // No connected session has registered this function.
                    errmsg = "js端未连接";
                    LogHelper.Log(LogFileName, "SendOne()=>" + id + "=>" + errmsg);
                    return false;
                }
                lock (lock_ready)
                {
                    TaskList.Add(new QDJMData()
                    {
                        Id = id,
                        ready = false
                    });
                }

                p.SendAsync(data, null);
                LogHelper.Log(LogFileName, "SendOne()=>" + p.ID + "=>" + data);
                return true;
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Polling contract: true with exist false when no task has this id, true with data once
        /// the reply arrived (the task is then removed), false while still waiting.
        /// </summary>
        public static bool isTaskEnded(string id, out bool exist, out string data)
        {
            exist = true;
            data = "";
            QDJMData jMData;
            lock (lock_ready)
            {
                jMData = TaskList.Where(o => o.Id == id).FirstOrDefault();
            }
            if (jMData == null)
            {
                LogHelper.Log(LogFileName, "此链接已断开=》" + id);
                exist = false;
                return true;
            }
            lock (lock_ready)
            {
                if (jMData.ready)
                {
                    data = jMData.Data;
                    jMData.ready = false;
                    TaskList.Remove(jMData);
                    return true;
                }


            }
            return false;
        }
        protected override void OnOpen()
        {
            if (this != null)
            {
                lock (ArrayLock)
                {
                    ProgressArray[this.ID] = this;
                }
                LogHelper.Log(LogFileName, "OnOpen()=>" + this.ID);
            }
        }
        /// <summary>
        /// Drops the session and its function list; pending tasks sent to it stay in TaskList.
        /// </summary>
        protected override void OnClose(CloseEventArgs e)
        {
            lock (ArrayLock)
            {
                ProgressArray_func_list.Remove(this.ID);
                ProgressArray.Remove(this.ID);
                LogHelper.Log(LogFileName, "OnClose()=>" + this.ID);
                LogHelper.Log(LogFileName, "ProgressArray_func_list现有链接");
                foreach (var item in ProgressArray_func_list)
                    LogHelper.Log(LogFileName, item.Key);
                LogHelper.Log(LogFileName, "ProgressArray现有链接");
                foreach (var item in ProgressArray)
                    LogHelper.Log(LogFileName, item.Key);
            }
        }
        /// <summary>
        /// Dispatches on the first character: '{' is a reply, '[' a function list, anything else a
        /// list of subscription IDs.
        /// </summary>
        protected override void OnMessage(MessageEventArgs e)
        {
            string data = e.Data;
            if (e.Data.StartsWith("{"))
            {
                LogHelper.Log(LogFileName, "OnMessage()=>" + data);
                JObject job = JObject.Parse(e.Data);
                if (job.Property("id") != null && job.Property("data") != null)
                {
                    string id = job["id"].ToString();
                    string func = job["func"].ToString();
                    // JToken.ToString gives a string value without quotes and an object as JSON
                    // text.
                    string datajsonstr = job["data"].ToString();
                    lock (lock_ready)
                    {
                        // Only the earliest pending task with this id is completed; a reply whose
                        // id has no pending task is dropped.
                        QDJMData target = TaskList.Where(o => o.Id == id).FirstOrDefault();
                        if (target != null)
                        {
                            target.Data = datajsonstr;
                            target.ready = true;
                        }
                    }
                }
            }
            else if (e.Data.StartsWith("["))
            {
                // "[print,scan]" registers "print" and "scan"; items are not unquoted, so
                // ["print"] registers "\"print\"" and func must match that exactly.
                string[] fun_list = data.TrimStart('[').TrimEnd(']').Split(',');
                lock (ArrayLock)
                {
                    if (!ProgressArray_func_list.Keys.Contains(this.ID))
                        ProgressArray_func_list.Add(this.ID, fun_list);
                    else
                        ProgressArray_func_list[this.ID] = fun_list;
                }
            }
            else
                lock (ArrayLock)
                {
                    // "\"a,b,,c\"" adds a, b and c; empty items and IDs already present are
                    // skipped.
                    ProgressIds.AddRange(data.Trim('"').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Where(o => !ProgressIds.Contains(o)));
                }

            //一旦接收到信息，就会调用OnMessage
            if (MyOnMessage1 != null)
                MyOnMessage1.Invoke(e);//一且service收到消息，通知客户端。
        }

        /// <summary>
        /// Guards TaskList and the ready and Data fields of its entries.
        /// </summary>
        static object lock_ready = new object();
        static readonly object ArrayLock = new object();
    }
    /// <summary>
    /// One pending request: ready turns true when OnMessage stores the reply in Data.
    /// </summary>
    class QDJMData
    {
        public string Id { get; set; }
        public string Data { get; set; }
        public bool ready { get; set; }
    }
}
