/*
 * Flat record for a third invoice type, exchanged as JSON, with every field but lslbs a string
 * left null by default. The fields from fpid to gfdm match MotorVehicleInvoice in name and order.
 * The closing block from yxse onward repeats the tail shared with the other invoice records.
 */
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class UsedCarInvoice
    {
        public string fpid;
        public string fpdm;
        public string fphm;
        public string kplx;
        public string scbz;
        public string fpzl;
        public string kprq;
        public string fjh;
        public string jqbh;
        public string skm;
        public string gfmc;
        public string gfdm;
        /// <summary>
        /// From gfdz onward the middle block belongs to this type alone. It is arranged as groups
        /// of names sharing a prefix, such as xf, jypmdw and escsc.
        /// </summary>
        public string gfdz;
        public string gfdh;
        public string kpflx;
        public string xfmc;
        public string xfdm;
        public string xfdz;
        public string xfdh;
        public string cpzh;
        public string djzh;
        public string cllx;
        public string clsbdh;
        public string cpxh;
        public string zrdclglsmc;
        public string jypmdwmc;
        public string jypmdwdz;
        public string jypmdwsbh;
        public string jypmdwyhzh;
        public string jypmdwdh;
        public string escscmc;
        public string escscsbh;
        public string escscdz;
        public string escscyhzh;
        public string escscdh;
        /// <summary>
        /// This record has cjhj and hjse but no jshj field, unlike PlainInvoice and
        /// MotorVehicleInvoice.
        /// </summary>
        public string cjhj;
        public string hjse;
        public string kpr;
        public string bz;
        public string cgswspzhm;
        public string kpbs;
        public string zzsbz;
        public string ykfpdm;
        public string ykfphm;
        public string ykpxse;
        public string ykpsl;
        public string ykpse;
        public string kjwszmbs;
        public string zzswspzhm;
        public string wspzxse;
        public string wspzsl;
        public string wspzse;
        public string bmbbbh;
        public string spbm;
        public string zxbm;
        public string yhzcbs;
        public string zzstsgl;
        public string yfpdm;
        public string yfphm;
        public string zfrq;
        public string zfr;
        public string qmz;
        public string yxse;
        public string fpzt;
        public string gxzt;
        public string gxsj;
        public string rzzt;
        public string rzlx;
        public string xxly;
        public string glzt;
        public string fwlxdm;
        public string fwjsbz;
        /// <summary>
        /// yclb stays a string here, as in PlainInvoice. Combining it with MotorVehicleInvoice,
        /// where it is an int, therefore needs a conversion.
        /// </summary>
        public string yclb;
        public string ychje;
        public string ewm;
        public string ptlx;
        public string ptxh;
        public string gxtime;
        public string ssyf;
        public string jsfs;
        public string zsxm;
        public string jzjt;
        public string jxxbs;
        public string jxgxsj;
        public string xxgxsj;
        public string jxbs;
        public string rzsj;
        public string mxzt;
        public string pzh;
        public string zsxmxf;
        public string fply;
        public string dkbz;
        public string dzswjtime;
        public string devicetime;
        public string zftime;
        public string othertime;
        /// <summary>
        /// lslbs defaults to an empty string, matching MotorVehicleInvoice and InvoiceItemBase.
        /// </summary>
        public string lslbs = "";
    }
}
