/*
 * Prints invoices through external print tools and installs those tools in the background.
 * GetInnerData builds a request XML and Base64-encodes it, and GetOutData wraps that in an
 * envelope. Print finds the tool's assembly through the registry, calls Initialize and then
 * BusinessProcess by reflection, and reads returnCode and returnMessage from the reply.
 * QueryPrintData picks the route by type: it either hands data to a URI handler or queries print
 * data and then calls Print. The download methods run on pool tasks, each guarded by its own lock
 * and busy flag, and check installers against an MD5 published in a descriptor that
 * Load_BrowserInfo reads.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using QuaneTia.Tool;
using WinService;

namespace LANVIREX
{
    public class Printer
    {
        /// <summary>
        /// Busy flags, set while the matching background task downloads and installs. Each is read
        /// and written only under its matching lock object.
        /// </summary>
        static bool download_NuoNuo = false;
        static bool download_saas = false;
        private static readonly object nuoNuoSync = new object();
        private static readonly object saasSync = new object();
        private static Action ff;
        private static Action fg;

        // 诺诺打印助手参数
        // 安装包名称及路径
        static string printPath = "诺诺打印助手升级版(2203).exe";
        // 安装包下载地址
        static string url = "https://vfile.nuonuo.com/" + printPath;
        // 安装包下载目录
        static string path = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\nuonuoPrint";

        #region 诺诺打印助手   

        /// <summary>
        /// 获取内层打印数据
        /// </summary>
        /// <param name="FPDYMW">发票打印密文</param>
        /// <param name="FPBS">发票标识号 0-发票信息（HEX字符串，密文）；1-UUID；2-发票打印密文Base64加密；</param>
        /// <returns></returns>
        static string GetInnerData(string FPDYMW, string FPBS = "1", string DYJ = "", string XXTZ = "0", string XYTZ = "0")
        {
            string SBLX = "12";          //识别类型    非必填
            // Only SBURL comes from configuration: it is read from system.ini in the base
            // directory, with a built-in fallback. The other request fields are fixed.
            string SBURL = new IniFile(AppDomain.CurrentDomain.BaseDirectory + @"\system.ini").ReadString("LANVIREX", "sburl", "192.168.56.31:8080");        //识别URL         非必填    
            string DYYL = "1";  //打印页数    非必填    1
            string DYCW = "1";  //打印份数    非必填	1
            string YZM = "0";    //非必填   0
            string FPDM = "014001800205";   //发票代码
            string FPQH = "29023973";   //发票起号
            string FPZH = "29023973";   //发票止号
            string WLZS = "1";    //网络站数    非必填    1

            // Values are concatenated without XML escaping, so FPDYMW and the other arguments must
            // not contain characters such as '<' or '&'.
            string xml =
            "<REQUEST_COMMON_DYCOMCS class=\"REQUEST_COMMON_DYCOMCS\">" +
            "<SBLX>" + SBLX + "</SBLX>" +
            "<SBURL>" + SBURL + "</SBURL>" +
            "<FPBS>" + FPBS + "</FPBS>" +
            "<DYYL>" + DYYL + "</DYYL>" +
            "<DYCW>" + DYCW + "</DYCW>" +
            "<DYJ>" + DYJ + "</DYJ>" +
            "<XXTZ>" + XXTZ + "</XXTZ>" +
            "<XYTZ>" + XYTZ + "</XYTZ>" +
            "<YZM>" + YZM + "</YZM>" +
            "<FPDM>" + FPDM + "</FPDM>" +
            "<FPQH>" + FPQH + "</FPQH>" +
            "<FPZH>" + FPZH + "</FPZH>" +
            "<WLZS>" + WLZS + "</WLZS>" +
            "<FPDYMW>" + FPDYMW + "</FPDYMW>" +
            "<BYZD1></BYZD1><BYZD2></BYZD2>" +
            "</REQUEST_COMMON_DYCOMCS>";

            // The Base64 text becomes the content element of the envelope built by GetOutData.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(xml));     //将XML文档从字符串编码到base64
        }

        /// <summary>
        /// 获取外层打印数据
        /// </summary>
        /// <param name="FPDYMW">发票打印密文</param>
        /// <param name="FPBS">发票标识号 0-发票信息（HEX字符串，密文）；1-UUID；2-发票打印密文Base64加密；</param>
        /// <returns></returns>
        static string GetOutData(string FPDYMW, string FPBS = "1", string DYJ = "", string XXTZ = "0", string XYTZ = "0")
        {
            string userName = "140301201809266666";     //客户端开票时设置的企业socialcredit
            string FJH = "0";      //分机号       
            string JQBH = "1";      

            // Envelope around the inner request. Its header values are fixed, and fjh joins FJH
            // and JQBH with a dash, giving "0-1".
            string productInfo =
            "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
            "<interface xmlns=\"\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd\" version=\"DZFP1.0\" >" +
            "<globalInfo>" +
                "\t<appId>ZZSDZFP</appId>" +
                "<interfaceCode>EI.DYCOMCS.U.EC.INTRA</interfaceCode>" +
                " <userName>" + userName + "</userName>" +
                " <passWord>123456</passWord>" +
                " <requestCode></requestCode>" +
                " <requestTime>2018-12-19 14:30:15</requestTime>" +
                " <responseCode></responseCode>" +
                "\t<dataExchangeId>201812191430155018</dataExchangeId>" +
                "\t<fjh>" + FJH + "-" + JQBH + "</fjh>" +
                "\t<jqbh>661814620961</jqbh>" +
            "</globalInfo>" +
            " <returnStateInfo>" +
            "  <returnCode></returnCode>" +
            "  <returnMessage></returnMessage>" +
            "</returnStateInfo>" +
            "<Data>" +
                             " <dataDescription>" +
            "  <zipCode>0</zipCode>" +
            "  <encryptCode>0</encryptCode>" +
            "  <codeType>0</codeType>" +
            " </dataDescription>" +
                    "<content>" + GetInnerData(FPDYMW, FPBS, DYJ, XXTZ, XYTZ) + "</content>" +
            " </Data>" +
            "</interface>";

            return productInfo;
        }

        /// <summary>
        /// 调用诺诺打印助手接口
        /// </summary>
        /// <param name="FPDYMW">发票打印密文</param>
        /// <param name="FPBS">发票标识号 0-发票信息（HEX字符串，密文）；1-UUID；2-发票打印密文Base64加密；</param>
        public static bool Print(string FPDYMW, out string error, string FPBS = "1", string DYJ = "", string XXTZ = "0", string XYTZ = "0")
        {
            // error starts empty, so a true return always leaves it empty.
            error = "";
            // The tool counts as installed only if its App Paths key exists. The key's Path value
            // later locates the component DLL.
            if (!RegEdit.KeyExist(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\发票打印"))
            {
                error = "未安装发票打印工具！";
                return false;
            }

            string contents1 = GetPrinterPath() + @"\bin\Com.Alritec.Printer.dll";
            if (!File.Exists(contents1))
            {
                error = "未找到发票打印组件！";
                return false;
            }

            // The component is loaded by reflection from the install folder. If the type is not
            // found, GetType gives null and Activator throws.
            Type Printer = Assembly.LoadFrom(contents1).GetType("Alritec.Printer.Alritec.Com.ComPrinter");
            object creator = Activator.CreateInstance(Printer);

            MethodInfo initializeMethod = Printer.GetMethod("Initialize");
            // Initialize must answer "0000" before any request is sent. Exceptions thrown inside
            // the component reach the caller wrapped by reflection.
            if ((string)initializeMethod.Invoke(creator, null) != "0000")
            {
                error = "打印组件初始化失败！";
                return false;
            }

            initializeMethod = Printer.GetMethod("BusinessProcess");
            // The reply is parsed with IndexOf rather than an XML parser.
            string returnMessage_temp = (string)initializeMethod.Invoke(creator, new object[] { GetOutData(FPDYMW, FPBS, DYJ, XXTZ, XYTZ) });

            // For "<returnCode>0000</returnCode>", firstPos points just past the opening tag and
            // length is 4. A missing closing tag makes the length negative, and Substring throws.
            int firstPos = returnMessage_temp.IndexOf("<returnCode>") + "<returnCode>".Length;
            int length = returnMessage_temp.IndexOf("</returnCode>") - firstPos;
            string returnCode = returnMessage_temp.Substring(firstPos, length);

            firstPos = returnMessage_temp.IndexOf("<returnMessage>") + "<returnMessage>".Length;
            length = returnMessage_temp.IndexOf("</returnMessage>") - firstPos;
            string returnMessage = returnMessage_temp.Substring(firstPos, length);

            // returnMessage arrives Base64 encoded and is decoded as UTF-8. Invalid Base64 throws
            // FormatException.
            returnMessage = Encoding.UTF8.GetString(Convert.FromBase64String(returnMessage));

            // Any code other than "0000" is a failure, with the decoded message as the error.
            if (returnCode != "0000")
            {
                error = returnMessage;
                return false;
            }
            return true;
        }
        
        static string GetPrinterPath()
        {
            // Reads the install folder from the same key that Print checks. The caller appends bin
            // and the DLL name.
            return RegEdit.ReadValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\发票打印", "Path");
        }
        
        /// <summary>
        /// 查询发票打印数据
        /// </summary>
        /// <returns></returns>
        public static bool QueryPrintData(string fpqqlsh, PublicInterface.PublicInterfaceClass IntChoose, out string errorstring, int type, string G_QYSH, string G_FJH, string Fpdm, string Fphm, DateTime Kprq, double Hjbhsje, double Kphjse, string Fpzldm, string Jym)
        {
            errorstring = "";
            // type 2 sends the request through the interface object. Any other type queries print
            // data and prints through Print.
            if (type == 2)//诺诺
            {
                string errMsg;
                string data;
                // IntChoose must be of the class named in the cast here; otherwise the as cast
                // gives null and the call throws.
                if ((IntChoose as NuoNuo_Http_Interface.NuoNuoClass).Print(G_QYSH, fpqqlsh, out data, out errMsg))
                {
                    // Hands "0," plus the returned data to the program the shell has registered
                    // for the webprint URI scheme. Process.Start does not wait for that program to
                    // finish.
                    Process.Start("webprint:0," + data);
                }
                else
                {
                    errorstring = "打印失败，错误信息：" + errMsg;
                    return false;
                }
                return true;
            }
            else
            {

                InvIntf_H5.H5InvoicePrintDataQueryPostModel invParameter = new InvIntf_H5.H5InvoicePrintDataQueryPostModel();
                invParameter.nsrsbh = G_QYSH;
                invParameter.fjh = G_FJH;
                invParameter.fp_dm = Fpdm;
                invParameter.fp_hm = Fphm;
                // The date is sent as yyyy-MM-dd HH:mm:ss. The amounts go through double.ToString
                // with the current culture.
                invParameter.kprq = Kprq.ToString("yyyy-MM-dd HH:mm:ss");
                invParameter.hjbhsje = Hjbhsje.ToString();
                invParameter.kphjse = Kphjse.ToString();
                invParameter.fpzl_dm = Fpzldm;
                invParameter.jym = Jym;
                // For type 3 the fjh field is sent empty.
                if (type == 3)
                {
                    invParameter.fjh = "";
                }
                InvIntf_H5.Inv13_51_Intf H5Invoice_Change = new InvIntf_H5.Inv13_51_Intf();
                InvIntf_H5.H5InvoicePrintDataQueryResult result = H5Invoice_Change.H5_InvoicePrintData_QueryByModel(invParameter);
                if (!result.IsPass)
                {
                    errorstring = "打印失败，错误信息：" + result.ErrorMsg;
                    return false;
                }

                // The queried print data goes to Print with the default FPBS of "1", and Print's
                // error text becomes errorstring.
                bool IsOK = Print(result.dataGram.fpdysj, out errorstring);
                    return IsOK;
            }
        }


        public static bool Exsis_NuoNuo()
        {
            // A present App Paths key counts as installed. Otherwise a cached installer is run
            // silently with /S and true is returned without checking the key again; with no cached
            // installer, the method returns false.
            if (!RegEdit.KeyExist(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\NPrint.exe"))
            {
                string Address = url;
                int i = Address.LastIndexOf('/') + 1;
                string filename = Address.Substring(i, Address.Length - i);//文件名

                string downzippath = path + "\\" + printPath;
                if (!File.Exists(downzippath))
                {
                    return false;
                }
                else
                {
                    ProcHelper.RunSync(downzippath, "/S");
                }
            }
            return true;
        }

        public static void downloadNuoNuo()
        {
            // Runs on a pool task so the caller never waits for the download or the install.
            Task.Factory.StartNew(() =>
            {
                //下载更新包
                string Address = url;
                string downzippath = path + "\\" + printPath;
                // The folder is created before the lock, so concurrent tasks can both reach this
                // line; creating a folder that already exists does nothing.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                // The lock is held for the whole download and install. A second task waits here,
                // then rechecks the installation once the first has finished.
                lock (nuoNuoSync)
                if (!download_NuoNuo)
                {
                    // The install check may itself run an already cached installer. A download
                    // starts only when the check returns false.
                    if (!Exsis_NuoNuo())
                    {
                        download_NuoNuo = true;
                        try
                        {
                            string error_down;
                            // HttpDownload can change downzippath through ref, so the checks below
                            // use the path it reports.
                            HttpHelper.HttpDownload(out error_down, Address, ref downzippath);
                            // A reported error or a missing file is logged, and any partial file
                            // is removed so a later run does not install it.
                            if (!string.IsNullOrEmpty(error_down) || !File.Exists(downzippath))
                            {
                                WinService.LogHelper.WriteLine(error_down);
                                if (File.Exists(downzippath)) File.Delete(downzippath);
                            }
                            else
                                WinService.ProcHelper.RunSync(downzippath, "/S");
                        }
                        catch (Exception ex)
                        {
                            WinService.LogHelper.WriteLine(ex.ToString());
                        }
                        // Reset after success, failure or a caught exception, so the next task can
                        // try again.
                        download_NuoNuo = false;
                    }
                }

            });
        }

        #endregion

        #region saas发票打印工具

        /// <summary>
        /// Returns true only when all of these hold: the published descriptor loads, the App Paths
        /// key exists, the component DLL is on disk, and the published version is not newer than
        /// the installed one. Any other case returns false, which makes downloadsaas install.
        /// </summary>
        public static bool Exsis_saas()
        {
            string linkpath = "\\发票打印.lnk";
            List<string> lnkPaths = new List<string>();
            string LnkPath1 = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + linkpath;
            if (!File.Exists(LnkPath1))
                lnkPaths.Add(LnkPath1);
            string LnkPath2 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + linkpath;
            if (!File.Exists(LnkPath2))
                lnkPaths.Add(LnkPath2);

            if (RegEdit.KeyExist(Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders"))
            {
                string LnkPath3 = RegEdit.ReadValue(Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Desktop") + linkpath;
                if (!File.Exists(LnkPath3))
                    lnkPaths.Add(LnkPath3);
            };

            string contents1 = "";

            string griefURI = @"http://files.example/ykpdownload/FPPrinter/";
            string Fileuri = "FPPrinter.XML";
            string filename, md5, version;
            // Fetches the file name, MD5 and version from the published descriptor. Failing to
            // load it counts as not installed.
            if (!Load_BrowserInfo("exeurl=", "exemd5=", griefURI + Fileuri, out filename, out md5, out version))
            {
                return false;
            }
            bool isFind = false;
            if (RegEdit.KeyExist(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\发票打印"))
            {
                contents1 = RegEdit.ReadValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\发票打印", "Path") + @"\bin\Com.Alritec.Printer.dll";
                string version1 = RegEdit.ReadValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\发票打印", "Version"); ;

                // A positive CompareVersion of the published version against the installed one
                // marks an update as needed.
                if(FaPiaoService.PellaTix.Common.AppManager.CompareVersion(version,version1)>0)
                {
                    isFind = true;
                }
            }
            if (contents1 == "" || !File.Exists(contents1) || isFind)
            {
                return false;
            }
            return true;
            
        }

        public static void downloadsaas()
        {
            // Runs the install on a pool task under saasSync, so only one install runs at a time.
            Task.Factory.StartNew(() =>
            {
                lock (saasSync)
                if (!download_saas)
                {
                    if (!Exsis_saas())
                    {
                        download_saas = true;
                        try
                        {
                            // Collects desktop shortcut paths that do not exist yet. After the
                            // installer runs, those that now exist are deleted, so only shortcuts
                            // created by this install are removed.
                            string linkpath = "\\发票打印.lnk";
                            List<string> lnkPaths = new List<string>();
                            string LnkPath1 = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + linkpath;
                            if (!File.Exists(LnkPath1))
                                lnkPaths.Add(LnkPath1);
                            string LnkPath2 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + linkpath;
                            if (!File.Exists(LnkPath2))
                                lnkPaths.Add(LnkPath2);

                            if (RegEdit.KeyExist(Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders"))
                            {
                                string LnkPath3 = RegEdit.ReadValue(Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Desktop") + linkpath;
                                if (!File.Exists(LnkPath3))
                                    lnkPaths.Add(LnkPath3);
                            };

                            //下载更新包
                            string griefURI = @"http://files.example/ykpdownload/FPPrinter/";
                            string Fileuri = "FPPrinter.XML";
                            string filename, md5, version;
                            // Each early return resets download_saas itself, because returning
                            // skips the reset at the end of the try.
                            if (!Load_BrowserInfo("exeurl=", "exemd5=", griefURI + Fileuri, out filename, out md5, out version))
                            {
                                download_saas = false;
                                return;
                            }
                            // This local path is the SaasPrint cache folder and hides the class's
                            // path field.
                            string path = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\SaasPrint";
                            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                            // The download address is the descriptor folder plus the published
                            // file name. The text after the last '/' names the cached file.
                            string Address = griefURI + filename;

                            int i = Address.LastIndexOf('/') + 1;
                            string filename1 = Address.Substring(i, Address.Length - i);//文件名

                            string downzippath = path + "\\" + filename1;
                            // A cached installer is reused only if its MD5 matches. Otherwise it
                            // is fetched again, and the path LoadFile returns replaces
                            // downzippath.
                            if (!File.Exists(downzippath) || !CheckFileMD5(downzippath, md5))
                            {
                                downzippath = HttpHelper.LoadFile(Address, path);
                            }
                            // The MD5 is checked again after the download. A mismatch or an empty
                            // path is logged, and nothing is run.
                            if (!CheckFileMD5(downzippath, md5))
                            {
                                WinService.LogHelper.WriteLine("打印工具安装包MD5校验失败：" + downzippath);
                                download_saas = false;
                                return;
                            }
                            // Shortcut cleanup happens only after RunSync returns.
                            WinService.ProcHelper.RunSync(downzippath, "/S");

                            foreach (string temp in lnkPaths)
                            {
                                if (File.Exists(temp))
                                    File.Delete(temp);
                            }
                        }
                        catch (Exception ex)
                        {
                            WinService.LogHelper.WriteLine(ex.ToString());
                        }
                        download_saas = false;
                    }
                }
            });
        }

        private static bool CheckFileMD5(string file, string expected)
        {
            // Empty arguments or a missing file count as a mismatch instead of throwing.
            if (string.IsNullOrEmpty(file) || string.IsNullOrEmpty(expected) || !File.Exists(file))
                return false;
            using (FileStream fs = File.OpenRead(file))
            using (MD5 hasher = MD5.Create())
            {
                byte[] hash = hasher.ComputeHash(fs);
                StringBuilder sb = new StringBuilder();
                // Builds a lowercase hex digest, 32 characters for MD5's 16 bytes. It is compared
                // case-insensitively with the trimmed expected value.
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return string.Equals(sb.ToString(), expected.Trim(), StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion

        #region 保留功能
        /// <summary>
        /// 加载网站上的下载信息
        /// </summary>
        /// <param name="midName"></param>
        /// <param name="url"></param>
        /// <param name="filename"></param>
        /// <param name="md5"></param>
        public static bool Load_BrowserInfo(string midName, string midMD5, string url, out string filename, out string md5, out string version)
        {
            // The outputs start empty, so every return leaves them set.
            version = filename = md5 = "";
            try
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Any error while fetching or parsing returns false through the catch.
                string data = HttpHelper.GetPageHTML(url);
                // The descriptor is split on CRLF only. A file using bare LF stays one line, so at
                // most one key is read from it.
                string[] array = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string str in array)
                {
                    // Replace removes every occurrence of the prefix, not just the leading one,
                    // and with duplicate keys the last line wins. For "exemd5=ab12", md5 becomes
                    // "ab12".
                    if (str.StartsWith(midName))
                    {
                        filename = str.Replace(midName, "");
                    }
                    else if (str.StartsWith(midMD5))
                    {
                        md5 = str.Replace(midMD5, "");
                    }
                    else if (str.StartsWith("version="))
                    {
                        version = str.Replace("version=", "");
                    }
                }
                // version is optional, but a missing file name or MD5 fails the load.
                if (string.IsNullOrEmpty(md5)
                    || string.IsNullOrEmpty(filename))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
