/*
 * Defines the request and response shapes for a numbered series of tax-control device operations.
 * Each is a plain class of string properties backed by private fields, sometimes with nested
 * lists. Post models carry request fields. Every result type derives from CommonResult, directly
 * or through another result, and adds a dataGram payload. Most submit results type that payload as
 * H5TaxControlOperationResultQueryPostModel, the same type the processing-result query takes as
 * input. So a caller can submit an operation and pass the returned nsrsbh, fjh and ywlsh straight
 * into that query, then read the outcome from H5TaxControlOperationResultQueryResult. The classes
 * hold no logic, validation or shared state, and every property is null until set. With
 * Newtonsoft.Json default settings the property names become the JSON keys, so renaming a property
 * changes the wire name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace InvIntf_H5
{
    /// <summary>
    /// 1)	红字信息表申请单勾选结果
    /// </summary>
    public class H5RedInvoiceApplicationCancleResult : CommonResult
    {
        /// <summary>
        /// The payload is typed as H5TaxControlOperationResultQueryPostModel, so this object can be
        /// handed unchanged to the processing-result query to learn the outcome. It stays null when
        /// the response has no dataGram, so check it before reading nsrsbh, fjh or ywlsh.
        /// </summary>
        private H5TaxControlOperationResultQueryPostModel _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public H5TaxControlOperationResultQueryPostModel dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
    }

    /// <summary>
    /// 2)	税控设备红字信息表申请单下载提交
    /// </summary>
    public class H5RedInvoiceApplicationDownloadPostModel
    {
        /// <summary>
        /// Every filter in this request is a plain string. The class accepts any text, including
        /// null or empty, and checks no format.
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        /// <summary>
        /// The field is named fpzl here, while the summary, print and stock models use fpzl_dm.
        /// These are distinct properties and cannot be filled by the same name.
        /// </summary>
        private string _fpzl;
        /// <summary>
        /// 发票种类
        /// </summary>
        public string fpzl
        {
            get { return _fpzl; }
            set { _fpzl = value; }
        }
        private string _jspbh;
        /// <summary>
        /// 金税盘编号
        /// </summary>
        public string jspbh
        {
            get { return _jspbh; }
            set { _jspbh = value; }
        }
        private string _yqzt;
        /// <summary>
        /// 信息表状态
        /// </summary>
        public string yqzt
        {
            get { return _yqzt; }
            set { _yqzt = value; }
        }
        /// <summary>
        /// tkrq_q and tkrq_z form the start and end of a range. Both are free text, and nothing
        /// here checks that the start comes before the end or that the two share a format.
        /// </summary>
        private string _tkrq_q;
        /// <summary>
        /// 退税日期起
        /// </summary>
        public string tkrq_q
        {
            get { return _tkrq_q; }
            set { _tkrq_q = value; }
        }
        private string _tkrq_z;
        /// <summary>
        /// 退税日期止
        /// </summary>
        public string tkrq_z
        {
            get { return _tkrq_z; }
            set { _tkrq_z = value; }
        }
        /// <summary>
        /// gfsh and xfsh are separate filters alongside nsrsbh. Setting one never fills the others.
        /// </summary>
        private string _gfsh;
        /// <summary>
        /// 购方纳税人识别号
        /// </summary>
        public string gfsh
        {
            get { return _gfsh; }
            set { _gfsh = value; }
        }
        private string _xfsh;
        /// <summary>
        /// 销方纳税人识别号
        /// </summary>
        public string xfsh
        {
            get { return _xfsh; }
            set { _xfsh = value; }
        }
        /// <summary>
        /// xxbbh and xxbfw may both be set at once, since nothing in this class makes them
        /// exclusive.
        /// </summary>
        private string _xxbbh;
        /// <summary>
        /// 信息表编号
        /// </summary>
        public string xxbbh
        {
            get { return _xxbbh; }
            set { _xxbbh = value; }
        }
        private string _xxbfw;
        /// <summary>
        /// 信息表范围
        /// </summary>
        public string xxbfw
        {
            get { return _xxbfw; }
            set { _xxbfw = value; }
        }
        /// <summary>
        /// Paging values are text. For example, a caller walking results sets pageno to "1", then
        /// "2", with pagesize "20". Any numeric conversion happens outside this class.
        /// </summary>
        private string _pageno;
        /// <summary>
        /// 页码
        /// </summary>
        public string pageno
        {
            get { return _pageno; }
            set { _pageno = value; }
        }
        private string _pagesize;
        /// <summary>
        /// 每页大小
        /// </summary>
        public string pagesize
        {
            get { return _pagesize; }
            set { _pagesize = value; }
        }
    }

    /// <summary>
    /// 2)	税控设备红字信息表申请单下载提交结果
    /// </summary>
    public class H5RedInvoiceApplicationDownloadResult : CommonResult
    {
        /// <summary>
        /// Same shape as the other submit results. The dataGram is the lookup key for the
        /// processing-result query, not the downloaded tables, because the type has no table
        /// fields.
        /// </summary>
        private H5TaxControlOperationResultQueryPostModel _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public H5TaxControlOperationResultQueryPostModel dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
    }

    /// <summary>
    /// 3)	发票月度汇总表提交
    /// </summary>
    public class H5SummaryReportQueryPostModel
    {
        /// <summary>
        /// nsrsbh and fjh pick the device, and fpzl_dm and ssyf narrow the report.
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        private string _fpzl_dm;
        /// <summary>
        /// 发票种类代码
        /// </summary>
        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }
        /// <summary>
        /// ssyf is a string, so the month format is not enforced here.
        /// </summary>
        private string _ssyf;
        /// <summary>
        /// 所属月份
        /// </summary>
        public string ssyf
        {
            get { return _ssyf; }
            set { _ssyf = value; }
        }
    }
    /// <summary>
    /// 3)	发票月度汇总表提交结果
    /// </summary>
    public class H5SummaryReportQueryResult : CommonResult
    {
        /// <summary>
        /// Holds the summary rows, one DataGram per row. The list is null until assigned and may be
        /// empty, so null-check it before iterating.
        /// </summary>
        private List<DataGram> _dataGram;
        /// <summary>
        /// 发票月度汇总表数据
        /// </summary>
        public List<DataGram> dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
        /// <summary>
        /// This nested row type is reached as H5SummaryReportQueryResult.DataGram. Despite the
        /// shared name, it is a different class from the DataGram nested in other result types, so
        /// code outside this class must qualify it.
        /// </summary>
        public class DataGram
        {
            private string _nsrsbh;
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            public string nsrsbh
            {
                get { return _nsrsbh; }
                set { _nsrsbh = value; }
            }
            private string _fjh;
            /// <summary>
            /// 设备机器编号
            /// </summary>
            public string fjh
            {
                get { return _fjh; }
                set { _fjh = value; }
            }
            private string _ssyf;
            /// <summary>
            /// 所属月份
            /// </summary>
            public string ssyf
            {
                get { return _ssyf; }
                set { _ssyf = value; }
            }
            private string _fpzl_dm;
            /// <summary>
            /// 发票种类代码
            /// </summary>
            public string fpzl_dm
            {
                get { return _fpzl_dm; }
                set { _fpzl_dm = value; }
            }
            /// <summary>
            /// This and the following count fields are strings. A value such as "12" must be parsed
            /// by the consumer, and int.Parse throws on null or non-numeric text.
            /// </summary>
            private string _qckcfs;
            /// <summary>
            ///  期初库存份数
            /// </summary>
            public string qckcfs
            {
                get { return _qckcfs; }
                set { _qckcfs = value; }
            }
            /// <summary>
            /// Nothing in this class relates qckcfs to qmkcfs or to the counts that follow. Each
            /// value is stored exactly as received.
            /// </summary>
            private string _qmkcfs;
            /// <summary>
            /// 期末库存份数
            /// </summary>
            public string qmkcfs
            {
                get { return _qmkcfs; }
                set { _qmkcfs = value; }
            }
            private string _gjfpfs;
            /// <summary>
            /// 购建发票份数
            /// </summary>
            public string gjfpfs
            {
                get { return _gjfpfs; }
                set { _gjfpfs = value; }
            }
            private string _thfpfs;
            /// <summary>
            /// 退回发票份数
            /// </summary>
            public string thfpfs
            {
                get { return _thfpfs; }
                set { _thfpfs = value; }
            }
            private string _shfpfs;
            /// <summary>
            /// 受赠发票份数
            /// </summary>
            public string shfpfs
            {
                get { return _shfpfs; }
                set { _shfpfs = value; }
            }
            private string _fpfpfs;
            /// <summary>
            /// 发票份数
            /// </summary>
            public string fpfpfs
            {
                get { return _fpfpfs; }
                set { _fpfpfs = value; }
            }
            /// <summary>
            /// zsfpkjfs/zsfpzffs and fsfpkjfs/fsfpzffs come in pairs. Neither value in a pair is
            /// derived from the other here.
            /// </summary>
            private string _zsfpkjfs;
            /// <summary>
            /// 增票开具份数
            /// </summary>
            public string zsfpkjfs
            {
                get { return _zsfpkjfs; }
                set { _zsfpkjfs = value; }
            }
            private string _zsfpzffs;
            /// <summary>
            /// 增票作废份数
            /// </summary>
            public string zsfpzffs
            {
                get { return _zsfpzffs; }
                set { _zsfpzffs = value; }
            }
            private string _fsfpkjfs;
            /// <summary>
            /// 废票开具份数
            /// </summary>
            public string fsfpkjfs
            {
                get { return _fsfpkjfs; }
                set { _fsfpkjfs = value; }
            }
            private string _fsfpzffs;
            /// <summary>
            /// 废票作废份数
            /// </summary>
            public string fsfpzffs
            {
                get { return _fsfpzffs; }
                set { _fsfpzffs = value; }
            }
            /// <summary>
            /// Each summary row carries its own breakdown list. Like dataGram, it is null until
            /// assigned.
            /// </summary>
            private List<Yhzxxs> _yhzxxs;
            /// <summary>
            /// 用户自行修改项
            /// </summary>
            public List<Yhzxxs> yhzxxs
            {
                get { return _yhzxxs; }
                set { _yhzxxs = value; }
            }
            /// <summary>
            /// Each entry pairs the sl and kplx values with the hjje and hjse totals for them.
            /// </summary>
            public class Yhzxxs
            {
                private string _sl;
                /// <summary>
                /// 税率
                /// </summary>
                public string sl
                {
                    get { return _sl; }
                    set { _sl = value; }
                }
                private string _kplx;
                /// <summary>
                /// 开票类型
                /// </summary>
                public string kplx
                {
                    get { return _kplx; }
                    set { _kplx = value; }
                }
                /// <summary>
                /// hjje and hjse keep amounts as text. A value like "100.00" keeps both decimals
                /// exactly as received, whereas converting it to double and printing it gives 100.
                /// </summary>
                private string _hjje;
                /// <summary>
                /// 合计金额
                /// </summary>
                public string hjje
                {
                    get { return _hjje; }
                    set { _hjje = value; }
                }
                private string _hjse;
                /// <summary>
                /// 合计税额
                /// </summary>
                public string hjse
                {
                    get { return _hjse; }
                    set { _hjse = value; }
                }
            }
        }
    }

    /// <summary>
    /// 4)	按期申报汇总申报提交
    /// </summary>
    public class H5TaxSummarySubmitPostModel
    {
        /// <summary>
        /// This request needs only nsrsbh and fjh. The matching result returns the key for the
        /// later processing-result query.
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
    }

    /// <summary>
    /// 4)	按期申报汇总申报提交结果
    /// </summary>
    public class H5TaxSummarySubmitResult : CommonResult
    {
        /// <summary>
        /// H5TaxSummarySubmitResult is also the base of H5StockDetailsSubmitResult, which adds
        /// nothing. Changing this dataGram property therefore changes both result types.
        /// </summary>
        private H5TaxControlOperationResultQueryPostModel _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public H5TaxControlOperationResultQueryPostModel dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
    }

    /// <summary>
    /// 5)	稽查数据清除提交
    /// </summary>
    public class H5DeviceClearSubmitPostModel
    {
        /// <summary>
        /// Like the tax summary request, this carries only nsrsbh and fjh, but as its own class
        /// with its own copies of the properties.
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
    }

    /// <summary>
    /// 5)	稽查数据清除提交结果
    /// </summary>
    public class H5DeviceClearSubmitResult : CommonResult
    {
        /// <summary>
        /// As with the other submit results, only the lookup key comes back here, typed for the
        /// processing-result query.
        /// </summary>
        private H5TaxControlOperationResultQueryPostModel _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public H5TaxControlOperationResultQueryPostModel dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
    }

    /// <summary>
    /// 6)	发票库存下载提交
    /// </summary>
    public class H5InvoiceInventoryDownloadSubmitPostModel
    {
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        /// <summary>
        /// pzlx is the only field beyond the device identity. It is free text like the others.
        /// </summary>
        private string _pzlx;
        /// <summary>
        /// 凭证类型
        /// </summary>
        public string pzlx
        {
            get { return _pzlx; }
            set { _pzlx = value; }
        }
    }
    /// <summary>
    /// 6)	发票库存下载提交结果
    /// </summary>
    public class H5InvoiceInventoryDownloadSubmitResult : CommonResult
    {
        /// <summary>
        /// Returns the same lookup key shape as every other submit result in this file.
        /// </summary>
        private H5TaxControlOperationResultQueryPostModel _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public H5TaxControlOperationResultQueryPostModel dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
    }

    /// <summary>
    /// 7)	发票底账明细自动开票反馈
    /// </summary>
    public class H5InvoiceUploadSubmitPostModel
    {
        /// <summary>
        /// Identifies one invoice by the fpdm and fphm pair together with nsrsbh and fjh.
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        private string _fpdm;
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }
        private string _fphm;
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }
        }
    }
    /// <summary>
    /// 7)	发票底账明细自动开票反馈结果
    /// </summary>
    public class H5InvoiceUploadSubmitResult : CommonResult
    {
        /// <summary>
        /// The result again carries only the key for the processing-result query.
        /// </summary>
        private H5TaxControlOperationResultQueryPostModel _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public H5TaxControlOperationResultQueryPostModel dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
    }

    /// <summary>
    /// 8)	发票补开提交
    /// </summary>
    public class H5InvoceRecoverySubmitPostModel
    {
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        /// <summary>
        /// ssyf is text here too, with no check that it matches the month format used elsewhere.
        /// </summary>
        private string _ssyf;
        /// <summary>
        /// 所申报月份
        /// </summary>
        public string ssyf
        {
            get { return _ssyf; }
            set { _ssyf = value; }
        }
        private string _fpdm;
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }
        /// <summary>
        /// fpqh and fpzh bound an invoice number range. Keeping them as strings preserves leading
        /// zeros: "00000001" to "00000010" stays intact, whereas an int would turn them into 1 and
        /// 10. Nothing here checks that fpqh does not exceed fpzh.
        /// </summary>
        private string _fpqh;
        /// <summary>
        /// 发票起号
        /// </summary>
        public string fpqh
        {
            get { return _fpqh; }
            set { _fpqh = value; }
        }
        private string _fpzh;
        /// <summary>
        /// 发票止号
        /// </summary>
        public string fpzh
        {
            get { return _fpzh; }
            set { _fpzh = value; }
        }
    }
    /// <summary>
    /// 8)	发票补开提交结果
    /// </summary>
    public class H5InvoceRecoverySubmitResult : CommonResult
    {
        /// <summary>
        /// Like the other submit results, it yields the processing-result lookup key.
        /// </summary>
        private H5TaxControlOperationResultQueryPostModel _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public H5TaxControlOperationResultQueryPostModel dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
    }

    /// <summary>
    /// 9)	处理结果查询
    /// </summary>
    public class H5TaxControlOperationResultQueryPostModel
    {
        /// <summary>
        /// This is the input to the processing-result query and also the payload type of the submit
        /// results above. One instance can flow from a submit response straight into this query.
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        /// <summary>
        /// ywlsh is the only field beyond the device identity. It is what distinguishes one
        /// submitted operation from another on the same device.
        /// </summary>
        private string _ywlsh;
        /// <summary>
        /// 业务流水号
        /// </summary>
        public string ywlsh
        {
            get { return _ywlsh; }
            set { _ywlsh = value; }
        }
    }
    /// <summary>
    /// 9)	处理结果查询结果
    /// </summary>
    public class H5TaxControlOperationResultQueryResult : CommonResult
    {
        /// <summary>
        /// Unlike the submit results, dataGram here is a single nested DataGram, not a list and not
        /// the post model type.
        /// </summary>
        private DataGram _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public DataGram dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
        /// <summary>
        /// Echoes nsrsbh, fjh and ywlsh from the query and adds the outcome fields. A caller can
        /// match a response to its request by comparing ywlsh.
        /// </summary>
        public class DataGram
        {
            private string _nsrsbh;
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            public string nsrsbh
            {
                get { return _nsrsbh; }
                set { _nsrsbh = value; }
            }
            private string _fjh;
            /// <summary>
            /// 设备机器编号
            /// </summary>
            public string fjh
            {
                get { return _fjh; }
                set { _fjh = value; }
            }
            private string _ywlsh;
            /// <summary>
            /// 业务流水号
            /// </summary>
            public string ywlsh
            {
                get { return _ywlsh; }
                set { _ywlsh = value; }
            }
            /// <summary>
            /// ywjgdm is a string, so compare it by string equality, not numerically. For example,
            /// "0" and "00" are different values here.
            /// </summary>
            private string _ywjgdm;
            /// <summary>
            /// 业务结果代码
            /// </summary>
            public string ywjgdm
            {
                get { return _ywjgdm; }
                set { _ywjgdm = value; }
            }
            private string _ywjgms;
            /// <summary>
            /// 业务结果描述
            /// </summary>
            public string ywjgms
            {
                get { return _ywjgms; }
                set { _ywjgms = value; }
            }
            private string _ywlx;
            /// <summary>
            /// 业务类型
            /// </summary>
            public string ywlx
            {
                get { return _ywlx; }
                set { _ywlx = value; }
            }
            /// <summary>
            /// tssj stays text and is not parsed into a DateTime. A consumer that needs it as a
            /// time must parse it and handle failure.
            /// </summary>
            private string _tssj;
            /// <summary>
            /// 获取下载发票可用的时间
            /// </summary>
            public string tssj
            {
                get { return _tssj; }
                set { _tssj = value; }
            }
            /// <summary>
            /// byzd1, byzd2 and byzd3 are carried through without any interpretation in this class.
            /// </summary>
            private string _byzd1;
            /// <summary>
            /// 备用字段1
            /// </summary>
            public string byzd1
            {
                get { return _byzd1; }
                set { _byzd1 = value; }
            }
            private string _byzd2;
            /// <summary>
            /// 备用字段2
            /// </summary>
            public string byzd2
            {
                get { return _byzd2; }
                set { _byzd2 = value; }
            }
            private string _byzd3;
            /// <summary>
            /// 备用字段3
            /// </summary>
            public string byzd3
            {
                get { return _byzd3; }
                set { _byzd3 = value; }
            }
        }
    }

    /// <summary>
    /// 10)	税控设备在线状态查询
    /// </summary>
    public class H5DeviceOnlineStatusQueryPostModel
    {
        /// <summary>
        /// This request identifies the device by nsrsbh and fjh only.
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
    }
    /// <summary>
    /// 10)	税控设备在线状态查询结果
    /// </summary>
    public class H5DeviceOnlineStatusQueryResult : CommonResult
    {
        /// <summary>
        /// The payload is a list even though the request names one device, so a response can hold
        /// several rows. Check each row's fjh rather than assuming the first one matches.
        /// </summary>
        private List<DataGram> _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public List<DataGram> dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
        public class DataGram
        {
            private string _nsrsbh;
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            public string nsrsbh
            {
                get { return _nsrsbh; }
                set { _nsrsbh = value; }
            }
            private string _fjh;
            /// <summary>
            /// 设备机器编号
            /// </summary>
            public string fjh
            {
                get { return _fjh; }
                set { _fjh = value; }
            }
            /// <summary>
            /// sbzxzt is a string code. Compare it as text.
            /// </summary>
            private string _sbzxzt;
            /// <summary>
            /// 设备在线状态
            /// </summary>
            public string sbzxzt
            {
                get { return _sbzxzt; }
                set { _sbzxzt = value; }
            }
        }
    }

    /// <summary>
    /// 11)	发票打印明细数据查询
    /// </summary>
    public class H5InvoicePrintDataQueryPostModel
    {
        /// <summary>
        /// Unlike the other requests, this one also carries invoice amounts and jym alongside the
        /// identifiers.
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        /// <summary>
        /// fp_dm and fp_hm use underscores, while H5InvoiceUploadSubmitPostModel uses fpdm and
        /// fphm. Values cannot be copied between the two by property name.
        /// </summary>
        private string _fp_dm;
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fp_dm
        {
            get { return _fp_dm; }
            set { _fp_dm = value; }
        }
        private string _fp_hm;
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fp_hm
        {
            get { return _fp_hm; }
            set { _fp_hm = value; }
        }
        private string _kprq;
        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq
        {
            get { return _kprq; }
            set { _kprq = value; }
        }
        /// <summary>
        /// hjbhsje and kphjse are amounts kept as text, so their decimal formatting survives
        /// unchanged.
        /// </summary>
        private string _hjbhsje;
        /// <summary>
        /// 合计不含税金额
        /// </summary>
        public string hjbhsje
        {
            get { return _hjbhsje; }
            set { _hjbhsje = value; }
        }
        private string _kphjse;
        /// <summary>
        /// 开票合计税额
        /// </summary>
        public string kphjse
        {
            get { return _kphjse; }
            set { _kphjse = value; }
        }
        private string _fpzl_dm;
        /// <summary>
        /// 发票种类代码
        /// </summary>
        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }
        private string _jym;
        /// <summary>
        /// 校验码
        /// </summary>
        public string jym
        {
            get { return _jym; }
            set { _jym = value; }
        }
        /// <summary>
        /// The request has two byzd fields, while H5TaxControlOperationResultQueryResult.DataGram
        /// has three. The sets do not line up one to one.
        /// </summary>
        private string _byzd1;
        /// <summary>
        /// 备用字段1
        /// </summary>
        public string byzd1
        {
            get { return _byzd1; }
            set { _byzd1 = value; }
        }
        private string _byzd2;
        /// <summary>
        /// 备用字段2
        /// </summary>
        public string byzd2
        {
            get { return _byzd2; }
            set { _byzd2 = value; }
        }
    }
    /// <summary>
    /// 11)	发票打印明细数据查询结果
    /// </summary>
    public class H5InvoicePrintDataQueryResult : CommonResult
    {
        /// <summary>
        /// A single DataGram is returned, so one query yields one print payload rather than a list.
        /// </summary>
        private DataGram _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public DataGram dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
        public class DataGram
        {
            /// <summary>
            /// fpdysj arrives as a single string, and sjlx travels beside it as a separate code.
            /// Any structure inside fpdysj must be parsed by the consumer.
            /// </summary>
            private string _sjlx;
            /// <summary>
            /// 显示数据类型代码
            /// </summary>
            public string sjlx
            {
                get { return _sjlx; }
                set { _sjlx = value; }
            }
            private string _fpdysj;
            /// <summary>
            ///  发票打印数据
            /// </summary>
            public string fpdysj
            {
                get { return _fpdysj; }
                set { _fpdysj = value; }
            }
        }
    }

    /// <summary>
    /// 销方查询提交
    /// </summary>
    public class LanvirexSellerQueryPostModel
    {
        /// <summary>
        /// This base request holds only nsrsbh. H5StockDetailsSubmitPostModel inherits it, and
        /// H5StockDetailsQueryPostModel inherits it through that class, so renaming it affects all
        /// three.
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh { get { return _nsrsbh; } set { _nsrsbh = value; } }
    }

    /// <summary>
    /// 12)	用户本地发票库存清册提交
    /// </summary>
    public class H5StockDetailsSubmitPostModel : LanvirexSellerQueryPostModel
    {
        /// <summary>
        /// Adds fjh to the inherited nsrsbh. This gives the same two fields as the tax summary and
        /// device clear requests, but through inheritance instead of separate copies.
        /// </summary>
        private string _fjh;
        /// <summary>
        /// 设备机器编号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
    }

    /// <summary>
    /// 12)	用户本地发票库存清册提交结果
    /// </summary>
    public class H5StockDetailsSubmitResult : H5TaxSummarySubmitResult
    {
    }

    /// <summary>
    /// 13)	用户本地发票库存清册反馈
    /// </summary>
    public class H5StockDetailsQueryPostModel : H5StockDetailsSubmitPostModel
    {
        /// <summary>
        /// Adds fpzl_dm on top of the inherited nsrsbh and fjh, so this request's three properties
        /// come from three levels of the class hierarchy.
        /// </summary>
        private string _fpzl_dm;
        /// <summary>
        /// 发票种类代码
        /// </summary>
        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }

    }

}
