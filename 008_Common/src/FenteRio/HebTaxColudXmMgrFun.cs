using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenteRio
{
    class HebTaxColudXmMgrFun
    {
        /// <summary>
        /// 订单查询：本企业的产品项目是否都已开通
        /// </summary>
        public static bool DDCX(ref string code, ref string errormsg)
        {
            string datagram = JsonConvert.SerializeObject(new { ratepayersCode = PublicVar.QYSH, machineNumber = PublicVar.FJH });
            List<_dratevik_base_order_info_query_resp_item> ddlist = null;
            if (!HebTaxColudXmMgr.orderInfoQuery(datagram, ref code, ref errormsg, ref ddlist) || ddlist == null)
                return false;
            foreach (string xmbm in PublicVar.CPXMBM)
            {
                if (!ddlist.Exists(item => item.itemCode == xmbm && item.authStatus == "1"))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 注册：提交开通订单并查询订单结果，成功则记下授权
        /// </summary>
        public static bool ZC(ref string errormsg)
        {
            string code = "";
            string innerreq = "";
            int fjh;
            int.TryParse(PublicVar.FJH, out fjh);
            _51TaxCloudIntf.YsBaseOrderBookingRequset(PublicVar.QYMC, PublicVar.QYSH, fjh, PublicVar.SWJGDM, PublicVar.DQBM,
                PublicVar.LXR, PublicVar.LXDH, PublicVar.CPXMBM, ref innerreq);
            if (!HebTaxColudXmMgr.orderBookingOnline(innerreq, ref code, ref errormsg))
                return false;
            PublicVar.cOrderNo = errormsg;
            _dratevik_base_order_booking_query_resp result = null;
            if (!HebTaxColudXmMgr.orderBookingOnlineQuery(JsonConvert.SerializeObject(new { cOrderNo = PublicVar.cOrderNo }), ref code, ref errormsg, ref result))
                return false;
            List<string> errs = new List<string>();
            bool succ = HebTaxColudXmMgr.UnPack_orderBookingOnlineQuery(result, ref errs);
            errormsg = string.Join("\r\n", errs);
            if (succ)
                PublicVar.SaveQYCpAuth(true);
            return succ;
        }
    }
}
