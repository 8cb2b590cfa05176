using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using Common;
namespace CylaTix
{
    /// <summary>
    /// The tasks of one run, from OptID: cbqk (copy-report/clear-card, SeldaVik), jx (incoming invoices, SolteMex)
    /// and xx (outgoing invoices, InvoiceTaxClient). Each runs as a plug-in from FUNCTION\CylaTix\ through its
    /// Main(string[] args, ref string txtmsg); RunSate.dll says which of them is still running.
    /// </summary>
    class ObbezoTask
    {
        private static readonly string[,] Tasks = {
            { "cbqk", "抄报清卡", "SeldaVik" },
            { "jx", "进项发票数据", "SolteMex" },
            { "xx", "销项发票数据", "InvoiceTaxClient" } };
        private readonly List<string> todo = new List<string>();
        private readonly Dictionary<string, string> cancelled = new Dictionary<string, string>();

        public void TaskInit(string OptID)
        {
            todo.Clear();
            cancelled.Clear();
            List<string> optList = new List<string>(OptID.Split(','));
            for (int i = 0; i < Tasks.GetLength(0); i++)
                if (optList.Contains(Tasks[i, 0])) todo.Add(Tasks[i, 0]);
        }

        /// <summary>Drops the named task with its message; false when no task is left to run.</summary>
        public bool TaskCancel(string name, string msg)
        {
            for (int i = 0; i < Tasks.GetLength(0); i++)
                if (Tasks[i, 1] == name && todo.Remove(Tasks[i, 0])) cancelled[Tasks[i, 0]] = msg;
            return todo.Count > 0;
        }

        public void TaskDo(ref PublicVar PublicVar, ref string Retstring)
        {
            JObject o = JObject.Parse(PublicVar.QycxParams);
            o["qymc"] = PublicVar.G_Qymc;
            o["qysh"] = PublicVar.Qysh;
            o["fjh"] = PublicVar.Fjh;
            o["zskl"] = PublicVar.Equip_Pwd;
            o["dqbm"] = PublicVar.G_Dqbm;
            o["sblx"] = PublicVar.G_Sblx;
            o["dlfs"] = PublicVar.G_EquipConnect && !string.IsNullOrEmpty(PublicVar.Equip_Pwd) ? "1" : "2";
            o["sfzh"] = PublicVar.Etax_UserId;
            o["pwd"] = PublicVar.Etax_Pwd;
            if (o["ymbb"] == null) o["ymbb"] = "4.0.13";
            o["bookId"] = PublicVar.bookId;
            o["progress"] = PublicVar.progress;
            o["data"] = PublicVar.data;
            o["kssj"] = PublicVar.kssj;
            o["jssj"] = PublicVar.jssj;
            o["saveResout"] = PublicVar.saveResout;
            string[] args = new string[] { "CylaTix", Convert.ToBase64String(Encoding.UTF8.GetBytes(o.ToString())) };
            IniFile ini = new IniFile(PublicVar.AppPath + "RunSate.dll");
            for (int i = 0; i < Tasks.GetLength(0); i++)
            {
                string code = Tasks[i, 0];
                if (!todo.Contains(code)) continue;
                string txtmsg = "";
                string dll = PublicVar.AppPath + Tasks[i, 2] + ".dll";
                if (ini.ReadString(code, "state", "") == "1")
                {
                    Output.SaveMsg_Fail(PublicVar, ini.ReadString(code, "message", ""), ref txtmsg);
                }
                else if (!File.Exists(dll))
                {
                    Output.SaveMsg_Fail(PublicVar, "不支持此服务", ref txtmsg);
                }
                else
                {
                    LogHelper.WriteLine("run " + Tasks[i, 2]);
                    Type t = Assembly.LoadFrom(dll).GetType(Tasks[i, 2] + ".Program");
                    object[] p = new object[] { args, txtmsg };
                    t.GetMethod("Main").Invoke(null, p);
                    txtmsg = (string)p[1];
                }
                if (code == "cbqk") PublicVar.txtmsg_cbqk = txtmsg;
                else if (code == "jx") PublicVar.txtmsg_jx = txtmsg;
                else PublicVar.txtmsg_xx = txtmsg;
            }
        }

        /// <summary>One JSON answer: for each requested task its plug-in's reply or why it did not run.</summary>
        public static void TaskDoResultReturn(ref PublicVar PublicVar, ref string Retstring)
        {
            JObject r = new JObject { ["res"] = "" };
            JArray list = new JArray();
            ObbezoTask task = PublicVar.ObbezoTask;
            for (int i = 0; i < Tasks.GetLength(0); i++)
            {
                string code = Tasks[i, 0];
                string txtmsg = "";
                if (task.cancelled.ContainsKey(code)) Output.SaveMsg_Fail(PublicVar, task.cancelled[code], ref txtmsg);
                else if (task.todo.Contains(code)) txtmsg = code == "cbqk" ? PublicVar.txtmsg_cbqk : code == "jx" ? PublicVar.txtmsg_jx : PublicVar.txtmsg_xx;
                else continue;
                try { r[code] = JToken.Parse(txtmsg); }
                catch { r[code] = txtmsg; }
                JObject o = r[code] as JObject;
                string ok = o == null ? txtmsg : (string)o["code"] == "200" ? "成功" : (string)o["message"];
                if (code != "cbqk") list.Add(new JObject { ["item"] = code == "jx" ? "进项" : "销项", ["msg"] = ok });
                if (code == "xx" && o != null && ok == "成功") r["res"] = (string)o["data"];
            }
            r["msg"] = new JObject { ["list"] = list }.ToString(Newtonsoft.Json.Formatting.None);
            Retstring = r.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
