/*
 * Device request and response shapes with four handlers. devicecheck, findDevice and jsbykp do not
 * read data and always return a default response. SBXXCX alone parses its input, after swapping a
 * null or empty string for "{}". findDevice_res and SBXXCX_data share sksb_res_base, so a field
 * added there appears in both replies.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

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

        public string devicecheck(string data)
        {
            ModelBase res = new ModelBase();
            return JsonConvert.SerializeObject(res);
        }
        public string findDevice(string data)
        {
            findDevice_res res = new findDevice_res();
            return JsonConvert.SerializeObject(res);
        }
        public string SBXXCX(string data)
        {
            SBXXCX_res res = new SBXXCX_res();
            // DeserializeObject would throw on null. With "{}" the request becomes an SBXXCX_req
            // holding the sksb_req defaults: sblx 1 and empty strings.
            if (string.IsNullOrEmpty(data))
                data = "{}";
            SBXXCX_req req = JsonConvert.DeserializeObject<SBXXCX_req>(data);
            return JsonConvert.SerializeObject(res);
        }
        public string jsbykp(string data)
        {
            ModelBase res = new ModelBase();
            return JsonConvert.SerializeObject(res);
        }
    }
}
