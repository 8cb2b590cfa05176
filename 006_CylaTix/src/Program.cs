/*
 * Validates a request and the connected device, then hands off to task processing. Main fills a
 * PublicVar from args and asks CheckEquipInfo for device data, either from a preset findDevice
 * string or by loading a helper assembly through reflection. It then compares the device's Qysh
 * and Fjh with the request, fetches account settings from ObbezoSvrInft when needed, and verifies
 * the password for device type "4". Failed checks log a message, may post a progress error code
 * and call TaskCancel for the affected tasks; when TaskCancel returns false, TaskDoResultReturn
 * builds the result and Main returns early. Otherwise TaskDo and TaskDoResultReturn run, and
 * Retstring is returned; small envelope classes, Output and the registry lookups in Envirment
 * support this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelteNia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Common;
using System.ServiceProcess;



namespace CylaTix
{
    public class Program
    {

        /// <summary>
        /// Returns a string rather than an exit code. Retstring stays "" when Init fails or throws,
        /// or when the device lookup throws. Every later early return first goes through
        /// TaskDoResultReturn, so Retstring then carries a result.
        /// </summary>
        public static string Main(string[] args)
        {
            // A fresh PublicVar per call holds all state shared by the checks below. It is passed
            // by ref to CheckEquipInfo and the ObbezoTask methods, which fill its G_ fields and
            // result.
            PublicVar PublicVar = new PublicVar();
            string Retstring = "";

            LogHelper.WriteLine("开始执行tool0.0.1");
            try
            {
                // Init receives Qysh, Fjh and Sbbh of this same object by ref; a false return ends
                // the run with an empty string.
                if (PublicVar.Init(args, 
                    ref PublicVar.Qysh,
                    ref PublicVar.Fjh, 
                    ref PublicVar.Sbbh) == false)return Retstring;


            }
            catch(Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return Retstring;
            }

            //检查设备连接是否正确。
            string Tipmsg = "";
            try
            {
                // Builds the helper path two directory levels above AppPath. For AppPath C:\x\y\z,
                // GetParent gives C:\x\y and Parent gives C:\x, so the path is
                // C:\x\Device\GetDeviceMsg.dll; backslashes are then turned into the platform
                // separator.
                string deviceDll = (System.IO.Directory.GetParent(PublicVar.AppPath).Parent.FullName + "\\Device\\GetDeviceMsg.dll").Replace('\\', Path.DirectorySeparatorChar);
                // G_EquipConnect is true only when the device reply had code "200". That call also
                // fills G_Qysh, G_Fjh, G_Sblx and G_EquipNo, which all later comparisons read.
                PublicVar.G_EquipConnect= Envirment.CheckEquipInfo(ref PublicVar, deviceDll);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return Retstring;
            }
            // Three exclusive cases follow: no device, a device for a different Qysh, or a
            // matching Qysh where only Fjh is compared. In the first two, "销项发票数据" and then "抄报清卡"
            // are cancelled, and processing continues only while each TaskCancel returns true.
            if ( PublicVar.G_EquipConnect == false)
            {
                Tipmsg = "未连接税控设备";

                // OptID is a comma-separated list matched by exact items: "xx,jx" splits to
                // ["xx","jx"]. Progress code "28" is therefore posted only when "xx" is requested
                // and a progress value exists.
                List<string> optList = PublicVar.OptID.Split(',').ToList<string>();
                if (optList.Contains("xx"))
                {
                    if (string.IsNullOrEmpty(PublicVar.progress) == false)
                        InterfaceModel.Progress.addProgress(PublicVar.progress, PublicVar.Qysh, 2, 1, "", 1, "", new InterfaceModel.errorcode()
                        {
                            code = "28",
                            msg = Tipmsg
                        });
                }
                LogHelper.WriteLine(Tipmsg);
                if (PublicVar.ObbezoTask.TaskCancel("销项发票数据", Tipmsg) == false)
                {
                    ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                    return Retstring;
                }
                if (PublicVar.ObbezoTask.TaskCancel("抄报清卡", Tipmsg) == false)
                {
                    ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                    return Retstring;
                }
            }
            else if (PublicVar.Qysh != PublicVar.G_Qysh)
            {
                Tipmsg="连接的税控设备与请求企业不一致";
                List<string> optList = PublicVar.OptID.Split(',').ToList<string>();
                if (optList.Contains("xx"))
                {
                    if (string.IsNullOrEmpty(PublicVar.progress) == false)
                        InterfaceModel.Progress.addProgress(PublicVar.progress, PublicVar.Qysh, 2, 1, "", 1, "", new InterfaceModel.errorcode()
                        {
                            code = "29",
                            msg = Tipmsg
                        });
                }
                // Setting G_Sblx away from "4" also makes the later "4"-only password checks and
                // the password verification step skip this run.
                PublicVar.G_Sblx = "1";//如果连接的是跨启动盘，将设备类型写为1。抄报清卡中会用到
                LogHelper.WriteLine(Tipmsg);
                if (PublicVar.ObbezoTask.TaskCancel("销项发票数据", Tipmsg) == false)
                {
                    ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                    return Retstring;
                }
                if (PublicVar.ObbezoTask.TaskCancel("抄报清卡", Tipmsg) == false)
                {
                    ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                    return Retstring;
                }
                // Clearing Equip_Pwd for "jx" lets the settings fetch below supply it, since
                // Equip_Pwd is only filled from the service when empty.
                List<string> jxoptList = PublicVar.OptID.Split(',').ToList<string>();
                if (jxoptList.Contains("jx"))
                {
                    PublicVar.Equip_Pwd = "";
                }
                
            }
            else 
            {
                Tipmsg = "";

                // An empty requested Fjh adopts the device's own, so the comparison below can only
                // fail when a different Fjh was explicitly requested.
                if (string.IsNullOrEmpty(PublicVar.Fjh)) PublicVar.Fjh = PublicVar.G_Fjh;
                // Device type "4" skips the Fjh comparison entirely. For other types, a mismatch
                // sets Tipmsg and, with "xx", posts progress code "30".
                if (PublicVar.G_Sblx != "4"&& PublicVar.Fjh != PublicVar.G_Fjh)
                {
                    //如果不是税务UKey
                    Tipmsg = "连接的税控设备分机号与请求的不一致";
                    List<string> optList = PublicVar.OptID.Split(',').ToList<string>();
                    if (optList.Contains("xx"))
                    {
                        if (string.IsNullOrEmpty(PublicVar.progress) == false)
                            InterfaceModel.Progress.addProgress(PublicVar.progress, PublicVar.Qysh, 2, 1, "", 1, "", new InterfaceModel.errorcode()
                            {
                                code = "30",
                                msg = Tipmsg
                            });
                    }
                }
                // In this branch the order is reversed: "抄报清卡" is cancelled before "销项发票数据".
                if (Tipmsg != "") 
                {
                    LogHelper.WriteLine(Tipmsg );
                    if (PublicVar.ObbezoTask.TaskCancel("抄报清卡", Tipmsg) == false)
                    {
                        ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                        return Retstring;
                    }
                    
                    if (PublicVar.ObbezoTask.TaskCancel("销项发票数据", Tipmsg) == false)
                    {
                        ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                        return Retstring;
                    }
                    
                }
                

            }

            //检查参数表是否正确
            
            string errormsg = "";

            // resflag true means the settings below are treated as usable without asking the
            // service.
            bool resflag = false;

            // Settings count as already known when DZSWJ_TGC is set, or when both Etax_UserId and
            // Etax_Pwd are set, but only if "xx" is not requested. With "xx", resflag stays false
            // here, so getToken is always called.
            if (string.IsNullOrEmpty(PublicVar.DZSWJ_TGC) == false || (string.IsNullOrEmpty(PublicVar.Etax_UserId) == false && string.IsNullOrEmpty(PublicVar.Etax_Pwd) == false))
            {
                List<string> optList = PublicVar.OptID.Split(',').ToList<string>();
                if (!optList.Contains("xx"))
                {
                    resflag = true;
                }
            }
            if (resflag == false)
            {
                // getToken must succeed before getSetting runs. If it fails, resflag stays false
                // and the whole resflag block below is skipped; the run still reaches the
                // device-type "4" check and TaskDo.
                resflag = ObbezoSvrInft.getToken(ref errormsg);
                if (resflag)
                {
                    JObject qycxParams_jObject = JObject.Parse(PublicVar.QycxParams);
                    // fjh inside the query parameters is blanked, while PublicVar.Fjh is passed to
                    // getSetting as a separate argument.
                    qycxParams_jObject["fjh"] = "";


                    string equipPwd = "";
                    // getSetting writes QyLoginInfo, Etax_Id, Etax_UserId, Etax_Pwd and Equip_Id
                    // straight into PublicVar. The device password goes to a local instead, so it
                    // cannot overwrite one already present.
                    resflag = ObbezoSvrInft.getSetting(qycxParams_jObject.ToString(), PublicVar.G_Sblx, PublicVar.Fjh, PublicVar.G_EquipNo, 
                        ref PublicVar.QyLoginInfo, ref PublicVar.Etax_Id, ref PublicVar.Etax_UserId, ref PublicVar.Etax_Pwd, ref PublicVar.Equip_Id, ref equipPwd, ref errormsg);
                    // Keeps an Equip_Pwd supplied earlier; only an empty value is replaced by the
                    // service's.
                    if(string.IsNullOrEmpty(PublicVar.Equip_Pwd))PublicVar.Equip_Pwd = equipPwd;
                }

            }
            if (resflag)
            {
                // Passwords are logged as "******" when set and as empty otherwise, so their
                // presence is visible without their value.
                LogHelper.WriteLine("返回数据：" +
                    "QyLoginInfo:" + PublicVar.QyLoginInfo
                    + "Etax_Id:" + PublicVar.Etax_Id
                    + "Etax_UserId:" + PublicVar.Etax_UserId
                    + "Etax_Pwd:" + (string.IsNullOrEmpty(PublicVar.Etax_Pwd) ? "" : "******")
                    + "Equip_Id:" + PublicVar.Equip_Id
                    + "Equip_Pwd:" + (string.IsNullOrEmpty(PublicVar.Equip_Pwd) ? "" : "******")
                    + "errormsg:"+ errormsg
                    );
                List<string> optList = PublicVar.OptID.Split(',').ToList<string>();
                if (optList.Contains("xx"))
                {
                    //检查是 是否需要密码
                    if (PublicVar.G_Sblx == "4" && string.IsNullOrEmpty(PublicVar.Equip_Pwd))
                    {
                        Tipmsg = "未设置证书口令";
                        if (string.IsNullOrEmpty(PublicVar.progress) == false)
                        InterfaceModel.Progress.addProgress(PublicVar.progress, PublicVar.Qysh, 2, 1, "", 1, "", new InterfaceModel.errorcode()
                            {code = "14",msg = "未设置税务UKEY证书口令"});
                        LogHelper.WriteLine(Tipmsg);
                        if (PublicVar.ObbezoTask.TaskCancel("销项发票数据", Tipmsg) == false)
                        {
                            ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                            return Retstring;
                        }
                    }
                }
                List<string> optList1 = PublicVar.OptID.Split(',').ToList<string>();
                if (optList1.Contains("jx"))
                {
                    // For "jx", at least one of Etax_Pwd or Equip_Pwd must be present, otherwise
                    // code "15" is posted. The checks after this one can also match in the same
                    // run, so TaskCancel may be called more than once for "进项发票数据".
                    if (string.IsNullOrEmpty(PublicVar.Etax_Pwd) && string.IsNullOrEmpty(PublicVar.Equip_Pwd))
                    {
                        Tipmsg = "未设置证书口令和电子税务局账号密码";
                            if (string.IsNullOrEmpty(PublicVar.progress) == false)
                            InterfaceModel.Progress.addProgress(PublicVar.progress, PublicVar.Qysh, 1, 1, "", 1, "", new InterfaceModel.errorcode()
                                {code = "15",msg = "未设置证书口令和电子税务局账号密码"});
                            LogHelper.WriteLine(Tipmsg);
                        if (PublicVar.ObbezoTask.TaskCancel("进项发票数据", Tipmsg) == false)
                        {
                            ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                            return Retstring;
                        }

                    }
                    // 进项发票下载 在没有连接设备且没设置电子税务局密码时报错
                    if (PublicVar.G_EquipConnect==false&&string.IsNullOrEmpty(PublicVar.Etax_Pwd))
                    {
                        Tipmsg = "未连接设备且未设置电子税务局账号密码";
                        if (string.IsNullOrEmpty(PublicVar.progress) == false)
                            InterfaceModel.Progress.addProgress(PublicVar.progress, PublicVar.Qysh, 1, 1, "", 1, "", new InterfaceModel.errorcode()
                            {
                                    code = "16",
                                    msg = "未连接设备且未设置电子税务局账号密码"
                                });
                        Console.WriteLine(Tipmsg);
                        if (PublicVar.ObbezoTask.TaskCancel("进项发票数据", Tipmsg) == false)
                        {
                            ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                            return Retstring;
                        }

                    }
                    // 进项发票下载 在未连接该企业设备且没设置电子税务局密码时报错
                    else if (PublicVar.Qysh != PublicVar.G_Qysh && string.IsNullOrEmpty(PublicVar.Etax_Pwd))
                    {
                        Tipmsg = "未连接设备且未设置电子税务局账号密码";
                        if (string.IsNullOrEmpty(PublicVar.progress) == false)
                            InterfaceModel.Progress.addProgress(PublicVar.progress, PublicVar.Qysh, 1, 1, "", 1, "", new InterfaceModel.errorcode()
                            {
                                    code = "16",
                                    msg = "未连接设备且未设置电子税务局账号密码"
                                });
                        LogHelper.WriteLine(Tipmsg);
                        if (PublicVar.ObbezoTask.TaskCancel("进项发票数据", Tipmsg) == false)
                        {
                            ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                            return Retstring;
                        }

                    }
                }

                List<string> optList2 = PublicVar.OptID.Split(',').ToList<string>();
                if (optList2.Contains("cbqk"))
                {
                    // For "cbqk" with device type "4", a missing Equip_Pwd cancels "抄报清卡"; no
                    // progress entry is posted in this case.
                    if (PublicVar.G_Sblx == "4" && string.IsNullOrEmpty(PublicVar.Equip_Pwd))
                    {

                            Tipmsg = "未设置证书口令,税务UKEY在检测抄报清卡时需要设置证书口令";
                        LogHelper.WriteLine(Tipmsg);
                        if (PublicVar.ObbezoTask.TaskCancel("抄报清卡", Tipmsg) == false)
                        {
                            ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                            return Retstring;
                        }

                    }
                }
            }



            // 检查设备密码是否有误
            if (PublicVar.G_Sblx == "4")
            {
                string str = "{\"business\":\"SBKLJY\",\"sbkl\":\"" + PublicVar.Equip_Pwd + "\"}";
                // The SBKLJY request carries Equip_Pwd as sbkl. When doFun returns true, errormsg
                // is parsed as its JSON reply, replacing any earlier message held there; a false
                // return skips the whole check.
                if (SeldaVik.SwukeyFun.doFun(str, ref errormsg))
                {
                    JObject jobect = JObject.Parse(errormsg.Trim());
                    // Any returncode other than "0" is handled as a wrong password.
                    if (jobect["returncode"].ToString() != "0")
                    {
                        jobect = JObject.Parse(PublicVar.QycxParams);
                        // The template uses parentheses in place of braces because String.Format
                        // treats braces as placeholders. After formatting, "(" and ")" are
                        // replaced, so ("sbid":"{3}") becomes {"sbid":"<Equip_Id>"}. entId, userId
                        // and qysh are read from QycxParams, not from the device.
                        str = "(\"entId\":\"{0}\", \"userId\":\"{1}\", \"qysh\":\"{2}\", \"quip\":[(\"sbid\":\"{3}\",\"fjh\":\"\",\"password\":\"\",\"quip_no\":\"\",\"is_verify\":\"9\")])";
                        str = String.Format(str, (string)jobect["entId"], (string)jobect["userId"], jobect["qysh"].ToString(), PublicVar.Equip_Id)
                            .Replace("(", "{").Replace(")", "}");
                        // Saves an entry for Equip_Id with an empty password and is_verify "9".
                        // The reply placed in errormsg is not examined before the cancellations
                        // below.
                        ObbezoSvrInft.settingSave(str, ref errormsg);
                        Tipmsg = "税务UKey口令错误";
                        if (string.IsNullOrEmpty(PublicVar.progress) == false)
                            InterfaceModel.Progress.addProgress(PublicVar.progress, PublicVar.Qysh, 2, 1, "", 1, "", new InterfaceModel.errorcode()
                            {
                                code = "17",
                                msg = "税务UKey口令错误"
                            });
                        // A rejected password cancels both "销项发票数据" and "抄报清卡", in that order.
                        if (PublicVar.ObbezoTask.TaskCancel("销项发票数据", Tipmsg) == false)
                        {
                            ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                            return Retstring;
                        }
                        if (PublicVar.ObbezoTask.TaskCancel("抄报清卡", Tipmsg) == false)
                        {
                            ObbezoTask.TaskDoResultReturn(ref PublicVar, ref Retstring);
                            return Retstring;
                        }
                    }

                }
            }




            // G_Qysh takes the requested Qysh for "jx" or "xx" only after every comparison above.
            // TaskDo therefore sees the requested value even when the connected device reported
            // another.
            List<string> optList3 = PublicVar.OptID.Split(',').ToList<string>();
            if (optList3.Contains("jx"))
            {
                PublicVar.G_Qysh = PublicVar.Qysh;
            }
            List<string> optList4 = PublicVar.OptID.Split(',').ToList<string>();
            if (optList4.Contains("xx"))
            {
                PublicVar.G_Qysh = PublicVar.Qysh;
            }
            try
            {
                LogHelper.WriteLine("next=>TaskDo()");
                
                // TaskDo fills Retstring by ref, and TaskDoResultReturn then builds the final
                // result from the same PublicVar and Retstring. State set during the checks
                // reaches both calls this way.
                PublicVar.ObbezoTask.TaskDo(ref PublicVar, ref Retstring);
                LogHelper.WriteLine("next=>TaskDoResultReturn()");
                ObbezoTask.TaskDoResultReturn(ref PublicVar,ref Retstring);
                LogHelper.WriteLine("执行结束");
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                // If either call throws, Retstring keeps whatever was written before the
                // exception. A sync-log record keyed by resoutid gets the remark "发生异常" only when
                // saveResout is set.
                if (string.IsNullOrEmpty(PublicVar.saveResout) == false)
                {
                    updSyncLog resoutItem = new updSyncLog();
                    resoutItem.id = PublicVar.resoutid;
                    resoutItem.remark = "发生异常";
                    IXTADOR.IXTADOR_updSyncLog(resoutItem);
                    LogHelper.WriteLine(JsonConvert.SerializeObject(resoutItem));
                }
            }

            return Retstring;
        }

        
    }
    /// <summary>
    /// Response envelope with code, message and a JxData_Inner payload; XxData and CbqkData below
    /// follow the same shape.
    /// </summary>
    class JxData
    {
        private string _code;
        public string code
        {
            set { _code = value; }
            get { return _code; }
        }
        private string _message;
        public string message
        {
            set { _message = value; }
            get { return _message; }
        }
        private JxData_Inner _data;
        public JxData_Inner data
        {
            set { _data = value; }
            get { return _data; }
        }
    }
    
    class JxData_Inner
    {
        /// <summary>
        /// The short parameter ssq is stored in dqssq; the other three parameters keep their names.
        /// </summary>
        public JxData_Inner(string ssq,string ywjd,string fpzs,string hjhsje)
        {
            dqssq = ssq;
            this.ywjd = ywjd;
            this.fpzs = fpzs;
            this.hjhsje = hjhsje;
        }
        private string _dqssq;
        public string dqssq
        {
            set { _dqssq = value; }
            get { return _dqssq; }
        }
        private string _ywjd;
        public string ywjd
        {
            set { _ywjd = value; }
            get { return _ywjd; }
        }
        private string _fpzs;
        public string fpzs
        {
            set { _fpzs = value; }
            get { return _fpzs; }
        }
        private string _hjhsje;
        public string hjhsje
        {
            set { _hjhsje = value; }
            get { return _hjhsje; }
        }
    }
    /// <summary>
    /// Envelope that Output serializes for both success and failure.
    /// </summary>
    class XxData
    {
        private string _code;
        public string code
        {
            set { _code = value; }
            get { return _code; }
        }
        private string _message;
        public string message
        {
            set { _message = value; }
            get { return _message; }
        }
        private XxData_Inner _data;
        public XxData_Inner data
        {
            set { _data = value; }
            get { return _data; }
        }
    }
    
    class XxData_Inner
    {
        public XxData_Inner(string fpzs,string hjhsje)
        {
            this.fpzs = fpzs;
            this.hjhsje = hjhsje;
        }
        private string _fpzs;
        public string fpzs
        {
            set { _fpzs = value; }
            get { return _fpzs; }
        }
        private string _hjhsje;
        public string hjhsje
        {
            set { _hjhsje = value; }
            get { return _hjhsje; }
        }


    }

    /// <summary>
    /// Envelope for "cbqk" results, with a payload of two status strings.
    /// </summary>
    class CbqkData
    {

        private string _code;
        public string code
        {
            set { _code = value; }
            get { return _code; }
        }
        private string _message;
        public string message
        {
            set { _message = value; }
            get { return _message; }
        }
        private CbqkData_Inner _data;
        public CbqkData_Inner data
        {
            set { _data = value; }
            get { return _data; }
        }

    }
    class CbqkData_Inner
    {

        private string _cbzt;
        public string cbzt
        {
            set { _cbzt = value; }
            get { return _cbzt; }
        }
        private string _qkzt;
        public string qkzt
        {
            set { _qkzt = value; }
            get { return _qkzt; }
        }
    }

    /// <summary>
    /// Each method builds an XxData, serializes it with Newtonsoft, logs the JSON and returns it
    /// through txtmsg.
    /// </summary>
    class Output
    {
        /// <summary>
        /// Sets code "400" and leaves data null; with Newtonsoft's default settings this serializes
        /// as "data":null.
        /// </summary>
        public static void SaveMsg_Fail(PublicVar PublicVar,string msg,ref string txtmsg)
        {
            XxData o = new XxData();
            o.code = "400";
            o.message = msg;
            string stroutput = Newtonsoft.Json.JsonConvert.SerializeObject(o);
            LogHelper.WriteLine(stroutput);
            txtmsg = stroutput;
            
        }
        /// <summary>
        /// Sets code "200" and message "成功", and wraps fpzs and fpje in an XxData_Inner, where fpje
        /// appears in the JSON as hjhsje.
        /// </summary>
        public static void SaveMsg_Succ(PublicVar PublicVar,string fpzs,string fpje, ref string txtmsg)
        {
            XxData o = new XxData();
            o.code = "200";
            o.message = "成功";
            o.data = new XxData_Inner(fpzs, fpje);
            string stroutput = Newtonsoft.Json.JsonConvert.SerializeObject(o);
            LogHelper.WriteLine(stroutput);
            txtmsg = stroutput;

        }

    }



    /// <summary>
    /// Looks up local installations through HKLM registry keys and queries the connected device for
    /// CheckEquipInfo's caller.
    /// </summary>
    class Envirment
    {
        private static string kprj20 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\fwkp.exe";

        private static string kprj30 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\alritec.skfp.exe";

        /// <summary>
        /// The same Uninstall entry is looked up in the native registry view first and then under
        /// WOW6432Node.
        /// </summary>
        private static string kprj_swukey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\增值税发票开票软件（税务UKey版）_is1";
        private static string kprj_swukey2 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\增值税发票开票软件（税务UKey版）_is1";
        private static string kprj_yspgj = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SocialInvoice";

        /// <summary>
        /// With swukey, only a folder named by sh is checked. Otherwise the folder name is sh + "."
        /// + fjh (sh "A" with fjh "1" gives "A.1"), tried against the V30 layout first and against
        /// the V20 layout only if that fails.
        /// </summary>
        public static bool CheckKprjInstall(bool swukey, string sh, string fjh)
        {
            if (swukey)
            {
                return CheckKprjInstall_SwUkey(sh);
            }
            else
            {
                if (CheckKprjInstallV30(sh + "." + fjh)) return true;
                else return CheckKprjInstallV20(sh + "." + fjh);
            }
        }
        /// <summary>
        /// 在注册表中检测V30版本的底层开票软件是否已经安装
        /// </summary>
        /// <param name="shfjh">税号分机号组合字符串</param>
        /// <returns>true 已安装 false 未安装</returns>
        private static bool CheckKprjInstallV30(string shfjh)
        {
            // OpenSubKey returns null when the key is absent, which is reported as not installed.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(kprj30);
            if (rk != null)
            {
                string strPath = rk.GetValue("Path").ToString();
                // The expected layout is <Path>\Bin\<shfjh>, which must exist as a directory.
                string strDir = strPath + "\\Bin\\" + shfjh;
                if (Directory.Exists(strDir)) return true;
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// 在注册表中检测V20版本的底层开票软件是否已经安装
        /// </summary>
        /// <param name="shfjh">税号分机号组合字符串</param>
        /// <returns>true 已安装 false 未安装</returns>
        private static bool CheckKprjInstallV20(string shfjh)
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(kprj20);
            if (rk != null)
            {
                // The V20 layout keeps one subkey per shfjh with its own Path value; this subkey
                // is opened with write access.
                RegistryKey rk1 = rk.OpenSubKey(shfjh, true);
                if (rk1 != null)
                {
                    string strPath = rk1.GetValue("Path").ToString();
                    if (Directory.Exists(strPath))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// 在注册表中检测V23税务UKey版本的底层开票软件是否已经安装
        /// </summary>
        /// <param name="sh">税号</param>
        /// <returns>true 已安装 false 未安装</returns>
        private static bool CheckKprjInstall_SwUkey(string sh)
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(kprj_swukey);
            if (rk != null)
            {
                // The directory <InstallLocation>\<sh> must exist; the WOW6432Node entry is read
                // only when the native one is absent.
                string strPath = rk.GetValue("InstallLocation").ToString();
                string strDir = strPath + "\\" + sh;
                return Directory.Exists(strDir);
            }
            else
            {
                rk = Registry.LocalMachine.OpenSubKey(kprj_swukey2);
                if (rk != null)
                {
                    string strPath = rk.GetValue("InstallLocation").ToString();
                    string strDir = strPath + "\\" + sh;
                    return Directory.Exists(strDir);
                }
                else return false;
            }

        }
        /// <summary>
        /// Returns true only when a device reply has state code "200", copying its fields into
        /// PublicVar's G_ fields. A missing helper file, an empty reply, any other code or any
        /// exception returns false, and exceptions are logged.
        /// </summary>
        public static bool CheckEquipInfo(ref PublicVar PublicVar,string deviceexe)
        {
            try
            {
                
                
                // A preset findDevice string is parsed directly, and the helper assembly is not
                // loaded at all.
                string str =PublicVar. findDevice;
                if (string.IsNullOrEmpty(str))
                {
                    
                    if (File.Exists(deviceexe) == false)
                    {
                        return false;
                    }

                    InterfaceModel.cardquerydata GetDeviceInfo = new InterfaceModel.cardquerydata();
                    // The "ZSXXCX" query with an empty sblx is serialized and passed as the only
                    // argument.
                    GetDeviceInfo.func = "ZSXXCX";
                    GetDeviceInfo.data.sblx ="";
                    //寻找启动的设备

                    Assembly assembly = Assembly.LoadFrom(deviceexe);

                    // The helper must expose GetDeviceMsg.Program with a public Main taking
                    // string[] and returning string. The string[] is wrapped in an object array so
                    // Invoke passes it as one argument.
                    Type t = Assembly
                    .LoadFrom(deviceexe)
                    .GetType("GetDeviceMsg.Program");
                    Object obj = Activator.CreateInstance(t);
                    System.Reflection.MethodInfo mythod = t.GetMethod("Main");
                    str =(string)mythod.Invoke(obj, new Object[] {
                      new string[] {JsonConvert.SerializeObject(GetDeviceInfo)
                                }});
                  


                }
                // The preset string and the reflected reply both go through this same parsing.
                if (!string.IsNullOrEmpty(str))
                {
                    InterfaceModel.outcardquery recive_msg_state = JsonConvert.DeserializeObject<InterfaceModel.outcardquery>(str);
                    if (recive_msg_state.state.code == "200")
                    {
                        PublicVar.G_Sblx=recive_msg_state.data.sblx;
                        PublicVar.G_Qysh=recive_msg_state.data.qysh;
                        PublicVar.G_Qymc=recive_msg_state.data.qymc;
                        PublicVar.G_Fjh=recive_msg_state.data.fjh;
                        PublicVar.G_Dqbm=recive_msg_state.data.dqbm;
                        PublicVar.G_EquipNo=recive_msg_state.data.sbbh;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                    
                }
                else
                {
                    return false;
                }
            }
            catch(Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return false;
            }
        }
        /// <summary>
        /// Returns the DisplayIcon value of the Uninstall entry, or "" when the key is missing or
        /// reading it throws.
        /// </summary>
        public static string CheckKprjYSPGJ()
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(kprj_yspgj);
                if (rk != null)
                {
                    string strPath = rk.GetValue("DisplayIcon").ToString();
                    return strPath;
                }
                return "";
            }
            catch
            {
                return "";
            }
        }


    }


}
