/*
 * Wraps the JSPC.dll tax-device library as one shared DeviceBase instance. The two native exports
 * reach DeviceBase through the OperateDisk and FreeMemory overrides. Each public query builds a
 * request model whose business field selects the operation and passes it to the inherited Call,
 * which returns an int status and fills a typed response through an out parameter. The nested
 * classes are the request and response shapes for these calls.
 */
using System;
using System.Runtime.InteropServices;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    public class TaxCardControl : DeviceBase
    {
        /// <summary>
        /// Both imports use StdCall, and refMw is passed by reference so the native side can write
        /// a pointer into it.
        /// </summary>
        [DllImport("JSPC.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int JSP_OperateDisk(string mw, ref IntPtr refMw);
        [DllImport("JSPC.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int JSP_FreeMemory(ref IntPtr refMw);

        /// <summary>
        /// The private constructor makes Gateway the only way to get an instance.
        /// </summary>
        private TaxCardControl() { }
        private static TaxCardControl instance = null;
        private static readonly object _lock = new object();

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from each creating one.
        /// </summary>
        public static TaxCardControl Gateway
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new TaxCardControl();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Hands the base class's disk operation straight to the native export and returns its
        /// status code unchanged.
        /// </summary>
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
        /// <returns>税控设备信息</returns>
        public int QueryDeviceInfo(out SkDeviceInfo sksbxx)
        {
            // Sends a RequestModel with only business set; the SkDeviceInfo reply comes back
            // through sksbxx, and Call's status is returned as is.
            return Call<RequestModel, SkDeviceInfo>(new RequestModel()
            {
                business = "SKSBXXCX"
            }, out sksbxx);
        }

        /// <summary>
        /// zskl is sent as CertKey, and the outcome comes back as Call's status plus a plain
        /// ResponseModel.
        /// </summary>
        public int VerifyCertKey(string zskl, out ResponseModel response)
        {
            return Call<CertRequest, ResponseModel>(new CertRequest()
            {
                business = "ZSKLYZ",
                CertKey = zskl
            }, out response);
        }

        public int GetCertService(out ResponseModel response)
        {
            // CertKey is left unset here, so only the business code distinguishes this request.
            return Call<CertRequest, ResponseModel>(new CertRequest()
            {
                business = "GBFW"
            }, out response);
        }

        /// <summary>
        /// Derives from DeviceBase.ResponseModel so it can serve as the response type of Call in
        /// QueryDeviceInfo.
        /// </summary>
        public class SkDeviceInfo : DeviceBase.ResponseModel
        {
            public string SkDeviceNo;//税控设备编号
            public string ExtensionNo;//分机号
            public string VersionNo;//版本号
            public string VersionDate;//版本日期
            public string TaxpayerName;//纳税人名称
            public string EnterpriseType;//单位类型，根据单位类型区分纳税人类型。
            public string TaxpayerId;//纳税人识别号
            public string IssuingRegionCode;//纳税人地区码
            public string TaxAuthorityCode;//机构代码
            public string TaxAuthorityName;//机构名称
            public string OnlineIssueDuration;//离线开票时长
            public InvoiceTypeInfo[] InvoiceTypes;//票种信息
            public string DeviceCapacity;
            public string RegionSetting;//当前时钟
        }

        public class CertRequest : DeviceBase.RequestModel
        {
            public string CertKey;//证书口令
        }

        /// <summary>
        /// InvoiceTypeInfo is a struct, so each element of InvoiceTypes is copied on assignment.
        /// </summary>
        public struct InvoiceTypeInfo
        {
            public string InvoiceTypeName;
            public string ElectronicIssueLimit;//单张开票限额
            public string LimitAmount;
            public string LastSubscribeDate;
            public string SubscribeStartDate;//发票起始日期
            public string BelongingDate;
            public string[] TaxRates;
        }
    }
}
