/*
 * Device request and response shapes with four handlers over the plugged tax device. findDevice and
 * SBXXCX answer its kind (numbered as the 51617 callers read it), number and tax number; SBXXCX,
 * after swapping a null or empty string for "{}", also checks the password given and answers the
 * device's own data. devicecheck compares the plugged device with the one requested, and jsbykp
 * answers whether the JSB is there. findDevice_res and SBXXCX_data share sksb_res_base, so a field
 * added there appears in both replies.
 */
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert;
using FaPiaoService.PellaTix.ExternalUse.Device;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    public class sksb
    {
        /// <summary>
        /// Extends sksb_req, so it carries sbbh, fjh, sblx and pwd in addition to qysh.
        /// </summary>
        class devicecheck_req : sksb_req
        {
            public string qysh;
        }
        class sksb_res_base
        {
            public string sblx;
            public string qysh;
            public string fjh;
            public string dqbm;
            public string qymc;
            public string sbbh;
            public string swjg;
            public string swjgdm;
            /// <summary>
            /// ydsb is the only base field with an initializer, so it serializes as "" while the
            /// rest serialize as null.
            /// </summary>
            public string ydsb = "";
        }
        class findDevice_res : ModelBase
        {
            public sksb_res_base data = new sksb_res_base();
        }
        class SBXXCX_req : sksb_req
        {

        }
        class SBXXCX_res : ModelBase
        {
            public SBXXCX_data data = new SBXXCX_data();
        }
        class SBXXCX_data : sksb_res_base
        {
            public string qylx;
            public string dqsz;
            public string cbzt;
            public string qkzt;
            public List<fplx> fplx = new List<fplx>();
        }
        class fplx
        {
            public string fplxmc;
            public string dzkpxe;
            public string lxxe;

            public string zxbsrq;
            public string bsqsrq;
            public string kpjzrq;
            /// <summary>
            /// sl starts as an empty array and serializes as [].
            /// </summary>
            public string[] sl = new string[] { };
            public string lxkpsc;
            public string cbzt;
            public string qkzt;
        }

        /// <summary>
        /// The plugged device into res: its kind as the USB recognition finds it (SBPD's SBSB), its
        /// identity from its certificate, and, with a password or from a JSP (which asks none), the
        /// device's own answer (QueryDeviceInfo, as SBXX's SBXXCX asks it), which checks the password.
        /// Returns the code, 200 or 400 with msg.
        /// </summary>
        static string query(sksb_req req, SBXXCX_data res, out string msg)
        {
            List<TaxDeviceUsbInfo> usb;
            TaxDeviceRecognition.GetTaxDeviceUsb(out usb);
            DeviceType type = usb.Select(o => o.type).FirstOrDefault(o => o != DeviceType.UNKNOW);
            msg = "未检测到税控设备";
            if (type == DeviceType.UNKNOW)
                return "400";
            // DeviceType UNKNOW, JSP, SKP, SWUKEY, UKEY as the 51617 callers number them; sblx 1 asks for any
            res.sblx = new[] { "", "0", "2", "4", "3" }[(int)type];
            msg = "请求的税控设备与插入的不一致";
            if (req.sblx != 1 && req.sblx.ToString() != res.sblx)
                return "400";
            CertInfo cert;
            if (CSP_Device.CreateInstance(type).ReadCertInfo(out cert, out msg) != 0)
                return "400";
            res.qysh = cert.qysh;
            res.qymc = cert.qymc;
            res.sbbh = cert.sbbh;
            res.dqbm = cert.dqbm;
            res.swjg = cert.swjgmc;
            res.swjgdm = cert.swjgdm;
            res.fjh = "0";
            IDeviceInfoService device = type == DeviceType.JSP ? new JspDevice() : type == DeviceType.SKP ? new SkpDevice() : type == DeviceType.SWUKEY ? (IDeviceInfoService)new SwUkeyDevice() : null;
            if (device == null || (string.IsNullOrEmpty(req.pwd) && type != DeviceType.JSP))
                return "200";
            DeviceRequestDispatcher.DeviceInfo sbxx;
            bool state;
            string errMsg;
            if (!device.QueryDeviceInfo(req.pwd ?? "", out sbxx, out state, out msg, out errMsg) || !state)
            {
                msg += errMsg;
                return "400";
            }
            if (type == DeviceType.JSP)
                res.fjh = sbxx.ExtensionNumber;
            res.dqsz = sbxx.RegionSetting;
            res.fplx.AddRange(sbxx.InvoiceTypes.Select(o => new fplx { fplxmc = o.InvoiceTypeName }));
            return "200";
        }

        public string devicecheck(string data)
        {
            ModelBase res = new ModelBase();
            // an empty sblx asks for any device, as SBXXCX takes it
            JObject request = JObject.Parse(string.IsNullOrEmpty(data) ? "{}" : data);
            if (request["sblx"] != null && request["sblx"].ToString() == "")
                request["sblx"] = 1;
            devicecheck_req req = request.ToObject<devicecheck_req>();
            SBXXCX_data device = new SBXXCX_data();
            res.code = query(req, device, out res.msg);
            if (res.code == "200" && (device.qysh != req.qysh || (!string.IsNullOrEmpty(req.sbbh) && req.sbbh != device.sbbh) || (!string.IsNullOrEmpty(req.fjh) && req.fjh != device.fjh)))
            {
                res.code = "400";
                res.msg = "插入的税控设备与请求的不一致";
            }
            return JsonConvert.SerializeObject(res);
        }
        public string findDevice(string data)
        {
            findDevice_res res = new findDevice_res();
            SBXXCX_data device = new SBXXCX_data();
            res.code = query(new sksb_req(), device, out res.msg);
            res.data = device;
            return JsonConvert.SerializeObject(res);
        }
        public string SBXXCX(string data)
        {
            SBXXCX_res res = new SBXXCX_res();
            // DeserializeObject would throw on null. With "{}" the request becomes an SBXXCX_req
            // holding the sksb_req defaults: sblx 1 (any device) and empty strings.
            if (string.IsNullOrEmpty(data))
                data = "{}";
            SBXXCX_req req = JsonConvert.DeserializeObject<SBXXCX_req>(data);
            res.code = query(req, res.data, out res.msg);
            return JsonConvert.SerializeObject(res);
        }
        public string jsbykp(string data)
        {
            ModelBase res = new ModelBase();
            // the JSB: its driver file on a CD drive, as SBPD's YDSB looks for it
            res.code = TaxDeviceRecognition.IsExistsYDSB() ? "200" : "400";
            if (res.code == "400")
                res.msg = "未检测到JSB设备";
            return JsonConvert.SerializeObject(res);
        }
    }
}
