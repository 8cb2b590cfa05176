/*
 * Flat invoice record made only of public string fields, exchanged as JSON through
 * Newtonsoft.Json. No field has an initializer, so every unset field serializes as null.
 */
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class PlainInvoice
    {
        /// <summary>
        /// InvoiceItemBase carries a field named fpid too, and MotorVehicleInvoice and
        /// UsedCarInvoice also open with fpid, fpdm and fphm.
        /// </summary>
        public string fpid;
        public string fpdm;
        public string fphm;
        public string kprq;
        public string kplx;
        public string fpzl;
        public string tspz;
        public string hsslbs;
        public string kce;
        public string scbz;
        public string skm;
        public string jym;
        public string ewm;
        public string pdfurl;
        public string xfsh;
        public string xfmc;
        public string xfdzdh;
        public string xfyhzh;
        public string gfsh;
        public string gfmc;
        public string gfdzdh;
        public string gfyhzh;
        public string zhsl;
        public string hjje;
        public string hjse;
        public string jshj;
        public string bz;
        public string kpr;
        public string skr;
        public string fhr;
        public string yfpdm;
        public string yfphm;
        public string xxbbh;
        public string zfrq;
        public string zfr;
        public string ychje;
        public string qdbz;
        public string bmbbbh;
        public string fppy;
        public string kpfsh;
        public string fjh;
        public string jqbh;
        public string kpfmc;
        public string swjgdm;
        public string swjgmc;
        public string dkbz;
        public string kpxm;
        public string spsm;
        public string ssyf;
        public string tqm;
        public string ptlx;
        public string ptxh;
        public string qmz;
        /// <summary>
        /// The names from yxse to glzt match fields of the fpxx query result in jxgx. There fpzt,
        /// glzt, rzlx, rzzt and xxly are ints, while here they are strings, so values need
        /// conversion when moved across.
        /// </summary>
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
        /// yclb is a string here but an int in MotorVehicleInvoice.
        /// </summary>
        public string yclb;
        public string gxtime;
        public string jxxbs;
        public string jxgxsj;
        public string xxgxsj;
        public string jxbs;
        public string rzsj;
        public string mxzt;
        public string pzh;
        public string jsfs;
        public string zsxmxf;
        public string jzjt;
        public string fply;
        /// <summary>
        /// The four closing time fields recur with the same names in MotorVehicleInvoice,
        /// UsedCarInvoice and InvoiceItemBase. Unlike those classes, PlainInvoice has no lslbs
        /// field.
        /// </summary>
        public string dzswjtime;
        public string devicetime;
        public string zftime;
        public string othertime;
    }
}
