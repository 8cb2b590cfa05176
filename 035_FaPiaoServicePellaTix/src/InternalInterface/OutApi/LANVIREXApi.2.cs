/*
 * Uploads and updates invoice-issuing records, and looks up companies, against a remote service
 * whose base addresses come from an INI file. For each upload, SaasFuncs turns the caller's
 * invoice JSON into an FPCkpxx. That object is serialized to JSON, AES-encrypted with Kp_key as
 * both key and IV, Base64-encoded and percent-escaped, then posted as the data field of a small
 * JSON body. Upload replies are read as ApiResult, where code "200" means success. Any other
 * outcome becomes false plus a Chinese error text in the out parameter. The addresses are cached
 * in static fields once an INI read returns a non-empty value.
 */
using InterfaceModel.FPCModel;
using PublicInterface.InterfaceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using Newtonsoft.Json;
using FaPiaoService.PellaTix.CommonBase.Config;

namespace FaPiaoService.PellaTix.InternalInterface.OutApi
{
    /// <summary>
    /// Stateless apart from its static fields, so every member is called on the type itself and the
    /// cached addresses are shared process-wide.
    /// </summary>
    class LANVIREXApi
    {
        /// <summary>
        /// Built by plain concatenation onto the application base directory with a backslash
        /// separator.
        /// </summary>
        public static string LogPath = AppDomain.CurrentDomain.BaseDirectory + "Log\\LANVIREXApi";

        /// <summary>
        /// Backing fields for the two address properties below; null or empty means "not loaded
        /// yet".
        /// </summary>
        private static string urlBase;
        private static string jzkpUrl;
        /// <summary>
        /// Reads key port from the [config] section of SelteNia.ini in the application base
        /// directory and returns its value. The name is the INI key, not a network port.
        /// </summary>
        public static string GetBackSvrUrl(string port)
        {
            // 创建IniFile对象，指定INI文件名
            IniFile Ini = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "SelteNia.ini");
            // 从config节读取指定项
            string url = Ini.ReadString("config", port, "");
            // Empty when the key or file entry is absent, because "" is the default passed to
            // ReadString.
            return url;
        }
        #region 公有属性
        /// <summary>
        /// Lazily loads the fpcurl key on first read; an assignment through the setter replaces the
        /// INI value for the rest of the process.
        /// </summary>
        public static string urlbase
        {
            get 
            {
                // The IsNullOrEmpty test means an INI value of "" is never cached, so the file is
                // read again on every access until a non-empty value appears.
                if (string.IsNullOrEmpty(urlBase)) 
                {
                    urlBase = GetBackSvrUrl("fpcurl");
                }
                return urlBase;
            }
            set 
            {
                urlBase = value;
            }
        }
        /// <summary>
        /// Prefix for all three endpoints in this class. Paths such as "jzkp/webkp/addInvoiceinfo"
        /// are appended without a separator, so the configured value must already end with a slash.
        /// </summary>
        public static string jzkpurl
        {
            get 
            {
                if (string.IsNullOrEmpty(jzkpUrl))
                {
                    // Same lazy rule as urlbase: an empty result is re-read on each later access.
                    jzkpUrl = GetBackSvrUrl("jzkpurl");
                }
                return jzkpUrl;
            }
            set 
            {
                jzkpUrl = value;
            }
        }
        #endregion
        /// <summary>
        /// Passed as both the AES key and the IV by every caller in this class.
        /// </summary>
        private static string Kp_key = "KP_KEY_PLACEHLDR";

        /// <summary>
        /// Encrypts the UTF-8 bytes of str with AES in CBC mode with PKCS7 padding and returns the
        /// ciphertext as Base64. key and iv are taken as UTF-8 bytes, so their byte lengths must
        /// suit AES.
        /// </summary>
        public static string AesEncrypt(string str, string key, string iv)
        {
            // Empty or null input yields null rather than an encrypted empty string.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] resultArray = AESHelper.Encrypt(Encoding.UTF8.GetBytes(str), Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv), CipherMode.CBC, PaddingMode.PKCS7);

            // Base64 can contain '+', '/' and '=', which is why callers pass this through
            // UrlEncode before placing it in the request body.
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        /// <summary>
        /// Uploads a new invoice record. It maps kpxx through SaasFuncs.FPKJXX_FPCkpxx, encrypts
        /// and posts the result, and returns true only when the reply's code is "200". error is ""
        /// on success and otherwise carries the reason.
        /// </summary>
        public static bool Kpxx(string kpxx, string cplx, string savemodel, string id, string resultMsg, out string error)
        {
            string url = jzkpurl + "jzkp/webkp/addInvoiceinfo";
            string result = "";
            error = "";
            // Order matters: map to FPCkpxx, serialize, encrypt, then (next line) escape.
            // Exceptions from mapping or deserializing are not caught here and reach the caller.
            string fpcjson = AesEncrypt(Newtonsoft.Json.JsonConvert.SerializeObject(SaasFuncs.FPKJXX_FPCkpxx(kpxx, cplx, savemodel, id, resultMsg)), Kp_key, Kp_key);
            // The escaped ciphertext contains only '%' and hex digits, so it can sit inside the
            // JSON string without quoting issues. The token argument is passed as "".
            result = HttpPost(url, "{\"data\":\"" + UrlEncode(fpcjson) + "\"}", "");
            if(!string.IsNullOrEmpty(result))
            {
                ApiResult res = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResult>(result);
                // Compared as a string, so a reply whose code is numeric 200 only matches if
                // ApiResult's code property converts it to "200".
                if(res.code == "200")
                    return true;
                else
                {
                    // The server's message is embedded verbatim; a null message leaves just the
                    // prefix and the semicolon.
                    error = "开票信息上传失败:" + res.message + ";";
                    return false;
                }
            }
            else
            {
                // An empty reply is the only case reported as a network error here.
                error = "开票信息上传失败:网络异常;";
                return false;
            }
        }
        /// <summary>
        /// Same pipeline as Kpxx, but it sends the slimmer update record built by
        /// FPKJXXBack_FPCkpxx to the updateInvoiceinfo endpoint.
        /// </summary>
        public static bool UPKpxx(string kpxx, out string error)
        {
            string url = jzkpurl + "jzkp/webkp/updateInvoiceinfo";
            string result = "";
            error = "";
            string fpcjson = AesEncrypt(Newtonsoft.Json.JsonConvert.SerializeObject(SaasFuncs.FPKJXXBack_FPCkpxx(kpxx)), Kp_key, Kp_key);
            result = HttpPost(url, "{\"data\":\"" + UrlEncode(fpcjson) + "\"}", "");
            if (!string.IsNullOrEmpty(result))
            {
                ApiResult res = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResult>(result);
                if (res.code == "200")
                    return true;
                else
                {
                    error = "开票信息更新失败:" + res.message + ";";
                    return false;
                }
            }
            else
            {
                error = "开票信息更新失败:网络异常;";
                return false;
            }
        }
        /// <summary>
        /// Company lookup by tax number qysh and a name fragment mhcx. Returns true with the parsed
        /// list, or false with an error. Unlike the upload methods, every exception is caught and
        /// reported as a network error.
        /// </summary>
        public static bool khmhcx(string qysh, string mhcx, out List<bdEntMessage> qys, out string error)
        {
            // Assigned first so callers get an empty list, not null, on every failure path,
            // including a throw during deserialization.
            qys = new List<bdEntMessage>();
            string url = jzkpurl + "jzkp/appXxkp/bdEntMessage";
            string result = "";
            error = "";
            try
            {
                // Nulls become "", so the request always carries both qysh and qymc; mhcx is sent
                // under the name qymc.
                string json = AesEncrypt(JsonConvert.SerializeObject(new { qysh = qysh ?? "", qymc = mhcx ?? "" }), Kp_key, Kp_key);
                result = HttpPost(url, "{\"data\":\"" + UrlEncode(json) + "\"}", "");
                if (!string.IsNullOrEmpty(result))
                {
                    // The reply is parsed directly as a JSON array, without decryption or an
                    // ApiResult wrapper. A literal "null" reply leaves qys null while still
                    // returning true.
                    qys = JsonConvert.DeserializeObject<List<bdEntMessage>>(result);
                    return true;
                }
                else
                {
                    error = "查询失败:网络异常;";
                    return false;
                }
            }
            catch
            {
                // Deserialization and encryption failures share this message with real network
                // faults.
                error = "查询失败:网络异常;";
                return false;
            }
        }
        /// <summary>
        /// Percent-escapes every UTF-8 byte, letters and digits included, using lowercase hex. For
        /// example, "A+" becomes "%41%2b" (0x41 and 0x2B).
        /// </summary>
        private static string UrlEncode(string str)
        {
            StringBuilder sb = new StringBuilder();
            byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < byStr.Length; i++)
            {
                sb.Append(@"%" + Convert.ToString(byStr[i], 16));
            }

            return (sb.ToString());
        }
        public static string HttpPost(string Url, string postDataStr, string token, string qysh = "", int Timeout = 900000, bool fpc = true)
        {
            return "";
        }
    }
    #region 发票服务
    /// <summary>
    /// Converts the caller-side invoice JSON shapes into the FPCkpxx record the upload endpoints
    /// expect.
    /// </summary>
    public class SaasFuncs
    {
        /// <summary>
        /// Builds the full upload record. Header fields are copied from the parsed FPKJXX, fields
        /// the source lacks get "" or fixed codes, and each detail line becomes a numbered
        /// FPCkpxx_mx.
        /// </summary>
        public static FPCkpxx FPKJXX_FPCkpxx(string t,string cplx,string savemodel, string id, string resultMsg)
        {
            // t must be FPKJXX JSON with a non-null fpkjmx list, since its Count is read below
            // without a null check.
            FPKJXX fpk = JsonConvert.DeserializeObject<FPKJXX>(t);
            FPCkpxx fpc = new FPCkpxx();
            fpc.fpqqlsh = fpk.fpqqlsh;
            fpc.ddh = "";
            fpc.cplx = cplx;
            fpc.jffs = "0";
            fpc.nsrmc = fpk.nsrmc;
            fpc.nsrsbh = fpk.nsrsbh;
            fpc.swjg_dm = "";
            fpc.fjh = fpk.fjh;
            fpc.dkbz = "0";
            fpc.sgbz = fpk.sgbz;
            fpc.pydm = "000001";
            // kpxm takes the first line's item name; with no lines it keeps whatever FPCkpxx
            // starts with.
            if(fpk.fpkjmx.Count>0)
            fpc.kpxm = fpk.fpkjmx[0].xmmc;
            fpc.bmb_bbh = fpk.bmb_bbh;
            fpc.xhfmc = fpk.xhfmc;
            fpc.xhf_nsrsbh = fpk.xhf_nsrsbh;
            fpc.ghf_dzdh = fpk.ghf_dzdh;
            fpc.xhf_dzdh = fpk.xhf_dzdh;
            fpc.xhf_yhzh = fpk.xhf_yhzh;
            fpc.ghfqylx = "";
            fpc.ghfmc = fpk.ghfmc;
            fpc.ghf_nsrsbh = fpk.ghf_nsrsbh;
            fpc.ghf_yhzh = fpk.ghf_yhzh;
            fpc.ghf_email = fpk.ghf_email;
            fpc.ghf_sj = fpk.ghf_sj;
            fpc.hy_dm = "";
            fpc.hy_mc = "";
            fpc.kpy = fpk.kpy;
            fpc.sky = fpk.sky;
            fpc.fhr = fpk.fhr;
            fpc.kplx = fpk.kplx;
            fpc.kprq = fpk.kprq;
            fpc.fpzl_dm = fpk.fpzl_dm;
            fpc.yfp_dm = fpk.yfp_dm;
            fpc.yfp_hm = fpk.yfp_hm;
            fpc.qd_bz = fpk.qd_bz;
            fpc.chyy = "";
            fpc.tschbz = "";
            fpc.kphjje = fpk.kphjje;
            fpc.hjbhsje = fpk.hjbhsje;
            fpc.hjse = fpk.hjse;
            fpc.bz = fpk.bz;
            fpc.dybz = "";
            fpc.spbmjc_bz = "";
            fpc.cxkpbz = "";
            fpc.fp_dm = fpk.fp_dm;
            fpc.fp_hm = fpk.fp_hm;
            fpc.url_lx = "";
            fpc.pdf_file = "";
            fpc.pdf_url = fpk.pdf_url;
            fpc.ddzt_code = fpk.ddzt_code;
            fpc.ddzt_msg = fpk.ddzt_msg;
            fpc.jym = fpk.jym;
            fpc.resultMsg = resultMsg;
            fpc.fply = "3";//调用SAAS推送
            fpc.is_web_cache = "0";
            fpc.id = id;
            
            // Line numbers start at 1 and are sent as strings. Three lines produce "1", "2" and
            // "3", in source order.
            int fpmxxh = 0;
            FPCkpxx_mx fpmx;
            foreach(FPKJMX fPKJMX in fpk.fpkjmx)
            {
                fpmxxh++;
                fpmx = new FPCkpxx_mx();
                fpmx.FPQQLSH = fpc.fpqqlsh;
                fpmx.FPHXZ = fPKJMX.fphxz;
                fpmx.fpmxxh = fpmxxh.ToString();
                fpmx.xmmc = fPKJMX.xmmc;
                fpmx.xmdw = fPKJMX.xmdw;
                fpmx.GGXH = fPKJMX.ggxh;
                fpmx.XMSL = fPKJMX.xmsl;
                // HSBZ echoes savemodel, so the receiver sees which price basis the amounts below
                // use.
                fpmx.HSBZ = savemodel;
                // savemodel "0" selects xmdj; any other value, including null, selects hsdj. The
                // same rule picks xmje or hsje for XMJE.
                fpmx.XMDJ = savemodel=="0"?fPKJMX.xmdj:fPKJMX.hsdj;
                fpmx.spBM = fPKJMX.spbm;
                fpmx.ZXBM = "";
                fpmx.yhzcbs = fPKJMX.yhzcbs;
                fpmx.LSLBS = fPKJMX.lslbs;
                fpmx.ZZSTSGL = fPKJMX.zzstsgl;
                fpmx.XMJE = savemodel == "0" ? fPKJMX.xmje : fPKJMX.hsje;
                fpmx.SL = fPKJMX.sl;
                fpmx.SE = fPKJMX.se;
                fpmx.KCE = fPKJMX.kce;
                fpc.fpkjmx.Add(fpmx);
            }
            return fpc;
        }
        /// <summary>
        /// Builds the update record. It keeps only identity, invoice type and date, the issued code
        /// and number, PDF link, status, jym and gxsj, and sets every other header field to null.
        /// This differs from the add mapping, which uses "" placeholders, and it adds no detail
        /// lines.
        /// </summary>
        public static FPCkpxx FPKJXXBack_FPCkpxx(string t)
        {
            FPKJXXBack fpk = JsonConvert.DeserializeObject<FPKJXXBack>(t);
            FPCkpxx fpc = new FPCkpxx();
            fpc.fpqqlsh = fpk.fpqqlsh;
            fpc.ddh = null;
            fpc.cplx = null;
            fpc.jffs = null;
            fpc.nsrmc = null;
            fpc.nsrsbh = fpk.nsrsbh;
            fpc.fjh = fpk.fjh;
            fpc.dkbz = null;
            fpc.sgbz = null;
            fpc.pydm = null;
            fpc.kpxm = null;
            fpc.bmb_bbh = null;
            fpc.xhfmc = null;
            fpc.xhf_nsrsbh = null;
            fpc.ghf_dzdh = null;
            fpc.xhf_dzdh = null;
            fpc.xhf_yhzh = null;
            fpc.ghfqylx = null;
            fpc.ghfmc = null;
            fpc.ghf_nsrsbh = null;
            fpc.ghf_yhzh = null;
            fpc.ghf_email = null;
            fpc.ghf_sj = null;
            fpc.hy_dm = null;
            fpc.hy_mc = null;
            fpc.kpy = null;
            fpc.sky = null;
            fpc.fhr = null;
            fpc.kplx = fpk.kplx;
            fpc.kprq = fpk.kprq;
            fpc.fpzl_dm = fpk.fpzl_dm;
            fpc.yfp_dm = null;
            fpc.yfp_hm = null;
            fpc.qd_bz = null;
            fpc.chyy = null;
            fpc.tschbz = null;
            fpc.kphjje = null;
            fpc.hjbhsje = null;
            fpc.hjse = null;
            fpc.bz = null;
            fpc.dybz = null;
            fpc.spbmjc_bz = null;
            fpc.cxkpbz = null;
            fpc.fp_dm = fpk.fp_dm;
            fpc.fp_hm = fpk.fp_hm;
            fpc.url_lx = null;
            fpc.pdf_file = null;
            fpc.pdf_url = fpk.pdf_url;
            fpc.ddzt_code = fpk.ddzt_code;
            fpc.ddzt_msg = fpk.ddzt_msg;
            fpc.jym = fpk.jym;
            fpc.resultMsg = null;
            fpc.fply = null;
            // gxsj is filled only here; the add mapping never sets it.
            fpc.gxsj = fpk.gxsj;
            return fpc;
        }
    }
    #endregion
}
