/*
 * Exposes one shared instance that sends device requests to the vendor library JSPC.dll through
 * DeviceBase. Each public operation builds a request whose business field names the operation and
 * passes it to the inherited Call, which fills a typed response and returns its status code. The
 * two overrides bind DeviceBase's disk-operation and memory-release hooks to this library's
 * exports. The nested types map the library's short JSON keys onto readable fields.
 */
using System;
using System.Runtime.InteropServices;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    /// <summary>
    /// 服务程序接口
    /// </summary>
    public class JSPC : DeviceBase
    {
        /// <summary>
        /// Both exports use StdCall and ANSI strings; refMw is passed by reference so the library
        /// can write a pointer back, and JSP_FreeMemory takes that same kind of reference.
        /// </summary>
        [DllImport("JSPC.dll", EntryPoint = "JSP_OperateDisk", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int JSP_OperateDisk(string mw, ref IntPtr refMw);

        [DllImport("JSPC.dll", EntryPoint = "JSP_FreeMemory", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int JSP_FreeMemory(ref IntPtr refMw);

        static JSPC instance = null;
        static object _lock = new object();

        JSPC()
        {
        }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test stops two threads that both saw null from each creating one. The private
        /// constructor keeps this the only way to get an instance.
        /// </summary>
        public static JSPC Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                            instance = new JSPC();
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

        /// <summary>
        /// 税控设备信息查询
        /// </summary>
        /// <param name="sksbxx">税控设备信息</param>
        /// <returns>0：成功，其他失败</returns>
        public int SKSBXXCX(out DeviceInfoResponse sksbxx)
        {
            // Only business is set, and the result is read into a DeviceInfoResponse so the device
            // and taxpayer fields below are filled.
            return Call(new RequestModel()
            {
                business = "SKSBXXCX"
            }, out sksbxx);
        }

        /// <summary>
        /// 证书口令有效性认证
        /// </summary>
        /// <param name="zskl">证书口令</param>
        /// <returns>0：成功，其他失败</returns>
        public int ZSKLYZ(string zskl, out ResponseModel response)
        {
            // The PIN is sent under the JSON key zskl, through CertPinRequest.Pin.
            return Call(new CertPinRequest()
            {
                business = "ZSKLYZ",
                Pin = zskl
            }, out response);
        }

        public int GBFW(out ResponseModel response)
        {
            // Reuses CertPinRequest with only business set and Pin left unassigned.
            return Call(new CertPinRequest()
            {
                business = "GBFW"
            }, out response);
        }

        /// <summary>
        /// Every scalar field is kept as a string, so dates, limits and capacity come through
        /// unparsed, exactly as the library sends them.
        /// </summary>
        public class DeviceInfoResponse : ResponseModel
        {
            [JsonProperty("sksbbh")]
            public String DeviceCode;
            [JsonProperty("fjh")]
            public String AttachmentNo;
            [JsonProperty("bbh")]
            public String VersionNo;
            [JsonProperty("bbhrq")]
            public String VersionDate;
            [JsonProperty("nsrmc")]
            public String TaxpayerName;
            [JsonProperty("qylx")]
            public String EnterpriseType;
            [JsonProperty("nsrsbh")]
            public String TaxpayerId;
            [JsonProperty("fxdqm")]
            public String IssuingRegionCode;
            [JsonProperty("swjgdm")]
            public String TaxBureauCode;
            [JsonProperty("swjgmc")]
            public String TaxBureauName;
            [JsonProperty("lxkpsc")]
            public String OfflineIssueLimit;
            /// <summary>
            /// One entry for each invoice type the device holds, each with its own limits, dates
            /// and list of tax rates.
            /// </summary>
            [JsonProperty("fplx")]
            public InvoiceType[] InvoiceTypes;
            [JsonProperty("sbrl")]
            public String DeviceCapacity;
            [JsonProperty("dqsz")]
            public String RegionSetting;
        }

        public class CertPinRequest : RequestModel
        {
            [JsonProperty("zskl")]
            public string Pin;
        }

        /// <summary>
        /// A struct, so each element of the InvoiceTypes array is stored by value.
        /// </summary>
        public struct InvoiceType
        {
            [JsonProperty("fplxmc")]
            public String InvoiceTypeName;
            [JsonProperty("dzkpxe")]
            public String ElectronicIssueLimit;
            [JsonProperty("lxxe")]
            public String OfflineLimit;
            [JsonProperty("sccbrq")]
            public String ProductionStartDate;
            [JsonProperty("cbqsrq")]
            public String ValidFromDate;
            [JsonProperty("ssrq")]
            public String PeriodEnd;
            [JsonProperty("sl")]
            public string[] TaxRates;
        }
    }
}
