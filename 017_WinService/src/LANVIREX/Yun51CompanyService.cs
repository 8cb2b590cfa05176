using inv51intfTools;
using PublicInterface;
using System.Collections.Generic;

namespace LANVIREX
{
    class Yun51CompanyService : QympZnbmInterface
    {
        public Yun51CompanyService() {
            CallInterface.Get51yunshuiToken();
        }

        public static List<Intf51_QYXX_MCDM> ReturnQYXX_MX_num = new List<Intf51_QYXX_MCDM>();
        public static QyInfo_MX ReturnQYXX_MX = new QyInfo_MX();

        public bool GetQyxxList(string nsrsbh, string cxtj, out List<Qyxx> qyxxs, out string error)
        {
            qyxxs = new List<Qyxx>();
            error = "";
            
            if (Get51IntF_SPKH.Get51Intf_QYXX(cxtj, CallInterface._Intf51Token_SPKH, ref ReturnQYXX_MX_num))
            {
                foreach (var item in ReturnQYXX_MX_num)
                {
                    qyxxs.Add(new Qyxx() { qymc = item.qymc, qysh = item.qydm, local = false });
                }
            }
            return true;
        }

        public bool GetQyxxMx(string nsrsbh, Qyxx qyxx, out QyxxMx qyxxMx, out string error)
        {
            qyxxMx = null;
            error = "";
            if (Get51IntF_SPKH.Get51Intf_QYXX_MX(qyxx.qysh, CallInterface._Intf51Token_SPKH, ref ReturnQYXX_MX))
            {
                    QyxxMx qmx = new QyxxMx() {
                        qysh = ReturnQYXX_MX.qysh,
                        qymc = ReturnQYXX_MX.qymc,
                        local = false,
                        dzdh = ReturnQYXX_MX.dzdh,
                        yhzh = ReturnQYXX_MX.yhzh,
                        changed=false
                    };
                    qyxxMx = qmx;
                return true;
            }
            else
                   return false;
            }

        public bool GetSpxxList(string nsrsbh, string cxtj, out List<Spbm> spbms, out string error)
        {
            spbms = new List<Spbm>();
            error = "";
            List<H5InvoiceGetSPBMModel> model = new List<H5InvoiceGetSPBMModel>();
            model.Add(new H5InvoiceGetSPBMModel()
            {
                name=cxtj
            });
            List<SpInfo_spList> spInfo_SpLists = new List<SpInfo_spList>();
            bool success=Get51IntF_SPKH.Get51Intf_SPXX(model, CallInterface._Intf51Token_SPKH,ref spInfo_SpLists);
            if (success&&spInfo_SpLists.Count>0)
            {
                foreach (var item in spInfo_SpLists[0].codeList)
                {
                    Spbm spbm = new Spbm()
                    {
                        name = item.name,
                        spbm = item.code,
                        prob = item.percent
                    };
                    spbms.Add(spbm);
                }
            
            }
            return success && spInfo_SpLists.Count > 0;
        }
    }
}
