/*
 * Describes the reply of the xfpxxselect request as a tree that Newtonsoft.Json fills by matching
 * JSON keys to property names exactly as written. The root carries the count fpzs and the list
 * fpxx. Each fpxx entry is one invoice header, which reaches its line items through mxs.mx and its
 * list items through qds.qd. Every member is an auto-property with no starting value, so a key the
 * reply omits or sends as null leaves that property null; this includes the nested mxs and qds
 * objects and their lists. Values are held as strings even when numeric, and all these types are
 * internal to the assembly.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace InterfaceModel.YSPGJ
{
    /// <summary>
    /// HttpRequest.xfpxxselect 返回的数据
    /// </summary>
    internal partial class XFPXXSelectBack
    {
        /// <summary>
        /// 空或者null时，显示为[]
        /// </summary>
        public List<XFPXXSelectBackList> fpxx { get; set; }
        /// <summary>
        /// "1"
        /// </summary>
        public string fpzs { get; set; }
    }

    /// <summary>
    /// HttpRequest.xfpxxselect 返回的数据中的 fpxx列表
    /// </summary>
    internal class XFPXXSelectBackList
    {
        /// <summary>
        /// "01-01"
        /// </summary>
        public string bmb_bbh { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string bszt { get; set; }
        /// <summary>
        /// "客车  (开票时传入 4)"
        /// </summary>
        public string bz { get; set; }
        /// <summary>
        /// "2"
        /// </summary>
        public string ddh { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string dybz { get; set; }
        /// <summary>
        /// "9"
        /// </summary>
        public string dzsyh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string fhr { get; set; }
        /// <summary>
        /// "001"
        /// </summary>
        public string fjh { get; set; }
        /// <summary>
        /// Like every property here, fp_dm has no starting value, so it is null rather than "" when
        /// the key is absent. Because it stays text, leading zeros survive, as the fjh sample "001"
        /// shows; converting to a number would drop them. String.Equals called on a null instance
        /// throws, while string.Concat treats null as empty, so check for null before comparing
        /// fp_dm or fp_hm.
        /// </summary>
        public string fp_dm { get; set; }
        /// <summary>
        /// "6726"
        /// </summary>
        public string fp_hm { get; set; }
        /// <summary>
        /// "18019082/1/8/+97470+6038694+178181457*/229/5/1>37/5/933"
        /// </summary>
        public string fp_mw { get; set; }
        /// <summary>
        /// "0.00"
        /// </summary>
        public string fpslv { get; set; }
        /// <summary>
        /// "93"
        /// </summary>
        public string fpzl_dm { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string ghf_dzdh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string ghf_nsrsbh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string ghf_yhzh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string ghfmc { get; set; }
        /// <summary>
        /// ""
        /// </summary>
        public string hjje { get; set; }
        /// <summary>
        /// ""
        /// </summary>
        public string hjse { get; set; }
        /// <summary>
        /// "ZYQGIIKY"
        /// </summary>
        public string jym { get; set; }
        /// <summary>
        /// "2019-08-23 9:00:28"
        /// </summary>
        public string kpsj { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string kpsxh { get; set; }
        /// <summary>
        /// kpy is a plain string bound by its name. The samples in this type use null, "" and "0"
        /// for values that look unset, so a test for emptiness should treat null and "" alike, for
        /// example with string.IsNullOrEmpty. Such a test should not take "0" to mean the value is
        /// missing. Money fields such as hjje and hjse can arrive as "", and decimal.Parse throws
        /// on that, so filter them before parsing.
        /// </summary>
        public string kpy { get; set; }
        /// <summary>
        /// This holds an object, not an array: line items sit one level down, as
        /// {"mxs":{"mx":[...]}}, and a bare array under mxs makes Newtonsoft.Json throw when it
        /// tries to fill XFPXXSelectBackItemMxs. Check both mxs and mxs.mx for null before walking
        /// the items. qds follows the same two-level shape through XFPXXSelectBackItemQds and its
        /// qd list. XFPXXSelectBackItemMx and XFPXXSelectBackItemQd declare the same sixteen
        /// members, so code written for one maps to the other field by field.
        /// </summary>
        public XFPXXSelectBackItemMxs mxs { get; set; }
        /// <summary>
        /// "1"
        /// </summary>
        public string qd_bz { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public XFPXXSelectBackItemQds qds { get; set; }
        /// <summary>
        /// ""
        /// </summary>
        public string qpmqm { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string sky { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xfbz { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xhf_dzdh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xhf_nsrsbh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xhf_yhzh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xhfmc { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string yysbz { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string zfsj { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string zfzt { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string zyfplx { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string zyspmc { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string cd { get; set; }
        /// <summary>
        /// "320张市客 "
        /// </summary>
        public string cllx { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string clsbdh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string cpxh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string dw { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string fdjhm { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string hgzh { get; set; }
        /// <summary>
        /// "2020年  02月06日"
        /// </summary>
        public string jkzmsh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string lslbs { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string qyzbm { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string sccjmc { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string sfzhm { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string sjdh { get; set; }
        /// <summary>
        /// "3"
        /// </summary>
        public string skm { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string spbm { get; set; }
        /// <summary>
        /// "11404"
        /// </summary>
        public string swjg_dm { get; set; }
        /// <summary>
        /// "国家税务总局常州市武进区税务局"
        /// </summary>
        public string swjgmc { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xcrs { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xfdh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xfdz { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xfyh { get; set; }
        /// <summary>
        /// ""
        /// </summary>
        public string xfzh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string yhzcbs { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string zzstsgl { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string gfdz { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string gfdh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string cpzh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string djzh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string cgsmc { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string jypmmc { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string jypmdz { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string jypmsh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string jypmyhzh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string jypmdh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string scmc { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string scsh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string scdz { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string scyhzh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string scdh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string zzsbz { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string ykfpdm { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string ykfphm { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string ykpxse { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string ykpsl { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string ykpse { get; set; }
    }

    /// <summary>
    /// HttpRequest.xfpxxselect 返回的数据中的 fpxx列表中的 mxs
    /// </summary>
    internal class XFPXXSelectBackItemMxs
    {
        /// <summary>
        /// 返回的数据中的 fpxx列表 下的mxs列表
        /// </summary>
        public List<XFPXXSelectBackItemMx> mx { get; set; }
    }
    /// <summary>
    /// HttpRequest.xfpxxselect 返回的数据中的 fpxx列表中的 mxs 列表
    /// </summary>
    internal class XFPXXSelectBackItemMx
    {
        /// <summary>
        /// "0"
        /// </summary>
        public string fphxz { get; set; }
        /// <summary>
        /// "1"
        /// </summary>
        public string fpmxxh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string ggxh { get; set; }
        /// <summary>
        /// "1"
        /// </summary>
        public string hsbz { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string lslbs { get; set; }
        /// <summary>
        /// "0.00"
        /// </summary>
        public string se { get; set; }
        /// <summary>
        /// "0.00"
        /// </summary>
        public string slv { get; set; }
        /// <summary>
        /// "翻新胎(翻新) 缺项代码*轮胎使用业务<3c267b7170de488194b3fec6b0740e5c>"
        /// </summary>
        public string spbh { get; set; }
        /// <summary>
        /// "3010101020000000000"
        /// </summary>
        public string spbm { get; set; }
        /// <summary>
        /// "1"
        /// </summary>
        public string xmdj { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xmdw { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xmje { get; set; }
        /// <summary>
        /// "轮胎使用业务<3c267b7170de488194b3fec6b0740e5c>"
        /// </summary>
        public string xmmc { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xmsl { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string yhzcbs { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string zzstsgl { get; set; }
    }

    /// <summary>
    /// HttpRequest.xfpxxselect 返回的数据中的 fpxx列表中的 qds
    /// </summary>
    internal class XFPXXSelectBackItemQds
    {
        /// <summary>
        /// fpxx列表中的 qds 下的 qd列表
        /// </summary>
        public List<XFPXXSelectBackItemQd> qd { get; set; }
    }
    /// <summary>
    /// HttpRequest.xfpxxselect 返回的数据中的 fpxx列表中的 qds 列表
    /// </summary>
    internal class XFPXXSelectBackItemQd
    {
        /// <summary>
        /// "0"
        /// </summary>
        public string fphxz { get; set; }
        /// <summary>
        /// "1"
        /// </summary>
        public string fpmxxh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string ggxh { get; set; }
        /// <summary>
        /// "1"
        /// </summary>
        public string hsbz { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string lslbs { get; set; }
        /// <summary>
        /// "0.00"
        /// </summary>
        public string se { get; set; }
        /// <summary>
        /// "0.00"
        /// </summary>
        public string slv { get; set; }
        /// <summary>
        /// "翻新胎(翻新) 缺项代码*轮胎使用业务<3c267b7170de488194b3fec6b0740e5c>"
        /// </summary>
        public string spbh { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string spbm { get; set; }
        /// <summary>
        /// "1"
        /// </summary>
        public string xmdj { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xmdw { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xmje { get; set; }
        /// <summary>
        /// ""
        /// </summary>
        public string xmmc { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string xmsl { get; set; }
        /// <summary>
        /// "0"
        /// </summary>
        public string yhzcbs { get; set; }
        /// <summary>
        /// null
        /// </summary>
        public string zzstsgl { get; set; }
    }
}
