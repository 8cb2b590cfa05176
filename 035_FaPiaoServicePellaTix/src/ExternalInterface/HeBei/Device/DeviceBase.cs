/*
 * Base of the device libraries that take a JSON request and hand back a JSON reply through a
 * pointer they allocate (JSPC, JSPCDB, SWUkeyC, TaxCardControl). A subclass binds the library's
 * two exports; Call serialises the request, reads the reply, frees it through the library and
 * returns the library's code (the reply length, above zero when the call went through).
 */
using System;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    public abstract class DeviceBase
    {
        protected abstract int OperateDisk(string mw, ref IntPtr refMw);

        protected abstract int FreeMemory(ref IntPtr refMw);

        static readonly object _lock = new object();

        /// <summary>
        /// 直接发送请求报文，返回设备的应答报文
        /// </summary>
        public int Call(string request, out string response)
        {
            IntPtr refMw = IntPtr.Zero;
            int ret;
            lock (_lock)
            {
                ret = OperateDisk(request, ref refMw);
                response = refMw == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(refMw);
                if (refMw != IntPtr.Zero)
                    FreeMemory(ref refMw);
            }
            return ret;
        }

        protected int Call<TRequest, TResponse>(TRequest request, out TResponse response)
        {
            string data;
            int ret = Call(JsonConvert.SerializeObject(request), out data);
            if (typeof(TResponse) == typeof(string))
                response = (TResponse)(object)data;
            else
                response = string.IsNullOrEmpty(data) ? default(TResponse) : JsonConvert.DeserializeObject<TResponse>(data);
            return ret;
        }

        public class RequestModel
        {
            public string business;
        }

        public class ResponseModel
        {
            public string returncode;
            public string returnmsg;
        }
    }
}
