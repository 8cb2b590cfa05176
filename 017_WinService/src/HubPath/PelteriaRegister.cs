/*
 * Decides whether the TaxInvoiceGateway.Cert is authorized, going to the network at most once per
 * local day. MyUserRegister first looks for today's date in a local INI file, then asks the remote
 * service to verify the Cert, then asks it to register the Cert for one year. After either remote
 * success it writes today's date back. A remote call counts as a success only when the reply body
 * is exactly "0".
 */
using QuaneTia;
using WinService;
using System;

namespace HubPath
{
    class PelteriaRegister
    {
        public static string HebServiceUrl = "http://api.example/jzkp-project-overbooking/hb/authority/";

        private static bool checkLocal()
        {
            string cfgPath = PublicVar.AppPath + "PelteriaKhzcinfoMgr.dll";
            IniFile iniFile = new IniFile(cfgPath);
            //检验本地文件：当天已验证过
            string strDqsj = iniFile.ReadString(TaxInvoiceGateway.Cert, "DQSJ", "");
            // The stored value is compared with today's yyyy-MM-dd from the local clock, so a
            // cached pass lapses at local midnight, and a missing value gives false.
            if (strDqsj != "" && strDqsj == DateTime.Now.ToString("yyyy-MM-dd")) return true;
            return false;
        }
        private static void saveToLocal()
        {
            string cfgPath = PublicVar.AppPath + "PelteriaKhzcinfoMgr.dll";
            IniFile iniFile = new IniFile(cfgPath);
            iniFile.WriteString(TaxInvoiceGateway.Cert, "DQSJ", DateTime.Now.ToString("yyyy-MM-dd"));
        }
        /// <summary>
        /// 调用符合规范的软件商服务，验证授权
        /// </summary>
        private static bool checkService()
        {
            string addr = HebServiceUrl + "hbRegisterVerify";
            // The request JSON is built by string concatenation, so the Cert goes into sqm exactly
            // as it is.
            string strReqJson = @"{""qymc"":""sampleqy"",""sqm"":""" + TaxInvoiceGateway.Cert + @"""}";
            string strRsp = WinService.HttpHelper.HttpPost(addr, strReqJson);
            if (strRsp == "0") return true;
            return false;
        }
        /// <summary>
        /// 调用服务器授权：所有软件商
        /// </summary>
        private static bool UserRegister()
        {
            string addr = HebServiceUrl + "hbRegisterAuthority";
            string strReqJson = @"{""qymc"":""sampleqy"",""sqm"":""" + TaxInvoiceGateway.Cert + @""",""jzsj"":""" + DateTime.Now.AddYears(1).ToString("yyyy-MM-dd HH:mm:ss") + @"""}";
            string strRsp = WinService.HttpHelper.HttpPost(addr, strReqJson);
            if (strRsp == "0") return true;
            return false;
        }

        public static bool MyUserRegister()
        {
            if (checkLocal()) return true;
            else if (checkService())
            {
                saveToLocal();
                return true;
            }
            else if (UserRegister())
            {
                saveToLocal();
                return true;
            }

            // Reached only when there is no entry for today and both remote calls fail; nothing is
            // written then, so the next call tries the service again.
            return false;
        }
        
    }
}
