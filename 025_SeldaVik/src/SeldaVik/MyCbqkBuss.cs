/*
 * Reads two status flags, cbzt and qkzt, from a device reached through native DLLs and reports
 * each as "1" or "0" through Output. DoCbqkBuss picks the route from PublicVar.G_Sblx:
 * AES-encrypted JSON sent to JSPC.dll, plain XML sent to skpc.dll, or AES-encrypted JSON sent
 * through SwukeyFun. Each route turns date fields in the device reply into the flags by comparing
 * them with the current and next month. On a normal return it ends with Output.SaveMsg_Succ or
 * SaveMsg_Fail. The JSPC and skpc routes also store the flags in PublicVar.G_Cbzt and G_Qkzt; the
 * SwukeyFun route only hands them to Output.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Newtonsoft.Json.Linq;
using Common;

namespace SeldaVik
{
   internal class MyCbqkBuss
    {
        public static void DoCbqkBuss(ref string txtmsg)
        {
            // Only "0", "2" and "4" do anything. Any other value, or null, falls to default and
            // leaves txtmsg unchanged.
            switch (PublicVar.G_Sblx)
            {
                case "0":
                    getCbqkJsp(ref txtmsg);
                    break;
                case "2":
                    getCbqkSkp(ref txtmsg);
                    break;
                case "4":
                    // The finally clears the run-state entry even when the UKey route throws, so
                    // it does not stay at "1" after this call.
                    PublicVar.SetRunState(true);
                    try
                    {
                        getCbqkSwUkey(ref txtmsg);
                    }
                    finally
                    {
                        PublicVar.SetRunState(false);
                    }
                    break;
                default:
                    break;
            }
        }
        
        
        /// <summary>
        /// Takes Base64 ciphertext and returns the reply length. The reply sits in native memory
        /// that JSP_FreeMemory must release.
        /// </summary>
        [DllImport("JSPC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int JSP_OperateDisk(string data, ref IntPtr retdata);

        [DllImport("JSPC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int JSP_FreeMemory(ref IntPtr retdata);

        /// <summary>
        /// Writes the reply into the caller's byte array and returns 1 on success.
        /// </summary>
        [DllImport("skpc.dll", CharSet = CharSet.Ansi)]
        public static extern int OperateDisk(String xml, Byte[] outXml);

        /// <summary>
        /// Text is GB18030-encoded and padded with zero bytes to whole 16-byte blocks. For example,
        /// 20 bytes become 32, which gives 44 Base64 characters. Null or empty input returns null,
        /// and the key must encode to 16, 24 or 32 bytes.
        /// </summary>
        public static string AesEncryptECB(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.GetEncoding("GB18030").GetBytes(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = System.Security.Cryptography.PaddingMode.Zeros
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        /// <summary>
        /// Zero padding is not stripped on decryption, so the returned text can end in '\0'
        /// characters left over from the last block.
        /// </summary>
        public static string AesDecryptECB(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.GetEncoding("GB18030").GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.Zeros
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.GetEncoding("GB18030").GetString(resultArray);
        }

        /// <summary>
        /// Round trip to JSPC.dll: encrypt, call, copy the reply of the returned length, free the
        /// native buffer, then decrypt. A zero or negative result is logged and yields an empty
        /// string.
        /// </summary>
        private static string query(string t)
        {
            IntPtr ptr = IntPtr.Zero;
            int dataLeng = JSP_OperateDisk(AesEncryptECB(t, "AES_KEY_16_BYTES"), ref ptr);
            if (dataLeng > 0)
            {
                string strResult = Marshal.PtrToStringAnsi(ptr, dataLeng);
                // PtrToStringAnsi has already made a managed copy, so the native buffer can be
                // freed before decrypting.
                JSP_FreeMemory(ref ptr);
                return AesDecryptECB(strResult, "AES_KEY_16_BYTES");
            }
            else
            {
                LogHelper.WriteLine("调用失败，错误代码：" + dataLeng);
                return "";
            }
        }



        private static void getCbqkJsp(ref string txtmsg)
        {
            LogHelper.WriteLine("金税盘开始获取抄报清卡状态");
            string str = query("{\"business\":\"SKSBXXCX\"}");
            if (!string.IsNullOrEmpty(str))
            {

                // The flags go straight into the shared PublicVar fields through ref, before they
                // are logged and saved.
                CBQKZT(str, ref PublicVar.G_Cbzt, ref PublicVar.G_Qkzt);

                LogHelper.WriteLine("抄报状态：" + PublicVar.G_Cbzt + "清卡状态：" + PublicVar.G_Qkzt);
                Output.SaveMsg_Succ(PublicVar.G_Cbzt, PublicVar.G_Qkzt, ref txtmsg);
            }
            else
            {
                Output.SaveMsg_Fail("金税盘开始获取抄报清卡状态失败", ref txtmsg);
            }
        }
        /// <summary>
        /// Sets a flag to "1" only if every fplx entry matches, so an empty fplx list leaves both
        /// flags at "1".
        /// </summary>
        private static void CBQKZT(string str, ref string cbzt, ref string qkzt)
        {
            LogHelper.WriteLine("金税盘抄报清卡状态：" + str);

            JSPxx obj = JsonConvert.DeserializeObject<JSPxx>(str);
            bool q = true;
            // AddMonths(1) gives next month.
            string sscbr = DateTime.Now.AddMonths(1).ToString("yyyyMM");
            // AddDays(1 - Day) steps back to the 1st, so sccbr is the current month. For example,
            // on the 15th it moves back 14 days.
            string sccbr = DateTime.Now.AddDays(1 - DateTime.Now.Day).ToString("yyyyMM");
            bool c = true;
            foreach (var item in obj.fplx)
            {
                // This is a substring test, so ssrq may hold a full date or longer text, as long
                // as next month's yyyyMM appears in it.
                if (!item.ssrq.Contains(sscbr)) 
                {
                    q = false;
                }
                if (!item.sccbrq.Contains(sccbr))
                {
                    c = false;
                }
            }
            qkzt = q ? "1" : "0";
            cbzt = c ? "1" : "0";
        }

        /// <summary>
        /// First asks for device information to get its fplxdm list, then queries each entry in
        /// turn and combines the per-entry results with AND.
        /// </summary>
        private static void getCbqkSwUkey(ref string txtmsg)
        {
            LogHelper.WriteLine("税务UKey开始获取抄报清卡状态");
            bool isCbok = true;
            bool isQkok = true;
            bool isCbokTmp = true;
            bool isQkokTmp = true;
            string errormsg = "";
            string req = "{\"business\":\"SKSBXXCX\",\"sksbkl\":\"" + PublicVar.ZSKL + "\"}";
            if (!SwukeyFun.doFun(req, ref errormsg))
            {
                LogHelper.WriteLine("税控设备信息查询失败：" + errormsg);
                Output.SaveMsg_Fail("税控设备信息查询", ref txtmsg);
                return;
            }
            // errormsg now holds the decrypted reply, not an error. It is reused as the reply
            // buffer for every later call.
            LogHelper.WriteLine("SWUkey执行抄报清卡：" + errormsg);
            var objback = JObject.Parse(errormsg);
            if (objback["returncode"].ToString() != "0")
            {
                LogHelper.WriteLine("税控设备信息查询失败：" + objback["returnmsg"].ToString());
                Output.SaveMsg_Fail("税控设备信息查询：" + objback["returnmsg"].ToString(), ref txtmsg);
                return;
            }
            // An empty fplxdm array skips the loop and reports both flags as "1".
            var arr = (JArray)objback["fplxdm"];
            foreach (var item in arr)
            {
                req = "{\"business\":\"JKSJCX\",\"sksbkl\":\"" + PublicVar.ZSKL + "\",\"fplx\":\"" + item.ToString() + "\"}";
                if (!SwukeyFun.doFun(req, ref errormsg))
                {
                    LogHelper.WriteLine("监控数据查询失败：" + errormsg);
                    Output.SaveMsg_Fail("监控数据查询失败", ref txtmsg);
                    return;
                }
                if (!getCbqkSwUkeyState(errormsg, ref isCbokTmp, ref isQkokTmp, ref errormsg))
                {
                    LogHelper.WriteLine("监控数据查询失败：" + errormsg);
                    Output.SaveMsg_Fail("监控数据查询失败：" + errormsg, ref txtmsg);
                    return;
                }
                isCbok &= isCbokTmp;
                isQkok &= isQkokTmp;
                // Once both flags are false, no later entry can change the ANDed result, so the
                // remaining entries are not queried.
                if (!isCbok && !isQkok) break;
            }
            LogHelper.WriteLine("税务UKey开始获取抄报清卡状态结果，抄报状态：" + (isCbok ? "1" : "0") + "清卡状态：" + (isQkok ? "1" : "0"));
            Output.SaveMsg_Succ(isCbok ? "1" : "0", isQkok ? "1" : "0", ref txtmsg);
        }
        /// <summary>
        /// Returns false, with returnmsg copied into errormsg, when returncode is not "0"; ycb and
        /// yqk then keep their earlier values. A non-numeric zxbsrq, or a kpjzsj shorter than six
        /// characters, throws.
        /// </summary>
        private static bool getCbqkSwUkeyState(string content, ref bool ycb, ref bool yqk, ref string errormsg)
        {
            LogHelper.WriteLine("SWUkey抄报清卡状态：" + content);
            var back = JObject.Parse(content);
            if (back["returncode"].ToString() != "0")
            {
                errormsg = back["returnmsg"].ToString();
                return false;
            }

            // AddDays(-Day) lands on the last day of last month; for example, on the 10th it goes
            // back 10 days. ycb is true when zxbsrq, read as yyyyMMdd, is that day or later.
            ycb = Convert.ToInt32(back["zxbsrq"].ToString()) >= Convert.ToInt32(DateTime.Now.AddDays(-DateTime.Now.Day).ToString("yyyyMMdd"));
            // yqk needs the yyyyMM prefix of kpjzsj to equal next month exactly, a stricter test
            // than the Contains checks in the other routes.
            yqk = back["kpjzsj"].ToString().Substring(0, 6) == DateTime.Now.AddMonths(1).ToString("yyyyMM");
            return true;
        }

        /// <summary>
        /// Passes plain XML to skpc.dll with a zero-filled 1 MiB buffer. A result of 1 decodes the
        /// buffer as GB18030 and trims the unused trailing zeros; any other result returns an empty
        /// string.
        /// </summary>
        private static String sendmesg(String xml)
        {
            byte[] b = new byte[1024 * 1024];
            int result = OperateDisk(xml, b);
            if (result == 1)
            {
                return Encoding.GetEncoding("GB18030").GetString(b).TrimEnd('\0');
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Two XML calls run in sequence: the first reads nsrsbh, skpbh and fplxdm, and the second
        /// sends them back to get the date fields.
        /// </summary>
        private static void getCbqkSkp(ref string txtmsg)
        {
            string req = @"<?xml version=""1.0"" encoding=""gbk""?><business comment=""税控盘信息查询"" id=""SKPXXCX""><body yylxdm=""1""><input><skpkl>88888888</skpkl></input></body></business>";
            req = sendmesg(req);
            if (string.IsNullOrEmpty(req))
            {
                Output.SaveMsg_Fail("税控盘信息查询失败", ref txtmsg);
                return;
            }
            string nsrsbh = "", skpbh = "", fplxdm = "";
            XmlDocument xml = new XmlDocument();
            // Line breaks are removed and the text is trimmed so the XML declaration sits at the
            // very start, which LoadXml requires.
            xml.LoadXml(req.Replace("\r\n", "").Trim());
            // Item(1) is the second top-level node, which is the root when a declaration comes
            // first. Fields are read from the children of the root's last child's last child, and
            // a returnmsg other than 成功 stops with a failure.
            foreach (XmlNode node in xml.ChildNodes.Item(1).LastChild.LastChild.ChildNodes)
            {
                if (node.Name == "nsrsbh") nsrsbh = node.InnerText;
                if (node.Name == "skpbh") skpbh = node.InnerText;
                // If several fplxdm nodes appear, the last one wins.
                if (node.Name == "fplxdm") fplxdm = node.InnerText;
                if (node.Name == "returnmsg")
                {
                    if (node.InnerText != "成功")
                    {
                        Output.SaveMsg_Fail(node.InnerText, ref txtmsg);
                        return;
                    }
                }
            }

            req = @"<?xml version=""1.0"" encoding=""gbk""?><business comment=""监控数据查询"" id=""JKSJCX""><body yylxdm=""1""><input><nsrsbh>" + nsrsbh + @"</nsrsbh><skpbh>" + skpbh + @"</skpbh><skpkl>88888888</skpkl><fplxdm>" + fplxdm + @"</fplxdm></input></body></business>";
            req = sendmesg(req);
            if (string.IsNullOrEmpty(req))
            {
                Output.SaveMsg_Fail("监控数据查询失败", ref txtmsg);
                return;
            }
            string kpjzsj = "", bsqsrq = "", bszzrq = "";
            // The same XmlDocument is reused; LoadXml replaces the first reply.
            xml.LoadXml(req.Replace("\r\n", "").Trim());
            foreach (XmlNode node in xml.ChildNodes.Item(1).LastChild.LastChild.ChildNodes)
            {
                if (node.Name == "kpjzsj") kpjzsj = node.InnerText;
                if (node.Name == "bsqsrq") bsqsrq = node.InnerText;
                if (node.Name == "bszzrq") bszzrq = node.InnerText;
                if (node.Name == "returnmsg")
                {
                    if (node.InnerText != "成功")
                    {
                        Output.SaveMsg_Fail(node.InnerText, ref txtmsg);
                        return;
                    }
                }
            }
            bool q = true;
            bool c = true;
            // ssq is next month and ysq the current month, computed as in CBQKZT. q needs kpjzsj
            // to contain ssq, and c needs bsqsrq to contain ysq.
            string ssq = DateTime.Now.AddMonths(1).ToString("yyyyMM");
            string ysq = DateTime.Now.AddDays(1 - DateTime.Now.Day).ToString("yyyyMM");
            if (!kpjzsj.Contains(ssq)) q = false;
            if (!bsqsrq.Contains(ysq)) c = false;
            PublicVar.G_Qkzt = q ? "1" : "0";
            PublicVar.G_Cbzt = c ? "1" : "0";
            LogHelper.WriteLine("抄报状态：" + PublicVar.G_Cbzt + "清卡状态：" + PublicVar.G_Qkzt);
            Output.SaveMsg_Succ(PublicVar.G_Cbzt, PublicVar.G_Qkzt, ref txtmsg);
        }
    }
}
