/*
 * Invoice matching (进项自动匹配): put keeps the invoices whose entry state (fpztdm), refined-oil
 * mark (cpybs) and document number (djh) have been confirmed, and writes them into the set;
 * getPP hands back the kept input invoices, getPPXX the output ones (jxxbs 2); match (and add)
 * carries the kept values onto the same invoice (fpdm + fphm) of a set.
 */
using System.Collections.Generic;
using System.Linq;

namespace InterfaceModel
{
    public partial class ModelFunc
    {
        static readonly List<fpxx> PP = new List<fpxx>();

        public static List<fpxx> getPP()
        {
            lock (PP) return PP.Where(p => p.jxxbs != "2").ToList();
        }

        public static List<fpxx> getPPXX()
        {
            lock (PP) return PP.Where(p => p.jxxbs == "2").ToList();
        }

        public static FPXX match(FPXX src, FPXX pp)
        {
            foreach (var item in pp.fpxx)
            {
                var f = src.FPC.fpxx.Find(t => t.fpdm == item.fpdm && t.fphm == item.fphm);
                if (f == null || f == item) continue;
                f.cpybs = item.cpybs;
                f.djh = item.djh;
                f.fpztdm = item.fpztdm;
            }
            return src;
        }

        public static FPXX put(FPXX src, FPXX newFPXX)
        {
            foreach (var item in newFPXX.fpxx)
            {
                var index = src.FPC.fpxx.FindIndex(t => t.fpdm == item.fpdm && t.fphm == item.fphm);
                var f = item;
                if (index < 0)
                    src.FPC.fpxx.Add(item);
                else
                {
                    f = MergeInvoiceRecord(src.FPC.fpxx[index], item);
                    f.cpybs = item.cpybs;
                    f.djh = item.djh;
                    f.fpztdm = item.fpztdm;
                    src.FPC.fpxx[index] = f;
                }
                lock (PP)
                {
                    PP.RemoveAll(t => t.fpdm == f.fpdm && t.fphm == f.fphm);
                    PP.Add(f);
                }
            }
            return src;
        }
    }
}
