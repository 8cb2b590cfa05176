/*
 * Declares four Cdecl entry points of the native ReadAreaCode.dll, one each for the area code,
 * machine number, original tax number and actual tax number. Each call fills a byte array that the
 * caller allocates with one device value, and also takes a byte array holding a library path.
 */
using System.Runtime.InteropServices;  //释放dll所需
using Newtonsoft.Json.Linq;//JSON格式的引用

namespace GetDeviceMsg.JSP
{
    public class InterfaceCall
    {

        //读取省份末级4位编码,原型代码为 void GetAreaCode(unsigned char * areacode, unsigned char * dllpath)
        [DllImport("ReadAreaCode.dll", EntryPoint = "GetAreaCode", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetAreaCode(byte[] areacode, byte[] path);

        //读取机器编号,原型代码为 void GetKpNo(unsigned char *machineno, unsigned char *dllpath)
        [DllImport("ReadAreaCode.dll", EntryPoint = "GetKpNo", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetKpNo(byte[] machineno, byte[] path);

        //读取原税号,原型代码为 void GetOldTaxCode(unsigned char* oldtaxcode, unsigned char* dllpath)
        [DllImport("ReadAreaCode.dll", EntryPoint = "GetOldTaxCode", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetOldTaxCode(byte[] oldtaxcode, byte[] path);

        //读取真实税号,原型代码为 void GetRealTaxCode(unsigned char* taxcode, unsigned char* dllpath)
        [DllImport("ReadAreaCode.dll", EntryPoint = "GetRealTaxCode", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetRealTaxCode(byte[] taxcode, byte[] path);

        /// <summary>
        /// Static, so one value is shared across the whole process; it starts as false.
        /// </summary>
        public static bool IsIntegrationJSP;
        
    }
}
