/*
 * Runs one invoice query per call under a process-wide lock and returns a serialized XxData
 * envelope through the ref string txtmsg. Main loads the startup arguments into PublicVar and gets
 * a token unless DeclarationType is "4". It then dispatches on PublicVar.runmodel to one of three
 * queries: invoice detail, stock and disk state, or count and amount. The helpers share state
 * through the static PublicVar fields and report progress through Progress.addProgress whenever
 * PublicVar.progress is set. The detail and stock paths leave a message and a JSON result for Main
 * to wrap, while the statistics path writes txtmsg itself through Output.
 */
using Common;
using InterfaceModel;
using InterfaceModel.YSPGJ;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Windows.Forms;
using SelteNia;

namespace InvoiceTaxClient
{
    public class Program
    {
        /// <summary>
        /// Static lock taken by every call to Main, so only one run per process reads and writes
        /// the static PublicVar fields at a time.
        /// </summary>
        private static readonly object lockState = new object();
        /// <summary>
        /// On return, txtmsg holds code 400 with a message when init or the token fails, a step
        /// throws, or a detail or stock query leaves text behind. It holds code 200 with the result
        /// JSON otherwise. On the statistics path it holds whatever XXTJCX wrote.
        /// </summary>
        public static void Main(string[] args,ref string txtmsg)
        {
            bool lockTaken = false;
            try
            {
                // Entering with ref lockTaken lets the finally block release the lock only if it
                // was acquired. Every early return below still passes through that finally.
                Monitor.Enter(Program.lockState, ref lockTaken);
                LogHelper.WriteLine("开始运行xx0.0.1");
                string resoult = "";
                try
                {
                    // Init failure ends the run before any token or query is attempted. A progress
                    // record is written only when PublicVar.progress is non-empty, a guard
                    // repeated at every progress call.
                    if (!PublicVar.Init(args))
                    {
                        LogHelper.WriteLine("启动参数错误");
                        if (!string.IsNullOrEmpty(PublicVar.progress))
                        {
                            Progress.addProgress(PublicVar.progress, PublicVar.TaxNumber, 2, 1, "", 1, "", new errorcode
                            {
                                code = "18",
                                msg = "启动参数错误"
                            });
                        }
                        Output.SaveMsg_Fail("400", "启动参数错误", resoult, ref txtmsg);
                        return;
                    }
                    // Type "4" reads through SWUkeyReadCard with CertKey and needs no token. Every
                    // other type must first fill PublicVar.G_Token; on failure the text from
                    // getQyTokenFun is only logged.
                    if (PublicVar.DeclarationType != "4")
                    {
                        string text = "";
                        if (!GetQyToken.getQyTokenFun(PublicVar.TaxNumber, PublicVar.ProjectCode, PublicVar.CompanyName, PublicVar.RegionCode, out PublicVar.G_Token, out text))
                        {
                            LogHelper.WriteLine("获取Token失败" + text);
                            if (!string.IsNullOrEmpty(PublicVar.progress))
                            {
                                Progress.addProgress(PublicVar.progress, PublicVar.TaxNumber, 2, 1, "", 1, "", new errorcode
                                {
                                    code = "19",
                                    msg = "读盘获取Token失败"
                                });
                            }
                            Output.SaveMsg_Fail("400", "获取Token失败", resoult, ref txtmsg);
                            return;
                        }
                    }
                    
                    if (!string.IsNullOrEmpty(PublicVar.progress))
                    {
                        Progress.addProgress(PublicVar.progress, PublicVar.TaxNumber, 2, 1, "已获取销项权限", 0, "",null);
                    }
                    // Any runmodel other than the two named values, including an empty one, falls
                    // through to the statistics query.
                    if (PublicVar.runmodel == "CXFPXX")
                    {
                        Common.LogHelper.WriteLine("next=>XXFPCX()");
                        Program.XXFPCX(ref txtmsg, ref resoult);
                    }
                    else if(PublicVar.runmodel == "syfpslcx")
                    {
                        Program.syfpslcx(ref txtmsg, ref resoult);
                    }
                    else
                    {
                        Common.LogHelper.WriteLine("next=>XXTJCX()");
                        Program.XXTJCX(ref txtmsg, ref resoult);
                        // The statistics path skips the shared reset and wrapping below, so run
                        // state is cleared here before returning.
                        PublicVar.SetRunState(false);
                        return;// XXTJCX writes its own answer
                    }
                    PublicVar.SetRunState(false);
                    LogHelper.WriteLine("结束运行");
                }
                catch (Exception ex)
                {
                    // Any exception from the helpers lands here. The fixed message then goes
                    // through the 400 branch below, so whatever resoult already holds is still
                    // sent as data.
                    LogHelper.WriteLine(ex.ToString());
                    PublicVar.SetRunState(false);
                    if (!string.IsNullOrEmpty(PublicVar.progress))
                    {
                        Progress.addProgress(PublicVar.progress, PublicVar.TaxNumber, 2, 1, "已获取销项权限", 1, "", new errorcode
                        {
                            code = "25",
                            msg = "系统异常"
                        });
                    }
                    txtmsg = "获取数据异常，请刷新重试或联系管理员";
                }
                // For the detail and stock paths, any non-empty txtmsg counts as failure even when
                // resoult holds data. For example, non-empty text from getInvXxFpQuery gives code
                // 400 with the invoice JSON as data.
                if (!string.IsNullOrEmpty(txtmsg))
                {
                    Output.SaveMsg_Fail("400", txtmsg, resoult, ref txtmsg);
                }
                else
                {
                    // With no message, code 200 carries resoult, the serialized FPXX or SBXX, as
                    // the data string.
                    Output.SaveMsg_Fail("200", "", resoult, ref txtmsg);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(Program.lockState);
                }
            }
        }
        /// <summary>
        /// 发票查询（查询发票详细）
        /// </summary>
        /// <param name="txtmsg"></param>
        /// <param name="resoult"></param>
        private static void XXFPCX(ref string txtmsg, ref string resoult)
        {
            // Starts empty and is merged into with ModelFunc.add, so an early return serializes an
            // empty FPXX.
            InterfaceModel.FPXX fpxx = new InterfaceModel.FPXX();
            PublicVar.SetRunState(true);
            // The query result is serialized, mapped by ModelFunc.changeToFPXX with source
            // "swukey", then deserialized into FPXX. The other branch does the same with "YSPGJ".
            if (PublicVar.DeclarationType == "4")//税务ukey
            {             
                InterfaceModel.swukey.FPCX _fpcx = SWUkeyReadCard.QueryInvoices(PublicVar.CertKey, PublicVar.StartTime, PublicVar.EndTime,PublicVar.TaxNumber,PublicVar.CompanyName);
                var fpxx2 = JsonConvert.DeserializeObject<InterfaceModel.FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(_fpcx), "swukey", "2"));

                fpxx = ModelFunc.add(fpxx2, fpxx);
                if (!string.IsNullOrEmpty(PublicVar.progress))
                {
                    Progress.addProgress(PublicVar.progress, PublicVar.TaxNumber, 2, 1, "已获取本地销项发票信息", 0, "",null);
                }
            }
            else//云税票管家
            {
                try
                {
                    // A false result returns the empty FPXX with an install notice and leaves run
                    // state set for Main to clear. Exceptions from openYSPGJ are swallowed and the
                    // query is still attempted.
                    if (!PublicVar.openYSPGJ())
                    {
                        resoult = JsonConvert.SerializeObject(fpxx);
                        txtmsg = "未安装云税票管家，现正在安装，请稍后再试";
                        if (!string.IsNullOrEmpty(PublicVar.progress))
                        {
                            Progress.addProgress(PublicVar.progress, PublicVar.TaxNumber, 2, 1, "", 1, "", new errorcode
                            {
                                code = "20",
                                msg = "未安装云税票管家，现正在安装，请稍后再试"
                            });
                        }
                        return;
                    }
                }
                catch
                {

                }
               
                string resout = "";
                //开始调用接口获取发票信息
                Business.XFPXXSelectBack ws = Business.getInvXxFpQuery("0", PublicVar.StartTime.ToString("yyyy-MM-dd"), PublicVar.EndTime.ToString("yyyy-MM-dd"), "1", ref resout);
                var fpxx2 = JsonConvert.DeserializeObject<InterfaceModel.FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(ws), "YSPGJ", "2"));
                if (!string.IsNullOrEmpty(PublicVar.progress))
                {
                    // This progress record always carries errorcode 21 with resout as msg, even
                    // when resout is empty.
                    Progress.addProgress(PublicVar.progress, PublicVar.TaxNumber, 2, 1, "已获取本地销项发票信息", 0,resout,new errorcode
                    {
                        code = "21",
                        msg = resout
                    });
                }
                fpxx = ModelFunc.add(fpxx2,fpxx);
                txtmsg = resout;
                // When the data cached for this tax number has no pzsqxx entries, syfpslcx runs to
                // fill the cache. Its JSON is only logged, and its message is used only if the
                // invoice query left txtmsg empty.
                if (tokenadmin.getsbxx(PublicVar.TaxNumber).pzsqxx.Count == 0)
                {
                    string sbxxMsg = "";
                    string sbxxJson = "";
                    Program.syfpslcx(ref sbxxMsg, ref sbxxJson);
                    if (!string.IsNullOrEmpty(sbxxMsg))
                    {
                        LogHelper.WriteLine(sbxxMsg);
                        LogHelper.WriteLine(sbxxJson);
                        if (txtmsg == "")
                        {
                            txtmsg = sbxxMsg;
                        }
                    }
                }
            }
            PublicVar.SetRunState(false);
            resoult = JsonConvert.SerializeObject(fpxx);
        }
        /// 发票统计查询（查询发票数量和金额）
        private static void XXTJCX(ref string txtmsg, ref string resoult)
        {
            string kssj = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToString("yyyy-MM-dd");
            string jssj = DateTime.Now.ToString("yyyy-MM-dd");
            // Both branches below use PublicVar.StartTime and EndTime formatted as yyyy-MM-dd.
            kssj = PublicVar.StartTime.ToString("yyyy-MM-dd");
            jssj = PublicVar.EndTime.ToString("yyyy-MM-dd");
            if (PublicVar.DeclarationType == "4")
            {
                PublicVar.SetRunState(true);
                int fpzs = 0;
                double hjhsje = 0.0;
                double hjse = 0.0;
                string ReturnCode;
                SWUkeyReadCard.QueryTaxInfo(PublicVar.CertKey, out fpzs, out hjhsje, out hjse, out ReturnCode,  out string resout);

                // Return codes "0" and "09d110" both count as success. Any other code writes a 400
                // envelope with resout as message, and run state stays set until Main clears it.
                if (ReturnCode != "0" && ReturnCode != "09d110")
                {
                    LogHelper.WriteLine(resout);
                    Output.SaveMsg_Fail("400",resout, resoult, ref txtmsg);
                }
                else
                {
                    // The amount is hjhsje plus hjse with two decimals, so 100.5 and 13 give
                    // "113.50".
                    Output.SaveMsg_Succ(fpzs.ToString(), (hjhsje + hjse).ToString("0.00"), ref txtmsg);
                    PublicVar.SetRunState(false);
                }
                
            }
            else
            {
                PublicVar.SetRunState(true);
                string errmsg = "";
                int count = 0;
                double fpzje = 0.0;
                double fpzse = 0.0;
                if (PublicVar.DeclarationType == "2")//vpn
                {
                    string resout = "";
                    Business.XFPXXSelectBack ws = Business.getInvXxFpQuery("0", kssj, jssj, "1", ref resout);
                    
                    // A null list gives count 0 and "0.00". An unparsable hjje or hjse adds 0:
                    // entries (hjje "100", hjse "13") and (hjje "abc", hjse "6") give count 2 and
                    // "119.00".
                    if (ws.fpxx != null)
                    {
                        foreach (Business.XFPXXSelectBackList fpxx in ws.fpxx)
                        {
                            double fpzje1 = 0;
                            double fpzse1 = 0;
                            fpzje += double.TryParse(fpxx.hjje, out fpzje1) ? fpzje1 : 0;
                            fpzse += double.TryParse(fpxx.hjse, out fpzse1) ? fpzse1 : 0;
                        }
                        count = ws.fpxx.Count();
                    }
                    Output.SaveMsg_Succ(count.ToString(), (fpzje + fpzse).ToString("0.00"), ref txtmsg);
                    PublicVar.SetRunState(false);
                }
                else//报盘
                {
                    // This branch requires CertKey. getInvTjdata supplies the count and both
                    // amounts, and when it fails its errmsg is appended to the message.
                    if (string.IsNullOrEmpty(PublicVar.CertKey))
                    {
                        Output.SaveMsg_Fail("400","证书口令不能为空", resoult, ref txtmsg);
                    }
                    else if (!Business.getInvTjdata(out count, out fpzje, out fpzse, ref errmsg))
                    {
                        Output.SaveMsg_Fail("400", "获取发票信息失败，" + errmsg, resoult, ref txtmsg);
                    }
                    else
                    {
                        Business.XFPXXSelectNumBack result = null;
                        // The count from getInvXxFpCount replaces the local count only when
                        // larger, so 5 locally and fpzzs "7" gives 7. Amounts still come from
                        // getInvTjdata, and a failed call or an unparsable fpzzs keeps the local
                        // count.
                        if (Business.getInvXxFpCount(PublicVar.DeviceNumber, kssj, jssj, "1", ref result, ref errmsg))
                        {
                            try
                            {
                                if (Convert.ToInt32(result.fpzzs) > count)
                                    count = Convert.ToInt32(result.fpzzs);
                            }
                            catch { }
                        }
                        Output.SaveMsg_Succ(count.ToString(), (fpzje + fpzse).ToString("0.00"), ref txtmsg);

                    }
                    // Reached after success and after either failure message, so run state is
                    // cleared on every non-throwing outcome of this branch.
                    PublicVar.SetRunState(false);
                }
            }
        }

        /// <summary>
        /// IC卡省份税务查询总份数-SYFPSLMAIN.exe完整参数(统计查询)
        /// </summary>
        /// <param name="txtmsg"></param>
        /// <param name="resoult"></param>
        private static void syfpslcx(ref string txtmsg, ref string resoult)
        {
            // resout and resout2 hold the raw texts of the stock and disk-state calls. Each
            // replaces txtmsg when its call fails, so when both fail the disk-state text is what
            // remains.
            string resout = "";
            string resout2 = "";
            // pzsqxx is filled from the stock rows first, then merged with the first converted
            // disk-state record.
            SBXX sbInfo = new SBXX();
            try
            {
                // Same install check as the detail query. Returning here leaves the tokenadmin
                // cache untouched.
                if (!PublicVar.openYSPGJ())
                {
                    resoult = JsonConvert.SerializeObject(sbInfo);
                    txtmsg = "未安装云税票管家，现正在安装，请稍后再试";
                    if (!string.IsNullOrEmpty(PublicVar.progress))
                    {
                        Progress.addProgress(PublicVar.progress, PublicVar.TaxNumber, 2, 1, "", 1, "", new errorcode
                        {
                            code = "20",
                            msg = "未安装云税票管家，现正在安装，请稍后再试"
                        });
                    }
                    return;
                }
            }
            catch
            {

            }
            //获取库存
            if (Business.stockInfoQuery(PublicVar.TaxNumber,PublicVar.DeviceNumber,PublicVar.CertKey, ref resout))
            {
                // Each stock row becomes a pzsqxx: the YSPGJ type code is mapped to its FPXX code,
                // the name is looked up from that mapped code, and zsyfs becomes fpkc.
                var jsons = JsonConvert.DeserializeObject<List<InvStock>>(resout);
                foreach(InvStock item in jsons)
                {
                    pzsqxx pzsqxx = new pzsqxx();
                    pzsqxx.fpzl_dm = ModelFunc.fpzlToFPXX(item.fpzl_dm, "", "YSPGJ");
                    pzsqxx.fpzl_mc = ModelFunc.DictFpzl(pzsqxx.fpzl_dm, "FPXX");
                    pzsqxx.fpkc = item.zsyfs;
                    sbInfo.pzsqxx.Add(pzsqxx);
                }
            }
            else
            {
                txtmsg = resout;
            }
            List<SBXX> ls = new List<SBXX>();
            if (Business.jsdisk_state(PublicVar.TaxNumber,PublicVar.DeviceNumber,PublicVar.CertKey, ref resout2))
            {
                jsdisk py = JsonConvert.DeserializeObject<InterfaceModel.YSPGJ.jsdisk>(resout2);
                // The disk state is round-tripped through JSON so ModelFuncSB.changeToSBXX can map
                // it to a list of SBXX. Only the first element is merged below.
                ls = JsonConvert.DeserializeObject<List<SBXX>>(ModelFuncSB.changeToSBXX(JsonConvert.SerializeObject(py), "YSPGJ"));
            }
            else
            {
                txtmsg = resout2;
            }
            if(ls.Count > 0)
                sbInfo = ModelFuncSB.add(sbInfo, ls[0]);
            // Drops every pzsqxx entry whose lxxe is null or empty. This runs after the merge, so
            // stock-built and merged entries alike need an lxxe to be returned and cached.
            sbInfo.pzsqxx = sbInfo.pzsqxx.Select(t => t).Where(t => !string.IsNullOrEmpty(t.lxxe)).ToList();
            resoult = JsonConvert.SerializeObject(sbInfo);
            // Caches the filtered record per tax number. XXFPCX reads this cache's pzsqxx count to
            // decide whether to call this method.
            tokenadmin.setsbxx(PublicVar.TaxNumber, sbInfo);
        }

    }
    class JxData
    {
        private string _code;
        private string _message;
        private JxData_Inner _data;
        public string code { get { return _code; } set { _code = value; } }
        public string message { get { return _message; } set { _message = value; } }
        public JxData_Inner data { get { return _data; } set { _data = value; } }
    }

    class JxData_Inner
    {
        private string _dqssq;
        private string _ywjd;
        private string _fpzs;
        private string _hjhsje;
        public string dqssq { get { return _dqssq; } set { _dqssq = value; } }
        public string ywjd { get { return _ywjd; } set { _ywjd = value; } }
        public string fpzs { get { return _fpzs; } set { _fpzs = value; } }
        public string hjhsje { get { return _hjhsje; } set { _hjhsje = value; } }
        public JxData_Inner(string ssq,string ywjd,string fpzs,string hjhsje)
        {
            this.dqssq = ssq;
            this.ywjd = ywjd;
            this.fpzs = fpzs;
            this.hjhsje = hjhsje;
        }
    }

    /// <summary>
    /// The envelope serialized into txtmsg. Its fields default to empty strings, so unset parts
    /// serialize as "" rather than null.
    /// </summary>
    class XxData
    {
        public string code = "";
        public string message = "";
        public string data = "";
    }
    /// <summary>
    /// Serialized only as the data string of a success envelope. Its property names fpzs and hjhsje
    /// become the JSON keys.
    /// </summary>
    class XxData_Inner
    {
        private string _fpzs;
        private string _hjhsje;
        public string fpzs { get { return _fpzs; } set { _fpzs = value; } }
        public string hjhsje { get { return _hjhsje; } set { _hjhsje = value; } }
        public XxData_Inner(string fpzs, string hjhsje)
        {
            this.fpzs = fpzs;
            this.hjhsje = hjhsje;
        }
    }

    class Output
    {
        /// <summary>
        /// msg and resout are passed by value before txtmsg is assigned. Passing txtmsg itself as
        /// msg, as Main does, therefore embeds the old text in the new envelope.
        /// </summary>
        public static void SaveMsg_Fail(string code, string msg, string resout, ref string txtmsg)
        {
            XxData xx = new XxData();
            xx.code = code;
            xx.message = msg;
            xx.data = resout;
            txtmsg = JsonConvert.SerializeObject(xx);
        }
        public static void SaveMsg_Succ(string fpzs, string fpje, ref string txtmsg)
        {
            XxData xx = new XxData();
            xx.code ="200";
            xx.message = "成功";
            // data holds a serialized XxData_Inner as a string, so the envelope nests JSON text
            // inside JSON, such as {"fpzs":"2","hjhsje":"119.00"}. The fpje argument lands in
            // hjhsje.
            xx.data = JsonConvert.SerializeObject(new XxData_Inner(fpzs, fpje));
            string output = JsonConvert.SerializeObject(xx);
            Common.LogHelper.WriteLine("发票张数：" + fpzs + "发票金额" + fpje);
            txtmsg = output;
        }
    }
    /// <summary>
    /// Row shape deserialized from the stockInfoQuery text. Fields absent from that JSON keep their
    /// empty-string initial values.
    /// </summary>
    class InvStock
    {
        public string fpzl_dm = "";
        public string zsyfs = "";
    }
}
