/*
 * Holds a pending invoice list reply: a status code and one entry per request, each with buyer,
 * amounts, dates, state and invoice numbers.
 */
using System.Collections.Generic;

namespace InterfaceModel.ChinaTax
{
    public class dkxx_main
    {
        public string code = "";//状态码 00为正常
        public List<dkxx_main_value> value = new System.Collections.Generic.List<dkxx_main_value>();
    }

    public class dkxx_main_value
    {
        public string xh = "";//序号
        public string dkfplb = "";//待开发票类型 增值税专用发票：01专票、增值税普通发票：02普票、海关专用缴款书：12海关
        public string gmf = ""; //购买方名称
        public string qpr = "";//清票日  格式：yyyyMMdd
        /// <summary>
        /// Amounts are kept as text, so sums or comparisons need parsing first.
        /// </summary>
        public string kpje = "";//开票金额
        public string se = "";//税额
        public string sqrq = "";//清票申请日期  格式：yyyyMMdd
        public string sfykj = "";//是否已开具 0否1是
        public string zt = "";//状态 未下载-NewStatus(00000)、已下载-DownloadStatus(00001)、开票中-CompForm(00002)
        public string fpdm = "";
        public string fphm = "";
        public string dksquuid = "";
        /// <summary>
        /// Starts as a fresh instance, so each entry has its own ckxq rather than null.
        /// </summary>
        public ckxq ckxq = new ckxq();
    }

}
