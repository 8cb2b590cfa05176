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
    class LANVIREXApi
    {
        public static string LogPath = AppDomain.CurrentDomain.BaseDirectory + "Log\\LANVIREXApi";

        private static string urlBase;
        private static string jzkpUrl;
        public static string GetBackSvrUrl(string port)
        {
            // 创建IniFile对象，指定INI文件名
            IniFile Ini = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "SelteNia.ini");
            // 从config节读取指定项
            string url = Ini.ReadString("config", port, "");
            return url;
        }
        #region 公有属性
        public static string urlbase
        {
            get 
            {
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
        public static string jzkpurl
        {
            get 
            {
                if (string.IsNullOrEmpty(jzkpUrl))
                {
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
        private static string Kp_key = "KP_KEY_PLACEHLDR";

        public static string AesEncrypt(string str, string key, string iv)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] resultArray = AESHelper.Encrypt(Encoding.UTF8.GetBytes(str), Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv), CipherMode.CBC, PaddingMode.PKCS7);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        public static bool Kpxx(string kpxx, string cplx, string savemodel, string id, string resultMsg, out string error)
        {
            string url = jzkpurl + "jzkp/webkp/addInvoiceinfo";
            string result = "";
            error = "";
            string fpcjson = AesEncrypt(Newtonsoft.Json.JsonConvert.SerializeObject(SaasFuncs.FPKJXX_FPCkpxx(kpxx, cplx, savemodel, id, resultMsg)), Kp_key, Kp_key);
            result = HttpPost(url, "{\"data\":\"" + UrlEncode(fpcjson) + "\"}", "");
            if(!string.IsNullOrEmpty(result))
            {
                ApiResult res = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResult>(result);
                if(res.code == "200")
                    return true;
                else
                {
                    error = "开票信息上传失败:" + res.message + ";";
                    return false;
                }
            }
            else
            {
                error = "开票信息上传失败:网络异常;";
                return false;
            }
        }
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
        public static bool khmhcx(string qysh, string mhcx, out List<bdEntMessage> qys, out string error)
        {
            qys = new List<bdEntMessage>();
            string url = jzkpurl + "jzkp/appXxkp/bdEntMessage";
            string result = "";
            error = "";
            try
            {
                string json = AesEncrypt("{\"qysh\":\"" + qysh + "\",\"qymc\":\"" + mhcx + "\"}", Kp_key, Kp_key);
                result = HttpPost(url, "{\"data\":\"" + UrlEncode(json) + "\"}", "");
                if (!string.IsNullOrEmpty(result))
                {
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
                error = "查询失败:网络异常;";
                return false;
            }
        }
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
    public class bdEntMessage
    {
        /// <summary>
        /// 地址电话
        /// </summary>
        public string dzdh;
        /// <summary>
        /// 企业名称
        /// </summary>
        public string qymc;
        /// <summary>
        /// 企业税号
        /// </summary>
        public string qysh;
        /// <summary>
        /// 银行账号
        /// </summary>
        public string yhzh;
    }
    public class SaasFuncs
    {
        public static FPCkpxx FPKJXX_FPCkpxx(string t,string cplx,string savemodel, string id, string resultMsg)
        {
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
                fpmx.HSBZ = savemodel;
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
            fpc.gxsj = fpk.gxsj;
            return fpc;
        }
    }
    public class FPKJXX
    {
        private string fpqqlsh1;
        private string hzfpxxbbh1;
        private string nsrmc1;
        private string nsrsbh1;
        private string fjh1;//机械编码
        private string sgbz1;
        private string bmb_bbh1;
        private string xhfmc1;
        private string xhf_nsrsbh1;
        private string xhf_dzdh1;
        private string xhf_yhzh1;
        private string ghfmc1;
        private string ghf_nsrsbh1;
        private string ghf_dzdh1;
        private string ghf_yhzh1;
        private string ghf_email1;
        private string ghf_sj1;
        private string kpy1;
        private string sky1;
        private string fhr1;
        private string kplx1;
        private string fpzl_dm1;
        private string yfp_dm1;
        private string yfp_hm1;
        private string qd_bz1;
        private string kphjje1;
        private string hjbhsje1;
        private string hjse1;
        private string bz1;
        private List<FPKJMX> fpkjmx1;
        private string fp_dm1;
        private string fp_hm1;
        private string kprq1;
        private string zfsj1;
        private string chbz1;
        private string ychje1;
        private string pdf_url1;
        private string jym1;
        private string ddzt_code1;
        private string ddzt_msg1;
        private string SYH1;
        private string SCBZ1;

        public string fpqqlsh
        {
            get
            {
                return fpqqlsh1;
            }

            set
            {
                fpqqlsh1 = value;
            }
        }

        public string hzfpxxbbh
        {
            get
            {
                return hzfpxxbbh1;
            }

            set
            {
                hzfpxxbbh1 = value;
            }
        }

        public string nsrmc
        {
            get
            {
                return nsrmc1;
            }

            set
            {
                nsrmc1 = value;
            }
        }

        public string nsrsbh
        {
            get
            {
                return nsrsbh1;
            }

            set
            {
                nsrsbh1 = value;
            }
        }

        public string fjh
        {
            get
            {
                return fjh1;
            }

            set
            {
                fjh1 = value;
            }
        }

        public string sgbz
        {
            get
            {
                return sgbz1;
            }

            set
            {
                sgbz1 = value;
            }
        }

        public string bmb_bbh
        {
            get
            {
                return bmb_bbh1;
            }

            set
            {
                bmb_bbh1 = value;
            }
        }

        public string xhfmc
        {
            get
            {
                return xhfmc1;
            }

            set
            {
                xhfmc1 = value;
            }
        }

        public string xhf_nsrsbh
        {
            get
            {
                return xhf_nsrsbh1;
            }

            set
            {
                xhf_nsrsbh1 = value;
            }
        }

        public string xhf_dzdh
        {
            get
            {
                return xhf_dzdh1;
            }

            set
            {
                xhf_dzdh1 = value;
            }
        }

        public string xhf_yhzh
        {
            get
            {
                return xhf_yhzh1;
            }

            set
            {
                xhf_yhzh1 = value;
            }
        }

        public string ghfmc
        {
            get
            {
                return ghfmc1;
            }

            set
            {
                ghfmc1 = value;
            }
        }

        public string ghf_nsrsbh
        {
            get
            {
                return ghf_nsrsbh1;
            }

            set
            {
                ghf_nsrsbh1 = value;
            }
        }

        public string ghf_dzdh
        {
            get
            {
                return ghf_dzdh1;
            }

            set
            {
                ghf_dzdh1 = value;
            }
        }

        public string ghf_yhzh
        {
            get
            {
                return ghf_yhzh1;
            }

            set
            {
                ghf_yhzh1 = value;
            }
        }

        public string ghf_email
        {
            get
            {
                return ghf_email1;
            }

            set
            {
                ghf_email1 = value;
            }
        }

        public string ghf_sj
        {
            get
            {
                return ghf_sj1;
            }

            set
            {
                ghf_sj1 = value;
            }
        }

        public string kpy
        {
            get
            {
                return kpy1;
            }

            set
            {
                kpy1 = value;
            }
        }

        public string sky
        {
            get
            {
                return sky1;
            }

            set
            {
                sky1 = value;
            }
        }

        public string fhr
        {
            get
            {
                return fhr1;
            }

            set
            {
                fhr1 = value;
            }
        }

        public string kplx
        {
            get
            {
                return kplx1;
            }

            set
            {
                kplx1 = value;
            }
        }

        public string fpzl_dm
        {
            get
            {
                return fpzl_dm1;
            }

            set
            {
                fpzl_dm1 = value;
            }
        }

        public string yfp_dm
        {
            get
            {
                return yfp_dm1;
            }

            set
            {
                yfp_dm1 = value;
            }
        }

        public string yfp_hm
        {
            get
            {
                return yfp_hm1;
            }

            set
            {
                yfp_hm1 = value;
            }
        }

        public string qd_bz
        {
            get
            {
                return qd_bz1;
            }

            set
            {
                qd_bz1 = value;
            }
        }

        public string kphjje
        {
            get
            {
                return kphjje1;
            }

            set
            {
                kphjje1 = value;
            }
        }

        public string hjbhsje
        {
            get
            {
                return hjbhsje1;
            }

            set
            {
                hjbhsje1 = value;
            }
        }

        public string hjse
        {
            get
            {
                return hjse1;
            }

            set
            {
                hjse1 = value;
            }
        }

        public string bz
        {
            get
            {
                return bz1;
            }

            set
            {
                bz1 = value;
            }
        }

        public List<FPKJMX> fpkjmx
        {
            get
            {
                return fpkjmx1;
            }

            set
            {
                fpkjmx1 = value;
            }
        }

        public string fp_dm
        {
            get
            {
                return fp_dm1;
            }

            set
            {
                fp_dm1 = value;
            }
        }

        public string fp_hm
        {
            get
            {
                return fp_hm1;
            }

            set
            {
                fp_hm1 = value;
            }
        }

        public string kprq
        {
            get
            {
                return kprq1;
            }

            set
            {
                kprq1 = value;
            }
        }

        public string zfsj
        {
            get
            {
                return zfsj1;
            }

            set
            {
                zfsj1 = value;
            }
        }

        public string chbz
        {
            get
            {
                return chbz1;
            }

            set
            {
                chbz1 = value;
            }
        }

        public string ychje
        {
            get
            {
                return ychje1;
            }

            set
            {
                ychje1 = value;
            }
        }

        public string pdf_url
        {
            get
            {
                return pdf_url1;
            }

            set
            {
                pdf_url1 = value;
            }
        }

        public string jym
        {
            get
            {
                return jym1;
            }

            set
            {
                jym1 = value;
            }
        }

        public string ddzt_code
        {
            get
            {
                return ddzt_code1;
            }

            set
            {
                ddzt_code1 = value;
            }
        }

        public string ddzt_msg
        {
            get
            {
                return ddzt_msg1;
            }

            set
            {
                ddzt_msg1 = value;
            }
        }

        public string SYH
        {
            get
            {
                return SYH1;
            }

            set
            {
                SYH1 = value;
            }
        }

        public string SCBZ
        {
            get
            {
                return SCBZ1;
            }

            set
            {
                SCBZ1 = value;
            }
        }
    }
    #endregion
}
