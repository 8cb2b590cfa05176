/*
 * Wraps two native libraries to query a tax-control disk device and to check or change its
 * certificate password. Device requests are XML business messages that declare GBK; query passes
 * them to OperateDisk and decodes the reply as GB18030 text, which the callers parse. The SKPXXCX
 * overload that takes devicequerydata fills a devicequery, then calls JKSJCX once for each
 * three-character invoice type code in the reply, and JKSJCX in turn calls SZSMCX for the tax
 * rates, so n invoice types cost 1 + 2n device calls. The certificate methods call SignInter.dll
 * directly and report through out_base codes "200" and "400", and no state is kept between calls.
 */
using GetDeviceMsg;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.Security;
using Common;

namespace GetDeviceMsg.SKP
{
    class SKPC
    {
        /// <summary>
        /// The native side writes its XML reply into the caller's byte buffer, and query decodes
        /// that buffer; the int result is not used to choose how the reply is read.
        /// </summary>
        [DllImport("skpc.dll", EntryPoint = "OperateDisk", CharSet = CharSet.Ansi)]
        public static extern int OperateDisk(string xml, byte[] outXml);

        [DllImport("SignInter.dll", EntryPoint = "GetCertInfoEx", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetCertInfoEx(int type, byte[] certData, byte[] errData);

        //证书口令校验
        [DllImport("SignInter.dll", EntryPoint = "VerifyPasswordEX", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int VerifyPasswordEX(string zskl, byte[] errData);

        /*修改证书激活口令
        参数
        const char *yzskl/激活口令/缓冲区足够大
        const char *xzskl/新激活口令/缓冲区足够大
        */
        [DllImport("SignInter.dll", EntryPoint = "ChangePasswordEX", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ChangePasswordEX(string yzskl, string xzskl, byte[] errData);

        #region 接口实现
        /// <summary>
        /// 连接税控盘
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private static string query(string xml)
        {
            // OperateDisk gets no length argument, so a reply is only ever read from this
            // 1,048,576-byte buffer.
            byte[] dest = new byte[1048576];
            // Both branches below decode the buffer the same way, so callers learn of failure only
            // from an empty string or from the returnmsg or returncode elements in the reply.
            int errLen = SKPC.OperateDisk(xml, dest);
            if (errLen == 1)
            {
                // GB18030 is a superset of the GBK the requests declare. TrimEnd('\0') drops the
                // unused zero tail of the buffer, so a buffer the device never wrote to becomes an
                // empty string, which every caller treats as failure.
                return System.Text.Encoding.GetEncoding("GB18030").GetString(dest).TrimEnd('\0');
            }
            else
            {
                return System.Text.Encoding.GetEncoding("GB18030").GetString(dest).TrimEnd('\0');
            }
        }
        /// <summary>
        /// 税控盘信息查询
        /// </summary>
        /// <param name="qymc">企业名称</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool SKPXXCX(ref string qysh, ref string qymc, ref string sbbm, ref string dqbm, ref string swjgdm, ref string swjg, ref string error)
        {
            // Unlike the other overloads, this one sends a fixed device password in the request
            // instead of a caller-supplied one, and it reports results through its ref parameters,
            // each set only when its element appears in the reply.
            string xml = "<?xml version=\"1.0\" encoding=\"gbk\"?>" +
                "<business comment=\"税控盘信息查询\" id=\"SKPXXCX\">" +
                  "<body yylxdm=\"1\">" +
                  "<input>" +
                  "<skpkl>88888888</skpkl>" +
                  "</input>" +
                  "</body>" +
                "</business>";
            string str = query(xml);
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Removing line breaks and trimming matters because LoadXml rejects whitespace before
            // the XML declaration.
            doc.LoadXml(str.Replace("\r\n", "").Trim());
            // ChildNodes[1] expects the declaration at index 0 and business at index 1; the two
            // LastChild steps then reach the last child of business (body) and the last child of
            // body (output), whose children are scanned.
            foreach (XmlNode node in doc.ChildNodes[1].LastChild.LastChild)
            {
                if (node.Name == "nsrsbh")
                {
                    qysh = node.InnerText;
                }
                if (node.Name == "nsrmc")
                {
                    qymc = node.InnerText;
                }
                if (node.Name == "skpbh")
                {
                    sbbm = node.InnerText;
                }
                if (node.Name == "swjgdm")
                {
                    swjgdm = node.InnerText;
                    // The region code is characters 1 to 6 of the tax office code: for example
                    // "A12345678" gives "123456". Seven or more characters are needed, which the
                    // length check ensures, and shorter codes leave dqbm unchanged.
                    if (swjgdm.Length > 6)
                        dqbm = swjgdm.Substring(1, 6);
                }
                if (node.Name == "swjgmc")
                {
                    swjg = node.InnerText;
                }
                // A returnmsg other than "成功" stops the scan at once, so fields from elements
                // after it are not read, while those already read stay set in the caller's
                // variables.
                if (node.Name == "returnmsg")
                {
                    if (node.InnerText != "成功")
                    {
                        error = node.InnerText;
                        return false;
                    }
                }
            }
            // True is also returned when the reply has no returnmsg element at all.
            return true;
        }
        /// <summary>
        /// Sends the caller's password and, once a reply is parsed, always returns true; the
        /// outcome is carried in out_base.code, and out_base is left unchanged when the reply has
        /// no returnmsg.
        /// </summary>
        public static bool SKPXXCX(string sbkl, ref out_base out_base)
        {
            // SecurityElement.Escape turns characters such as < and & in the password into
            // entities, so they cannot break the request XML.
            string xml = "<?xml version=\"1.0\" encoding=\"gbk\"?>" +
                "<business comment=\"税控盘信息查询\" id=\"SKPXXCX\">" +
                  "<body yylxdm=\"1\">" +
                  "<input>" +
                  "<skpkl>" + SecurityElement.Escape(sbkl) + "</skpkl>" +
                  "</input>" +
                  "</body>" +
                "</business>";
            // An empty reply returns false without touching out_base.
            string str = SKPC.query(xml);
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            else
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(str.Replace("\r\n", "").Trim());
                foreach (XmlNode node in doc.ChildNodes[1].LastChild.LastChild)
                {
                    if (node.Name == "returnmsg")
                    {
                        if (node.InnerText != "成功")
                        {
                            out_base.code = "400";
                            out_base.detail = node.InnerText;
                        }
                        else
                        {
                            out_base.code = "200";
                        }
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <param name="devicequerydata">入参</param>
        /// <param name="devicequery">出参</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public static bool SKPXXCX(devicequerydata devicequerydata, ref devicequery devicequery, ref string error)
        {
            // An empty device password returns false before any device call, and error is not set
            // in that case.
            if (string.IsNullOrEmpty(devicequerydata.data.sbkl))
                return false;
            string xml = "<?xml version=\"1.0\" encoding=\"gbk\"?>" +
                "<business comment=\"税控盘信息查询\" id=\"SKPXXCX\">" +
                  "<body yylxdm=\"1\">" +
                  "<input>" +
                  "<skpkl>" + SecurityElement.Escape(devicequerydata.data.sbkl) + "</skpkl>" +
                  "</input>" +
                  "</body>" +
                "</business>";
            string str = query(xml);
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(str.Replace("\r\n", "").Trim());
            List<string> list = new List<string>();
            // The business/body/output path is indexed without checks, so a reply missing any of
            // these elements throws here rather than returning false.
            XmlNodeList node = doc.SelectNodes("business")[0].SelectNodes("body")[0].SelectNodes("output")[0].ChildNodes;
            foreach (XmlNode nodeData in node)
            {
                switch (nodeData.Name)
                {
                    case "nsrsbh":
                        devicequery.qysh = nodeData.InnerText;
                        break;
                    case "nsrmc":
                        devicequery.qymc = nodeData.InnerText;
                        break;
                    case "skpbh":
                        devicequery.sbbh = nodeData.InnerText;
                        break;
                    case "swjgdm":
                        devicequery.swjgdm = nodeData.InnerText;
                        if (devicequery.swjgdm.Length > 6)
                            devicequery.dqbm = devicequery.swjgdm.Substring(1, 6);
                        break;
                    case "swjgmc":
                        devicequery.swjg = nodeData.InnerText;
                        break;
                    case "dqsz":
                        devicequery.dqsz = nodeData.InnerText;
                        break;
                    case "kpjh":
                        devicequery.fjh = nodeData.InnerText;
                        break;
                    case "returnmsg":
                        if (nodeData.InnerText != "成功")
                        {
                            error = nodeData.InnerText;
                            return false;
                        }
                        break;
                    case "fplxdm"://发票类型
                        // The invoice type text is a run of three-character codes: "004007026"
                        // yields "004", "007" and "026". Its length must be a multiple of three,
                        // or Substring throws on the last piece.
                        int j = 0;
                        while (j < nodeData.InnerText.Length)
                        {
                            var valueOf = nodeData.InnerText.Substring(j, 3);
                            list.Add(valueOf);
                            j += 3;
                        }
                        break;
                    case "blxx":
                        // The taxpayer type is the two characters at index 4 and 5, read only when
                        // the text has more than six characters; for example "ABCD01XY" gives
                        // "01", a general taxpayer. Shorter text gives "", which falls to the
                        // default case with an empty suffix.
                        string blxx = nodeData.InnerText.Length > 6 ? nodeData.InnerText.Substring(4, 2) : "";
                        string value = blxx;
                        switch (value)
                        {
                            case "01":
                                devicequery.qylx = "一般纳税人";
                                break;
                            case "05":
                                devicequery.qylx = "转登记纳税人";
                                break;
                            case "08":
                                devicequery.qylx = "小规模纳税人";
                                break;
                            default:
                                devicequery.qylx = "未知企业类型：" + blxx;
                                break;
                        }
                        break;
                }
            }
            // The codes are collected during the scan and queried only afterward, so qysh and
            // sbbh, which JKSJCX puts in its requests, are filled whatever the element order. The
            // first failing code returns false, and entries already added to devicequery.fplx stay
            // there.
            foreach (string item in list)
            {
                // Each invoice type gets a fresh device_fplx, so values from one code never carry
                // over into the next.
                device_fplx device_fplx = new device_fplx();
                if (JKSJCX(devicequerydata, devicequery, item, ref device_fplx, ref error))
                {
                    devicequery.fplx.Add(device_fplx);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 监控数据查询
        /// </summary>
        /// <param name="devicequerydata">入参</param>
        /// <param name="devicequery">出参</param>
        /// <param name="fplxdm">发票类型代码：004：增值税专用发票  007：增值税普通发票</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public static bool JKSJCX(devicequerydata devicequerydata, devicequery devicequery, string fplxdm, ref device_fplx device_fplx, ref string error)
        {
            // Needs devicequery.qysh and devicequery.sbbh already filled by the device query,
            // since both go into the request; an empty device password returns false without a
            // device call.
            if (string.IsNullOrEmpty(devicequerydata.data.sbkl))
                return false;
            string xml = "<?xml version=\"1.0\" encoding=\"gbk\"?>" +
                "<business comment=\"监控数据查询\" id=\"JKSJCX\">" +
                  "<body yylxdm=\"1\">" +
                  "<input>" +
                  "<nsrsbh>" + SecurityElement.Escape(devicequery.qysh) + "</nsrsbh>" +
                  "<skpbh>" + SecurityElement.Escape(devicequery.sbbh) + "</skpbh>" +
                  "<skpkl>" + SecurityElement.Escape(devicequerydata.data.sbkl) + "</skpkl>" +
                  "<fplxdm>" + SecurityElement.Escape(fplxdm) + "</fplxdm>" +
                  "</input>" +
                  "</body>" +
                "</business>";
            string str = query(xml);
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(str.Replace("\r\n", "").Trim());

            XmlNodeList node = doc.SelectNodes("business")[0].SelectNodes("body")[0].SelectNodes("output")[0].ChildNodes;
            foreach (XmlNode nodeData in node)
            {
                switch (nodeData.Name)
                {
                    case "fplxdm":
                        // The numeric code is turned into a display name, for example "004" parses
                        // to 4, the special VAT invoice.
                        device_fplx.fplxmc = getfpzldm(nodeData.InnerText);
                        break;
                    case "dzkpxe":
                        device_fplx.dzkpxe = nodeData.InnerText;
                        break;
                    case "lxzsljje":
                        device_fplx.lxxe = nodeData.InnerText;
                        break;
                    case "zxbsrq":
                        device_fplx.zxbsrq = nodeData.InnerText;
                        break;
                    case "bsqsrq":
                        device_fplx.bsqsrq = nodeData.InnerText;
                        break;
                    case "kpjzsj":
                        device_fplx.kpjzrq = nodeData.InnerText;
                        break;
                    case "lxkpsc":
                        device_fplx.lxkpsc = nodeData.InnerText;
                        break;
                    // A failure message ends the scan and skips the tax rate query.
                    case "returnmsg":
                        if (nodeData.InnerText != "成功")
                        {
                            error = nodeData.InnerText;
                            return false;
                        }
                        break;
                }
            }
            // The tax rates are written straight into device_fplx.sl, so JKSJCX succeeds only when
            // both the monitor data query and the tax rate query succeed.
            return SZSMCX(devicequerydata, devicequery, fplxdm, ref device_fplx.sl, ref error);
        }
        /// <summary>
        /// 税种税目查询
        /// </summary>
        /// <param name="devicequerydata">入参</param>
        /// <param name="devicequery">出参</param>
        /// <param name="fplxdm">发票类型代码，004：增值税专用发票  007：增值税普通发票</param>
        /// <param name="sl">税率</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public static bool SZSMCX(devicequerydata devicequerydata, devicequery devicequery, string fplxdm, ref string[] sl, ref string error)
        {
            // Sends the same identity fields as JKSJCX; an empty device password returns false
            // without a device call.
            if (string.IsNullOrEmpty(devicequerydata.data.sbkl))
                return false;
            string xml = "<?xml version=\"1.0\" encoding=\"gbk\"?>" +
                "<business comment=\"税种税目查询\" id=\"SZSMCX\">" +
                  "<body yylxdm=\"1\">" +
                  "<input>" +
                  "<nsrsbh>" + SecurityElement.Escape(devicequery.qysh) + "</nsrsbh>" +
                  "<skpbh>" + SecurityElement.Escape(devicequery.sbbh) + "</skpbh>" +
                  "<skpkl>" + SecurityElement.Escape(devicequerydata.data.sbkl) + "</skpkl>" +
                  "<fplxdm>" + SecurityElement.Escape(fplxdm) + "</fplxdm>" +
                  "</input>" +
                  "</body>" +
                "</business>";
            string str = query(xml);
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(str.Replace("\r\n", "").Trim());
            XmlNode node = doc.SelectNodes("business")[0].SelectNodes("body")[0].SelectNodes("output")[0];
            // Success here is judged by returncode "0", not by the text of returnmsg; a reply
            // lacking either element makes SelectSingleNode return null and this line throw.
            if (node.SelectSingleNode("returncode").InnerText != "0")
            {
                error = node.SelectSingleNode("returnmsg").InnerText;
                return false;
            }
            // Each child of szsmxx is one tax item, and sl is sized to their count, holding one
            // rate per item in document order: three items give a three-element array. An item
            // without an sl child throws.
            XmlNodeList xmlNodeData = doc.SelectNodes("business")[0].SelectNodes("body")[0].SelectNodes("output")[0].SelectNodes("szsmxx")[0].ChildNodes;
            sl = new string[xmlNodeData.Count];
            int num = 0;
            foreach (XmlNode nodeData in xmlNodeData)
            {
                sl[num] = nodeData.SelectSingleNode("sl").InnerText;
                num++;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 证书口令校验
        /// </summary>
        /// <param name="out_base"></param>
        /// <returns></returns>
        public static bool ZSKLYZ(string zskl, ref out_base out_base)
        {
            // Returns true whenever the native call comes back, whether or not the password
            // matched; false means an exception, such as a failed DLL load, which is logged
            // instead of thrown.
            try
            {
                // The 256-byte buffer receives the native error text, which is decoded as GB18030
                // with its zero padding trimmed, as in query.
                byte[] buf = new byte[256];
                int errcode = VerifyPasswordEX(zskl, buf);
                // A native result of 0 means the password was accepted; any other value reports
                // the buffer text as the detail.
                if (errcode == 0)
                {
                    out_base.code = "200";
                    out_base.detail = "证书口令校验通过";
                }
                else
                {
                    out_base.code = "400";
                    out_base.detail = System.Text.Encoding.GetEncoding("GB18030").GetString(buf).TrimEnd('\0');
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("ZSKLYZ调用失败，错误代码：" + ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// 修改证书口令
        /// </summary>
        /// <param name="zskl">原口令</param>
        /// <param name="zskl_new">新口令</param>
        /// <param name="out_base"></param>
        /// <returns></returns>
        public static bool ZSKLXG(string zskl, string zskl_new, ref out_base out_base)
        {
            // Both passwords are trimmed before the call, so a null argument throws here and ends
            // up in the catch, which returns false.
            try
            {
                byte[] buf = new byte[256];
                // A native result of 0 means the change was accepted; any other value puts the
                // native error text in out_base.detail.
                int errcode = ChangePasswordEX(zskl.Trim(), zskl_new.Trim(), buf);
                if (errcode == 0)
                {
                    out_base.code = "200";
                    out_base.detail = "证书口令修改成功";
                }
                else
                {
                    out_base.code = "400";
                    out_base.detail = System.Text.Encoding.GetEncoding("GB18030").GetString(buf).TrimEnd('\0');
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("ZSKLYZ调用失败，错误代码：" + ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// 修改设备口令
        /// </summary>
        /// <param name="sbkl"></param>
        /// <param name="sbkl_new"></param>
        /// <param name="outcardquery"></param>
        /// <param name="out_base"></param>
        /// <returns></returns>
        public static bool SBKLXG(string sbkl, string sbkl_new, outcardquery outcardquery, ref out_base out_base)
        {
            // Changes the device password with a KLBG request that carries the taxpayer number and
            // device number from outcardquery.data; as in ZSKLYZ, true means a reply was parsed,
            // and the outcome is in out_base.
            try
            {
                // An empty old password returns false without a device call and leaves out_base
                // unchanged.
                if (string.IsNullOrEmpty(sbkl))
                    return false;
                string xml = "<?xml version=\"1.0\" encoding=\"gbk\"?>" +
                    "<business comment=\"口令变更\" id=\"KLBG\">" +
                      "<body yylxdm=\"1\">" +
                      "<input>" +
                      "<nsrsbh>" + SecurityElement.Escape(outcardquery.data.qysh) + "</nsrsbh>" +
                      "<sbbh>" + SecurityElement.Escape(outcardquery.data.sbbh) + "</sbbh>" +
                      "<ykl>" + SecurityElement.Escape(sbkl) + "</ykl>" +
                      "<xkl>" + SecurityElement.Escape(sbkl_new) + "</xkl>" +
                      "</input>" +
                      "</body>" +
                    "</business>";
                string str = query(xml);
                if (string.IsNullOrEmpty(str))
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(str.Replace("\r\n", "").Trim());
                List<string> list = new List<string>();
                XmlNode node = doc.SelectNodes("business")[0].SelectNodes("body")[0].SelectNodes("output")[0];
                // returncode "0" maps to "200" and anything else to "400", while the detail below
                // is always the device's returnmsg text; a missing element throws and is caught,
                // returning false.
                if (node.SelectSingleNode("returncode").InnerText == "0")
                {
                    out_base.code = "200";
                }
                else
                {
                    out_base.code = "400";
                }
                out_base.detail = node.SelectSingleNode("returnmsg").InnerText;
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// 票种转化
        /// </summary>
        /// <param name="fpzldm"></param>
        /// <returns></returns>
        public static string getfpzldm(string fpzldm)
        {
            // Int32.Parse accepts leading zeros, so "026" matches 26. Unlisted codes return the
            // parsed number, so "051" becomes 51 in the text, and text that is not a number throws
            // instead of returning a name.
            switch (Int32.Parse(fpzldm))
            {
                case 4:
                    return "增值税专用发票";
                case 5:
                    return "机动车销售统一发票";
                case 6:
                    return "二手车销售统一发票";
                case 7:
                    return "增值税普通发票";
                case 25:
                    return "增值税普通发票（卷票）";
                case 26:
                    return "增值税电子普通发票";
                case 28:
                    return "增值税电子专用发票";
                default:
                    return "未知票种：" + Int32.Parse(fpzldm);
            }
        }
    }
}
