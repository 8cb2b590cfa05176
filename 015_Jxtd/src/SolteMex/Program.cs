/*
 * Runs one job end to end and reports its outcome through the ref txtmsg string. Main decodes the
 * arguments into a shared PublicVar, then registers with retries and initializes InvoiceTaxBus. It
 * logs in with a device password or falls back to account and password, then fetches the current
 * period with retries. It then takes one of two paths. JXFPCX walks a month range and gathers
 * certified invoice data, adding per-invoice details when jxmx is "0". JXTJCX reports the current
 * period's totals. Each failure path reports a numbered error code to Progress when a progress id
 * was supplied, calls Output.SaveMsg with "400" and returns early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jxtd;
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using SelteNia;
using InterfaceModel;
using SolteMex.DxCheck;
using FPCY_Interface;

namespace SolteMex
{
    public class Program
    {
        /// <summary>
        /// The order matters: Init fills the fields that registration, login and both work paths
        /// read. Every later step reuses the same PublicVar and the same state string, so the final
        /// failure message can show why login failed.
        /// </summary>
        public static void Main(string[] args, ref string txtmsg)
        {
            PublicVar PublicVar = new PublicVar();
            string resoult = "";
            try
            {
                LogHelper.WriteLine("开始运行jx0.0.1");
               
                string LogFullPath = PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd_") + PublicVar.G_Qysh + ".log";

                // If Init fails before reaching the progress key, progress stays empty and only
                // the Output.SaveMsg call reports the error.
                if (!PublicVar.Init(args))
                {
                    LogHelper.WriteLine("启动参数错误");
                    if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "", 1, "",new errorcode { code="18", msg = "启动参数错误"});
                    Output.SaveMsg(PublicVar, "400", "启动参数错误", resoult, ref txtmsg);
                    return;
                }
                int times = 0;
                // Registration is tried up to four times. The counter is checked after each failed
                // attempt, so attempts run at times 0, 1, 2 and 3 with three 2-second pauses
                // between them, and the fourth failure returns.
                while (true)
                {
                    InvoiceTaxBus.Cert = PublicVar.G_Qysh;

                    if (PelteriaRegister.MyUserRegister(PublicVar))
                    {
                        break;
                    }
                    if (times >= 3)
                    {
                        LogHelper.WriteLine("进项通道下单失败");
                        if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "", 1, "", new errorcode { code = "22", msg = "进项通道下单失败" });
                        Output.SaveMsg(PublicVar, "400", "进项通道下单失败", resoult, ref txtmsg); 
                        return;
                    }
                    times++;
                    Thread.Sleep(2000);
                }
                if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "进项已完成注册", 1, "");
                  // Any exception from InvoiceTaxBus.Init is reported as error code 23, and the
                  // exception itself is not logged.
                  try
                {
                    InvoiceTaxBus.Init(PublicVar, PublicVar.G_Qysh);
                }
                catch
                {
                    if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "进项通道初始化失败", 1, "", new errorcode { code = "23", msg = "进项通道初始化失败" });
                    LogHelper.WriteLine("进项通道初始化失败，请检查是否缺少文件");
                    Output.SaveMsg(PublicVar, "400", "进项通道初始化失败，请检查是否缺少文件", resoult, ref txtmsg);
                    return;
                }
                if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "进项通道初始化成功", 1, "");
                string state = "";
                bool finished = false;
                bool logoin = false;

                // Device login is tried only when dlfs is "1" and ZSKL is set. The run flag is set
                // to "1" for the duration of the login and cleared afterwards.
                if (PublicVar.LogionType == "1" && !string.IsNullOrEmpty(PublicVar.ZSKL))
                {
                    PublicVar.SetRunState(true);
                    if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "开始进项工具设备登录", 1, "");
                    logoin = InvoiceTaxBus.Login(PublicVar, PublicVar.ZSKL, ref state);
                    if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "进项工具设备登录完成", 1, "");
                    PublicVar.SetRunState(false);
                }
                // The account login runs when device login was skipped or failed, and only if both
                // DZSWJ_User and DZSWJ_Pwd are non-empty.
                if (!logoin)
                {
                    if (!string.IsNullOrEmpty(PublicVar.DZSWJ_Pwd)&&!string.IsNullOrEmpty(PublicVar.DZSWJ_User))
                    {
                        if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "进项工具登录", 1, "");
                        logoin = InvoiceTaxBus.LoginNoDevice(PublicVar,PublicVar.G_Qysh, PublicVar.DZSWJ_User, PublicVar.DZSWJ_Pwd,ref state);
                        if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "进项工具登录完成", 1, "");
                    }
                }
                if (logoin)
                {
                    times = 0;
                    // Same retry pattern as registration: four attempts with 500 ms pauses. The
                    // work paths below read G_Skssq, the current period as yyyyMM digits.
                    while (true)
                    {
                        LogHelper.WriteLine("开始获取当前所属期");
                        finished = VatDeductionDisplay.BaseInfo(ref PublicVar, ref state);
                        if (finished)
                        {
                            break;
                        }
                        if (times >= 3)
                        {
                            if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "进项通道获取当前所属期失败", 1, "", new errorcode { code = "5", msg = "获取所属期失败" });
                            LogHelper.WriteLine("进项通道获取当前所属期失败");
                            Output.SaveMsg(PublicVar, "400", "进项通道获取当前所属期失败", resoult, ref txtmsg);
                            return; 
                        }
                        times++;
                        Thread.Sleep(500);
                    }
                    LogHelper.WriteLine("已获取当前所属期");
                    if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "已获取进项权限", 0, "");
                    // Any run mode other than CXFPXX goes to the statistics path.
                    if (PublicVar.runmodel== "CXFPXX")
                    {
                        JXFPCX(PublicVar, ref txtmsg, ref resoult);
                    }
                    else
                    {
                        JXTJCX(PublicVar, ref txtmsg, ref resoult);
                    }
                    

                    LogHelper.WriteLine("结束运行");
                    
                }
                else
                {
                    // A non-empty state from the login calls is used as is. When state is empty, a
                    // more specific reason is chosen: missing account credentials gives code 24,
                    // and a configured device login gives code 16. Otherwise the message ends with
                    // the empty state.
                    if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "进项通道登录失败", 1, "", new errorcode { code = "4", msg = state });

                    if (string.IsNullOrEmpty(state))
                    {
                        if (string.IsNullOrEmpty(PublicVar.DZSWJ_Pwd) || string.IsNullOrEmpty(PublicVar.DZSWJ_User))
                        {
                            state = "未设置电子税务局账号密码";
                            if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "", 1, "", new errorcode { code = "24", msg = state });
                        }
                        else
                        {
                            if (PublicVar.LogionType == "1" && !string.IsNullOrEmpty(PublicVar.ZSKL))
                            {
                                state = "未设置证书口令或连接的税控设备与请求企业不一致";
                                if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "", 1, "", new errorcode { code = "16", msg = state });
                            }
                        }
                       
                    }
                    LogHelper.WriteLine("进项通道初登录失败，" + state);
                    Output.SaveMsg(PublicVar, "400", "进项通道初登录失败，" + state, resoult, ref txtmsg);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught earlier lands here. tokenadmin.add receives G_Qysh and
                // txtmsg, and the caller gets a generic "400" message.
                tokenadmin.add(PublicVar.G_Qysh,ref txtmsg);
                if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "进项获取数据失败", 1, "", new errorcode { code = "25", msg = "系统异常" });
                LogHelper.WriteLine(ex.ToString());
                Output.SaveMsg(PublicVar, "400", "获取数据异常，请刷新重试或联系管理员", resoult, ref txtmsg);
                return;
            }
            // Reached only after a successful login and work path. resoult holds the JSON from
            // JXFPCX and stays empty after JXTJCX, which has already passed txtmsg to its own
            // SaveMsg call.
            Output.SaveMsg(PublicVar, "200", "", resoult, ref txtmsg);
        }

        /// <summary>
        /// Collects invoice data for each month from KSSJ through JSSJ that lies before the current
        /// period. It then converts FPInfoQueryModels into an FPXX, which is optionally enriched
        /// with per-invoice details, and stores the JSON in resoult. PublicVar.KSSJ is advanced in
        /// place, so afterwards it lies past JSSJ.
        /// </summary>
        private static void JXFPCX(PublicVar PublicVar,ref string txtmsg,ref string resoult)
        {
            string res = null;
            string msg = "";
            bool issuccess = false;
            bool isnext = false;
            if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "开始获取已认证进项发票", 1, "");

            // Only year and month are compared, so both end months are included: a range from
            // November to January of the next year visits November, December and January.
            while (PublicVar.KSSJ.Year < PublicVar.JSSJ.Year || (PublicVar.KSSJ.Year == PublicVar.JSSJ.Year && PublicVar.KSSJ.Month <= PublicVar.JSSJ.Month))
            {

                // yyyyMM strings compared as integers keep calendar order, so the current period
                // and any later month are skipped but still advanced past.
                if (Convert.ToInt32(PublicVar.KSSJ.ToString("yyyyMM")) < Convert.ToInt32(PublicVar.G_Skssq))
                {
                    string ssq = PublicVar.KSSJ.ToString("yyyyMM");
                    int times = 0;
                    // gxzts is tested by substring: "1" turns on the history query and "2" the
                    // refund query, so the default "0,1" runs only the history query.
                    if (PublicVar.gxzts.Contains("1"))
                    {
                        while (true)
                        {
                            // Each attempt saves the current month's data whether or not it
                            // succeeded. Four attempts run without pauses. When they are used up,
                            // txtmsg takes the last message and the loop moves on to the next
                            // month instead of stopping.
                            isnext = InvoiceTaxBus.QueryHistoryInvoiceList(PublicVar, ssq, ref msg, "", "", "", "", "", "0", "wq", "01");
                            VatDeductionDisplay.SaveHisFpData(PublicVar, PublicVar.KSSJ.ToString("yyyy-MM"));
                            if (isnext)
                            {
                                break;
                            }
                            if (times >= 3)
                            {
                                txtmsg = msg;
                                break; 
                            }
                            times++;
                        }
                    }
                    if (PublicVar.gxzts.Contains("2"))
                    {
                        times = 0;
                        while (true)
                        {
                            isnext = InvoiceTaxBus.QueryRefundInvoiceList(PublicVar, ssq, ref msg, "", "", "", "", "");
                            VatDeductionDisplay.SaveHisTSFpData(PublicVar, PublicVar.KSSJ.ToString("yyyy-MM"));
                            if (isnext)
                            {
                                break;
                            }
                            if (times >= 3)
                            {
                                txtmsg = msg;
                                break; 
                            }
                            times++;  
                        }
                    }




                }
                PublicVar.KSSJ = PublicVar.KSSJ.AddMonths(1);
            }
            if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "已获取已认证进项发票", 0, "");
            SQLiteOpt.init(PublicVar);

            FPXX FPData = new FPXX();
            // FPData starts from every queried invoice. The branches below add remark values to
            // it, and in the detail branch they also merge in per-invoice data.
            FPData = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(PublicVar.FPInfoQueryModels), "JX", "1"));
            // jxmx "0" selects the detail path; any other value only annotates the queried
            // invoices.
            if (PublicVar.jxmx == "0")
            {

                FPXX queriedData = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(PublicVar.FPInfoQueryModels), "JX", "1"));
                // The serialize and deserialize round trip gives searchMx its own copy. If
                // searchMx fails, search falls back to the untouched queriedData.
                FPXX search = JsonConvert.DeserializeObject<FPXX>(JsonConvert.SerializeObject(queriedData));
                if (!FPCService.searchMx(ref search, out res))
                {
                    search = queriedData;
                }
                foreach (saveInvoice item in PublicVar.FpList)
                {
                    FPXX itemData = new FPXX();
                    Dictionary<string, string> remark = new Dictionary<string, string>();
                    //已保存的
                    bool hasDetail = search.FPC.fpxx.Where(t => t.fpdm == item.code && t.fphm == item.number).ToList().Count > 0 || search.HYFPC.fpxx.Where(t => t.fpdm == item.code && t.fphm == item.number).ToList().Count > 0;
                    CheckModel checkModel = new CheckModel();
                    if (hasDetail)
                    {
                        // A locally stored check result is preferred. Otherwise an online check
                        // must succeed and return at least one invoice, or the item is treated as
                        // having no detail.
                        string localInv = DxFpCheakAPI.CheckLocalInv(item.code, item.number);
                        string error = "";
                        if (!string.IsNullOrEmpty(localInv))
                        {
                            checkModel = JsonConvert.DeserializeObject<CheckModel>(localInv);
                        }
                        else if (FpCheckSingle(item.type, item.code, item.number, item.date, item.noTaxMoney, item.checkCode, item.buyTaxId, string.IsNullOrEmpty(item.month), out checkModel, out error) && checkModel.invoiceList.Count != 0)
                        {
                            if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "获取已认证进项明细中", 1, "");
                        }
                        else
                        {
                            hasDetail = false;
                        }
                    }
                    if (hasDetail)
                    {
                        // Detailed items are converted from the check result. Their remarks carry
                        // the month without dashes, rzzt "1" when a month is set, rzlx "2" when
                        // the remark contains 不 and "1" otherwise, and the item's bookId.
                        itemData = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(checkModel), "FPCY", "1"));  
                        remark.Add("ssyf", item.month.Replace("-", ""));
                        remark.Add("rzzt", string.IsNullOrEmpty(item.month) ? "0" : "1");
                        remark.Add("rzlx", item.remark.Contains("不") ? "2" : "1");
                        remark.Add("gxsj", item.bookId);
                    }
                    else
                    {
                        // Without detail, the item is rebuilt from the queried records that match
                        // its code and number, and tagged with the company's G_Qysh under gfsh.
                        itemData = JsonConvert.DeserializeObject<FPXX>(
                                                      ModelFunc.changeToFPXX(JsonConvert.SerializeObject(
                                                          PublicVar.FPInfoQueryModels.Where(t =>
                                                              t.InvoiceCode == item.code &&
                                                              t.InvoiceNumber == item.number
                                                    ).ToList()), "JX", "1"));
                        remark.Add("ssyf", item.month.Replace("-", ""));
                        remark.Add("rzzt", string.IsNullOrEmpty(item.month) ? "0" : "1");
                        remark.Add("gfsh", PublicVar.G_Qysh);
                    }
                    itemData = ModelFunc.FPXXAddValue(item.code, item.number, itemData, remark);
                    FPData = ModelFunc.add(FPData, itemData);


                }
                if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "已获取已认证进项发票明细", 1, "");
            }
            else
            {
                // In the annotate-only path each queried invoice gets its period, rzzt "1" when
                // TaxPeriod is set and "0" otherwise, and gfsh, all written straight into FPData.
                foreach (FPInfoQueryModel item in PublicVar.FPInfoQueryModels)
                {
                    Dictionary<string, string> remark = new Dictionary<string, string>();
                    remark.Add("ssyf", item.TaxPeriod.Replace("-",""));
                    remark.Add("rzzt", string.IsNullOrEmpty(item.TaxPeriod) ? "0" : "1");
                    remark.Add("gfsh", PublicVar.G_Qysh);
                    FPData = ModelFunc.FPXXAddValue(item.InvoiceCode, item.InvoiceNumber, FPData, remark);
                }
            }
            if (!string.IsNullOrEmpty(PublicVar.progress)) Progress.addProgress(PublicVar.progress, PublicVar.G_Qysh, 1, 1, "已获取已认证进项发票", 0, "");
            resoult = JsonConvert.SerializeObject(FPData);

        }
   
        /// <summary>
        /// Turns an eight-digit yyyyMMdd string into yyyy-MM-dd before parsing. Inputs shorter than
        /// eight characters make Substring throw.
        /// </summary>
        public static DateTime getDateTime(string t)
        {
            t = t.Substring(0, 4) + "-" + t.Substring(4, 2) + "-" + t.Substring(6, 2);
            return DateTime.Parse(t);
        }

        /// <summary>
        /// Reports the current period's totals, and the order of checks picks the result type.
        /// TimeQrqm set gives "3" and TimeTjwc set gives "2", both taking totals from
        /// StatisticsResult. Otherwise the stored period data is summed, giving "1" when the count
        /// is non-zero and "0" when nothing is found.
        /// </summary>
        private static void JXTJCX(PublicVar PublicVar,ref string txtmsg,ref string resoult)
        {
            //当前企业所属期
            string msg = "";
            bool getqdcx = false;
            string resouttype = "0";
            int Jxcount = 0;
            double JxJe = 0;
            double JxSe = 0;

            TjQuery model=null;

            getqdcx = VatDeductionDisplay.SqtjQuery(PublicVar, out model, ref msg);
            if (model.TimeQrqm != "")
            {
                resouttype = "3";
                getTjData(model.StatisticsResult, out Jxcount, out JxJe, out JxSe);
            }
            else if (model.TimeTjwc!="")
            {
                resouttype = "2";
                getTjData(model.StatisticsResult, out Jxcount, out JxJe, out JxSe);
            }
            else
            {
                VatDeductionDisplay.ResumeSsqData(PublicVar, out Jxcount, out JxJe, out JxSe);
                if (Jxcount!=0)
                {
                    resouttype = "1";
                }
            }
            // The amount sent is the sum of amount and tax, formatted to two decimals: for example
            // 100 and 13 give "113.00".
            Output.SaveMsg(PublicVar, PublicVar.G_Skssq, resouttype, Jxcount.ToString(), (JxJe + JxSe).ToString("0.00"), ref txtmsg);
            LogHelper.WriteLine("当前所属期:" + PublicVar.G_Skssq + "Count:" + Jxcount.ToString() + ",Je:" + JxJe.ToString("0.00") + ",Se:" + (JxSe.ToString("0.00")));
        }

        /// <summary>
        /// Reads only the last non-empty ";" segment and splits it on "=", so that segment needs at
        /// least seven fields. Count, amount and tax each add two fields. For example
        /// "x=2=100=13=1=50=6.5" gives count 3, amount 150 and tax 19.5. Empty fields are dropped
        /// by the split, which shifts the indexes.
        /// </summary>
        private static void getTjData(string tjdata, out int Count, out double Je, out double Se)
        {
            string[] TjStrs = tjdata.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            string[] TjStr = TjStrs[TjStrs.Length - 1].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
            Count = Convert.ToInt32(TjStr[1]) + Convert.ToInt32(TjStr[4]);
            Je = Convert.ToDouble(TjStr[2]) + Convert.ToDouble(TjStr[5]);
            Se = Convert.ToDouble(TjStr[3]) + Convert.ToDouble(TjStr[6]);
        }

        /// <summary>
        /// Checks one invoice online through FPCYInterface and returns its success flag, with the
        /// result in model. When isWrz is false, the result is also stored, keyed by the first
        /// returned invoice's code and number. If that list is empty, the indexing throws and the
        /// catch returns false.
        /// </summary>
        public static bool FpCheckSingle(string invoiceType, string FFpdm, string FFphm, string FKpDate, string Fje, string checkCode,string nsrsbh,bool isWrz,out CheckModel model, out string error)
        {
            model = new CheckModel();
            error = "";
            try
            {
                // An eight-character date is treated as yyyyMMdd and given dashes, so that
                // Convert.ToDateTime can parse it before it is reformatted as yyyyMMdd.
                if (FKpDate.Length == 8) FKpDate = FKpDate.Substring(0, 4) + "-" + FKpDate.Substring(4, 2) + "-" + FKpDate.Substring(6, 2);
                string kprq = Convert.ToDateTime(FKpDate).ToString("yyyyMMdd");
                if (FFphm.Length < 8)
                {
                    // Short numbers are left-padded with zeros to eight digits, so "1234" becomes
                    // "00001234".
                    FFphm = FFphm.PadLeft(8, '0');
                }
                bool t=CheckPublicInterfaceClass.FPCYInterface(invoiceType, FFpdm, FFphm, kprq, nsrsbh, Fje, checkCode, out model, out error);
                
                if (!t)
                {
                    LogHelper.WriteLine(string.Format("单张发票明细查询失败,发票类型是'{0}',发票代码是'{1}'，发票号码是'{2}'，Code码是‘{3}’。",
                       invoiceType, FFpdm, FFphm, checkCode));
                }
                if(!isWrz)
                {
                    DxFpCheakAPI.SaveInvCheckInfo(model.invoiceList[0].invoiceInfo.invoiceCode, model.invoiceList[0].invoiceInfo.invoiceNo,JsonConvert.SerializeObject(model));
                }

                return t;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("单张发票明细查询失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds a comma-separated request beginning with "01", then type, code, number, amount,
        /// date and check code, followed by two empty fields, and passes it to FPCY_New. An empty
        /// reply or any exception yields an empty string. FKpDate must be a string
        /// Convert.ToDateTime accepts, because this overload adds no dashes.
        /// </summary>
        public static string FpCheckSingle(string invoiceType, string FFpdm, string FFphm, string FKpDate, string Fje, string checkCode)
        {
            try
            {
                string kprq = Convert.ToDateTime(FKpDate).ToString("yyyyMMdd");
                if (FFphm.Length < 8)
                {
                    FFphm = FFphm.PadLeft(8, '0');
                }
                string FPCY_String = "01" + "," + invoiceType + "," + FFpdm + "," + FFphm + "," + Fje + "," + kprq + "," + checkCode + ",,";
                string Result = DxFpCheakAPI.FPCY_New(FPCY_String);
                if (string.IsNullOrEmpty(Result))
                {
                    LogHelper.WriteLine(string.Format("单张发票明细查询失败,发票类型是'{0}',发票代码是'{1}'，发票号码是'{2}'，Code码是‘{3}’。",
                       invoiceType, FFpdm, FFphm, checkCode));
                    return "";
                }

                return Result;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("单张发票明细查询失败：" + ex.Message);
                return "";
            }
        }
    }
}
