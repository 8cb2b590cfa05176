/*
 * Pulls invoice, quota, stock, company and device data from several back ends: the ChinaTax class,
 * the Saas client and the nono DeviceMonitorApi. It turns each result into the shared FPXX or SBXX
 * models. Data travels as JSON: a back-end object is serialized, reshaped by
 * ModelFunc.changeToFPXX or ModelFuncSB.changeToSBXX with a source tag, and deserialized into the
 * common type. ModelFunc.add or ModelFuncSB.add then merges the sources. FPZL, Tax_ControlInfo and
 * SBConnectStatic first call SaasRegister, which registers the tax number under SaasSqbm when it
 * is not yet known. Most public methods log exceptions through LogHelper and return false instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterfaceModel;
using Saas_H5_Interface;
using Newtonsoft.Json;
using PublicInterface.InterfaceModel;
using InterfaceModel.ChinaTax;
using InterfaceModel.nono;
using nuonuo.Business;

///接口工具调用命名格式 **数据+方法，例、fpxxAll=>发票信息查询
namespace XxPublicInterface
{
    public class XxInterfaceChoose
    {
        #region 发票信息相关
        #region 发票查询
        /// <summary>
        /// 发票信息查询
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">用户名</param>
        /// <param name="pwd">密码</param>
        /// <param name="dzswjTgc">桌子：C://扒取插件//扒取//输出控制台thsgh.exe 在C://扒取插件//key.txt（第一行是桌子网址）  把key.txt和C://扒取插件//扒取  贴进去</param>
        /// <param name="kprqq">开票日期起</param>
        /// <param name="kprqz">开票日期止</param>
        /// <param name="error">错误信息</param>
        /// <param name="fpout">返回发票信息</param>
        /// <param name="cxsf">查询身份(0-受票方；1-开票方)(不输入是全部)</param>
        /// <param name="fplb">发票类别(0-增值税专用发票； 2-增值税普通发票； l-货物运输业增值税专用发票，不输入是全部)</param>
        public static bool fpxxAll(string qysh, string account, string pwd, string dzswjTgc, DateTime kprqq, DateTime kprqz, out string error, out fplbxx fpout, string cxsf = "", string fplb = "")
        {
            // The out values are set before the try, so the caller gets an empty fplbxx and an
            // empty error even when the call throws and false is returned.
            error = "";
            fpout = new fplbxx();
            try
            {
                return ChinaTax.ChinaTaxClass.fpxxAll(qysh, account, pwd, dzswjTgc, kprqq, kprqz, out error, out fpout, cxsf, fplb);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Gathers invoices from up to three sources chosen by type: an empty type runs ChinaTax,
        /// ChinaTax_dkxx and Saas in turn, and any other value runs only the named one. A dataModel
        /// of "list" requests summary data, and any other value requests detail data. Source errors
        /// are added to error and the call continues. The method returns true unless an exception
        /// escapes, so callers must read error to learn whether a source failed.
        /// </summary>
        public static bool fpxxAll(string qysh, string account, string pwd, string dzswjTgc, DateTime kprqq, DateTime kprqz, string dataModel, out string error, out FPXX ChinaTax_FPXX, string type = "")
        {
            error = "";
            ChinaTax_FPXX = new FPXX();
            try
            {
                string tmpError;
                if (string.IsNullOrEmpty(type) || type== "ChinaTax")
                {
                    // tmpError is cleared per branch so an earlier source's message is not
                    // appended again.
                    tmpError = "";
                    // List mode converts the fplbxx summary with the "ChinaTaxless" tag. Detail
                    // mode fetches fpxxcx rows with the extra "FPC" argument and uses the
                    // "ChinaTax" tag, so each tag must stay paired with its payload type.
                    if (dataModel == "list")
                    {
                        fplbxx ChinaTax_fplbxx = new fplbxx();
                        if (ChinaTax.ChinaTaxClass.fpxxAll(qysh, account, pwd, dzswjTgc, kprqq, kprqz,
                                out tmpError, out ChinaTax_fplbxx, "00", ""))
                        {
                            ChinaTax_FPXX = JsonConvert.DeserializeObject<FPXX>(
                                ModelFunc.changeToFPXX(JsonConvert.SerializeObject(ChinaTax_fplbxx), "ChinaTaxless","2"));
                        }
                        if (!string.IsNullOrEmpty(tmpError)) error += tmpError;
                    }
                    else
                    {
                        List<fpxxcx> ChinaTax_fpxxcx = new List<fpxxcx>();
                        if (ChinaTax.ChinaTaxClass.fpxxAll(qysh, account, pwd, dzswjTgc, kprqq, kprqz,
                                out tmpError, out ChinaTax_fpxxcx, "00", "","FPC"))
                        {
                            ChinaTax_FPXX = JsonConvert.DeserializeObject<FPXX>(
                                ModelFunc.changeToFPXX(JsonConvert.SerializeObject(ChinaTax_fpxxcx), "ChinaTax", "2"));
                        }
                        if (!string.IsNullOrEmpty(tmpError)) error += tmpError;
                    }
                }
                // This branch also assigns ChinaTax_FPXX on success. When type is empty and both
                // tax branches succeed, the deduction data replaces the plain ChinaTax result
                // before the Saas merge.
                if (string.IsNullOrEmpty(type) || type == "ChinaTax_dkxx")
                {
                    tmpError = "";
                    if (dataModel == "list")
                    {
                        dkxx ChinaTax_dkxx = new dkxx();
                        if (ChinaTax.ChinaTaxClass.dkxx_list(qysh, account, pwd, dzswjTgc, kprqq, kprqz,
                                out error, out ChinaTax_dkxx, "Y"))
                        {
                            ChinaTax_FPXX = JsonConvert.DeserializeObject<FPXX>(
                                ModelFunc.changeToFPXX(JsonConvert.SerializeObject(ChinaTax_dkxx), "ChinaTax_dkxxless","2"));
                        }
                        if (!string.IsNullOrEmpty(tmpError)) error += tmpError;
                    }
                    else
                    {
                        List<dkxx_detail> ChinaTax_mxlist = new List<dkxx_detail>();
                        dkxx ChinaTax_dkxx = new dkxx();
                        // Detail mode returns both a detail list and a dkxx summary. The list is
                        // converted with the "ChinaTax_dkxx" tag and the summary separately with
                        // "ChinaTax_dkxxless", and the two are then added together.
                        if (ChinaTax.ChinaTaxClass.dkxx(qysh, account, pwd, dzswjTgc, kprqq, kprqz,
                                out error, out ChinaTax_mxlist, out ChinaTax_dkxx, "Y"))
                        {
                            ChinaTax_FPXX = JsonConvert.DeserializeObject<FPXX>(
                                ModelFunc.changeToFPXX(JsonConvert.SerializeObject(ChinaTax_mxlist), "ChinaTax_dkxx","2"));
                            FPXX ChinaTax_FPXX_less = JsonConvert.DeserializeObject<FPXX>(
                                ModelFunc.changeToFPXX(JsonConvert.SerializeObject(ChinaTax_dkxx), "ChinaTax_dkxxless","2"));
                            // Category names are fetched through query_jkzt only when the detail
                            // conversion produced at least one invoice in FPC.fpxx. setSsflmc
                            // applies them before the summary is merged in.
                            if (ChinaTax_FPXX.FPC.fpxx.Count > 0)
                            {
                                jkzt tmp_jkzt = new jkzt();
                                if (ChinaTax.ChinaTaxClass.query_jkzt(qysh, account, pwd, dzswjTgc, kprqq, kprqz, out error, out tmp_jkzt))
                                    ChinaTax_FPXX = ModelFunc.setSsflmc(ChinaTax_FPXX, tmp_jkzt);
                            }
                            ChinaTax_FPXX = ModelFunc.add(ChinaTax_FPXX, ChinaTax_FPXX_less);
                        }
                        if (!string.IsNullOrEmpty(tmpError)) error += tmpError;
                    }
                }
                // Saas_FPXX starts empty, so the merge below still has a valid operand when Saas
                // is skipped or fails.
                FPXX Saas_FPXX = new FPXX();
                var Saas = new SaasClass();
                if (string.IsNullOrEmpty(type) || type == "Saas")
                {
                    string msg = "";
                    // The Saas query runs only for a tax number already registered under code
                    // 130100. No registration is attempted here, and the IsRegister message is
                    // added to error when the check fails.
                    if (Saas.IsRegister(qysh, "", "130100", out msg))
                    {
                        var model_GXHZTJ = new List<PublicInterface.InterfaceModel.FPKJXX>();
                        if (Saas.InvoiceData_Query(qysh, "", "", "", "", kprqq, kprqz, null, out model_GXHZTJ, out msg))
                        {
                            Saas_FPXX = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(model_GXHZTJ), "Saas","2"));
                        }
                        else
                            error += msg;
                    }
                    else
                        error += msg;
                }
                // The merge runs even when both sides are empty. True is returned whatever the
                // number of sources that contributed.
                ChinaTax_FPXX = ModelFunc.add(ChinaTax_FPXX, Saas_FPXX);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        #endregion

        #region 发票种类
        /// <summary>
        ///发票种类
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="qymc">企业名称</param>
        /// <param name="saas_account">Saas账号</param>
        /// <param name="saas_pwd">Saas密码</param>
        /// <param name="account">税局用户名</param>
        /// <param name="pwd">税局密码</param>
        /// <param name="dzswjTgc">桌子：C://扒取插件//扒取//输出控制台thsgh.exe 在C://扒取插件//key.txt（第一行是桌子网址）  把key.txt和C://扒取插件//扒取  贴进去</param>
        /// <param name="fjh">分机号</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="SaasError">回Saas错误信息</param>
        /// <param name="TaxError">回Tax错误信息</param>
        /// <param name="SBXX">返回数据</param>
        /// <param name="dayisrun">可不填</param>
        public static bool FPZL(string qysh, string qymc, string saas_account, string saas_pwd, string account, string pwd, string dzswjTgc, string fjh, out string error, out string SaasError, out string TaxError, out SBXX SBXX, bool dayisrun = false)
        {
            error = "";
            SaasError = "";
            TaxError = "";
            SBXX = new SBXX();
            // issuccess holds the result of the last source that ran. The Saas stock query sets
            // it, and the tax-bureau quota query overwrites it whenever that branch runs.
            bool issuccess = false;//是否成功
            var Saas = new SaasClass();
            try
            {
                SBXX SBXX_Saas = new SBXX();
                // Saas stock is fetched only when saas_account is non-empty, and only after the
                // enterprise has been registered.
                if (!string.IsNullOrEmpty(saas_account))
                {
                    LogHelper.WriteLine("Saas接口拿库存");
                    //企业注册
                    if (SaasRegister(qysh, qymc, out SaasError))
                    {
                        TaxControlInfo taxControlInfo = new TaxControlInfo();
                        List<PublicInterface.InterfaceModel.SurplusStockInvoiceInfo> SurplusStockInvoiceInfos = new List<PublicInterface.InterfaceModel.SurplusStockInvoiceInfo>();
                        //税盘库存发票信息查询
                        issuccess = Saas.SurplusStockQuery(qysh, fjh, "", out SurplusStockInvoiceInfos, out SaasError);
                        // Stock rows are kept only when the query left SaasError empty. Each row's
                        // Saas type code is mapped to the FPXX code and named from the FPXX
                        // dictionary, and its zsyfs becomes the remaining stock fpkc.
                        if (string.IsNullOrEmpty(SaasError))
                        {
                            foreach (var tmp in SurplusStockInvoiceInfos)
                            {
                                pzsqxx r_pzsqxx = new pzsqxx();
                                r_pzsqxx.fpzl_dm = ModelFunc.fpzlToFPXX(tmp.fpzl_dm, "", "Saas");
                                r_pzsqxx.fpzl_mc = ModelFunc.DictFpzl(r_pzsqxx.fpzl_dm, "FPXX");
                                r_pzsqxx.fpkc = tmp.zsyfs;
                                SBXX_Saas.pzsqxx.Add(r_pzsqxx);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(SaasError))
                    {
                        LogHelper.WriteLine("error:" + SaasError);
                    }
                }

                SBXX SBXX_ChinaTax = new SBXX();
                // When dayisrun is true, the tax-bureau quota lookup is skipped and SBXX_ChinaTax
                // stays empty.
                if (!dayisrun)
                {
                    LogHelper.WriteLine("电子税务局拿限额");
                    // Either a dzswjTgc value or both account and pwd are enough to attempt the
                    // lookup.
                    if (!string.IsNullOrEmpty(dzswjTgc) || (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(pwd)))
                    {
                        //电子税务局
                        pzhd ChinaTax_pzhd = new pzhd();
                        issuccess = ChinaTax.ChinaTaxClass.getpzhd(qysh, account, pwd, dzswjTgc, out TaxError, out ChinaTax_pzhd);
                        // Rows are processed whenever getpzhd returned an object, even if it
                        // reported failure.
                        if (ChinaTax_pzhd != null)
                        {
                            LogHelper.WriteLine("pzhd:" + JsonConvert.SerializeObject(ChinaTax_pzhd));
                            // The rows are sorted by pzrq, highest first, before the duplicate
                            // check below. When several rows map to the same invoice type, only
                            // the first of them after sorting supplies the dffpzgkpxe stored as
                            // dzkpxe.
                            ChinaTax_pzhd.value = ChinaTax_pzhd.value.OrderByDescending(t => t.pzrq).ToList();
                            for (int icount = 0; icount < ChinaTax_pzhd.value.Count; icount++)
                            {
                                pzsqxx r_pzsqxx = new pzsqxx();
                                r_pzsqxx.fpzl_dm = ModelFunc.fpzlToFPXX("", ChinaTax_pzhd.value[icount].fpzlmc, "ChinaTax");
                                r_pzsqxx.fpzl_mc = ModelFunc.DictFpzl(r_pzsqxx.fpzl_dm, "FPXX");
                                r_pzsqxx.dzkpxe = ChinaTax_pzhd.value[icount].dffpzgkpxe;

                                if (SBXX_ChinaTax.pzsqxx.Where(t => t.fpzl_dm == r_pzsqxx.fpzl_dm).ToList().Count == 0)
                                    SBXX_ChinaTax.pzsqxx.Add(r_pzsqxx);
                            }
                            LogHelper.WriteLine("pzhd.value:" + JsonConvert.SerializeObject(ChinaTax_pzhd.value));
                        }
                        if (!issuccess)
                        {
                            LogHelper.WriteLine("error:" + TaxError);
                        }
                    }
                }

                // ModelFuncSB.add combines the Saas stock entries and the tax-bureau quota entries
                // even when either part is empty.
                SBXX = ModelFuncSB.add(SBXX_Saas, SBXX_ChinaTax);
                return issuccess;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                // Only an exception fills error. Source failures are reported through SaasError
                // and TaxError instead.
                error = ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// 企业注册
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="qymc">企业名称</param>
        /// <param name="error">错误信息</param>
        private static bool SaasRegister(string qysh, string qymc, out string error)
        {
            // A number that is already registered returns true at once. Otherwise it is registered
            // under SaasSqbm with fixed contact details and confirmed by a second IsRegister call,
            // so error holds the message of the last Saas call made.
            var Saas = new SaasClass();
            if (!Saas.IsRegister(qysh, "", SaasSqbm, out error))
            {
                //企业注册
                if (Saas.Register("", "", SaasSqbm, qysh, qymc, "", "13333333333", "user@mail.example", out error))
                    return Saas.IsRegister(qysh, "", SaasSqbm, out error);
                else
                    return false;
            }
            return true;
        }
        #endregion

        #region 企业信息
        /// <summary>
        /// 企业信息查询
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">税局用户名</param>
        /// <param name="pwd">税局密码</param>
        /// <param name="dzswjTgc">桌子：C://扒取插件//扒取//输出控制台thsgh.exe 在C://扒取插件//key.txt（第一行是桌子网址）  把key.txt和C://扒取插件//扒取  贴进去</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="nsrxx">返回数据</param>
        /// <param name="dayisrun">可不填</param>
        public static bool QYXX(string qysh, string account, string pwd, string dzswjTgc, out string error, out nsrxx nsrxx, bool dayisrun = false)
        {
            nsrxx = new nsrxx();
            error = "";
            // When dayisrun is true, no query is made and false is returned with an empty nsrxx.
            // Exceptions from getnsrxx are not caught here.
            if (!dayisrun)
            {
                //电子税务局
                return ChinaTax.ChinaTaxClass.getnsrxx(qysh, account, pwd, dzswjTgc, out error, out nsrxx);
            }
            else
                return false;
        }
        #endregion

        #region 填开限额

        /// <summary>
        /// 设备上线状态
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="qymc">企业名称</param>
        /// <param name="account">税局用户名</param>
        /// <param name="pwd">税局密码</param>
        /// <param name="SBXXs">返回数据</param>
        /// <param name="error">返回错误信息</param>
        public static bool Tax_ControlInfo(string qysh, string qymc,string account, string pwd, out List<SBXX> SBXXs, out string error)
        {
            error = "";
            SBXXs = new List<SBXX>();
            TaxControlInfo TaxControlInfo = new TaxControlInfo();
            var Saas = new SaasClass();
            // An empty account returns false before any Saas call, and SBXXs stays an empty list.
            if (string.IsNullOrEmpty(account)) return false;
            try
            {
                //企业注册
                if (SaasRegister(qysh, qymc, out error))
                {
                    //发票管控信息查询
                    if (Saas.Tax_ControlInfo(qysh, out TaxControlInfo, out error))
                    {
                        // The Saas control info is serialized, reshaped with the "Saas" tag into a
                        // JSON list, and deserialized as List<SBXX>.
                        SBXXs = JsonConvert.DeserializeObject<List<SBXX>>(ModelFuncSB.changeToSBXX(JsonConvert.SerializeObject(TaxControlInfo), "Saas"));
                        return true;
                    }
                    return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 静态上线
        /// </summary>
        public static bool SBConnectStatic(string qysh, string fjh, string qymc, string account, string pwd, ref bool online, out string error)
        {
            error = "";
            // An empty account returns false before registration, and online keeps the value
            // passed in.
            if (string.IsNullOrEmpty(account)) return false;
            var Saas = new SaasClass();
            try
            {
                //企业注册
                if (SaasRegister(qysh, qymc, out error))
                {
                    // Success depends on an empty error message, not on the online value, so a
                    // device reported offline with no error still returns true.
                    online = Saas.SBConnectStatic(qysh, fjh, out error);
                    if (string.IsNullOrEmpty(error)) return true;
                    return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 上海诺诺授权税控设备领票额度查询
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="SBXXs">返回数据</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="account">诺诺账号</param>
        /// <param name="pwd">诺诺密码</param>
        public static bool nono_querypzxx(string qysh, out List<SBXX> SBXXs, out string error, string account = "", string pwd = "")
        {
            error = "";
            SBXXs = new List<SBXX>();
            pzxxdata pzxxdata = new pzxxdata();
            try
            {
                // The device quota configuration is the required step. Once it succeeds, the
                // method returns true even if the stock query that follows fails.
                if (DeviceMonitorApi.QueryConfigInfo(qysh, ref error, ref pzxxdata, account, pwd, ""))
                {
                    SBXXs = JsonConvert.DeserializeObject<List<SBXX>>(ModelFuncSB.changeToSBXX(JsonConvert.SerializeObject(pzxxdata), "nono"));
                    kcxxdata kcxxdata = new kcxxdata();
                    if (DeviceMonitorApi.QueryStockInfo(qysh, ref error, ref kcxxdata, account, pwd, ""))
                    {
                        foreach (var sbxx in SBXXs)
                        {
                            // An online value of "-1" triggers a status query for that device. Its
                            // error goes to error1, so a failure leaves the device at "-1" and
                            // leaves error unchanged.
                            if (sbxx.online == "-1")
                            {
                                onlineStatusdata onlineStatusdata = new onlineStatusdata();
                                string error1 = "";
                                if (DeviceMonitorApi.onlineStatus(qysh, ref error1, sbxx.sbbh, sbxx.fjh, ref onlineStatusdata, account, pwd, ""))
                                    sbxx.online = onlineStatusdata.onlineStatus;
                            }
                            // Stock is matched by a machineCode equal to the device's sbbh, and
                            // only the first matching entry is used.
                            List<kcxxlist> kcxxlist = kcxxdata.list.Where(t => t.machineCode == sbxx.sbbh).ToList();
                            if (kcxxlist.Count > 0)
                            {
                                foreach (var pzsqxx in sbxx.pzsqxx)
                                {
                                    // Stock lines are mapped to FPXX type codes with the "nono"
                                    // tag, and lines with an empty invoiceRemainNum are skipped.
                                    // fpkc is reset to "0" and then summed, so counts "30" and
                                    // "20" give "50". A non-numeric count makes int.Parse throw,
                                    // which the catch turns into false.
                                    List<kcxxinvoiceStockVos> kcxxinvoiceStockVos = kcxxlist[0].invoiceStockVos.Where(t => ModelFunc.fpzlToFPXX("",t.invoiceLineName, "nono") == pzsqxx.fpzl_dm && !string.IsNullOrEmpty(t.invoiceRemainNum)).ToList();
                                    if (kcxxinvoiceStockVos.Count > 0)
                                    {
                                        pzsqxx.fpkc = "0";
                                        foreach (var invoice in kcxxinvoiceStockVos)
                                        {
                                            pzsqxx.fpkc = (int.Parse(pzsqxx.fpkc) + int.Parse(invoice.invoiceRemainNum)).ToString();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// The application code sent with every SaasRegister check and registration. fpxxAll passes
        /// the same value as a literal.
        /// </summary>
        private static string SaasSqbm = "130100";
    }
}
