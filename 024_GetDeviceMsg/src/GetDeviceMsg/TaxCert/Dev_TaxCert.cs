using System;
using System.Text;
using System.Net;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;

namespace GetDeviceMsg.TaxCert
{
    class Dev_TaxCert
    {
        /// <summary>
        /// init treats a negative return from this self-registration export as failure and falls
        /// back to regsvr32.
        /// </summary>
        [DllImport("Cryp_Ctl.ocx", EntryPoint = "DllRegisterServer")]
        public static extern int DllRegisterServer();
        [DllImport("Cryp_Ctl.ocx", EntryPoint = "DllUnregisterServer")]
        public static extern int DllUnregisterServer();
        /// <summary>
        /// Fills the ref outputs in a fixed order and stops at the first failed field: tax number,
        /// name, office code, then device number and extension by sblx, then office name. Values
        /// written before a failure stay written.
        /// </summary>
        public static bool getDigitalCertInfo(int sblx, ref string qysh, ref string qymc, ref string sbbm, ref string dqbm, ref string swjgdm, ref string swjg, ref string fjh)
        {

            LogHelper.WriteLine("2800");
            string reg_net_url = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
            RegistryKey net_info;
            net_info = Registry.LocalMachine;
            net_info = net_info.OpenSubKey(reg_net_url);
            // A missing key or Version value throws here, outside the try, so that exception
            // reaches the caller instead of yielding false.
            string ver = net_info.GetValue("Version").ToString(); //获取.NET的版本

            LogHelper.WriteLine("2800.Net Version：" + ver);

            // Only the first three characters are compared, so "4.8.04084" gives 4.8 and passes
            // while "4.0.30319" gives 4.0 and the method returns false.
            if (Convert.ToDouble(ver.Substring(0, 3)) >= 4.5)  //程序要求的.net版本（这里是.net4.5及以上）
            {
                try//嵌套了C#中的trycatch
                {
                    bool result = getBySvr127_28000(sblx, "71", ref qysh);
                    if (result)
                    {
                        result = getBySvr127_28000(sblx, "27", ref qymc);
                    }
                    if (result)
                    {
                        result = getBySvr127_28000(sblx, "83", ref swjgdm);
                        // Runs even when the call above failed, so it slices whatever certInfo
                        // held; a code shorter than 9 characters throws and ends in false.
                        dqbm = swjgdm.Substring(1, 6);
                        swjgdm = swjgdm.Substring(0, 9);
                    }
                    if (result)
                    {
                        switch (sblx)
                        {
                            case 4:
                                result = getBySvr127_28000(sblx, "85", ref sbbm);
                                break;
                            case 0:
                            case 2:
                                result = getBySvr127_28000(sblx, "70", ref sbbm);
                                // Drops the first two characters of the device number, but only
                                // when it is longer than two.
                                if (sbbm.Length > 2)
                                    sbbm = sbbm.Substring(2, sbbm.Length - 2);
                                // The success flag of this call is ignored; a missing extension
                                // shows up only when the split below throws.
                                getBySvr127_28000(sblx, "84", ref fjh);
                                // Keeps the part after the first hyphen; "50001" becomes "0", any
                                // other value has characters 1 to 4 parsed and incremented, so
                                // "50012" gives "0012", then 12, then "13". No hyphen, or fewer
                                // than five characters, throws and the method returns false.
                                fjh = fjh.Split('-')[1];
                                switch (fjh)
                                {
                                    case "50001":
                                        fjh = "0";
                                        break;
                                    default:
                                        fjh = (int.Parse(fjh.Substring(1, 4)) + 1).ToString();
                                        break;
                                }
                                break;
                            case 3:
                                result = getBySvr127_28000(sblx, "70", ref sbbm);
                                break;
                        }
                        // The office-name flag is ignored, so the result comes from the
                        // device-number step; for an sblx other than 0, 2, 3 or 4 no device number
                        // is read and result stays true.
                        getBySvr127_28000(sblx, "25", ref swjg);
                    }
                    return result;
                }
                catch
                {

                }
            }
            // Reached when the version is below 4.5 or any step inside the try threw; that
            // exception is discarded without logging.
            return false;

        }
        //查询证书信息
        private static bool getBySvr127_28000(int sblx, string info_no, ref string message)
        {
            string params_str = "certInfoNo=" + info_no;
            // info_no selects the certificate field; dwProvType is "2050" when sblx is 4 and "1"
            // for every other value.
            params_str = params_str + "&dwProvType="+ (sblx==4? "2050":"1");
            string result = HttpPost("https://127.0.0.1:28000/api/readCertInfo",params_str);

            LogHelper.WriteLine("{sblx:"+ sblx.ToString()+",info_no:"+ info_no+",resp:"+ result+"}");
            JObject resultjson = JObject.Parse(result);
            // message receives certInfo in both branches, so on failure it holds whatever the
            // service returned there; only code "0" counts as success.
            if (resultjson["code"].ToString() == "0")
            {

                message = resultjson["certInfo"].ToString();
                return true;
            }
            else
            {
                message = resultjson["certInfo"].ToString();
                return false;
            }
            
        }
        public static string HttpPost(string url, string postDataStr)
        {
            // This setting is process-wide and affects every later ServicePointManager connection,
            // enabling TLS 1.0 to 1.2 for the local HTTPS endpoint.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            // ContentLength counts characters while the writer uses Encoding.Default, so the body
            // must encode at one byte per character, as the ASCII form strings from
            // getBySvr127_28000 do.
            request.ContentLength = postDataStr.Length;
            // The Host header is fixed to the local service, so url must point to that same host
            // and port.
            request.Host = "127.0.0.1:28000";
            request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/78.0.3904.108 Safari/537.36";

            using (StreamWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.Default))
            {
                writer.Write(postDataStr);
                writer.Flush();
            }
            // GetResponse throws WebException on connection failures and error HTTP statuses, and
            // this method does not catch it.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {

            // The declared charset is used only when Content-Type mentions one; otherwise the body
            // is decoded as UTF-8.
            string encoding = response.ContentType != null && response.ContentType.ToLower().Contains("charset") ? response.CharacterSet : "";

            if (encoding == null || encoding.Length < 1)
            {

                encoding = "UTF-8";

            }
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)))
            {
                string retString = reader.ReadToEnd();
                return retString;
            }
            }
        }
        //初始化
        public static void init(string DllPath)
        {
            // The presence of this CLSID key under HKLM counts as already registered, and then
            // init does nothing.
            string reg_ocx_url = @"SOFTWARE\CLASSES\CLSID\{3C474273-7F8B-4690-8C34-855C4528658D}";////注意转换符和书写规范
            RegistryKey ocx_info;
            ocx_info = Registry.LocalMachine;
            ocx_info = ocx_info.OpenSubKey(reg_ocx_url);
            LogHelper.WriteLine("key");
            if (ocx_info == null)
            {
                // Self-registration returns an HRESULT; zero or positive is logged as success.
                int mm = DllRegisterServer();
                if (mm >= 0)
                {
                    LogHelper.WriteLine("DllRegisterServer");
                }
                
                else
                {
                    // Changes the process-wide working directory, without restoring it, so
                    // regsvr32 finds the .ocx by its relative name; RunBatchCmd does not wait, so
                    // registration may still be running when the caller creates the COM object.
                    Directory.SetCurrentDirectory(DllPath);//改变当前路径       
                    ProcHelper.RunBatchCmd("regsvr32.exe /s Cryp_Ctl.ocx");
                }
            }
        }
        /// <summary>
        /// Runs CryptCtl_ocx_exe on a background thread and polls every 100 ms up to 30 times,
        /// about three seconds. It returns true only if the thread finishes in time with a
        /// non-empty qysh, then copies all seven outputs. On timeout it returns false and the
        /// thread keeps running, though as a background thread it does not keep the process alive.
        /// </summary>
        public static bool CryptCtl_ocx(int sblx, string DllPath, ref string qysh, ref string qymc, ref string sbbh, ref string dqbm, ref string swjgdm, ref string swjg, ref string fjh)
        {
            try
            {
                
                cardquery cardquery = new cardquery();
                LogHelper.WriteLine("CryptCtl_ocx=>OPEN");
                // The lambda assigns the captured local, so the poll loop sees the worker's result
                // once IsAlive turns false; init runs on the calling thread before the worker
                // starts.
                Thread thread = new Thread(() => cardquery = CryptCtl_ocx_exe(sblx, DllPath));
                init(DllPath);
                thread.IsBackground = true;
                thread.Start();
                int wtime = 3;
                for (int i = 0; i < wtime * 10; i++)
                {
                    Thread.Sleep(100);
                    if (thread.IsAlive == false)
                    {
                        if (!string.IsNullOrEmpty(cardquery.qysh))
                        {
                            qysh = cardquery.qysh;
                            qymc = cardquery.qymc;
                            sbbh = cardquery.sbbh;
                            dqbm = cardquery.dqbm;
                            swjgdm = cardquery.swjgdm;
                            swjg = cardquery.swjg;
                            fjh = cardquery.fjh;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
            }
            return false;
        }
        /// <summary>
        /// Returns a cardquery on every path; after an open error, a non-zero ErrCode or an
        /// exception during reads, the fields filled so far, possibly none, come back, and
        /// CryptCtl_ocx decides by qysh.
        /// </summary>
        public static cardquery CryptCtl_ocx_exe(int sblx, string DllPath)
        {
            cardquery cardquery = new cardquery();

            try
            {

                // Creation by CLSID needs the control to be registered, which CryptCtl_ocx
                // arranges through init before starting this thread.
                Cryp_Ctl.CryptCtl MyActiveX = (Cryp_Ctl.CryptCtl)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("3C474273-7F8B-4690-8C34-855C4528658D")));

                try
                {
                    // If OpenDevice throws, the COM object is released here because the finally
                    // below does not yet cover it.
                    MyActiveX.OpenDevice("", "", 0, "");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    Marshal.ReleaseComObject(MyActiveX);
                    return cardquery;
                }
                

                try
                {

                    // This early return still passes through the finally, which closes the device
                    // and releases the object.
                    if (MyActiveX.ErrCode != 0)
                        return cardquery;
                    //开发公告SM016=-=公共接口查询纳税人基本信息（公开版）接口变更功能开发公告
                    // 根据输入参数，得到对应的证书相应信息
                    MyActiveX.GetCertInfo("", 71);//统一社会信用代码						                  
                    cardquery.qysh = MyActiveX.strResult;//企业税号
                    MyActiveX.GetCertInfo("", 27);//企业名称
                    cardquery.qymc = MyActiveX.strResult;//企业名称
                    MyActiveX.GetCertInfo("", 83);//所属税务机关代码
                    // Each GetCertInfo call leaves its value in strResult, so every read must
                    // directly follow its call; an office code shorter than 9 characters throws
                    // and ends in the outer catch.
                    cardquery.swjgdm = MyActiveX.strResult.Substring(0, 9);
                    MyActiveX.GetCertInfo("", 25);//所属税务机关名称
                    cardquery.swjg = MyActiveX.strResult;
                    cardquery.dqbm = cardquery.swjgdm.Substring(1, 6);
                    switch (sblx)
                    {
                        case 0:
                        case 2:
                            MyActiveX.GetCertInfo("", 70);//税控设备编码						
                            // For sblx 0 and 2 the first two characters of the device code are
                            // dropped, and the extension uses the same hyphen mapping as
                            // getDigitalCertInfo.
                            cardquery.sbbh = MyActiveX.strResult.Substring(2, MyActiveX.strResult.Length - 2);
                            MyActiveX.GetCertInfo("", 84);//防伪税控系统分机号
                            cardquery.fjh = MyActiveX.strResult.Split('-')[1];
                            switch (cardquery.fjh)
                            {
                                case "50001":
                                    cardquery.fjh = "0";
                                    break;
                                default:
                                    cardquery.fjh = (int.Parse(cardquery.fjh.Substring(1, 4)) + 1).ToString();
                                    break;
                            }
                            break;
                        case 3:
                            MyActiveX.GetCertInfo("", 70);//税控设备编码						
                            cardquery.sbbh = MyActiveX.strResult;
                            break;
                        case 4:
                            MyActiveX.GetCertInfo("", 85);//税盘设备编码						
                            cardquery.sbbh = MyActiveX.strResult.Substring(2, MyActiveX.strResult.Length - 2);
                            break;
                    }
                }
                finally
                {
                    MyActiveX.CloseDevice();
                    Thread.Sleep(100);
                    LogHelper.WriteLine("CryptCtl_ocx=>CLOSE");
                    Marshal.ReleaseComObject(MyActiveX);
                }
                return cardquery;
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return cardquery;
            }
        }
        //从证书中查询证书数据
        public static bool CryptCtl_ocx_exe(int sblx, string DllPath, ref string qysh, ref string qymc, ref string sbbh, ref string dqbm, ref string swjgdm, ref string swjg, ref string fjh)
        {
            try
            {
                init(DllPath);

                Cryp_Ctl.CryptCtl MyActiveX = (Cryp_Ctl.CryptCtl)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("3C474273-7F8B-4690-8C34-855C4528658D")));
                
                try
                {
                    MyActiveX.OpenDevice("", "", 0, "");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    Marshal.ReleaseComObject(MyActiveX);
                    return false;
                }
                try
                {
                    if (MyActiveX.ErrCode != 0)
                        return false;
                    //开发公告SM016=-=公共接口查询纳税人基本信息（公开版）接口变更功能开发公告
                    // 根据输入参数，得到对应的证书相应信息
                    MyActiveX.GetCertInfo("", 71);//统一社会信用代码						                  
                    qysh = MyActiveX.strResult;//企业税号
                    MyActiveX.GetCertInfo("", 27);//企业名称
                    qymc = MyActiveX.strResult;//企业名称
                    MyActiveX.GetCertInfo("", 83);//所属税务机关代码
                    swjgdm = MyActiveX.strResult.Substring(0, 9);
                    MyActiveX.GetCertInfo("", 25);//所属税务机关名称
                    swjg = MyActiveX.strResult;
                    dqbm = swjgdm.Substring(1, 6);
                    switch (sblx)
                    {
                        case 0:
                        case 2:
                            MyActiveX.GetCertInfo("", 70);//税控设备编码						
                            sbbh = MyActiveX.strResult.Substring(2, MyActiveX.strResult.Length - 2);
                            MyActiveX.GetCertInfo("", 84);//防伪税控系统分机号
                            fjh = MyActiveX.strResult.Split('-')[1];
                            switch (fjh)
                            {
                                case "50001":
                                    fjh = "0";
                                    break;
                                default:
                                    fjh = (int.Parse(fjh.Substring(1, 4)) + 1).ToString();
                                    break;
                            }
                            break;
                        case 3:
                            MyActiveX.GetCertInfo("", 70);//税控设备编码						
                            sbbh = MyActiveX.strResult;
                            break;
                        case 4:
                            MyActiveX.GetCertInfo("", 85);//税盘设备编码						
                            sbbh = MyActiveX.strResult.Substring(2, MyActiveX.strResult.Length - 2);
                            break;
                    }
                }
                finally
                {
                    MyActiveX.CloseDevice();
                    Marshal.ReleaseComObject(MyActiveX);
                }
                return true;

            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Verifies the PIN: out_base.code is "200" when ErrCode is zero after VerifyPin, otherwise
        /// "400" with ErrMsg. Returning true means the check ran whatever its outcome, and false
        /// means the device could not be opened or an exception occurred.
        /// </summary>
        public static bool ZSKLYZ(string DllPath, string zskl, ref out_base out_base)
        {



            try
            {

                init(DllPath);

                Cryp_Ctl.CryptCtl MyActiveX = (Cryp_Ctl.CryptCtl)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("3C474273-7F8B-4690-8C34-855C4528658D")));
                // Unlike the read methods, OpenDevice has no guard of its own; an exception here
                // goes to the outer catch, which sets "400" with a fixed detail text.
                MyActiveX.OpenDevice("", "", 0, "");
                try
                {

                    if (MyActiveX.ErrCode != 0)
                    {
                        out_base.code = "400";
                        out_base.detail = MyActiveX.ErrMsg;
                        return false;
                    }
                    MyActiveX.VerifyPin(zskl);
                    if (MyActiveX.ErrCode != 0)
                    {
                        out_base.code = "400";
                        out_base.detail = MyActiveX.ErrMsg; ;
                    }
                    else
                    {
                        out_base.code = "200";
                        // On success the detail is still taken from ErrMsg.
                        out_base.detail = MyActiveX.ErrMsg;
                    }
                }
                finally
                {
                    MyActiveX.CloseDevice();
                    Marshal.ReleaseComObject(MyActiveX);
                }
                return true;
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                out_base.code = "400";
                out_base.detail = "打开证书异常"; ;
                return false;
            }
        }
        /// <summary>
        /// Follows the same steps and result rules as ZSKLYZ but calls ChangePin, passing the old
        /// PIN first and the new one second.
        /// </summary>
        public static bool ZSKLXG(string DllPath, string zskl,string zskl_new, ref out_base out_base)
        {

            try
            {
                init(DllPath);

                Cryp_Ctl.CryptCtl MyActiveX = (Cryp_Ctl.CryptCtl)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("3C474273-7F8B-4690-8C34-855C4528658D")));
                                                                                                                                                                 
                MyActiveX.OpenDevice("", "", 0, "");
                try
                {

                    if (MyActiveX.ErrCode != 0)
                    {
                        out_base.code = "400";
                        out_base.detail = MyActiveX.ErrMsg;
                        return false;
                    }
                    MyActiveX.ChangePin(zskl, zskl_new);
                    // Success of the change is judged only by ErrCode being zero after ChangePin.
                    if (MyActiveX.ErrCode != 0)
                    {
                        out_base.code = "400";
                        out_base.detail = MyActiveX.ErrMsg; ;
                    }
                    else
                    {
                        out_base.code = "200";
                        out_base.detail = MyActiveX.ErrMsg;
                    }
                }
                finally
                {
                    MyActiveX.CloseDevice();
                    Marshal.ReleaseComObject(MyActiveX);
                }
                return true;
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                out_base.code = "400";
                out_base.detail = "打开证书异常";
               
                return false;
            }
        }
    }
}
