/*
 * Turns one JSON request into one JSON reply for a tax-control device plugged into the machine: a
 * tax disk, tax-control tray, tax UKey or digital certificate. The request runs Main, then run,
 * then func, which checks the license and dispatches on the request's func value to a query or
 * password handler. Every handler first pins the session to a single detected device type through
 * sblxOnly, whose cache is static and is cleared by run before each request. Failures are reported
 * in the reply's state.code and state.detail rather than thrown, and run serialises requests with
 * a lock.
 */
using System;
using Newtonsoft.Json;
using Common;
using GetDeviceMsg.JSP;
using GetDeviceMsg.Windows;

namespace GetDeviceMsg
{
    public class Program
    {
        /// <summary>
        /// Held by run so that only one request at a time touches the static sblxOnly cache and the
        /// device.
        /// </summary>
        private static readonly object lockState = new object();
        /// <summary>
        /// 先以管理员身份打开这个操作
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string Main(string[] args)
        {
            
           
            // With no argument there is no request to run, so an empty string is returned instead
            // of a JSON reply.
            if (args.Length < 1) {
                return "";
            }
            else {
                var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                System.Windows.Forms.Application.EnableVisualStyles();
                var principal = new System.Security.Principal.WindowsPrincipal(identity);

                // Device access runs only under an administrator token; otherwise a 400 reply says
                // admin rights are needed and nothing is dispatched.
                if (principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
                {
                    return run(args[0]);
                }
                else {
                    var state_base = new state_base();
                    state_base.state.code = "400";
                    state_base.state.detail = "需要管理员权限启动";
                    return JsonConvert.SerializeObject(state_base);
                }

                
            }
        }
        /// <summary>
        /// Runs the first argument and discards the result, with no argument-count or administrator
        /// check.
        /// </summary>
        static void Main1(string[] args)
        {
            run(args[0]);
        }
        public static string func(string data) {
            // Sets the working directory to the assembly's folder so that relative paths used by
            // the device calls resolve next to the DLL, whatever directory the caller started
            // from.
            System.IO.Directory.SetCurrentDirectory(getDllPath());
            in_base in_base = JsonConvert.DeserializeObject<in_base>(data);
            state_base state_base = new state_base();
            // Pre-set to 400 so that both the license rejection and the unknown-function reply
            // below go out as failures; handlers that dispatch build their own replies.
            state_base.state.code = "400";
            if (in_base.license != "YOUR-LICENSE-KEY") {
                state_base.state.detail = "未授权";
                return JsonConvert.SerializeObject(state_base);
            }
            switch (in_base.func) {
                case "finddevice":
                    return finddevice(data);
                case "ZSXXCX":
                    return ZSXXCX(data);
                case "ZSXXCXonlyocx":
                    // Same query as ZSXXCX, but for type "0" the hardware read is skipped so that
                    // only the OCX path and the certificate fallback run.
                    return ZSXXCX(data,true);
                
                case "ZSKLYZ":
                    return ZSKLYZ(data);
                case "ZSKLXG":
                    return ZSKLXG(data);
                case "SBXXCX":
                    return SBXXCX(data);
                case "SBKLYZ":
                    return SBKLYZ(data);
                case "SBKLXG":
                    return SBKLXG(data);
            }
            state_base.state.detail="不支持的方法";
            return JsonConvert.SerializeObject(state_base);
        }
        /// <summary>
        /// Fills result.sblxs with the detected device types, trying EquipExist_exe first and
        /// EquipExist only if that returns false. The reply is marked 400 only when both calls
        /// return false, so an empty list with no error means no device was found.
        /// </summary>
        public static string finddevice(string data)
        {
            finddevice result = new finddevice();
            if (!EquipInfo.EquipExist_exe(ref result.sblxs))
            {
                if (!EquipInfo.EquipExist(ref result.sblxs))
                {
                    result.state.code = "400";
                    result.state.detail = "内部异常";
                }
            }
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 确保接口只能获取同一个设备的信息,如果先调用,判断获得一个设备，那么缓存设备类型，方法返回真，如果请求的设备与缓存的设备不一致，那么返回假
        /// 如果先请求出来多个设备，那么全部无法使用
        /// 如果先请求出来没有设备，那么也是无法使用
        /// 一定是有一个设备才可以用
        /// </summary>
        /// <param name="sblx"></param>
        /// <returns></returns>
        static bool sblxOnly_State = false;
        static string sblxOnly_Sblx = "";
        /// <summary>
        /// Returns false only when an exception is caught. Otherwise it returns true and reports
        /// the outcome in state_base.state.code: 200 with sblx set to the single detected type, or
        /// 400 with a reason. The first successful call caches the type, so later calls in the same
        /// request return it at once and overwrite any sblx the caller passed. An empty sblx is
        /// filled with the detected type, and a non-empty one must match it.
        /// </summary>
        public static bool sblxOnly(ref string sblx, ref state_base state_base)
        {
            try
            {
                if (sblxOnly_State)
                {
                    state_base.state.code = "200";
                    sblx = sblxOnly_Sblx;
                    return true;
                }
                state_base.state.code = "400";
                // Goes through the JSON form of finddevice, so it sees the same codes and list a
                // client would get.
                finddevice finddevice = JsonConvert.DeserializeObject<finddevice>(Program.finddevice(""));
                if (finddevice.state.code == "400")
                {
                    state_base.state.detail = "获取设备类型异常";
                    // True with code 400 is a handled refusal, not an internal error; callers
                    // check the code after a true result.
                    return true;
                }
                else
                {
                    if (finddevice.sblxs.Count > 1)
                    {
                        state_base.state.detail = "检测到插入多台税控设备";
                        return true;
                    }
                    if (finddevice.sblxs.Count == 0)
                    {
                        state_base.state.detail = "没有检测到税控设备";
                        return true;
                    }
                    // Only this branch leads on to the cache; zero or several devices have already
                    // returned 400 above.
                    if (finddevice.sblxs.Count == 1)
                    {
                        if (string.IsNullOrEmpty(sblx))
                        {
                            sblx = finddevice.sblxs[0];
                        }
                        else
                        {
                            if (finddevice.sblxs[0] != sblx)
                            {

                                state_base.state.detail = "请求的税控设备与插入的不一致";
                                return true;
                            }
                        }
                    }
                }
                state_base.state.code = "200";
                sblxOnly_State = true;
                sblxOnly_Sblx = sblx;
                return true;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Gathers the company tax number, name, region code, device number, tax office and
        /// extension number, trying sources in order until qysh is non-empty. The order depends on
        /// the device type. After the switch, any type still lacking qysh gets the
        /// digital-certificate read. An empty qysh at the end is the only failure test and gives a
        /// 400 reply.
        /// </summary>
        public static string ZSXXCX(string data,bool onlyocx=false)
        {
            var param = JsonConvert.DeserializeObject<cardquerydata>(data);
           

            var outcardquery = new outcardquery();
            // Trim lets a padded type such as " 0" still match the detected type in sblxOnly.
            var sblx = param.data.sblx.Trim();

            //取出来的数据存放地方
            var qysh = "";
            var qymc = "";
            var dqbm = "";
            var sbbh = "";
            var swjgdm = "";
            var swjg = "";
            var fjh = "";


            state_base state_base = new state_base();
            if (sblxOnly(ref sblx, ref state_base))
            {
                // A refused device check ends the query with the reason from sblxOnly; a false
                // result (an exception) gives the generic internal-error reply instead.
                if (state_base.state.code == "400")
                {
                    outcardquery.state.code = "400";
                    outcardquery.state.detail = state_base.state.detail;
                    return JsonConvert.SerializeObject(outcardquery);
                }
            }
            else {
                outcardquery.state.code = "400";
                outcardquery.state.detail = "内部错误";
                return JsonConvert.SerializeObject(outcardquery);
            }
                  

           
            // Reuses the caller's device password so that cardquery_hard can read the hardware
            // through SBXXCX with the same credentials.
            var devicequerydata = new devicequerydata();
            devicequerydata.data.sblx = sblx;
            devicequerydata.data.sbkl = param.data.sbkl;
            LogHelper.WriteLine("sblx=>" + sblx);
            switch (sblx) {
                //金税盘
                case "0":
                    //获取信息
                    if (!onlyocx) cardquery_hard(devicequerydata, ref qysh, ref qymc, ref sbbh, ref dqbm, ref swjgdm, ref swjg, ref fjh);
                    // An empty tax number means the hardware read failed or was skipped (onlyocx),
                    // so the OCX control is tried next.
                    if (string.IsNullOrEmpty(qysh))
                    {
                        GetDeviceMsg.TaxCert.Dev_TaxCert.CryptCtl_ocx(int.Parse(sblx),getDllPath(), ref qysh, ref qymc, ref sbbh, ref dqbm, ref swjgdm, ref swjg, ref fjh);
                    }
                    break;
                case "3":
                    GetDeviceMsg.TaxCert.Dev_TaxCert.getDigitalCertInfo(int.Parse(sblx), ref qysh, ref qymc, ref sbbh, ref dqbm, ref swjgdm, ref swjg, ref fjh);
                    if (string.IsNullOrEmpty(qysh))
                    {
                        GetDeviceMsg.TaxCert.Dev_TaxCert.CryptCtl_ocx(int.Parse(sblx), getDllPath(), ref qysh, ref qymc, ref sbbh, ref dqbm, ref swjgdm, ref swjg, ref fjh);
                    }
                    break;
                //三代税控盘　
                case "2":
                //三代税务UKEY
                case "4":
                        cardquery_hard(devicequerydata, ref qysh, ref qymc, ref sbbh, ref dqbm, ref swjgdm, ref swjg, ref fjh);
                        if (string.IsNullOrEmpty(qysh))
                        {
                            GetDeviceMsg.TaxCert.Dev_TaxCert.CryptCtl_ocx(int.Parse(sblx), getDllPath(), ref qysh, ref qymc, ref sbbh, ref dqbm, ref swjgdm, ref swjg, ref fjh);
                        }
                        // Types "2" and "4" always report extension number "0", whatever the
                        // readers returned.
                        fjh = "0";
                    break;
               

            }
            // Runs for every type, including types the switch does not list, whenever no earlier
            // source produced a tax number.
            if (string.IsNullOrEmpty(qysh))
            {
                GetDeviceMsg.TaxCert.Dev_TaxCert.getDigitalCertInfo(int.Parse(sblx), ref qysh, ref qymc, ref sbbh, ref dqbm, ref swjgdm, ref swjg, ref fjh);
            }
            if (sblx == "0")
            {
                // For type "0" the extension number is always taken from DevJsp, replacing any
                // value read above.
                GetDeviceMsg.JSP.DevJsp.getNewTaxCodeAndMachinNo(ref fjh);
            }
            outcardquery.data.qysh = qysh;
            outcardquery.data.qymc = qymc;
            outcardquery.data.dqbm = dqbm;
            outcardquery.data.sbbh = sbbh;
            outcardquery.data.sblx = sblx;
            outcardquery.data.swjg = swjg;
            outcardquery.data.swjgdm = swjgdm;
            outcardquery.data.fjh = fjh;
            if (string.IsNullOrEmpty(qysh))
            {
                outcardquery.state.code = "400";
                outcardquery.state.detail = "未安装Ukey证书驱动";
            }
            //outcardquery直接返回客户端
            return JsonConvert.SerializeObject(outcardquery);
        }
        /// <summary>
        /// 这个方法只能由ZSXXCX调用，因为内部有格式化成outcardquery的代码
        /// </summary>
        /// <param name="devicequerydata"></param>
        /// <param name="qysh"></param>
        /// <param name="qymc"></param>
        /// <param name="sbbh"></param>
        /// <param name="dqbm"></param>
        /// <param name="swjg"></param>
        /// <param name="swjgdm"></param>
        public static void cardquery_hard(devicequerydata devicequerydata, ref string qysh, ref string qymc, ref string sbbh, ref string dqbm,ref string swjgdm,ref string swjg,ref string fjh) {
            var outdevicequery = JsonConvert.DeserializeObject<outdevicequery>(SBXXCX(JsonConvert.SerializeObject(devicequerydata)));
            if (outdevicequery.state.code == "901")
            {
                outdevicequery.state.code = "200";
                outdevicequery.state.detail = "";
            }
            if (outdevicequery.state.code == "200")
            {
                qysh = outdevicequery.data.qysh;
                qymc = outdevicequery.data.qymc;
                dqbm = outdevicequery.data.dqbm;
                sbbh = outdevicequery.data.sbbh;
                swjg = outdevicequery.data.swjg;
                swjgdm = outdevicequery.data.swjgdm;
                fjh = outdevicequery.data.fjh;
            }
        }
        /// <summary>
        /// Reads device details by type and, on success, works out the monthly status flags cbzt
        /// and qkzt for each invoice type and for the device as a whole. The 901 code means data
        /// came back without a device password; it skips the flag step but is returned as is.
        /// </summary>
        public static string SBXXCX(string data) {
            var devicequerydata = JsonConvert.DeserializeObject<devicequerydata>(data);
            var outdevicequery = new outdevicequery();
            var devicequery = new devicequery();

            state_base state_base = new state_base();
            // Passed by ref, so after this call the request's sblx holds the detected type and the
            // switch below dispatches on it.
            if (sblxOnly(ref devicequerydata.data.sblx, ref state_base))
            {
                if (state_base.state.code == "400")
                {
                    outdevicequery.state.code = "400";
                    outdevicequery.state.detail = state_base.state.detail;
                    return JsonConvert.SerializeObject(outdevicequery);
                }
            }
            else
            {
                outdevicequery.state.code = "400";
                outdevicequery.state.detail = "内部错误";
                return JsonConvert.SerializeObject(outdevicequery);
            }

            switch (devicequerydata.data.sblx) {
                case "0":
                    if (JSP.JSPC.SKSBXXCX(ref devicequery) == false)
                    {
                        outdevicequery.state.code = "400";
                    }
                    break;
                case "2":
                    if (string.IsNullOrEmpty(devicequerydata.data.sbkl))
                    {
                        // The read still runs without a password, but its detail is replaced by
                        // the 901 notice below, so only partial data is returned.
                        SKP.SKPC.SKPXXCX(devicequerydata, ref devicequery, ref outdevicequery.state.detail);
                        outdevicequery.state.detail = "税控盘必须输入设备口令";
                        outdevicequery.state.code = "901";
                    }
                    else {
                        if (SKP.SKPC.SKPXXCX(devicequerydata, ref devicequery, ref outdevicequery.state.detail) == false)
                        {
                            outdevicequery.state.code = "400";
                        }
                    }
                    break;
                case "4":
                    if (string.IsNullOrEmpty(devicequerydata.data.sbkl))
                    {
                        SwukeyFun.getSwUKeyInfo(devicequerydata, ref devicequery, ref outdevicequery.state.detail);
                        outdevicequery.state.detail = "税务UKey未输入设备口令会导致信息不全";
                        outdevicequery.state.code = "901";
                    }
                    else
                    {
                        if (SwukeyFun.getSwUKeyInfo(devicequerydata, ref devicequery, ref outdevicequery.state.detail) == false)
                        {
                            outdevicequery.state.code = "400";
                        }
                    }
                    break;
                case"3":
                    outdevicequery = JsonConvert.DeserializeObject<outdevicequery>(ZSXXCX(data));
                    devicequery = outdevicequery.data;
                    break;
                default:
                    outdevicequery.state.code = "400";
                    outdevicequery.state.detail = "不支持此类型的设备";
                    break;
            }

            
            // Set after the switch so the reply names the detected type even when the reader did
            // not fill sblx.
            devicequery.sblx = devicequerydata.data.sblx;
            outdevicequery.data = devicequery;
            if (outdevicequery.state.code == "200") {
                //税控总表
                outdevicequery.data.cbzt = "1";
                outdevicequery.data.qkzt = "1";
                foreach (var item in outdevicequery.data.fplx) {
                    // qkzt is "1" when the invoice deadline kpjzrq falls in the month after dqsz.
                    // For example, dqsz in month M and kpjzrq anywhere in month M+1 gives "1"; any
                    // other month gives "0".
                    item.qkzt = getDate(item.kpjzrq).ToString("yyyyMM") == getDate(outdevicequery.data.dqsz).AddMonths(1).ToString("yyyyMM") ? "1" : "0";
                    // When qkzt is "0", cbzt is "1" only if zxbsrq is later than the last day of
                    // the month before dqsz. Subtracting dqsz's own day count gives that day, so a
                    // dqsz on day 15 becomes day 0 of its month. An unparseable dqsz makes the
                    // bound DateTime.MinValue, so any parseable zxbsrq then counts.
                    item.cbzt = item.qkzt == "1" ? "1" : (getDate(item.zxbsrq) > (getDate(outdevicequery.data.dqsz) == DateTime.MinValue ? DateTime.MinValue : getDate(outdevicequery.data.dqsz).AddDays(-getDate(outdevicequery.data.dqsz).Day)) ? "1" : "0");
                    if (item.cbzt == "0") outdevicequery.data.cbzt = "0";
                    if (item.qkzt == "0") outdevicequery.data.qkzt = "0";
                }
            
            }
            return JsonConvert.SerializeObject(outdevicequery);
        }
        /// <summary>
        /// Turns compact digit strings into dates: 8 to 13 characters read only the first eight as
        /// yyyyMMdd, and exactly 14 read yyyyMMddHHmmss. Any other length, or text TryParse
        /// rejects, gives DateTime.MinValue, which the comparisons above treat as earliest.
        /// </summary>
        static DateTime getDate(string date) {
            DateTime dateTime = DateTime.MinValue;
            if (date.Length >= 8 && date.Length < 14)
            {
                DateTime.TryParse(date.Substring(0, 4) + "-" + date.Substring(4, 2) + "-" + date.Substring(6, 2),out dateTime);
            }
            if (date.Length==14)
            {
                DateTime.TryParse(date.Substring(0, 4) + "-" + date.Substring(4, 2) + "-" + date.Substring(6, 2)+" "+ date.Substring(8, 2) + ":" + date.Substring(10, 2) + ":" + date.Substring(12, 2), out dateTime);
            }
            return dateTime;
        }
        /// <summary>
        /// Confirms that the plugged-in device matches the request before a password operation. It
        /// returns false only on an exception; otherwise it returns true with outcardcheck at 200
        /// or 400 and a reason. It also hands back, through outcardquery, the ZSXXCX reply it used,
        /// which SBKLXG passes on.
        /// </summary>
        public static bool devicecheck(cardcheckdata cardcheckdata, ref outcardcheck outcardcheck, ref outcardquery outcardquery)
        {
            try
            {
                outcardcheck.state.code = "400";
                // At least one of device number or extension number must be given, since one of
                // them is compared below.
                if (string.IsNullOrEmpty(cardcheckdata.data.sbbh)&&string.IsNullOrEmpty(cardcheckdata.data.fjh))
                {
                    outcardcheck.state.detail = "设备编号和分机号至少有一个";
                    return true;
                }

                //获取到设备参数
                finddevice finddevice = JsonConvert.DeserializeObject<finddevice>(Program.finddevice(""));
                if (finddevice.state.code == "400")
                {
                    outcardcheck.state.detail = "获取设备类型异常";
                    return true;
                }
                else
                {
                    if (finddevice.sblxs.Count > 1)
                    {
                        outcardcheck.state.detail = "检测到插入多台税控设备";
                        return true;
                    }
                    if (finddevice.sblxs.Count == 0)
                    {
                        outcardcheck.state.detail = "未检测到税控设备";
                        return true;
                    }

                    //获取税控设备信息
                    var cardquerydata = new cardquerydata();
                    cardquerydata.data.sblx = finddevice.sblxs[0];
                    // The query uses the detected type, not the request's, so the comparison below
                    // is against whatever device is actually present.
                    outcardquery = JsonConvert.DeserializeObject<outcardquery>(ZSXXCX(JsonConvert.SerializeObject(cardquerydata)));

                    //信息比对
                    if (outcardquery.data.qysh != cardcheckdata.data.qysh)
                    {
                        outcardcheck.state.detail = "插入的税控设备的税号与请求的不一致";
                        return true;
                    }
                    if (!string.IsNullOrEmpty(cardcheckdata.data.sbbh)&&cardcheckdata.data.sbbh != outcardquery.data.sbbh)
                    {
                        outcardcheck.state.detail = "插入的税控设备编号与请求的不一致";
                        return true;
                    }
                    if (!string.IsNullOrEmpty(cardcheckdata.data.fjh)) {
                        // The extension number is checked only when both sides have one, so a
                        // device that reports none passes this step.
                        if (!string.IsNullOrEmpty(outcardquery.data.fjh)&&cardcheckdata.data.fjh != outcardquery.data.fjh)
                        {
                            outcardcheck.state.detail = "插入的税控设备分机号与请求的不一致";
                            return true;
                        }
                    }
                }
                outcardcheck.state.code = "200";
                return true;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Verifies the certificate password after devicecheck passes. Each type tries two methods
        /// and fails only if both return false. For type "0" the OCX method goes first and then
        /// JSPC; for "2" and "4" the device library goes first and then the OCX. On success the
        /// reply keeps the 200 code set by devicecheck.
        /// </summary>
        public static string ZSKLYZ(string data) {
            var cardcheckdata = JsonConvert.DeserializeObject<cardcheckdata>(data);
            var outcardcheck = new outcardcheck();
            var outcardquery = new outcardquery();

            if (devicecheck(cardcheckdata, ref outcardcheck, ref outcardquery))
            {
                if (outcardcheck.state.code == "400")
                {
                    // data.code is emptied on every failure path so that a 400 reply never carries
                    // a result code.
                    outcardcheck.data.code = "";
                    return JsonConvert.SerializeObject(outcardcheck);
                }
            }
            else
            {
                outcardcheck.state.code = "400";
                outcardcheck.state.detail = "程序发生错误";
                outcardcheck.data.code = "";
                return JsonConvert.SerializeObject(outcardcheck);
               
            }

            //在这里执行业务
            switch (cardcheckdata.data.sblx) {
                //金税盘
                case "0":
                    //读完优先使用ocx内置的解锁方法，不成功再使用底层方法
                    if (TaxCert.Dev_TaxCert.ZSKLYZ(getDllPath(), cardcheckdata.data.zskl, ref outcardcheck.data) == false)
                    {
                        if (JSPC.ZSKLYZ(cardcheckdata.data.zskl, ref outcardcheck.data)==false) {
                            outcardcheck.state.code = "400";
                            outcardcheck.data.code = "";
                            return JsonConvert.SerializeObject(outcardcheck);
                        }
                    }
                    break;
                case "2":
                    if (SKP.SKPC.ZSKLYZ(cardcheckdata.data.zskl, ref outcardcheck.data) == false)
                    {
                        if (TaxCert.Dev_TaxCert.ZSKLYZ(getDllPath(), cardcheckdata.data.zskl, ref outcardcheck.data) == false) {
                            outcardcheck.state.code = "400";
                            outcardcheck.data.code = "";
                            return JsonConvert.SerializeObject(outcardcheck);
                        }
                    }
                    break;
                case "4":
                    if (SwukeyFun.ZSKLJY(cardcheckdata.data.zskl, ref outcardcheck.data) == false)
                    {
                        if (TaxCert.Dev_TaxCert.ZSKLYZ(getDllPath(), cardcheckdata.data.zskl, ref outcardcheck.data) == false) {
                            outcardcheck.state.code = "400";
                            outcardcheck.data.code = "";
                            return JsonConvert.SerializeObject(outcardcheck);
                        }
                    }
                   
                    break;
                default:
                    outcardcheck.state.code = "400";
                    outcardcheck.state.detail = "不支持此类型的设备";
                    outcardcheck.data.code = "";
                    break;
            }
            return JsonConvert.SerializeObject(outcardcheck);
        }

        /// <summary>
        /// Reads the same JSON twice: as cardcheckdata for the device match and as cardmodifydata
        /// for the old and new certificate passwords. Type "0" has only the OCX method, while "2"
        /// and "4" fall back to it when their own library returns false.
        /// </summary>
        public static string ZSKLXG(string data) {
            cardcheckdata cardcheckdata = JsonConvert.DeserializeObject<cardcheckdata>(data);
            cardmodifydata cardmodifydata = JsonConvert.DeserializeObject<cardmodifydata>(data);
            var outcardcheck = new outcardcheck();
            var outcardquery = new outcardquery();

            if (devicecheck(cardcheckdata, ref outcardcheck, ref outcardquery)) { if (outcardcheck.state.code == "400") return JsonConvert.SerializeObject(outcardcheck); }
            else
            {
                outcardcheck.state.code = "400";
                outcardcheck.state.detail = "程序发生错误";
                return JsonConvert.SerializeObject(outcardcheck);
            }

            //根据设备类型执行
            switch (cardcheckdata.data.sblx)
            {
                //金税盘
                case "0":
                    if (TaxCert.Dev_TaxCert.ZSKLXG(getDllPath(), cardmodifydata.data.zskl, cardmodifydata.data.zsklnew, ref outcardcheck.data) == false)
                    {
                        outcardcheck.state.code = "400";
                        return JsonConvert.SerializeObject(outcardcheck);
                    }
                    break;
                case "2":
                    if (SKP.SKPC.ZSKLXG(cardmodifydata.data.zskl, cardmodifydata.data.zsklnew, ref outcardcheck.data) == false)
                    {
                        if (TaxCert.Dev_TaxCert.ZSKLXG(getDllPath(), cardmodifydata.data.zskl, cardmodifydata.data.zsklnew, ref outcardcheck.data) == false)
                        {
                            outcardcheck.state.code = "400";
                            return JsonConvert.SerializeObject(outcardcheck);
                        }
                    }
                    break;
                case "4":
                    if (SwukeyFun.ZSKLXG(cardmodifydata.data.zskl, cardmodifydata.data.zsklnew, ref outcardcheck.data) == false)
                    {
                        if (TaxCert.Dev_TaxCert.ZSKLXG(getDllPath(), cardmodifydata.data.zskl, cardmodifydata.data.zsklnew, ref outcardcheck.data) == false)
                        {
                            outcardcheck.state.code = "400";
                            return JsonConvert.SerializeObject(outcardcheck);
                        }
                    }
                    break;
                default:
                    outcardcheck.state.code = "400";
                    outcardcheck.state.detail = "不支持此类型的设备";
                    break;
            }
            return JsonConvert.SerializeObject(outcardcheck);
        }

        /// <summary>
        /// Verifies the device password; only types "2" and "4" are supported. The request is
        /// copied into a cardcheckdata so the shared devicecheck can match the device first, and
        /// each supported case returns from inside the switch.
        /// </summary>
        public static string SBKLYZ(string data) {
            var sbkldata = JsonConvert.DeserializeObject<sbkldata>(data);
            var outcardcheck = new outcardcheck();
            var outcardquery = new outcardquery();

            //通过cardcheckdata来入参，使用到状态码来判断业务是否执行成美

            var cardcheckdata = new cardcheckdata();
            cardcheckdata.data.fjh = sbkldata.data.fjh;
            cardcheckdata.data.qysh = sbkldata.data.qysh;
            cardcheckdata.data.sbbh = sbkldata.data.sbbh;
            cardcheckdata.data.sblx = sbkldata.data.sblx;


            if (devicecheck(cardcheckdata, ref outcardcheck, ref outcardquery))
            {
                if (outcardcheck.state.code == "400")
                {
                    outcardcheck.data.code = "";
                    return JsonConvert.SerializeObject(outcardcheck);
                }
            }
            else
            {
                outcardcheck.state.code = "400";
                outcardcheck.state.detail = "程序发生错误";
                outcardcheck.data.code = "";
                return JsonConvert.SerializeObject(outcardcheck);

            }
            //在这里执行业务
            switch (cardcheckdata.data.sblx)
            {
                case "2":
                    // For the tray, a read of its details with the old password serves as the
                    // password check.
                    if (SKP.SKPC.SKPXXCX(sbkldata.data.sbklold,ref outcardcheck.data) == false)
                    {
                        outcardcheck.state.code = "400";
                        outcardcheck.data.code = "";
                    }
                    return JsonConvert.SerializeObject(outcardcheck);
                case "4":
                    if (SwukeyFun.SBKLJY(sbkldata.data.sbklold, ref outcardcheck.data) == false)
                    {
                        outcardcheck.state.code = "400";
                        outcardcheck.data.code = "";
                    }
                    return JsonConvert.SerializeObject(outcardcheck);
                
            }
            outcardcheck.state.code = "400";
            outcardcheck.state.detail = "不支持此类型的设备";
            outcardcheck.data.code = "";
            return JsonConvert.SerializeObject(outcardcheck);
        }
        /// <summary>
        /// Changes the device password for types "2" and "4" after devicecheck passes. For the
        /// tray, the device details from devicecheck's outcardquery are passed to SKPC.SBKLXG with
        /// the old and new passwords.
        /// </summary>
        public static string SBKLXG(string data) {
            cardcheckdata cardcheckdata = JsonConvert.DeserializeObject<cardcheckdata>(data);
            sbklmodifydata sbklmodifydata = JsonConvert.DeserializeObject<sbklmodifydata>(data);
            var outcardcheck = new outcardcheck();
            var outcardquery = new outcardquery();

            if (devicecheck(cardcheckdata, ref outcardcheck, ref outcardquery)) { if (outcardcheck.state.code == "400") return JsonConvert.SerializeObject(outcardcheck); }
            else
            {
                outcardcheck.state.code = "400";
                outcardcheck.state.detail = "程序发生错误";
                return JsonConvert.SerializeObject(outcardcheck);
            }
            //根据设备类型执行
            switch (cardcheckdata.data.sblx)
            {
                case "2":
                    if (SKP.SKPC.SBKLXG(sbklmodifydata.data.sbklold, sbklmodifydata.data.sbklnew, outcardquery, ref outcardcheck.data) == false)
                    {
                        outcardcheck.state.code = "400";
                        outcardcheck.state.detail = "执行失败";
                        return JsonConvert.SerializeObject(outcardcheck);
                    }
                    break;
                case "4":
                    if (SwukeyFun.SBKLXG(sbklmodifydata.data.sbklold, sbklmodifydata.data.sbklnew, ref outcardcheck.data) == false)
                    {
                        outcardcheck.state.code = "400";
                        outcardcheck.state.detail = "执行失败";
                        return JsonConvert.SerializeObject(outcardcheck);
                    }
                    break;
                default:
                    outcardcheck.state.code = "400";
                    outcardcheck.state.detail = "不支持此类型的设备";
                    break;
            }
            return JsonConvert.SerializeObject(outcardcheck);
        }
        /// <summary>
        /// CodeBase is a file URI, so its path is unescaped (for example, %20 becomes a space)
        /// before the folder is taken. The trailing backslash lets callers append a file name
        /// directly.
        /// </summary>
        public static string getDllPath()
        {
            string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(codeBase);
            string path = Uri.UnescapeDataString(uri.Path);
            return System.IO.Path.GetDirectoryName(path) + "\\";
        }
        /// <summary>
        /// Runs one request under lockState. It first clears the sblxOnly cache so that each
        /// request detects the device again rather than reusing the previous request's type. Any
        /// exception that escapes func is logged and turned into a 400 internal-error reply, so
        /// callers always get JSON back.
        /// </summary>
        public static string run(string txtmsg)
        {
            lock (lockState)
            {
                //清空状态
                sblxOnly_State = false;
                sblxOnly_Sblx = "";
                try
                {
                    LogHelper.init();
                    return Program.func(txtmsg);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    var state_base = new state_base();
                    state_base.state.code = "400";
                    state_base.state.detail = "内部错误";
                    return JsonConvert.SerializeObject(state_base);
                }
            }
           
          
        }

    }
}
