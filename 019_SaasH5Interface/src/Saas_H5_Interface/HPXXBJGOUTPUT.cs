/*
 * Maps the XML returned by a red-letter notice download onto objects for XmlSerializer. The OUTPUT
 * root holds a RETURN element with the code and message, and a DATA element with the total count
 * and a wrapped list of notices; each notice carries its own wrapped list of goods lines. The
 * attributes fix the element names, and XmlSerializer matches them case-sensitively, so a renamed
 * property still reads the same XML but a changed attribute string does not. Every leaf value is a
 * string, so amounts, dates and codes pass through unparsed and malformed text never makes
 * deserialization fail.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Saas_H5_Interface
{
    namespace H5_Saas.SaaSJsonModel
    {

        /// <summary>
        /// 红票下载信息结果输出模型
        /// </summary>
        [XmlRoot("OUTPUT")]
        public class HPXXBJGOUTPUT
        {
            /// <summary>
            /// XmlSerializer needs public types with parameterless constructors, which every class
            /// here has implicitly; if the RETURN element is absent, this property is left null
            /// rather than an empty object.
            /// </summary>
            private HPXXBJGRETURN _return;
            /// <summary>
            /// 返回码与错误信息
            /// </summary>
            [XmlElement("RETURN")]
            public HPXXBJGRETURN RETURN { get => _return; set => _return = value; }

            /// <summary>
            /// This is likewise null when the response has no DATA element, so callers must
            /// null-check it before reading the count or the list.
            /// </summary>
            private HPXXBJGDATA _data;
            /// <summary>
            /// 红票下载信息
            /// </summary>
            [XmlElement("DATA")]
            public HPXXBJGDATA DATA { get => _data; set => _data = value; }
        }

        public class HPXXBJGRETURN
        {
            /// <summary>
            /// CODE stays text: &lt;CODE&gt;7&lt;/CODE&gt; deserializes to the string "7", so
            /// comparisons must be made against strings such as "0" or "7", or the value must be
            /// parsed first.
            /// </summary>
            private string _code;
            /// <summary>
            /// 返回码
            /// 0	成功
            /// 1	接口验签失败
            /// 2	纳税人识别号校验失败
            /// 3	xml为空
            /// 4	transType为空
            /// 5	xml数据校验失败
            /// 6	授权不足
            /// 7	未找到相关可下载的红字发票信息
            /// </summary>
            [XmlElement("CODE")]
            public string CODE
            {
                get { return _code; }
                set { _code = value; }
            }

            private string _mess;
            /// <summary>
            /// 错误信息
            /// </summary>
            [XmlElement("MESS")]
            public string MESS
            {
                get { return _mess; }
                set { _mess = value; }
            }
        }



        public class HPXXBJGDATA
        {
            /// <summary>
            /// ALLCOUNT is read independently of the list below, so nothing ties it to the number
            /// of notices actually present in this response.
            /// </summary>
            private string _allcount;
            /// <summary>
            /// 符合条件总记录数
            /// </summary>
            [XmlElement("ALLCOUNT")]
            public string ALLCOUNT { get => _allcount; set => _allcount = value; }

            /// <summary>
            /// The attributes expect a REDINVREQBILL wrapper holding repeated REDINVREQBILLXX
            /// children. A wrapper with two such children yields a list of two, a missing wrapper
            /// leaves the list null, and child elements under any other name are skipped.
            /// </summary>
            private List<HPXXBJGREDINVREQBILLXX> _redinvreqbillxx;
            /// <summary>
            /// 红字发票信息
            /// </summary>
            [XmlArray("REDINVREQBILL")]
            [XmlArrayItem("REDINVREQBILLXX")]
            public List<HPXXBJGREDINVREQBILLXX> REDINVREQBILLXX { get => _redinvreqbillxx; set => _redinvreqbillxx = value; }
        }

        /// <summary>
        /// One notice as XmlSerializer reads it: each property maps to the child element named in
        /// its attribute, and any child absent from the XML leaves its property null rather than
        /// empty.
        /// </summary>
        public class HPXXBJGREDINVREQBILLXX
        {
            private string _REQBILLNO;
            /// <summary>
            /// 红字通知单编号
            /// </summary>
            [XmlElement("REQBILLNO")]
            public string REQBILLNO { get => _REQBILLNO; set => _REQBILLNO = value; }

            /// <summary>
            /// 红冲发票代码
            /// </summary>
            private string _RESBILLNO;
            [XmlElement("RESBILLNO")]
            public string RESBILLNO { get => _RESBILLNO; set => _RESBILLNO = value; }

            /// <summary>
            /// 状态代码
            /// </summary>
            private string _STATUSDM;
            [XmlElement("STATUSDM")]
            public string STATUSDM { get => _STATUSDM; set => _STATUSDM = value; }

            /// <summary>
            /// 状态名称
            /// </summary>
            private string _STATUSMC;
            [XmlElement("STATUSMC")]
            public string STATUSMC { get => _STATUSMC; set => _STATUSMC = value; }

            /// <summary>
            /// 发票种类标志
            /// </summary>
            private string _BILLTYPE;
            [XmlElement("BILLTYPE")]
            public string BILLTYPE { get => _BILLTYPE; set => _BILLTYPE = value; }

            /// <summary>
            /// 原发票代码
            /// </summary>
            private string _YFPDM;
            [XmlElement("YFPDM")]
            public string YFPDM { get => _YFPDM; set => _YFPDM = value; }

            /// <summary>
            /// 原发票号码
            /// </summary>
            private string _YFPHM;
            [XmlElement("YFPHM")]
            public string YFPHM { get => _YFPHM; set => _YFPHM = value; }

            /// <summary>
            /// SZLB, like YYSBZ and DKBDBS below, is mapped purely by element name and carried as
            /// raw text.
            /// </summary>
            private string _SZLB;
            [XmlElement("SZLB")]
            public string SZLB { get => _SZLB; set => _SZLB = value; }

            /// <summary>
            /// 是否多行征免
            /// </summary>
            private string _ISMUTIRATE;
            [XmlElement("ISMUTIRATE")]
            public string ISMUTIRATE { get => _ISMUTIRATE; set => _ISMUTIRATE = value; }


            /// <summary>
            /// 红字票生成日期
            /// </summary>
            private string _DATE;
            /// <summary>
            /// DATE is a string, not a DateTime, so the date format the service sends is kept as is
            /// and must be parsed by whoever reads it.
            /// </summary>
            [XmlElement("DATE")]
            public string DATE { get => _DATE; set => _DATE = value; }

            /// <summary>
            /// 销方税号
            /// </summary>
            private string _XFSH;
            [XmlElement("XFSH")]
            public string XFSH { get => _XFSH; set => _XFSH = value; }

            /// <summary>
            /// 销方名称
            /// </summary>
            private string _XFMC;
            [XmlElement("XFMC")]
            public string XFMC { get => _XFMC; set => _XFMC = value; }

            /// <summary>
            /// 购方税号
            /// </summary>
            private string _GFSH;
            [XmlElement("GFSH")]
            public string GFSH { get => _GFSH; set => _GFSH = value; }

            /// <summary>
            /// 购方名称
            /// </summary>
            private string _GFMC;
            [XmlElement("GFMC")]
            public string GFMC { get => _GFMC; set => _GFMC = value; }

            /// <summary>
            /// 购方地址电话
            /// </summary>
            private string _GFDZDH;
            [XmlElement("GFDZDH")]
            public string GFDZDH { get => _GFDZDH; set => _GFDZDH = value; }

            /// <summary>
            /// 购方银行账号
            /// </summary>
            private string _GFYHZH;
            [XmlElement("GFYHZH")]
            public string GFYHZH { get => _GFYHZH; set => _GFYHZH = value; }


            /// <summary>
            /// 合计金额
            /// </summary>
            private string _HJJE;
            /// <summary>
            /// HJJE and HJSE are carried as text and never recomputed from the goods lines, so
            /// their values are exactly what the response contained.
            /// </summary>
            [XmlElement("HJJE")]
            public string HJJE { get => _HJJE; set => _HJJE = value; }

            /// <summary>
            /// 合计税额
            /// </summary>
            private string _HJSE;
            [XmlElement("HJSE")]
            public string HJSE { get => _HJSE; set => _HJSE = value; }

            /// <summary>
            /// 备注
            /// </summary>
            private string _REQMEMO;
            [XmlElement("REQMEMO")]
            public string REQMEMO { get => _REQMEMO; set => _REQMEMO = value; }

            /// <summary>
            /// 编码表版本号
            /// </summary>
            private string _BMBBH;
            [XmlElement("BMBBH")]
            public string BMBBH { get => _BMBBH; set => _BMBBH = value; }


            private string _YYSBZ;
            [XmlElement("YYSBZ")]
            public string YYSBZ { get => _YYSBZ; set => _YYSBZ = value; }


            /// <summary>
            /// 异地标示
            /// </summary>
            private string _YDBS;
            [XmlElement("YDBS")]
            public string YDBS { get => _YDBS; set => _YDBS = value; }

            private string _DKBDBS;
            [XmlElement("DKBDBS")]
            public string DKBDBS { get => _DKBDBS; set => _DKBDBS = value; }


            /// <summary>
            /// Goods lines use a second wrapper, REDINVREQBILLMX, with repeated GOODSMX children;
            /// as with the notice list, a missing wrapper leaves this list null, so iterate only
            /// after a null check.
            /// </summary>
            private List<HPXXBJGGOODSMX> _goodsmx;
            /// <summary>
            /// 商品名称信息
            /// </summary>
            [XmlArray("REDINVREQBILLMX")]
            [XmlArrayItem("GOODSMX")]
            public List<HPXXBJGGOODSMX> GOODSMX { get => _goodsmx; set => _goodsmx = value; }
        }
    }
}
