/*
 * Binds DeviceBase's two hooks to JSPCDB.dll instead of JSPC.dll. It has the same export names and
 * shared-instance pattern, but adds no operations of its own, so requests go through whatever
 * DeviceBase offers.
 */
using System;
using System.Runtime.InteropServices;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    /// <summary>
    /// 单版本服务程序接口
    /// </summary>
    internal class JSPCDB : DeviceBase
    {
        /// <summary>
        /// Same StdCall signatures as in JSPC, but resolved against JSPCDB.dll.
        /// </summary>
        [DllImport("JSPCDB.dll", EntryPoint = "JSP_OperateDisk", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int JSP_OperateDisk(string mw, ref IntPtr refMw);

        [DllImport("JSPCDB.dll", EntryPoint = "JSP_FreeMemory", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int JSP_FreeMemory(ref IntPtr refMw);

        static JSPCDB instance = null;
        static object _lock = new object();

        JSPCDB()
        {
        }

        /// <summary>
        /// Same double-checked locking as JSPC.Instance, but exposed under the name Ins.
        /// </summary>
        public static JSPCDB Ins
        {
            get
            {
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
            return JSP_FreeMemory(ref refMw);
        }
    }
}
