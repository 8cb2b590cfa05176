/*
 * Talks to the unmanaged JSPC.dll through a single encrypted JSON channel. query AES-encrypts a
 * JSON request and passes it to JSP_OperateDisk. It copies the returned buffer into a managed
 * string, frees it with JSP_FreeMemory, then decrypts the reply. SKSBXXCX deserializes that reply
 * into JSPxx and copies the fields, including one entry per fplx item, onto the caller's
 * devicequery. The ZSKLYZ overloads turn the reply's returnmsg into a code/detail pair in
 * out_base. Each public method logs any exception and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GetDeviceMsg.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace GetDeviceMsg.JSP
{
    class JSPC
    {
		/// <summary>
		/// The library writes a pointer to its own buffer into retdata; that buffer must be handed
		/// back to JSP_FreeMemory.
		/// </summary>
		[DllImport("JSPC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		extern public static int JSP_OperateDisk([MarshalAs(UnmanagedType.LPStr)]string data, ref IntPtr retdata);

		[DllImport("JSPC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		extern public static int JSP_FreeMemory(ref IntPtr retdata);
		/// <summary>
		/// Returns the decrypted reply, or an empty string when the library returns zero or less;
		/// callers treat empty as failure.
		/// </summary>
		private static string query(string t) {
            IntPtr ptrtemp = new IntPtr();
            string temp = "";
			//JSPC调用
			int ret = JSPC.JSP_OperateDisk(AES.AesEncryptECB(t, "YOUR_AES_KEY_16B"), ref ptrtemp);
            if (ret > 0)
            {
                //如果大于0：读信息成功
                //返回值为JSON字符串信息的长度
                //先把非托管内存转换为托管内存
                string psStr = Marshal.PtrToStringAnsi(ptrtemp, ret);


                //读取完信息后的返回值	//释放非托管堆内存
                JSPC.JSP_FreeMemory(ref ptrtemp);

                temp = AES.AesDecryptECB(psStr, "YOUR_AES_KEY_16B");
            }
            else
            {
                //返回值<=0：
                //要么是调用com口失败
               global::Common.LogHelper.WriteLine("JSPC调用失败，错误代码：" + ret);
            }
            return temp;
        }
        /// <summary>
        /// 调用电子税盘
        /// </summary>
        /// <param name="devicequery">设备信息</param>
        /// <returns>true：调用成功；false：调用失败</returns>
        public static bool SKSBXXCX(ref devicequery devicequery)
        {



            try
            {
                // The reply's JSON keys are matched by name to the JSPxx fields.
                string temp = query("{\"business\":\"SKSBXXCX\"}");

                if (string.IsNullOrEmpty(temp))
                    return false;
                // Keys absent from the reply keep JSPxx's defaults: an empty string for text
                // fields and an empty list for fplx.
                JSPxx jsonData = JsonConvert.DeserializeObject<JSPxx>(temp);

                devicequery.qysh = jsonData.nsrsbh;
                devicequery.qymc = jsonData.nsrmc;
                devicequery.sbbh = jsonData.sksbbh;
                // When swjgdm is longer than 6 characters, characters 1 to 6 form the region code,
                // so "123456789" gives "234567"; otherwise fxdqm is used.
                devicequery.dqbm = jsonData.swjgdm.Length>6?jsonData.swjgdm.Substring(1,6):jsonData.fxdqm;
                devicequery.swjgdm = jsonData.swjgdm;
                devicequery.swjg = jsonData.swjgmc;
                devicequery.dqsz = jsonData.dqsz;
                devicequery.fjh = jsonData.fjh;
                devicequery.qylx = jsonData.qylx;
                // One device_fplx is appended per fplx entry without clearing the target list
                // first, so repeated calls accumulate entries; lxkpsc is a top-level value copied
                // into every entry.
                device_fplx p;
                foreach (fplx f in jsonData.fplx)
                {
                    p = new device_fplx();
                    p.sl = f.sl;
                    p.fplxmc = f.fplxmc;
                    p.dzkpxe = f.dzkpxe;
                    p.lxxe = f.lxxe;
                    p.zxbsrq = f.sccbrq;
                    p.bsqsrq = f.cbqsrq;
                    p.kpjzrq = f.ssrq;
                    p.lxkpsc = jsonData.lxkpsc;
                    devicequery.fplx.Add(p);

                }
                // true means the reply was parsed and mapped; returncode is not checked here.
                return true;

            }
            catch (Exception ex)
            {
                global::Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        //验证税控设备证书口令(bQuit)
        public static bool ZSKLYZ(string zskl, ref out_base out_base)
        {
            try
            {

                if (string.IsNullOrEmpty(zskl))
                    return false;
                // Returns true whenever a reply was parsed; the check result itself is in
                // out_base: "200" when returnmsg contains the "成功" text, otherwise "400" with
                // returnmsg as detail.
                string temp = query("{\"business\":\"ZSKLYZ\",\"zskl\":\"" + zskl + "\"}");

                if (string.IsNullOrEmpty(temp))
                    return false;
                JObject resultjson = JObject.Parse(temp);
                // A reply without returnmsg makes the indexer yield null, so ToString throws and
                // the catch returns false.
                if (resultjson["returnmsg"].ToString().Contains("成功"))
                {
                    out_base.code = "200";
                    out_base.detail = "成功";
                }
                else
                {
                    out_base.code = "400";
                    out_base.detail = resultjson["returnmsg"].ToString();
                }
                return true;

            }
            catch (Exception ex)
            {
                global::Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        //验证税控设备证书口令(bQuit)
        public static bool ZSKLYZ(string zskl,string zsklnew, ref out_base out_base)
        {
            try
            {

                if (string.IsNullOrEmpty(zskl))
                    return false;
                string temp = query("{\"business\":\"ZSKLYZ\",\"zskl\":\"" + zskl + "\"}");

                if (string.IsNullOrEmpty(temp))
                    return false;
                JObject resultjson = JObject.Parse(temp);
                if (resultjson["returnmsg"].ToString().Contains("成功"))
                {
                    out_base.code = "200";
                    out_base.detail = "成功";
                }
                else
                {
                    out_base.code = "400";
                    out_base.detail = resultjson["returnmsg"].ToString();
                }
                return true;

            }
            catch (Exception ex)
            {
                global::Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
    }
    /// <summary>
    /// Deserialization target for the SKSBXXCX reply; string fields start as "" so missing keys
    /// read as empty, not null.
    /// </summary>
    public class JSPxx
    {
        public string sksbbh = "";//税控设备编号
        public string fjh = "";//防伪税控系统分机号="0"则未领购发票
        public string bbhrq = "";//版本号和日期
        public string nsrmc = "";//纳税人名称
        public string nsrsbh = "";//企业税号
        public string fxdqm = "";//所属地区代码
        public string swjgdm = "";//所属税务机关代码
        public string swjgmc = "";//所属税务机关名称
        public string lxkpsc = "";//离线开票时长小时
        public List<fplx> fplx = new List<fplx>();

        public string sbrl = "";//税盘容量
        public string dqsz = "";//0：国地同征；1：地方

        public string returncode = "";//0000-成功 非0失败
        public string returnmsg = "";//返回信息
        public string qylx = "";//1 增值税一般纳税人 2 增值税小规模纳税人 3 增值税小规模纳税人 4 新办企业 5 其它
    }
    /// <summary>
    /// One invoice-type entry of the reply; sl has no initializer, so it stays null when the reply
    /// omits it.
    /// </summary>
    public class fplx
    {
        public string fplxmc = "";
        public string[] sl;//常用税率匹配方式和调整方案
        public string dzkpxe = "";//增值税每户每月限领电子发票开票额度（万元）
        public string lxxe = "";//离线开票最高限额
        public string sccbrq = "";//最新企业用款项，必须大于等于2013年07月01日
        public string cbqsrq = "";//客户端首次用款下载日期，逾期无法使用
        public string ssrq = "";//客户机时间:yyyyMMdd
    }
}
