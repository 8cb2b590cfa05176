/*
 * Models two fetch requests, each a list of enterprises with their credential blocks, and exposes
 * getfpxx and getpzxx to accept them. Both handlers run in the same order: deserialize the
 * request, call run_server_main, then return a default ModelBase as JSON. The parsed request is
 * not handed to run_server_main, which takes no arguments.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.Concurrent;
using File = System.IO.File;
using ICSharpCode.SharpZipLib.Zip;
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json.Linq;


namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    public class fpxx
    {
        public class getfpxx_req
        {
            public List<getfpxx_qy> qy = new List<getfpxx_qy>();
            /// <summary>
            /// progress_need_upFPC is false unless the request sets it.
            /// </summary>
            public bool progress_need_upFPC = false;
        }
        public class getfpxx_qy
        {
            public string qysh = "";
            public etax_req etax = new etax_req();
            public sksb_req sksb = new sksb_req();
            public nuonuo_req nuonuo = new nuonuo_req();
            public string zf_token = "";
            public string progress = "";
            /// <summary>
            /// Each enterprise carries separate xx and jx option blocks. Both are created by
            /// default, so an omitted block still holds its initial values.
            /// </summary>
            public getfpxx_xx xx = new getfpxx_xx();
            public getfpxx_jx jx = new getfpxx_jx();
        }
        public class getfpxx_xx
        {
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
            /// gxzt defaults to {0, 1}. An array supplied in the JSON replaces this default rather
            /// than adding to it.
            /// </summary>
            public int[] gxzt = new int[] { 0, 1 };
            /// <summary>
            /// new int[1] gives a default of {0}, a single element with value 0.
            /// </summary>
            public int[] fpzt = new int[1];
            public int jxmx = 1;
            public int jxpp = 0;
        }
        public class getpzxx_req
        {
            public List<getpzxx_qy> qy = new List<getpzxx_qy>();
            public bool progress_need_upFPC = false;
        }
        public class getpzxx_qy
        {
            public string qysh = "";
            public etax_req etax = new etax_req();
            /// <summary>
            /// Here sksb is a list of sksb_req, where getfpxx_qy holds a single one, so the two
            /// requests use different JSON shapes for that key.
            /// </summary>
            public List<sksb_req> sksb = new List<sksb_req>();
            public nuonuo_req nuonuo = new nuonuo_req();
            public alritec51_req alritec51 = new alritec51_req();
            public string progress = "";
        }

        public string getfpxx(string data)
        {
            ModelBase res = new ModelBase();
            getfpxx_req req = JsonConvert.DeserializeObject<getfpxx_req>(data);
            // If DeserializeObject throws on bad input, run_server_main is never reached.
            run_server_main();
            return JsonConvert.SerializeObject(res);
        }

        public string getpzxx(string data)
        {
            ModelBase res = new ModelBase();
            getpzxx_req req = JsonConvert.DeserializeObject<getpzxx_req>(data);
            run_server_main();
            return JsonConvert.SerializeObject(res);
        }

        private void run_server_main()
        {
        }
    }
}
