/*
 * Flat record for a second invoice type, exchanged as JSON. Apart from yclb and lslbs, every field
 * is a string with no initializer, so it serializes as null when unset.
 */
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class MotorVehicleInvoice
    {
        public string fpid;
        /// <summary>
        /// From fpid to gfdm the fields follow UsedCarInvoice in name and order, while the block
        /// after that up to yxse is laid out for this type alone.
        /// </summary>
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
        public string gfsh;
        public string scqymc;
        public string cllx;
        public string cpxh;
        public string cd;
        public string hgzh;
        public string jkzmsh;
        public string sjdh;
        public string fdjhm;
        public string clsbdh;
        public string jshj;
        public string xhdwmc;
        public string dh;
        public string xhdwsbh;
        public string zh;
        public string dz;
        public string khyh;
        public string zzssl;
        public string zzsse;
        public string swjgdm;
        public string swjgmc;
        public string bhsj;
        public string wspzhm;
        public string dw;
        public string xcrs;
        public string bmbbbh;
        public string spbm;
        public string zxbm;
        public string yhzcbs;
        public string zzstsgl;
        public string kpr;
        public string bz;
        public string yfpdm;
        public string yfphm;
        public string zfrq;
        public string zfr;
        public string qmz;
        /// <summary>
        /// yxse through glzt repeat the names used in PlainInvoice and UsedCarInvoice, so code
        /// handling these three records can read those fields under the same names.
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
        /// yclb is an int, so it defaults to 0 and serializes as a number. PlainInvoice and
        /// UsedCarInvoice hold it as a string.
        /// </summary>
        public int yclb;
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
        /// lslbs is the only string with an initializer, so it serializes as "" rather than null
        /// when unset.
        /// </summary>
        public string lslbs = "";
    }
}
