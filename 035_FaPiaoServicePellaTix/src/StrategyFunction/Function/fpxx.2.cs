/*
 * Declares the JSON request shapes for the getfpxx and getpzxx calls, each holding a qy list of
 * per-entry settings. The two calls deserialize such a request with Newtonsoft.Json and return a
 * serialized ModelBase. Field initializers supply the defaults used when the JSON omits a member.
 */
using FaPiaoService.PellaTix.Common;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.FPXX;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.FPXX.Nuonuo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    public class fpxx
    {
        public class getfpxx_req
        {
            public List<getfpxx_qy> qy = new List<getfpxx_qy>();
            public Boolean progress_need_upFPC = false;
        }
        public class getfpxx_qy
        {
            public string qysh = "";
            public etax_req etax = new etax_req();
            public sksb_req sksb = new sksb_req();
            public nuonuo_req nuonuo = new nuonuo_req();
            public string zf_token = "";
            public string progress = "";
            public getfpxx_xx xx = new getfpxx_xx();
            public getfpxx_jx jx = new getfpxx_jx();
        }
        public class getfpxx_xx
        {
            /// <summary>
            /// Empty by default, so an omitted getmodel deserializes to an empty array, not null.
            /// </summary>
            public int[] getmodel = new int[] { };
            public string kssj = "";
            public string jssj = "";
            public int xxdk = 0;
            public int dayonly = 1;
            public int xxmx = 1;
        }
        public class getfpxx_jx
        {
            public int[] getmodel = new int[] { };
            public string kssj = "";
            public string jssj = "";
            /// <summary>
            /// A missing gxzt means both 0 and 1, and a missing fpzt means only 0. A JSON array
            /// supplied for either replaces the default rather than adding to it.
            /// </summary>
            public int[] gxzt = new int[]{0,1};
            public int[] fpzt = new int [] { 0 };
            public int jxmx = 1;
            public int jxpp = 0;
        }

        public string getfpxx(string data)
        {
            ModelBase res = new ModelBase();

            // Malformed JSON throws here and is not caught in this class. The literal null yields
            // a null request object.
            getfpxx_req getfpxx_info = JsonConvert.DeserializeObject<getfpxx_req>(data);

            run_server_main();

            return JsonConvert.SerializeObject(res);
        }

        public class getpzxx_req
        {
            public List<getpzxx_qy> qy = new List<getpzxx_qy>();
            public Boolean progress_need_upFPC = false;
        }

        public class getpzxx_qy
        {
            public string qysh = "";
            public etax_req etax = new etax_req();
            public nuonuo_req nuonuo = new nuonuo_req();
            public alritec51_req alritec51 = new alritec51_req();
            public string progress = "";
            /// <summary>
            /// Unlike in getfpxx_qy, sksb here is a list, so the JSON must send an array for it.
            /// </summary>
            public List<sksb_req> sksb = new List<sksb_req>();

        }
        public string getpzxx(string data)
        {
            ModelBase res = new ModelBase();

            getpzxx_req getpzxx_info = JsonConvert.DeserializeObject<getpzxx_req>(data);

            run_server_main();

            return JsonConvert.SerializeObject(res);
        }





        private void run_server_main()
        {

        }


    }
}
