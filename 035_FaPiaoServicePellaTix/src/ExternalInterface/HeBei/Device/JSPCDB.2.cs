/*
 * Connects the disk-operation base class to two stdcall functions exported by JSPCDB.dll and
 * exposes one lazily created shared instance. One function processes an ANSI string into a native
 * pointer, and the other releases that pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    class JSPCDB : DiskOperatorBase
    {
        /// <summary>
        /// The result comes back as a native pointer through refMw rather than as a managed string.
        /// </summary>
        [DllImport("JSPCDB.dll", EntryPoint = "JSP_OperateDisk", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        static extern int JSP_OperateDisk(string mw, ref IntPtr refMw);

        [DllImport("JSPCDB.dll", EntryPoint = "JSP_FreeMemory", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        static extern int JSP_FreeMemory(ref IntPtr refMw);

        static JSPCDB instance = null;
        static object _lock = new object();
        JSPCDB()
        {
        }

        public static JSPCDB Ins
        {
            get
            {
                // Double-checked locking: the outer check avoids the lock once the instance
                // exists, and the inner check stops two threads that both passed the first check
                // from each constructing one.
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                            instance = new JSPCDB();
                    }
                }
                return instance;
            }
        }


        protected override int OperateDisk(string mw, ref IntPtr refMw)
        {
            return JSP_OperateDisk(mw, ref refMw);
        }
        protected override int FreeMemory(ref IntPtr refMw)
        {
            // Hands the same refMw pointer back to the DLL's own release function.
            return JSP_FreeMemory(ref refMw);
        }
    }
}
