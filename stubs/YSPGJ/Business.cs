/*
 * Stand-in for the client of the local tax-disk program (the invoice steward, MainExecuteS) that
 * InvoiceTaxClient (007) calls: the program itself, which drives the tax disk, is not rebuilt. Each
 * call reads the one disk of the stand-in device (libtaxdevice.so, stubs/Devices) through its JSPCDB
 * entry: the disk's information (SKSBXXCX) and its invoice table (SJKCX). No disk: the call fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace InterfaceModel.YSPGJ
{
    public class Business
    {
        [DllImport("libtaxdevice.so")]
        static extern int JSPCDB_OperateDisk(byte[] req, ref IntPtr reply);
        [DllImport("libtaxdevice.so")]
        static extern int JSP_FreeMemory(ref IntPtr reply);

        public class XFPXXSelectBack
        {
            public List<XFPXXSelectBackList> fpxx = new List<XFPXXSelectBackList>();
            public string fpzs = "0";
        }
        public class XFPXXSelectBackList
        {
            public string fp_dm = "";
            public string fp_hm = "";
            public string kpsj = "";
            public string hjje = "";
            public string hjse = "";
        }
        public class XFPXXSelectNumBack
        {
            public string fpzzs = "0";
        }

        static JObject disk(string business, string sql, ref string errmsg)
        {
            IntPtr ptr = IntPtr.Zero;
            string req = new JObject { ["business"] = business, ["sql"] = sql }.ToString();
            int len = JSPCDB_OperateDisk(System.Text.Encoding.UTF8.GetBytes(req + "\0"), ref ptr);
            if (len <= 0)
            {
                errmsg = "调用失败，错误代码：" + len;
                return null;
            }
            byte[] b = new byte[len];
            Marshal.Copy(ptr, b, 0, len);
            JSP_FreeMemory(ref ptr);
            JObject back = JObject.Parse(System.Text.Encoding.UTF8.GetString(b));
            if (back["returncode"].ToString() == "0") return back;
            errmsg = back["returnmsg"].ToString();
            return null;
        }

        /// <summary>The disk's issued invoices of kssj..jssj (yyyy-MM-dd).</summary>
        static List<XFPXXSelectBackList> invoices(string kssj, string jssj, ref string errmsg)
        {
            JObject back = disk("SJKCX", "select FPDM,FPHM,KPRQ,HJJE,HJSE from XXFP", ref errmsg);
            if (back == null) return null;
            DateTime ks = DateTime.Parse(kssj), js = DateTime.Parse(jssj);
            return back["table"].Where(t => DateTime.Parse(t["KPRQ"].ToString()).Date >= ks && DateTime.Parse(t["KPRQ"].ToString()).Date <= js)
                .Select(t => new XFPXXSelectBackList { fp_dm = t["FPDM"].ToString(), fp_hm = t["FPHM"].ToString(), kpsj = t["KPRQ"].ToString(), hjje = t["HJJE"].ToString(), hjse = t["HJSE"].ToString() }).ToList();
        }

        public static XFPXXSelectBack getInvXxFpQuery(string fpzl, string kssj, string jssj, string ym, ref string resout)
        {
            XFPXXSelectBack back = new XFPXXSelectBack();
            resout = "";
            List<XFPXXSelectBackList> fps = invoices(kssj, jssj, ref resout);
            if (fps == null) return back;
            back.fpxx = fps;
            back.fpzs = fps.Count.ToString();
            return back;
        }

        public static bool getInvXxFpCount(string fjh, string kssj, string jssj, string ym, ref XFPXXSelectNumBack result, ref string errmsg)
        {
            List<XFPXXSelectBackList> fps = invoices(kssj, jssj, ref errmsg);
            if (fps == null) return false;
            result = new XFPXXSelectNumBack { fpzzs = fps.Count.ToString() };
            return true;
        }

        /// <summary>This month's statistics of the disk.</summary>
        public static bool getInvTjdata(out int count, out double fpzje, out double fpzse, ref string errmsg)
        {
            List<XFPXXSelectBackList> fps = invoices(DateTime.Now.ToString("yyyy-MM-01"), DateTime.Now.ToString("yyyy-MM-dd"), ref errmsg);
            count = fps == null ? 0 : fps.Count;
            fpzje = fps == null ? 0 : fps.Sum(t => double.Parse(t.hjje));
            fpzse = fps == null ? 0 : fps.Sum(t => double.Parse(t.hjse));
            return fps != null;
        }

        /// <summary>The disk's invoice kinds; the stand-in disk keeps no blank-invoice stock (zsyfs stays empty).</summary>
        public static bool stockInfoQuery(string qysh, string fjh, string zskl, ref string resout)
        {
            JObject info = disk("SKSBXXCX", null, ref resout);
            if (info == null) return false;
            resout = JsonConvert.SerializeObject(info["fplxdm"].Select(t => new { fpzl_dm = t.ToString(), zsyfs = "" }));
            return true;
        }

        /// <summary>The disk's state as the steward reports it (jsdisk): its tax information.</summary>
        public static bool jsdisk_state(string qysh, string fjh, string zskl, ref string resout)
        {
            JObject info = disk("SKSBXXCX", null, ref resout);
            if (info == null) return false;
            resout = new JObject
            {
                ["skxx"] = new JObject { ["nsrsbh"] = info["nsrsbh"], ["fjh"] = info["fjh"], ["jspbh"] = info["sbbh"], ["fxdqbh"] = info["swjgdm"] },
                ["qtxx"] = new JObject { ["kpbb"] = info["bbh"] }
            }.ToString();
            return true;
        }
    }
}
