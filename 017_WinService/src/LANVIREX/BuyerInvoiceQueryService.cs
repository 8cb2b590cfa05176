using System;
using System.Collections.Generic;
using System.Linq;
using WinService;
using QuaneTia;
using QuaneTia.Tool;

namespace LANVIREX
{
    class BuyerInvoiceQueryService
    {
        private PublicInterface.QympZnbmInterface Web = null;

        private void init(int model)
        {
            switch (model)
            {
                case 1:
                    Web = new LANVIREX.Yun51CompanyService();
                    break;
                case 2:
                    Web = new NuoNuo_Http_Interface.QympZnbmNuoNuo();
                    break;
                case 3:
                    Web = new LANVIREX.CachedTaxpayerQuery();
                    break;
            }
        }

        public bool GetQyxxList(string nsrsbh, string cxtj, out List<PublicInterface.Qyxx> qyxxs, out string error, int interfaceCode, int model = 0)
        {

        
            init(interfaceCode);

            qyxxs = null;
            error = "";
            if (cxtj.Length < 2)
            {
                return false;
            }

            if (model == 0)
            {
                lolcalLANVIREX.GetQyxxList(nsrsbh, cxtj, out qyxxs, out error);
            }

            if (qyxxs == null)
            {
                qyxxs = new List<PublicInterface.Qyxx>();
            }
            if (qyxxs.Count < 6 && cxtj.Length >= 4)
            {
                List<PublicInterface.Qyxx> online_qyxxs = new List<PublicInterface.Qyxx>();
                if (Web.GetQyxxList(nsrsbh, cxtj, out online_qyxxs, out error))
                {
                    qyxxs.AddRange(online_qyxxs.Take(6 - qyxxs.Count));
                }

            }
            return true;
        }

        public bool GetQyxxMx(string nsrsbh, PublicInterface.Qyxx qyxx, out PublicInterface.QyxxMx qyxxMx, out string error, int interfaceCode)
        {

            init(interfaceCode);

            if (qyxx.local)
            {
                qyxxMx = new PublicInterface.QyxxMx();
                error = "";
                return lolcalLANVIREX.GetQyxxMx(nsrsbh, qyxx, out qyxxMx, out error);
            }
            else
            {
                return Web.GetQyxxMx(nsrsbh, qyxx, out qyxxMx, out error);
            }
        }

        public bool GetSpxxList(string nsrsbh, string cxtj, out PublicInterface.Spbm[] bmInfos, out string error, int interfaceCode)
        {
            init(interfaceCode);
            bmInfos = null;

            //不像GetQyxxList分本地和online，这个直接online
            List<PublicInterface.Spbm> spbms;
            bool isSuccess = Web.GetSpxxList(nsrsbh, cxtj, out spbms, out error);
            if (isSuccess)
            {
                bmInfos = new PublicInterface.Spbm[spbms.Count];
                for (int i = 0; i < spbms.Count; i++)
                {
                    bmInfos[i] = new PublicInterface.Spbm();
                    bmInfos[i].name = spbms[i].name;
                    bmInfos[i].prob = spbms[i].prob;
                    bmInfos[i].spbm = spbms[i].spbm;
                }
            }
            
            return isSuccess;
      }
    }
}
