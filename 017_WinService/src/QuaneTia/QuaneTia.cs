/*
 * Keeps in-memory records of invoice-collection requests, of their per-progress results and of
 * per-tax-number verification marks, and can store them as files. It also pushes progress messages
 * to WebSocket clients. needwork and pzneedwork decide whether a job should start, while save,
 * remove, the six-argument save and savePZ record what happened, and getXXsl and getXXerrorl read
 * results back. All three record sets are static and shared across threads, each with its own lock
 * object, and the save paths run on thread-pool tasks. When saveHis is true, each change rewrites
 * a JSON file in the application base directory, and readHis reloads only the entries stamped with
 * today's date. ProgressSocket maps each WebSocket session to the progress ids it asked for, so
 * SendAll reaches only sessions subscribed to an id.
 */
using QuaneTia.Tool;
using InterfaceModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;
using WinService;
using SelteNia;

namespace QuaneTia
{
    /// <summary>
    /// 发票服务端运行数据模型
    /// </summary>
    class fpRunModel
    {
        /// <summary>
        /// 是否保存数据
        /// </summary>
        public static bool saveHis = false;

        /// <summary>
        /// Accepted requests whose OptID contains "xx". needwork searches it for overlapping
        /// requests, and remove marks or drops entries in it. Guarded by listordersLock.
        /// </summary>
        public static gefpxxModel listorders = new gefpxxModel();

        /// <summary>
        /// Per-progress result entries holding counts, success flag, error text and query range,
        /// guarded by xxHisModelLock. Unlike the other two sets, readHis replaces this one
        /// wholesale instead of appending to it.
        /// </summary>
        public static xxHisModel xxHisModel = new xxHisModel();

        /// <summary>
        /// Verification marks per tax number, appended by savePZ and read by pzneedwork, guarded by
        /// gepzxxModelLock.
        /// </summary>
        public static gepzxxModel gepzxxModel = new gepzxxModel();

        /// <summary>
        /// 正运行队列锁
        /// </summary>
        public static readonly object listordersLock = new object();

        /// <summary>
        /// Guards xxHisModel. In this file the three locks are taken one after another and never
        /// nested inside each other.
        /// </summary>
        public static readonly object xxHisModelLock = new object();

        /// <summary>
        /// Guards gepzxxModel for pzneedwork and savePZ.
        /// </summary>
        public static readonly object gepzxxModelLock = new object();

        /// <summary>
        /// 读取
        /// </summary>
        public static void readHis()
        {
            // Nothing is loaded when history saving is off. Loaded entries are appended to
            // whatever the lists already hold.
            if (saveHis)
            {
                gefpxxModel ordermodel = getlis();
                foreach (qyModel item in ordermodel.qyModel)
                {
                    // savedate is compared as a "yyyy-MM-dd" string against today, so entries from
                    // earlier days are dropped and stored records only carry over within the same
                    // day.
                    if (item.savedate == DateTime.Now.ToString("yyyy-MM-dd"))
                    {
                        listorders.qyModel.Add(item);
                    }
                }

                // getxxHis already checks the whole model's savedate, so this assignment yields
                // either today's history or an empty model.
                xxHisModel = getxxHis();

                gepzxxModel pzxxModel = getpzxxHis();
                foreach (pzModel item in pzxxModel.pzModel)
                {
                    if (item.savedate == DateTime.Now.ToString("yyyy-MM-dd"))
                    {
                        gepzxxModel.pzModel.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the listorders file as JSON. A missing file, empty text or any read or parse error
        /// yields an empty model, and errors are logged.
        /// </summary>
        private static gefpxxModel getlis()
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + "\\listorders";
                if (!File.Exists(path))
                {
                    return new gefpxxModel();
                }
                string xxs = File.ReadAllText(path);

                if (!string.IsNullOrEmpty(xxs))
                {
                    gefpxxModel ordermodel = JsonConvert.DeserializeObject<gefpxxModel>(xxs);
                    return ordermodel;
                }
                return new gefpxxModel();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return new gefpxxModel();
            }
        }

        /// <summary>
        /// Same pattern as getlis, but the whole file is discarded unless its top-level savedate is
        /// today.
        /// </summary>
        private static xxHisModel getxxHis()
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + "\\xxHisModel";
                if (!File.Exists(path))
                {
                    return new xxHisModel();
                }
                string xxs = File.ReadAllText(path);

                if (!string.IsNullOrEmpty(xxs))
                {
                    xxHisModel ordermodel = JsonConvert.DeserializeObject<xxHisModel>(xxs);
                    if (ordermodel.savedate == DateTime.Now.ToString("yyyy-MM-dd"))
                        return ordermodel;
                }
                return new xxHisModel();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return new xxHisModel();
            }
        }

        /// <summary>
        /// Same pattern for the gepzxxModel file; date filtering is left to readHis.
        /// </summary>
        private static gepzxxModel getpzxxHis()
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + "\\gepzxxModel";
                if (!File.Exists(path))
                {
                    return new gepzxxModel();
                }
                string xxs = File.ReadAllText(path);

                if (!string.IsNullOrEmpty(xxs))
                {
                    gepzxxModel ordermodel = JsonConvert.DeserializeObject<gepzxxModel>(xxs);
                    return ordermodel;
                }
                return new gepzxxModel();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return new gepzxxModel();
            }
        }

        /// <summary>
        /// Returns true when the collection job described by openkey should run, and false when an
        /// equivalent job is already tracked. openkey must be JSON with a "params" member, which is
        /// read by key to fill Params separately from the rest.
        /// </summary>
        public static bool needwork(string openkey)
        {
            qyModel qym = JsonConvert.DeserializeObject<qyModel>(openkey);
            qym.Params = JsonConvert.DeserializeObject<Params>(JObject.Parse(openkey)["params"].ToString());

            // Requests lacking either month bound, or whose getmodel has no "2", skip history and
            // duplicate checks and always run.
            if (string.IsNullOrEmpty(qym.Params.kssj) || string.IsNullOrEmpty(qym.Params.jssj))
                return true;
            if (!qym.getmodel.Contains("2"))
                return true;

            // The history entry is added before the duplicate check, so this progress id has an
            // entry even when false is returned, and getXXsl can find it.
            lock (xxHisModelLock)//选项添加到记录中
            {
                xxHistory xxHistory = new xxHistory();
                xxHistory.progress = qym.Params.progress;
                xxHistory.XxfpByPage.qysh = qym.Params.qysh;
                // kssj and jssj are "yyyy-MM" month strings. kprqq becomes the first day of kssj's
                // month. kprqz parses the first day of jssj's month, adds one month and subtracts
                // one day, giving that month's last day (28, 29, 30 or 31).
                xxHistory.XxfpByPage.kprqq = qym.Params.kssj + "-01";
                xxHistory.XxfpByPage.kprqz = (DateTime.Parse(qym.Params.jssj + "-01").AddMonths(1)).AddDays(-1).ToString("yyyy-MM-dd");
                xxHisModel.xxHistory.Add(xxHistory);
            }

            lock (listordersLock)//判断这个选项前面没有同样的正在执行,如果有就不要再采了
            {
                // A match is a request stored today for the same tax number (case-insensitive),
                // whose month range covers this one, with equal datamodel and xxdk. Matching
                // happens only when this request's OptID contains "xx". The "yyyy-MM" texts
                // compare in the same order as the months they name.
                List<qyModel> listR = listorders.qyModel.Where(t => t.Params.qysh.ToUpper() == qym.Params.qysh.ToUpper()
                                && string.Compare(t.Params.kssj, qym.Params.kssj) <= 0
                                && string.Compare(t.Params.jssj, qym.Params.jssj) >= 0
                                && t.datamodel == qym.datamodel
                                && t.xxdk == qym.xxdk
                                && qym.OptID.Contains("xx")
                                && t.savedate == DateTime.Now.ToString("yyyy-MM-dd")).ToList();
                if (listR.Count > 0)
                {
                    foreach (var item in listR)
                    {
                        // A match with the same progress id means this request is a repeat, so
                        // nothing is started.
                        if (item.Params.progress == qym.Params.progress)
                            return false;
                    }
                    // Only the first match is tested for finished state or live progress. If
                    // either holds, the new progress id is linked to it through
                    // Progress.addSameXXProgress instead of starting new work.
                    if (listR[0].isok)
                    {
                        Progress.addSameXXProgress(listR[0].Params.progress, qym.Params.progress);
                        return false;
                    }
                    if (Progress.sameProgressHave(listR[0].Params.progress))
                    {
                        Progress.addSameXXProgress(listR[0].Params.progress, qym.Params.progress);
                        return false;
                    }

                    // Matches that are neither finished nor still in progress are dropped, and
                    // true lets the new request run.
                    for (int i = 0; i < listR.Count; i++)
                    {
                        listorders.qyModel.Remove(listR[i]);
                    }
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns false only when a mark for this tax number (case-insensitive) was stored today
        /// with isok set, so marks without isok do not block a new check.
        /// </summary>
        public static bool pzneedwork(string qysh)
        {
            pzModel pz = new pzModel();
            pz.qysh = qysh;

            lock (gepzxxModelLock)//判断这个选项前面没有同样的正在执行,如果有就不要再采了
            {
                List<pzModel> listR = gepzxxModel.pzModel.Where(t => t.qysh.ToUpper() == pz.qysh.ToUpper()
                                && t.isok
                                && t.savedate == DateTime.Now.ToString("yyyy-MM-dd")).ToList();
                if (listR.Count > 0)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// 转储
        /// </summary>
        public static void save(string openkey)
        {
            // Runs on a thread-pool task. The caller returns before the record is added, and parse
            // errors from openkey stay inside the task.
            Task.Factory.StartNew(() =>
            {
                qyModel qym = JsonConvert.DeserializeObject<qyModel>(openkey);
                qym.Params = JsonConvert.DeserializeObject<Params>(JObject.Parse(openkey)["params"].ToString());
                // Only requests whose OptID contains "xx" are tracked; all others are ignored
                // here.
                if (qym.OptID.Contains("xx"))
                {
                    lock (listordersLock)
                    {
                        listorders.qyModel.Add(qym);
                        try
                        {
                            // Write errors are swallowed, and the in-memory list keeps the new
                            // entry either way.
                            if (saveHis)
                                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "\\listorders", JsonConvert.SerializeObject(listorders));
                        }
                        catch { }
                    }

                    lock (xxHisModelLock)
                    {
                        try
                        {
                            // Also stores the history, including the entry needwork added for this
                            // request.
                            if (saveHis)
                                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "\\xxHisModel", JsonConvert.SerializeObject(xxHisModel));
                        }
                        catch { }
                    }
                }
            });
        }

        /// <summary>
        /// Settles tracked requests that match openkey. With isok true they are marked finished,
        /// which makes needwork link later equivalent requests to them. With isok false they are
        /// removed, so a later equivalent request runs again.
        /// </summary>
        public static void remove(string openkey, bool isok)
        {
            qyModel qym = JsonConvert.DeserializeObject<qyModel>(openkey);
            qym.Params = JsonConvert.DeserializeObject<Params>(JObject.Parse(openkey)["params"].ToString());
            lock (listordersLock)
            {
                // Same matching as needwork, without the today filter. fpzt must equal this
                // request's value, or the stored value must be "0".
                List<qyModel> t = listorders.qyModel.Where(t1 => t1.Params.qysh.ToUpper() == qym.Params.qysh.ToUpper()
                 && string.Compare(t1.Params.kssj, qym.Params.kssj) <= 0
                 && string.Compare(t1.Params.jssj, qym.Params.jssj) >= 0
                 && t1.datamodel == qym.datamodel
                 && (t1.fpzt == qym.fpzt || t1.fpzt == "0")
                 && t1.xxdk == qym.xxdk
                 && qym.OptID.Contains("xx")).ToList();
                for (int i = 0; i < t.Count; i++)
                {
                    if (isok)
                    {
                        t[i].isok = isok;
                    }
                    else
                        listorders.qyModel.Remove(t[i]);
                }

                try
                {
                    if (saveHis)
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "\\listorders", JsonConvert.SerializeObject(listorders));
                }
                catch { }
            }
        }

        /// <summary>
        /// Records the outcome for one progress id, either by updating its entry or by creating
        /// one, then stores it when saveHis is on. Like the other save, it runs on a task.
        /// </summary>
        public static void save(string progress, string xxsl, string jxsl, bool xxcg,string xxerror, string openkey)
        {
            Task.Factory.StartNew(() =>
            {
                qyModel qym = JsonConvert.DeserializeObject<qyModel>(openkey);
                qym.Params = JsonConvert.DeserializeObject<Params>(JObject.Parse(openkey)["params"].ToString());
                // Only OptID exactly "jx" is skipped; other values, including ones without "xx",
                // are recorded.
                if (qym.OptID == "jx")
                    return;
                lock (xxHisModelLock)
                {
                    // Only the first entry with this progress id is updated; needwork may already
                    // have created it.
                    List<xxHistory> t = xxHisModel.xxHistory.Where(t1 => t1.progress == progress).ToList();
                    if (t.Count > 0)
                    {
                        t[0].xxsl = xxsl;
                        t[0].jxsl = jxsl;
                        t[0].xxcg = xxcg;
                        t[0].XxfpByPage.qysh = qym.Params.qysh;
                        // An empty kssj or jssj falls back to the current month, so the range then
                        // defaults to this month's first through last day.
                        t[0].XxfpByPage.kprqq = (!string.IsNullOrEmpty(qym.Params.kssj) ? qym.Params.kssj : DateTime.Now.ToString("yyyy-MM")) + "-01";
                        t[0].XxfpByPage.kprqz = (DateTime.Parse((!string.IsNullOrEmpty(qym.Params.jssj) ? qym.Params.jssj : DateTime.Now.ToString("yyyy-MM")) + "-01").AddMonths(1)).AddDays(-1).ToString("yyyy-MM-dd");
                        t[0].xxerror = xxerror;
                    }
                    else
                    {
                        xxHistory xxHistory = new xxHistory();
                        xxHistory.progress = progress;
                        xxHistory.xxsl = xxsl;
                        xxHistory.jxsl = jxsl;
                        xxHistory.xxcg = xxcg;
                        xxHistory.XxfpByPage.qysh = qym.Params.qysh;
                        xxHistory.XxfpByPage.kprqq = (!string.IsNullOrEmpty(qym.Params.kssj) ? qym.Params.kssj : DateTime.Now.ToString("yyyy-MM")) + "-01";
                        xxHistory.XxfpByPage.kprqz = (DateTime.Parse((!string.IsNullOrEmpty(qym.Params.jssj) ? qym.Params.jssj : DateTime.Now.ToString("yyyy-MM")) + "-01").AddMonths(1)).AddDays(-1).ToString("yyyy-MM-dd");
                        xxHistory.xxerror = xxerror;

                        xxHisModel.xxHistory.Add(xxHistory);
                    }

                    try
                    {
                        if (saveHis)
                            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "\\xxHisModel", JsonConvert.SerializeObject(xxHisModel));
                    }
                    catch { }
                }
            });
        }

        /// <summary>
        /// 获取历史数量
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public static bool getXXsl(string progress, ref string xxsl, ref string jxsl)
        {
            // xxsl comes from a fresh FPCService.searchXxfpDataByPage query over the stored tax
            // number and range, not from the stored xxsl. When that query fails, xxsl keeps the
            // caller's value. An unknown progress id returns false and leaves both refs unchanged.
            // The query runs while xxHisModelLock is held, so history updates wait for it.
            lock (xxHisModelLock)
            {
                List<xxHistory> t = xxHisModel.xxHistory.Where(t1 => t1.progress == progress).ToList();
                if (t.Count > 0)
                {
                    string resoutid = "";
                    InterfaceModel.FPCModel.XxfpByPagedata rdata = new InterfaceModel.FPCModel.XxfpByPagedata();
                    if (FPCService.searchXxfpDataByPage(t[0].XxfpByPage, ref rdata, out resoutid))
                        xxsl = rdata.total;
                    jxsl = t[0].jxsl;
                    return t[0].xxcg;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取历史错误信息
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public static string getXXerrorl(string progress)
        {
            // Returns an empty string both for an unknown progress id and for an entry without
            // error text.
            lock (xxHisModelLock)
            {
                List<xxHistory> t = xxHisModel.xxHistory.Where(t1 => t1.progress == progress).ToList();
                if (t.Count > 0)
                {
                    return t[0].xxerror;
                }
                return "";
            }
        }

        /// <summary>
        /// 标记验证通过
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="isok"></param>
        public static void savePZ(string qysh, bool isok)
        {
            // Each call appends a new mark dated today, even when the tax number already has one.
            // Exceptions, including file write errors, are swallowed.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    pzModel pz = new pzModel();
                    pz.savedate = DateTime.Now.ToString("yyyy-MM-dd");
                    pz.qysh = qysh;
                    pz.isok = isok;

                    lock (gepzxxModelLock)
                    {
                        gepzxxModel.pzModel.Add(pz);
                        if (saveHis)
                            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "\\gepzxxModel", JsonConvert.SerializeObject(gepzxxModel));
                    }
                }
                catch { }
            });
        }
    }
    /// <summary>
    /// Root object of the listorders file.
    /// </summary>
    class gefpxxModel
    {
        public List<qyModel> qyModel = new List<qyModel>();
    }
    /// <summary>
    /// One collection request as parsed from openkey.
    /// </summary>
    class qyModel
    {
        public string OptID = "";
        public Params Params = new Params();

        public string getmodel = "";
        public string datamodel = "";
        public string gxzt = "";
        public string fpzt = "";

        public string EtaxCardId = "";
        /// <summary>
        /// JsonIgnore keeps these two values out of the listorders file written by save and remove.
        /// </summary>
        [JsonIgnore]
        public string EtaxPwd = "";
        [JsonIgnore]
        public string DZSWJ_TGC = "";
        public string jxmx = "";
        public string jxpp = "";

        //选项要求的
        public string xxdk = "";

        /// <summary>
        /// Defaults to the creation day when the JSON carries no value; readHis and needwork
        /// compare it with today.
        /// </summary>
        public string savedate = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Set by remove with isok true; needwork then links equivalent requests instead of
        /// rerunning them.
        /// </summary>
        public bool isok= false;
    }
    class Params
    {
        //需要
        public string qysh = "";
        //需要
        public string entId = "";
        //需要
        public string userId = "";
        public string type = "";
        public string fjh = "";
        /// <summary>
        /// kssj and jssj are start and end months in "yyyy-MM" form, as the date arithmetic in
        /// needwork and save expects.
        /// </summary>
        public string kssj = "";
        public string jssj = "";
        public string bookId = "";
        //返回标识
        public string resoutid = "";
        /// <summary>
        /// Key that links a request to its xxHistory entry and to WebSocket subscriptions.
        /// </summary>
        public string progress = "";
    }

    class xxHisModel
    {
        public List<xxHistory> xxHistory = new List<xxHistory>();
        /// <summary>
        /// getxxHis discards a loaded history unless this stamp is today.
        /// </summary>
        public string savedate = DateTime.Now.ToString("yyyy-MM-dd");
    }

    class xxHistory
    {
        public string progress = "";
        /// <summary>
        /// "-1" stays as the count until the six-argument save records a value.
        /// </summary>
        public string xxsl = "-1";
        public string jxsl = "-1";
        /// <summary>
        /// Starts true, so an entry created by needwork reports success through getXXsl until save
        /// records otherwise.
        /// </summary>
        public bool xxcg = true;
        public string xxerror = "";

        /// <summary>
        /// Query arguments kept so getXXsl can re-run the count.
        /// </summary>
        public InterfaceModel.FPCModel.XxfpByPage XxfpByPage = new InterfaceModel.FPCModel.XxfpByPage();
    }

    class gepzxxModel
    {
        public List<pzModel> pzModel = new List<pzModel>();
    }

    /// <summary>
    /// One verification result for a tax number on a given day.
    /// </summary>
    class pzModel : WinService.SubmitBase
    {
        public string qysh = "";
        public string savedate = DateTime.Now.ToString("yyyy-MM-dd");
        public bool isok = false;
    }
}

namespace WinService
{
    /// <summary>
    /// Each instance is one WebSocket session. ProgressIds lists the progress ids that session
    /// subscribed to, and the static ProgressArray maps session IDs to instances.
    /// </summary>
    class ProgressSocket : WebSocketSharp.Server.WebSocketBehavior
    {
        List<string> ProgressIds = new List<string>();
        static Dictionary<string, ProgressSocket> ProgressArray = new Dictionary<string, ProgressSocket>();
        /// <summary>
        /// SendAllLock serializes SendAsync calls across all sessions. ProgressIdLock guards
        /// ProgressArray and every instance's ProgressIds.
        /// </summary>
        public static readonly object SendAllLock = new object();
        public static readonly object ProgressIdLock = new object();
        static Action clear;
        public static void SendAll(string progressId, string data, string qysh = "")
        {
            List<ProgressSocket> targets;
            lock (ProgressIdLock)
            {
                // Subscribers are copied under ProgressIdLock and sent to afterwards, so a session
                // closing meanwhile may still be sent to. Send errors are logged per session
                // without stopping the loop.
                targets = ProgressArray.Values.Where(o => o.ProgressIds.Contains(progressId)).ToList();
            }
            foreach (var item in targets)
            {
                try
                {
                    lock (SendAllLock)
                    {
                        // data is inserted unquoted, so it must already be JSON text; data "200"
                        // for id X produces {"id":"X","data":200}.
                        item.SendAsync("{\"id\":\"" + progressId + "\",\"data\":" + data + "}", null);
                    }
                    LogHelper.WriteLine("Socket.log", "(" + qysh + ")=>" + progressId + "=>" + data);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine("Socket.log", ex.ToString());
                }
            }
        }
        /// <summary>
        /// Unsubscribes the id from every session; the sessions themselves stay registered.
        /// </summary>
        public static void Remove(string progressId)
        {
            lock (ProgressIdLock)
            {
                List<KeyValuePair<string, ProgressSocket>> t = ProgressArray.Where(o => o.Value.ProgressIds.Contains(progressId)).ToList();
                foreach (KeyValuePair<string, ProgressSocket> k in t)
                {
                    k.Value.ProgressIds.Remove(progressId);
                }
            }
        }

        /// <summary>
        /// True when any open session is subscribed to the id.
        /// </summary>
        public static bool exisce(string progressId)
        {
            lock (ProgressIdLock)
            {
                List<KeyValuePair<string, ProgressSocket>> t = ProgressArray.Where(o => o.Value.ProgressIds.Contains(progressId)).ToList();
                return t.Count > 0;
            }
        }
        protected override void OnOpen()
        {
            lock (ProgressIdLock)
            {
                // Sessions are keyed by their ID, and an entry with the same ID is replaced.
                ProgressArray[ID] = this;
            }
        }

        protected override void OnClose(WebSocketSharp.CloseEventArgs e)
        {
            lock (ProgressIdLock)
            {
                ProgressArray.Remove(ID);
            }
        }

        protected override void OnMessage(WebSocketSharp.MessageEventArgs e)
        {
            // The message is a comma-separated id list, optionally wrapped in double quotes. "a,b"
            // gives ids a and b, and empty segments are dropped.
            var progressId = e.Data.TrimStart('"').TrimEnd('"').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            lock (ProgressIdLock)
            {
                // Ids this session already holds are not added again.
                ProgressIds.AddRange(progressId.Where((o) => !ProgressIds.Contains(o)));
            }

            foreach (var item in progressId)
            {
                // Each id is acknowledged with 200 to every session subscribed to it, including
                // this one.
                SendAll(item, "200");
                // Id SBXXCX also starts a USB query and a device watcher with a one-second
                // TimeSpan on a background task, and errors there are logged.
                if (item == "SBXXCX")
                {
                    try
                    {
                        //尝试连接新的USB设备
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                QuaneTia.USB.SBXXCX();
                                //监听USB设备变化
                                QuaneTia.USB.AddUSBEventWatcher(new TimeSpan(0,0,1));
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLine(ex.ToString());
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                    }
                }
            }
        }
    }
}
