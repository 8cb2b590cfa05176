/*
 * Holds process-wide static settings: folders under the application base directory, the taxpayer
 * identity fields, and platform settings read lazily from system.ini on first access. Each lazy
 * property caches the first non-blank value it gets. The platform code, private certificate file,
 * its password and the HMAC key choose their defaults by Inv_51_Token.ZBtokenFlag at that first
 * read. lanvirex_taxControl_query overwrites the company name, branch number and machine code.
 * TaxpayerId feeds InitDataFile, the paged invoice query and NewFplsh.
 */
using Common;
using System;

namespace InvIntf_H5
{
    class PublicVar
    {
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// LogPath and DataPath need AppPath declared above them, because static field initializers
        /// run in textual order; the system.ini reader further down relies on the same order.
        /// BaseDirectory normally ends with a separator, so this gives a Log folder beside the
        /// executable.
        /// </summary>
        public static string LogPath = AppPath + "Log\\";

        public static string DataPath = AppPath + "Data\\";

        /// <summary>
        /// Stays empty until InitDataFile runs.
        /// </summary>
        public static string SubDataPath = "";

        public static string _51AccessToken = "";
        public static DateTime _51AccessToken_Deadline = DateTime.Now;

        /// <summary>51发票助手--基本配置文件</summary>
        static IniFile iniSystem = new IniFile(AppPath + "\\system.ini");

        /// <summary>51开票平台服务地址</summary>
        private static string _51taxurl;
        /// <summary>51开票平台服务地址</summary>
        public static string _51TaxUrl
        {
            get
            {
                // Only a null, empty or whitespace cache triggers the ini read. A blank value read
                // from the file is therefore read again on every access, and setting a blank
                // string makes the next get read the file again.
                if (string.IsNullOrWhiteSpace(_51taxurl))
                {
                    _51taxurl = iniSystem.ReadString("W", "Url", "https://digi.alritec.com/api/v1.0/");
                }
                return _51taxurl;
            }
            set { _51taxurl = value; }
        }

        /// <summary>51开票平台编码(示例值：HBPT0050)</summary>
        private static string _51ptsbm;

        /// <summary>51开票平台编码(示例值：HBPT0050)</summary>
        public static string _51Ptsbm
        {
            get
            {
                // The choice below is made once: after a non-blank value is cached, a later change
                // of ZBtokenFlag has no effect unless the property is first set to blank.
                if (string.IsNullOrWhiteSpace(_51ptsbm))
                {
                    // Flags 0 and 1 read key m of section W with its default; 2, 3 and any other
                    // value fall through to the fixed code.
                    switch (Inv_51_Token.ZBtokenFlag)
                    {
                        case 0://0:资质测试
                        case 1://1:资质生产
                            _51ptsbm = iniSystem.ReadString("W", "m", "HEBTEST1");
                            break;
                        case 2://2:自研测试
                        case 3://3:自研生产
                        default:
                            _51ptsbm = "HBPT0001";
                            break;
                    }

                }
                return _51ptsbm;
            }
            set { _51ptsbm = value; }
        }

        /// <summary>
        /// Null until lanvirex_taxControl_query copies fjh from the first tax device entry;
        /// lanvirex_invoiceData_query_all sends it as fjh.
        /// </summary>
        public static string BranchMachineNo;

        /// <summary>
        /// Null until lanvirex_taxControl_query copies jspbh from the first tax device entry.
        /// </summary>
        public static string MachineCode;

        /// <summary>当前对接企业税号(示例值：500102102208027709)</summary>
        public static string TaxpayerId = "500102102208027709";

        /// <summary>当前对接企业名称</summary>
        public static string CompanyName = "51云开票测试企业";

        /// <summary>当前对接企业地区编码</summary>
        public static string RegionCode = "130100";

        /// <summary>uCapi51信任文件id</summary>
        private static string caTrustFile;

        /// <summary>51助手签名数字证书文件</summary>
        public static string CAPath = AppPath + "ca\\";

        /// <summary>uCapi51信任文件id</summary>
        public static string CATrustFile
        {
            get
            {
                if (string.IsNullOrWhiteSpace(caTrustFile))
                {
                    caTrustFile = iniSystem.ReadString("C", "TF", "trust.txt");
                }
                return caTrustFile;
            }
            set { caTrustFile = value; }
        }

        /// <summary>ca证书-公钥</summary>
        private static string caPublicFile;

        /// <summary>ca51-发票助手签名公钥文件</summary>
        public static string CAPublicFile
        {
            get
            {
                if (string.IsNullOrWhiteSpace(caPublicFile))
                {
                    caPublicFile = iniSystem.ReadString("C", "Pb", "HEBTEST1.cer");
                }
                return caPublicFile;
            }
            set { caPublicFile = value; }
        }

        /// <summary>ca证书-私钥</summary>
        private static string caPrivateFile;

        /// <summary>51助手签名数字证书文件</summary>
        public static string CAPrivateFile
        {
            get
            {
                if (string.IsNullOrWhiteSpace(caPrivateFile))
                {
                    // Same flag split as _51Ptsbm: 0 and 1 read key Pr of section C, and every
                    // other value gets a fixed file name.
                    switch (Inv_51_Token.ZBtokenFlag)
                    {
                        case 0://0:资质测试
                        case 1://1:资质生产
                            caPrivateFile = iniSystem.ReadString("C", "Pr", "HEBTEST1.pfx");
                            break;
                        case 2://2:自研测试
                        case 3://3:自研生产
                        default:
                            caPrivateFile = "HBPT0001.pfx";
                            break;
                    }
                }
                return caPrivateFile;
            }
            set { caPrivateFile = value; }
        }

        /// <summary>ca证书密钥</summary>
        private static string caPrivatePwd;

        /// <summary>51助手签名数字证书密钥</summary>
        public static string CAPrivatePwd
        {
            get
            {
                if (string.IsNullOrWhiteSpace(caPrivatePwd))
                {
                    switch (Inv_51_Token.ZBtokenFlag)
                    {
                        case 0://0:资质测试
                        case 1://1:资质生产
                            caPrivatePwd = iniSystem.ReadString("C", "PP", "<CA_PRIVATE_KEY_PASSWORD>");
                            break;
                        case 2://2:自研测试
                        case 3://3:自研生产
                        default:
                            caPrivatePwd = "<SELF_CA_PRIVATE_KEY_PASSWORD>";
                            break;
                    }
                }
                return caPrivatePwd;
            }
            set { caPrivatePwd = value; }
        }

        /// <summary>加密密钥(请求、应答)</summary>
        private static string hMacSHA256Pwd;

        /// <summary>报文签名使用的密钥</summary>
        public static string HMacSHA256Pwd
        {
            get
            {
                if (string.IsNullOrWhiteSpace(hMacSHA256Pwd))
                {
                    // Same once-only flag split for the signing key; PackRequest in this document
                    // signs with _51CaToken.PlatformHMacSHA256Pwd, not with this property.
                    switch (Inv_51_Token.ZBtokenFlag)
                    {
                        case 0://0:资质测试
                        case 1://1:资质生产
                            hMacSHA256Pwd = iniSystem.ReadString("S", "p", "<HMAC_SHA256_KEY>");
                            break;
                        case 2://2:自研测试
                        case 3://3:自研生产
                        default:
                            hMacSHA256Pwd = "<SELF_HMAC_SHA256_KEY>";
                            break;
                    }
                }
                return hMacSHA256Pwd;
            }
            set { hMacSHA256Pwd = value; }
        }

        /// <summary>MDL服务地址</summary>
        private static string mdlurl;
        /// <summary>MDL服务地址</summary>
        public static string MDLUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mdlurl))
                {
                    mdlurl = iniSystem.ReadString("MDL", "url", "https://yun.quanovan.cn");
                }
                return mdlurl;
            }
            set { mdlurl = value; }
        }

        /// <summary>
        /// 初始化企业数据子路径
        /// </summary>
        public static void InitDataFile()
        {
            // Uses TaxpayerId as it is at call time, so it must run after the taxpayer number is
            // set; SubDataPath does not follow later changes until this runs again.
            SubDataPath = DataPath + TaxpayerId + "\\";
            // CreateDirectory also creates a missing Data parent; the Exists check only skips
            // folders that are already there.
            if (!System.IO.Directory.Exists(SubDataPath)) System.IO.Directory.CreateDirectory(SubDataPath);
        }
    }
}
