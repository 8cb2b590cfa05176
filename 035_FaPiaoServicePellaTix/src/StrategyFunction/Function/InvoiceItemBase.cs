/*
 * Line-item record exchanged as JSON, whose fpid name matches the first field of each invoice
 * class. Every field but lslbs is a string left null; lslbs starts as an empty string.
 */
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class InvoiceItemBase
    {
        public string fpid;
        public string xh;
        public string fphxz;
        public string xmmc;
        public string xmsm;
        public string xmdw;
        public string ggxh;
        public string xmsl;
        public string hsbz;
        public string bhsdj;
        public string bhsje;
        public string hsdj;
        public string hsje;
        public string sl;
        public string se;
        public string spbm;
        public string zxbm;
        public string yhzcbs;
        public string zzstsgl;
        public string fyxm;
        public string cph;
        public string lx;
        public string txrqq;
        public string txrqz;
        public string jsfs;
        public string zsxm;
        public string jzjt;
        public string zsxmxf;
        public string gxsj;
        public string sjbm;
        public string ssflmc;
        /// <summary>
        /// The closing time fields and lslbs repeat the tail of MotorVehicleInvoice and
        /// UsedCarInvoice.
        /// </summary>
        public string dzswjtime;
        public string devicetime;
        public string zftime;
        public string othertime;
        public string lslbs = "";
    }
}
