/*
 * The 51617 commands that only the later version of this class (035 StrategyFunction/OldFunction/
 * Funs.cs) held, moved here: the device check (devicecheck, jsbykp over 035 sksb), progress
 * (getprogress, AddProgress), invoice check (fpcy over 022 FPCY), openurl (the plug-in browser),
 * price-tax computation (Compute) and the sales-platform commands (IsRegister, SBConnectStatic,
 * Tax_ControlInfo, SurplusStockQuery, FPKJ, OrderStatus_Query, the print commands). The platform is
 * the one the request names as the other commands do: runmodel "nono" is the Nuonuo platform
 * (023 NuoNuoClass), else the SaaS H5 platform (019 SaasClass); both are 036 PublicInterfaceClass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.StrategyFunction.OldFunction;

namespace WinService
{
    partial class Funs
    {
        /// <summary>
        /// 提取返回结果的code和msg
        /// </summary>
        /// <param name="out_data">返回data</param>
        /// <returns></returns>
        public void getbase(string out_data, ref string code, ref string detail)
        {

            JObject outdata = JObject.Parse(out_data);    //逐条解析
            code = outdata["code"].ToString();
            detail = outdata["msg"].ToString();
        }

        public string devicecheck(string data)
        {
            try
            {
                LogHelper.WriteLine("devicecheck:" + data);
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                devicecheck indata = JsonConvert.DeserializeObject<devicecheck>(data);
                FaPiaoService.PellaTix.StrategyFunction.Function.sksb newsksb = new FaPiaoService.PellaTix.StrategyFunction.Function.sksb();
                string outdata = newsksb.devicecheck(data);

                //{"state":{"code":200,"detail":""}}
                outcardcheck outcard = new outcardcheck();
                getbase(outdata, ref outcard.data.code, ref outcard.data.detail);
                return JsonConvert.SerializeObject(outcard);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        public string jsbykp(string data)
        {
            try
            {
                outcardcheck outcard = new outcardcheck();
                FaPiaoService.PellaTix.StrategyFunction.Function.sksb newsksb = new FaPiaoService.PellaTix.StrategyFunction.Function.sksb();
                string outout = newsksb.jsbykp(data);
                JObject outdata = JObject.Parse(outout);    //逐条解析
                outcard.data.code = outdata["code"].ToString();
                outcard.data.detail = outdata["msg"].ToString();

                return JsonConvert.SerializeObject(outcard);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        public string getprogress(string data)
        {
            try
            {
                getprogress outdata = new getprogress();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                string resoutid = JObject.Parse(data)["id"].ToString();
                FaPiaoService.PellaTix.StrategyFunction.Function.other other = new FaPiaoService.PellaTix.StrategyFunction.Function.other();
                FaPiaoService.PellaTix.StrategyFunction.Function.other.getprogress_req reqmodel = new FaPiaoService.PellaTix.StrategyFunction.Function.other.getprogress_req();
                reqmodel.id = resoutid;
                string outout = other.getprogress(JsonConvert.SerializeObject(reqmodel));

                JObject outdata1 = JObject.Parse(outout);
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();
                outdata.data = outdata1["data"].ToObject<getprogressdata>();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// 发票查验
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string fpcy(string data)
        {
            try
            {
                LogHelper.WriteLine("fpcy:" + data);

                fpcyRtn outdata = new fpcyRtn();
                outdata.data = JsonConvert.DeserializeObject<fpcy>(Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data))));
                foreach (fpcy_fp fp in outdata.data.fps)
                {
                    FPCY_Interface.CheckModel model;
                    if (!FPCY_Interface.CheckPublicInterfaceClass.FPCYInterface(fp.fpzl, fp.fpdm, fp.fphm, fp.kprq, fp.qysh, fp.fpje, fp.jym, out model, out fp.error) && string.IsNullOrEmpty(fp.error))
                        fp.error = "查验失败";
                }
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        public string openurl(string data)
        {
            try
            {
                LogHelper.WriteLine("openurl:" + data);
                stateRtn outdata = new stateRtn();
                errorstr = "";
                string strPlan = AppDomain.CurrentDomain.BaseDirectory;
                string exe_url = strPlan + "FUNCTION\\" + "AlritecBrowser\\AlritecBrowserC.exe";
                string exe_url_other = strPlan + "FUNCTION\\AlritecBrowser\\msvcr120.dll";
                if (!File.Exists(exe_url_other))
                {
                    Task.Factory.StartNew(() =>
                    {
                        Funs fun = new Funs();
                        fun.openrun("{\"proname\":\"Browser\",\"openkey\":\"\",\"hide\":\"0\",\"open\":\"0\",\"progress\":\"Browser\"}");
                    });
                    outdata.state.code = (int)RetCode.underway;
                    outdata.state.detail = GetProgress("Browser");
                }
                else
                {
                    string Progress = GetProgress("Browser");
                    if (Progress == "0" || Progress == "100.00")
                    {
                        if (Progress == "100.00")
                        {
                            string downloadstate = GetIniHelpPath(strPlan + "ProDownload.INI", "Browser", "prostate");
                            if (downloadstate == "downloding")
                            {
                                outdata.state.code = (int)RetCode.underway;
                                outdata.state.detail = Progress;
                            }
                        }

                        data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                        string outoout = RunEXE(strPlan, "AlritecBrowser", data);

                        if (!string.IsNullOrEmpty(outoout))
                        {
                            outdata.state.code = (int)RetCode.underway;
                            outdata.state.detail = GetProgress("Browser");
                        }
                    }
                    else
                    {
                        outdata.state.code = (int)RetCode.underway;
                        outdata.state.detail = Progress;
                    }
                }
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        public string AddProgress(string data)
        {
            try
            {
                lock (progress_listLock)
                {
                    //进度条描述
                    JObject jdata = JObject.Parse(data);
                    string name = jdata["name"] == null ? "" : jdata["name"].ToString();
                    float progress = jdata["progress"] == null ? 0 : float.Parse(jdata["progress"].ToString());
                    string downloadstate = jdata["downloadstate"] == null ? "" : jdata["downloadstate"].ToString();
                    List<progress_list> plist = PublicVar.progress_list.Where(t => t.name == name).ToList();
                    if (plist.Count > 0)
                    {
                        plist[0].progress = progress;
                        if (!string.IsNullOrEmpty(downloadstate))
                            plist[0].downloadstate = downloadstate;
                    }
                    else
                    {
                        progress_list pl = new progress_list();
                        pl.name = name;
                        pl.progress = progress;
                        pl.downloadstate = downloadstate;
                        PublicVar.progress_list.Add(pl);
                    }
                    return "200";

                }
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        public string GetProgress(string data)
        {
            try
            {
                lock (progress_listLock)
                {
                    List<progress_list> plist = PublicVar.progress_list.Where(t => t.name == data).ToList();
                    if (plist.Count > 0)
                    {
                        return plist[0].progress.ToString("#0.00");

                    }
                    return "0";
                }
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        private static readonly object lock_KP = new object();
        /// <summary>
        /// 价税计算
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private static bool Compute_KP(ref PriceTax pt, out string errMsg)
        {
            errMsg = "";
            if (pt.TaxRate < 0.0)
            {
                errMsg = "税率不能小于零";
                return false;
            }

            switch (pt.TaxInclusiveFlag)
            {
                case "0":
                    {
                        if (pt.UnitPriceExclTax < 0.0)
                        {
                            errMsg = "不含税单价不能小于零";
                            return false;
                        }

                        if (pt.change == 1)//数量、不含税单价
                        {

                            if (pt.UnitPriceExclTax == 0.0)
                            {
                                if ((pt.AmountExclTax != 0.0) && (pt.Quantity != 0.0))
                                {
                                    pt.UnitPriceExclTax = Math.Round(pt.AmountExclTax / pt.Quantity, 8);
                                }
                            }
                            else
                            {
                                pt.AmountExclTax = pt.UnitPriceExclTax * pt.Quantity;
                            }
                        }
                        else if (pt.change == 2)//数量、金额
                        {

                            if (pt.Quantity != 0.0)
                            {
                                pt.AmountExclTax = pt.UnitPriceExclTax * pt.Quantity;
                            }
                            else
                            {
                                if ((pt.AmountExclTax != 0.0) && (pt.UnitPriceExclTax != 0.0))
                                {
                                    pt.Quantity = Math.Round(pt.AmountExclTax / pt.UnitPriceExclTax, 8);
                                }
                            }
                        }
                        else if (pt.change == 3)//单价、金额
                        {

                            if ((pt.Quantity != 0.0) && (pt.UnitPriceExclTax != 0.0))
                            {
                                if (pt.AmountExclTax >= 0.0)
                                {
                                    pt.UnitPriceExclTax = Math.Round(pt.AmountExclTax / pt.Quantity, 8);
                                }
                                else
                                {
                                    pt.Quantity = Math.Round(pt.AmountExclTax / pt.UnitPriceExclTax, 15);
                                }
                            }
                            else if (pt.Quantity != 0.0)
                            {
                                pt.UnitPriceExclTax = Math.Round(pt.AmountExclTax / pt.Quantity, 8);
                            }
                            else if (pt.UnitPriceExclTax != 0.0)
                            {
                                pt.Quantity = Math.Round(pt.AmountExclTax / pt.UnitPriceExclTax, 15);
                            }
                        }
                        else if (pt.change == 4 || pt.change == 5)
                        {

                        }
                        else
                        {
                            errMsg = "未定义的修改类型：" + pt.change;
                            return false;
                        }

                        if (pt.TaxRate == 0.015)
                        {
                            if (pt.Deduction != 0.0)
                            {
                                errMsg = "1.5%税率不允许进行差额征收";
                                return false;
                            }

                            pt.AmountInclTax = Math.Round((pt.AmountExclTax * 1.05) / 1.035, 2);
                        }
                        else
                        {
                            if ((pt.AmountExclTax * pt.Deduction) < 0.0)
                            {
                                errMsg = "扣除额的符号跟不含税金额的符号不一致";
                                return false;
                            }

                            if (Math.Abs(pt.AmountExclTax) < Math.Abs(pt.Deduction))
                            {
                                pt.AmountInclTax = 0.0;
                            }
                            else
                            {
                                pt.AmountInclTax = Math.Round(pt.AmountExclTax + ((pt.AmountExclTax - pt.Deduction) * pt.TaxRate), 2);
                            }
                        }

                        pt.AmountExclTax = Math.Round(pt.AmountExclTax, 2);
                        pt.UnitPriceInclTax = Math.Round(pt.AmountInclTax / pt.Quantity, 8);

                        if ((pt.Quantity != 0.0) && (pt.AmountInclTax != 0.0))
                        {
                            pt.UnitPriceInclTax = Math.Round(pt.AmountInclTax / pt.Quantity, 8);
                        }
                        else if (pt.UnitPriceExclTax != 0.0)
                        {
                            if (pt.TaxRate == 0.015)
                            {
                                pt.UnitPriceInclTax = Math.Round((pt.UnitPriceExclTax * 1.05) / 1.035, 8);
                            }
                            else
                            {
                                pt.UnitPriceInclTax = Math.Round(pt.UnitPriceExclTax * (1.0 + pt.TaxRate), 8);
                            }
                        }
                        else
                        {
                            pt.UnitPriceInclTax = 0.0;
                        }
                    }

                    break;

                case "1":
                    {
                        if (pt.UnitPriceInclTax < 0.0)
                        {
                            errMsg = "含税单价不能小于零";
                            return false;
                        }

                        if (pt.change == 1)//数量、含税单价
                        {

                            if (pt.UnitPriceInclTax == 0.0)
                            {
                                if ((pt.AmountInclTax != 0.0) && (pt.Quantity != 0.0))
                                {
                                    pt.UnitPriceInclTax = Math.Round(pt.AmountInclTax / pt.Quantity, 8);
                                }
                            }
                            else
                            {
                                pt.AmountInclTax = pt.UnitPriceInclTax * pt.Quantity;
                            }
                        }
                        else if (pt.change == 2)//数量、金额
                        {

                            if (pt.Quantity != 0.0)
                            {
                                pt.AmountInclTax = pt.UnitPriceInclTax * pt.Quantity;
                            }
                            else
                            {
                                if ((pt.AmountInclTax != 0.0) && (pt.UnitPriceInclTax != 0.0))
                                {
                                    pt.Quantity = Math.Round(pt.AmountInclTax / pt.UnitPriceInclTax, 15);
                                }
                            }
                        }
                        else if (pt.change == 3)//单价、金额
                        {

                            if ((pt.Quantity != 0.0) && (pt.UnitPriceInclTax != 0.0))
                            {
                                if (pt.AmountInclTax >= 0.0)
                                {
                                    pt.UnitPriceInclTax = Math.Round(pt.AmountInclTax / pt.Quantity, 8);
                                }
                                else
                                {
                                    pt.Quantity = Math.Round(pt.AmountInclTax / pt.UnitPriceInclTax, 15);
                                }
                            }
                            else if (pt.Quantity != 0.0)
                            {
                                pt.UnitPriceInclTax = Math.Round(pt.AmountInclTax / pt.Quantity, 8);
                            }
                            else if (pt.UnitPriceInclTax != 0.0)
                            {
                                pt.Quantity = Math.Round(pt.AmountInclTax / pt.UnitPriceInclTax, 15);
                            }
                        }
                        else if (pt.change == 4 || pt.change == 5)
                        {

                        }
                        else
                        {
                            errMsg = "未定义的修改类型：" + pt.change;
                            return false;
                        }

                        if (pt.TaxRate == 0.015)
                        {
                            if (pt.Deduction != 0.0)
                            {
                                errMsg = "1.5%税率不允许进行差额征收";
                                return false;
                            }

                            pt.AmountExclTax = Math.Round((pt.AmountInclTax * 1.035) / 1.05, 2);
                        }
                        else
                        {
                            if ((pt.AmountInclTax * pt.Deduction) < 0.0)
                            {
                                errMsg = "扣除额的符号跟含税金额的符号不一致";
                                return false;
                            }

                            if (Math.Abs(pt.AmountInclTax) < Math.Abs(pt.Deduction))
                            {
                                pt.AmountExclTax = 0.0;
                            }
                            else
                            {
                                pt.AmountExclTax = Math.Round((pt.AmountInclTax + (pt.Deduction * pt.TaxRate)) / (1.0 + pt.TaxRate), 2);
                            }
                        }

                        pt.AmountInclTax = Math.Round(pt.AmountInclTax, 2);

                        if ((pt.Quantity != 0.0) && (pt.AmountExclTax != 0.0))
                        {
                            pt.UnitPriceExclTax = Math.Round(pt.AmountExclTax / pt.Quantity, 8);
                        }
                        else if (pt.UnitPriceInclTax != 0.0)
                        {
                            if (pt.TaxRate == 0.015)
                            {
                                pt.UnitPriceExclTax = Math.Round((pt.UnitPriceInclTax * 1.035) / 1.05, 8);
                            }
                            else
                            {
                                pt.UnitPriceExclTax = Math.Round(pt.UnitPriceInclTax / (1.0 + pt.TaxRate), 8);
                            }
                        }
                        else
                        {
                            pt.UnitPriceExclTax = 0.0;
                        }
                    }

                    break;

                default:
                    {
                        errMsg = "含税价标志只能为0或1";
                        return false;
                    }


            }

            pt.TaxAmount = Math.Round(pt.AmountInclTax - pt.AmountExclTax, 2);
            return true;
        }

        public string IsRegister(string data)
        {
            lock (lock_KP)
            {
                stateRtn outdata = new stateRtn();

                try
                {
                    LogHelper.WriteLine("IsRegister:" + data);
                    JObject jo = KPrequest(data);
                    string error;
                    if (!KPplatform(jo).IsRegister((string)jo["nsrsbh"], (string)jo["type"] ?? "", (string)jo["dqbm"] ?? "130100", out error))
                    {
                        outdata.state.code = 400;
                        outdata.state.detail = string.IsNullOrEmpty(error) ? "企业未注册" : error;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(outdata);
            }
        }

        public string SBConnectStatic(string data)
        {
            lock (lock_KP)
            {
                stateRtn outdata = new stateRtn();

                try
                {
                    LogHelper.WriteLine("SBConnectStatic:" + data);
                    JObject jo = KPrequest(data);
                    if (!KPplatform(jo).SBConnectStatic((string)jo["nsrsbh"], (string)jo["fjh"] ?? "", out outdata.state.detail))
                        outdata.state.code = 400;
                }

                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(outdata);
            }
        }

        public string Tax_ControlInfo(string data)
        {
            lock (lock_KP)
            {
                Tax_ControlInfo outdata = new Tax_ControlInfo();
                try
                {
                    LogHelper.WriteLine("Tax_ControlInfo:" + data);
                    JObject jo = KPrequest(data);
                    if (!KPplatform(jo).Tax_ControlInfo((string)jo["nsrsbh"], out outdata.TaxControlInfo, out outdata.state.detail))
                        outdata.state.code = 400;
                }

                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(outdata);
            }
        }

        public string SurplusStockQuery(string data)
        {
            lock (lock_KP)
            {
                SurplusStockQuery outdata = new SurplusStockQuery();
                try
                {
                    LogHelper.WriteLine("SurplusStockQuery:" + data);
                    JObject jo = KPrequest(data);
                    if (!KPplatform(jo).SurplusStockQuery((string)jo["nsrsbh"], (string)jo["fjh"] ?? "", (string)jo["fpzl_dm"] ?? "", out outdata.SurplusStockInvoiceInfo, out outdata.state.detail))
                        outdata.state.code = 400;
                }

                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(outdata);
            }
        }

        public string FPKJ(string data)
        {
            lock (lock_KP)
            {
                FPKJ outdata = new FPKJ();
                try
                {
                    LogHelper.WriteLine("FPKJ:" + data);
                    JObject jo = KPrequest(data);
                    outdata = jo.ToObject<FPKJ>();
                    if (!KPplatform(jo).FPKJ_Submit(ref outdata.data, out outdata.state.detail))
                        outdata.state.code = 400;
                }

                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(outdata);
            }
        }

        public string OrderStatus_Query(string data)
        {
            lock (lock_KP)
            {
                OrderStatus_Query outdata = new OrderStatus_Query();
                try
                {
                    LogHelper.WriteLine("OrderStatus_Query:" + data);
                    JObject jo = KPrequest(data);
                    outdata = jo.ToObject<OrderStatus_Query>();
                    if (!KPplatform(jo).OrderStatus_Query(ref outdata.FPKJXXBack, outdata.counts, out outdata.state.detail))
                        outdata.state.code = 400;
                }

                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(outdata);
            }
        }

        public string Compute(string data)
        {
            Compute outdata = new Compute();
            try
            {
                LogHelper.WriteLine("Compute:" + data);
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                outdata = JsonConvert.DeserializeObject<Compute>(data);//逐条解析
                if (Compute_KP(ref outdata.PriceTax, out outdata.state.detail) == false)
                    outdata.state.code = 400;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }

        public string PrintInvoice(string data)
        {
            lock (lock_KP)
            {
                stateRtn outdata = new stateRtn();
                try
                {
                    LogHelper.WriteLine("PrintInvoice:" + data);
                    JObject jo = KPrequest(data);
                    if (!LANVIREX.Printer.QueryPrintData((string)jo["fpqqlsh"], KPplatform(jo), out outdata.state.detail, (string)jo["runmodel"] == "nono" ? 2 : 1, (string)jo["nsrsbh"], (string)jo["fjh"], (string)jo["fp_dm"], (string)jo["fp_hm"],
                        jo["kprq"] == null ? DateTime.Now : (DateTime)jo["kprq"], (double?)jo["hjbhsje"] ?? 0, (double?)jo["kphjse"] ?? 0, (string)jo["fpzl_dm"], (string)jo["jym"]))
                        outdata.state.code = 400;
                }

                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(outdata);
            }
        }

        public string PrintExsis(string data)
        {
            stateRtn outdata = new stateRtn();
            try
            {
                bool nono = (string)KPrequest(data)["runmodel"] == "nono";
                if (!(nono ? LANVIREX.Printer.Exsis_NuoNuo() : LANVIREX.Printer.Exsis_saas()))
                {
                    outdata.state.code = 400;
                    outdata.state.detail = "未安装发票打印工具";
                }
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }

        public string downloadPrint(string data)
        {
            stateRtn outdata = new stateRtn();
            try
            {
                if ((string)KPrequest(data)["runmodel"] == "nono")
                    LANVIREX.Printer.downloadNuoNuo();
                else
                    LANVIREX.Printer.downloadsaas();
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }

        /// <summary>
        /// 开票请求：base64的json
        /// </summary>
        private JObject KPrequest(string data)
        {
            return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data))));
        }

        /// <summary>
        /// 开票平台：runmodel 为 nono 时是诺诺，否则是 SaaS
        /// </summary>
        private static PublicInterface.PublicInterfaceClass KPplatform(JObject jo)
        {
            if ((string)jo["runmodel"] == "nono")
                return new NuoNuo_Http_Interface.NuoNuoClass();
            return new Saas_H5_Interface.SaasClass();
        }
    }
}
