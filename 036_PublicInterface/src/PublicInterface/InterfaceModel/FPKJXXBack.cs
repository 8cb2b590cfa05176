namespace PublicInterface.InterfaceModel
{
    public class FPKJXXBack
    {
        public string ddzt_code { get; set; }
        public string ddzt_msg { get; set; }
        public string fjh { get; set; }
        public string fp_dm { get; set; }
        public string fp_hm { get; set; }
        public string fpqqlsh { get; set; }
        public string fpzl_dm { get; set; }
        public string gxsj { get; set; }
        public string jym { get; set; }
        public string kplx { get; set; }
        public string kprq { get; set; }
        public string nsrsbh { get; set; }
        public string pdf_url { get; set; }
        public string SYH{ get; set; }
    }

    public class SurplusStockInvoiceInfo
    {
        public string dqfpdm { get; set; }
        public string dqfphm { get; set; }
        public string fpzl_dm { get; set; }
        public string zsyfs { get; set; }
    }
}
