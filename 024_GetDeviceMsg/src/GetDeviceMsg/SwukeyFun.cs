/*
 * Talks to a USB tax key through the native UKEYC.dll. Each request is a small JSON object naming
 * a business code; query AES-encrypts it, passes it to UK_OperateDisk, and decrypts the reply,
 * which callers parse with Json.NET. The device query fills either loose ref strings or a
 * devicequery. Given a device password, it also walks each listed invoice type through JKSJCX,
 * which then calls HDSLCX. The password methods check or change passwords and report the outcome
 * in an out_base. Caller-supplied strings enter the hand-built JSON through escape.
 */
using Common;
using GetDeviceMsg.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace GetDeviceMsg
{
    class SwukeyFun
    {
        /// <summary>
        /// query treats a positive result as the reply length in bytes and any other value as an
        /// error code.
        /// </summary>
        [DllImport("UKEYC.dll", EntryPoint = "UK_OperateDisk", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern System.Int32 UK_OperateDisk(string data, ref IntPtr retdata);

        /// <summary>
        /// query calls this once the reply has been copied out of retdata.
        /// </summary>
        [DllImport("UKEYC.dll", EntryPoint = "UK_FreeMemory", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern System.Int32 UK_FreeMemory(ref IntPtr retdata);


        /// <summary>
        /// Returns the decrypted reply, or "" when the call fails; every caller treats "" as no
        /// answer. The same key string encrypts the request and decrypts the reply.
        /// </summary>
        private static string query(string t)
        {
            IntPtr ptr = System.IntPtr.Zero;

            int i = SwukeyFun.UK_OperateDisk(AES.AesEncryptECB(t, "YOUR_AES_KEY_16B"), ref ptr);
            if (i > 0)
            {
                // Copies exactly i ANSI bytes before the DLL memory is released, because ptr is
                // not read after UK_FreeMemory.
                string str = Marshal.PtrToStringAnsi(ptr, i);
                SwukeyFun.UK_FreeMemory(ref ptr);
                return AES.AesDecryptECB(str, "YOUR_AES_KEY_16B"); ;
            }
            else
            {
                LogHelper.WriteLine("SwukeyFun调用失败，错误代码：" + i);
                return "";
            }
        }

        /// <summary>
        /// JsonConvert.ToString wraps the value in quotes and escapes it. Dropping the first and
        /// last characters leaves text that can sit between quotes in hand-built JSON, so a"b
        /// becomes a\"b. Null is treated as empty.
        /// </summary>
        private static string escape(string value)
        {
            string quoted = JsonConvert.ToString(value ?? "");
            return quoted.Substring(1, quoted.Length - 2);
        }

        #region 获取swukey信息
        /// <summary>
        /// This overload reads every field without a null check, so the reply must carry all of
        /// them. Fields are assigned only after returncode is "0". dqbm keeps its incoming value
        /// when swjgdm has six or fewer characters.
        /// </summary>
        public static bool getSwUKeyInfo(ref string qysh, ref string qymc, ref string sbbm, ref string dqbm, ref string swjgdm, ref string swjg)
        {
            string t = "{\"business\":\"SKSBXXCX\"}";
            string str = query(t);
            if (!string.IsNullOrEmpty(str))
            {
                JObject jObject = JObject.Parse(str);
                if (jObject["returncode"].ToString() != "0")
                {
                    return false;
                }
                else
                {
                    qysh = jObject["nsrsbh"].ToString();
                    qymc = jObject["nsrmc"].ToString();
                    sbbm = jObject["sbbh"].ToString();
                    swjgdm = jObject["swjgdm"].ToString();
                    // Skips the first character and keeps the next six: "0123456789" gives
                    // "123456".
                    if (swjgdm.Length > 6) dqbm = swjgdm.Substring(1, 6);
                    swjg = jObject["swjgmc"].ToString();

                    return true;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Without a device password, only the device fields are filled and fplx stays empty. With
        /// one, each invoice type listed in fplxdm is queried. The first failure returns false,
        /// leaving devicequery partly filled and error unchanged.
        /// </summary>
        public static bool getSwUKeyInfo(devicequerydata devicequerydata, ref devicequery devicequery, ref string error)
        {
            string t = "{\"business\":\"SKSBXXCX\",\"sbkl\":\"" + escape(devicequerydata.data.sbkl) + "\"}";
            // An empty sbkl replaces the request built above, so the device never receives an
            // empty sbkl field.
            if (string.IsNullOrEmpty(devicequerydata.data.sbkl)) t = "{\"business\":\"SKSBXXCX\"}";
            string str = query(t);
            if (!string.IsNullOrEmpty(str))
            {
                JObject jObject = JObject.Parse(str);
                if (jObject["returncode"].ToString() != "0")
                {
                    error = jObject["returnmsg"].ToString();
                    return false;
                }
                else
                {
                    ///发行设备信息
                    devicequery.qysh = jObject["nsrsbh"] == null ? "" : jObject["nsrsbh"].ToString();
                    // Each field missing from the reply becomes "" here instead of throwing.
                    devicequery.qymc = jObject["nsrmc"] == null ? "" : jObject["nsrmc"].ToString();
                    devicequery.sbbh = jObject["sbbh"] == null ? "" : jObject["sbbh"].ToString();
                    devicequery.swjgdm = jObject["swjgdm"] == null ? "" : jObject["swjgdm"].ToString();
                    if (devicequery.swjgdm.Length > 6) devicequery.dqbm = devicequery.swjgdm.Substring(1, 6);//实际从swukey读出来后，第一位是0
                    devicequery.swjg = jObject["swjgmc"] == null ? "" : jObject["swjgmc"].ToString();

                    devicequery.dqsz = jObject["dqsz"] == null ? "" : jObject["dqsz"].ToString();//设备地区属性
                    devicequery.qylx = jObject["qylx"] == null ? "" : jObject["qylx"].ToString();//企业类型

                    var fplxdm = jObject["fplxdm"] == null ? "" : jObject["fplxdm"].ToString();
                    // Turns the text form of a JSON array back into plain codes: "[\r\n
                    // \"004\",\r\n  \"007\"\r\n]" becomes ["004", "007"]. A missing field gives
                    // "", which splits into one empty code.
                    var fplxdms = fplxdm.TrimStart('[').TrimEnd(']').Replace("\r\n", "").Replace("\"", "").Replace(" ", "").Split(',');

                    if (!string.IsNullOrEmpty(devicequerydata.data.sbkl))
                    {
                        foreach (var item in fplxdms)
                        {
                            device_fplx device_Fplx = new device_fplx();
                            // An entry is added only when both its JKSJCX query and the HDSLCX
                            // query inside it succeed.
                            if (JKSJCX(devicequerydata, item, ref device_Fplx))
                                devicequery.fplx.Add(device_Fplx);
                            else
                                return false;
                        }
                    }
                    return true;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Maps a type code to its display name; an unknown code is returned unchanged.
        /// </summary>
        public static string getfplx(string code)
        {
            switch (code)
            {
                case "004": return "增值税专用发票";
                case "005": return "机动车销售统一发票";
                case "006": return "二手车销售统一发票";
                case "007": return "增值税普通发票";
                case "025": return "增值税普通发票（卷票）";
                case "026": return "增值税电子普通发票";
                case "028": return "增值税电子专用发票";
                default: return code;
            }
        }
        /// <summary>
        /// Fills one device_fplx for a type code. It returns false without a device password, when
        /// there is no reply, or when returncode is non-zero. It also returns false if HDSLCX fails
        /// after the fields here have been set.
        /// </summary>
        public static bool JKSJCX(devicequerydata devicequerydata, string fplxdm, ref device_fplx device_fplx)
        {
            if (string.IsNullOrEmpty(devicequerydata.data.sbkl)) return false;

            string t = "{\"business\":\"JKSJCX\",\"sbkl\":\"" + escape(devicequerydata.data.sbkl) + "\",\"fplxdm\":\"" + escape(fplxdm) + "\"}";
            string str = query(t);
            if (!string.IsNullOrEmpty(str))
            {
                JObject jObject = JObject.Parse(str);
                if (jObject["returncode"].ToString() != "0")
                {
                    return false;
                }
                else
                {
                    device_fplx.fplxmc = getfplx(fplxdm);
                    // These fields are read unguarded, so each must be present in a successful
                    // reply.
                    device_fplx.dzkpxe = jObject["dzkpxe"].ToString();
                    device_fplx.lxxe = jObject["lxzsljje"].ToString();
                    device_fplx.zxbsrq = jObject["zxbsrq"].ToString();
                    device_fplx.bsqsrq = jObject["bsqsrq"].ToString();
                    // Keeps the first eight characters. A kpjzsj shorter than that throws
                    // ArgumentOutOfRangeException, which propagates out of this method.
                    device_fplx.kpjzrq = jObject["kpjzsj"].ToString().Substring(0, 8);
                    device_fplx.lxkpsc = jObject["lxkpsc"].ToString();
                    // Passing a field of the class by ref lets HDSLCX replace sl on this same
                    // object.
                    if (!HDSLCX(devicequerydata, fplxdm, ref device_fplx.sl))
                    {
                        return false;
                    }

                    return true;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Replaces sl with a new array holding each hdslxx entry's sl value in reply order. An
        /// empty list gives an empty array.
        /// </summary>
        public static bool HDSLCX(devicequerydata devicequerydata, string fplxdm, ref string[] sl)
        {
            if (string.IsNullOrEmpty(devicequerydata.data.sbkl)) return false;

            string t = "{\"business\":\"HDSLCX\",\"sbkl\":\"" + escape(devicequerydata.data.sbkl) + "\",\"fplxdm\":\"" + escape(fplxdm) + "\"}";
            string str = query(t);
            if (!string.IsNullOrEmpty(str))
            {
                JObject jObject = JObject.Parse(str);
                if (jObject["returncode"].ToString() != "0")
                {
                    return false;
                }
                else
                {
                    var list = jObject["hdslxx"].ToArray();
                    sl = new string[list.Count()];
                    for (int i = 0; i < list.Count(); i++)
                    {
                        sl[i] = list[i]["sl"].ToString();
                    }
                    return true;
                }
            }
            else
                return false;
        }

        #endregion

        #region 证书口令
        /// <summary>
        /// 证书口令校验
        /// </summary>
        public static bool ZSKLJY(string zskl, ref out_base out_base)
        {
            // The return value only says whether a reply was parsed; out_base.code says whether
            // the password was accepted. "200" needs returncode "0" and returnmsg "成功"; otherwise
            // the code is "400" with the device message or "失败". An empty password, no reply, or a
            // parse error returns false and leaves out_base untouched.
            try
            {
                if (string.IsNullOrEmpty(zskl)) return false;
                string t = "{\"business\":\"ZSKLYZ\",\"zskl\":\"" + escape(zskl) + "\"}";
                string str = query(t);
                if (!string.IsNullOrEmpty(str))
                {
                    //{"returnmsg":"成功","returncode":"0","sykcs":"2"}
                    JObject jObject = JObject.Parse(str);
                    if (jObject["returncode"].ToString() != "0")
                    {
                        out_base.code = "400";
                        out_base.detail = jObject["returnmsg"].ToString();
                    }
                    else
                    {
                        if (jObject["returnmsg"].ToString() == "成功")
                        {
                            out_base.code = "200";
                            out_base.detail = "成功";
                        }
                        else
                        {
                            out_base.code = "400";
                            out_base.detail = "失败";
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// 证书口令修改
        /// </summary>
        public static bool ZSKLXG(string zskl, string zsklnew, ref out_base out_base)
        {
            // Follows the ZSKLJY outcome rules under business code ZSKLXG. Only the old password
            // is checked for empty, and a null new password is sent as "".
            try
            {
                if (string.IsNullOrEmpty(zskl)) return false;
                string t = "{\"business\":\"ZSKLXG\",\"yzskl\":\"" + escape(zskl) + "\",\"xzskl\":\"" + escape(zsklnew) + "\"}";
                string str = query(t);
                if (!string.IsNullOrEmpty(str))
                {
                    JObject jObject = JObject.Parse(str);
                    if (jObject["returncode"].ToString() != "0")
                    {
                        out_base.code = "400";
                        out_base.detail = jObject["returnmsg"].ToString();
                    }
                    else
                    {
                        if (jObject["returnmsg"].ToString() == "成功")
                        {
                            out_base.code = "200";
                            out_base.detail = "成功";
                        }
                        else
                        {
                            out_base.code = "400";
                            out_base.detail = "失败";
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        #endregion

        #region 设备口令
        /// <summary>
        /// 设备口令校验
        /// </summary>
        public static bool SBKLJY(string sbkl, ref out_base out_base)
        {
            // Same outcome rules as ZSKLJY, under business code SBKLJY.
            try
            {
                if (string.IsNullOrEmpty(sbkl)) return false;
                string t = "{\"business\":\"SBKLJY\",\"sbkl\":\"" + escape(sbkl) + "\"}";
                string str = query(t);
                if (!string.IsNullOrEmpty(str))
                {
                    JObject jObject = JObject.Parse(str);
                    if (jObject["returncode"].ToString() != "0")
                    {
                        out_base.code = "400";
                        out_base.detail = jObject["returnmsg"].ToString();
                    }
                    else
                    {
                        if (jObject["returnmsg"].ToString() == "成功")
                        {
                            out_base.code = "200";
                            out_base.detail = "成功";
                        }
                        else
                        {
                            out_base.code = "400";
                            out_base.detail = "失败";
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// 设备口令修改
        /// </summary>
        public static bool SBKLXG(string sbkl, string sbklnew, ref out_base out_base)
        {
            // Same outcome rules as ZSKLJY. The request uses business code SBKLBG with fields
            // ysbkl and xsbkl, and a null new password is sent as "".
            try
            {
                if (string.IsNullOrEmpty(sbkl)) return false;
                string t = "{\"business\":\"SBKLBG\",\"ysbkl\":\"" + escape(sbkl) + "\",\"xsbkl\":\"" + escape(sbklnew) + "\"}";
                string str = query(t);
                if (!string.IsNullOrEmpty(str))
                {
                    JObject jObject = JObject.Parse(str);
                    if (jObject["returncode"].ToString() != "0")
                    {
                        out_base.code = "400";
                        out_base.detail = jObject["returnmsg"].ToString();
                    }
                    else
                    {
                        if (jObject["returnmsg"].ToString() == "成功")
                        {
                            out_base.code = "200";
                            out_base.detail = "成功";
                        }
                        else
                        {
                            out_base.code = "400";
                            out_base.detail = "失败";
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        #endregion

    }
}
