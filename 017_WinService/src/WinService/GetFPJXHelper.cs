/*
 * getfpxx_list's input-invoice sources from the electronic ledger for one company, over the e-tax
 * client the program already has (021 JxInterfaceChoose): the full ledger, or its list form; the
 * matching source (get_jxxx_pp) is the list with the kept matching values (ModelFunc.getPP) on it.
 * The login is the one tokenadmin keeps for the company.
 */
using System;
using InterfaceModel;
using JxPublicInterface;

namespace WinService
{
    static class GetFPJXHelper
    {
        public static void get_jxxx_jxpp(string qysh, string kssj, string jssj, bool less, ref FPXX FPXX_jx, ref string error)
        {
            qytoken qy = tokenadmin.getqyxx(qysh) ?? new qytoken();
            DateTime kprqq = DateTime.Parse(kssj), kprqz = DateTime.Parse(jssj).AddMonths(1).AddSeconds(-1);
            string err;
            FPXX jx;
            bool ok = less ? JxInterfaceChoose.fpxxAllless(qysh, qy.idcard, qy.pwd, qy.DZSWJ_TGC, kprqq, kprqz, out err, out jx)
                : JxInterfaceChoose.fpxxAll(qysh, qy.idcard, qy.pwd, qy.DZSWJ_TGC, kprqq, kprqz, out err, out jx);
            if (!ok && string.IsNullOrEmpty(err)) err = "获取进项发票失败";
            error += err;
            if (ok) FPXX_jx = jx;
        }

        public static void get_jxxx_pp(string qysh, string kssj, string jssj, ref FPXX FPXX_pp, ref string error)
        {
            FPXX jx = new FPXX();
            get_jxxx_jxpp(qysh, kssj, jssj, true, ref jx, ref error);
            FPXX_pp = ModelFunc.match(jx, new FPXX { fpxx = ModelFunc.getPP() });
        }
    }
}
