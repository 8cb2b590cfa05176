/*
 * The deduction-platform library (pelteria_fpdk_x86.dll) as the HB interface binds it, plus the
 * start-up entry of the library version TaxInvoiceGateway.Init calls: it checks the registration
 * at the given verify URL and answers "0" when it holds.
 */
using System;
using System.Runtime.InteropServices;

namespace HubPath
{
    class PelteriaFpdkX86 : Jx_HB_Interface.Jx_HB.JxHBHttpFile.PelteriaFpdkX86
    {
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpdkInit")]
        public static extern IntPtr fpdkInit(string csr_ymbb, string url, IntPtr user);
    }
}
