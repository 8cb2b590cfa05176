/*
 * getfpxx_list's output-invoice sources for one company, over the e-tax clients the program
 * already has (016 XxInterfaceChoose): the electronic ledger (ChinaTax, and the invoices the tax
 * office issued on the company's behalf, ChinaTax_dkxx), the invoicing system (Saas) and the
 * postal tax platform (skytb). The login is the one tokenadmin keeps for the company.
 */
using System;
using InterfaceModel;
using XxPublicInterface;

namespace WinService
{
    static class GetFPXXHelper
    {
        static bool fpxxAll(string qysh, string kssj, string jssj, string type, out FPXX fpxx, ref string error)
        {
            qytoken qy = tokenadmin.getqyxx(qysh) ?? new qytoken();
            string err;
            bool ok = XxInterfaceChoose.fpxxAll(qysh, qy.idcard, qy.pwd, qy.DZSWJ_TGC, DateTime.Parse(kssj),
                DateTime.Parse(jssj).AddMonths(1).AddSeconds(-1), "", out err, out fpxx, type);
            if (!ok && string.IsNullOrEmpty(err)) err = "获取销项发票失败";
            error += err;
            return ok;
        }

        public static void get_xxxx_dzfp(string qysh, string kssj, string jssj, ref FPXX FPXX_dk, ref FPXX FPXX_xx, ref string error)
        {
            FPXX xx, dk;
            if (fpxxAll(qysh, kssj, jssj, "ChinaTax", out xx, ref error)) FPXX_xx = xx;
            if (fpxxAll(qysh, kssj, jssj, "ChinaTax_dkxx", out dk, ref error)) FPXX_dk = dk;
        }

        public static FPXX get_xxxx_kpfp(string qysh, string kssj, string jssj, ref string error)
        {
            FPXX xx;
            fpxxAll(qysh, kssj, jssj, "Saas", out xx, ref error);
            return xx;
        }

        public static FPXX get_xxxx_skytb(string qysh, string kssj, string jssj, ref string error)
        {
            return skytb.getXxfp(qysh, kssj, jssj, ref error);
        }
    }
}
