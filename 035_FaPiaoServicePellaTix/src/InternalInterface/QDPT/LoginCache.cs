/*
 * One company's login record on the tax platform, as QDPTIterface fills and reads it and as
 * the cookie service stores it (JSON): the account, the region's hosts and client ids, and the
 * sessions of each portal (kxtxcatch for the sign-in service, qdcatch for the invoice portal,
 * the SZZH / ZNHD portals, the unit social-insurance session) with the user the login found.
 */
using System.Net;

namespace FaPiaoService.PellaTix.InternalInterface.QDPT
{
    public class LoginCache
    {
        public string id = "";
        public string qysh = "";
        public string account = "";
        public string pwd = "";
        public string type = "";
        public string mmjybs = "";
        public bool daili = false;
        public string daili_qysh = "";
        public string AgentCompanyTaxNo = "";
        public string hhbz = "";

        public string RegionCode = "";
        public string RegionName = "";
        public string tpass = "";
        public string dppt = "";
        public string X_APP_CLIENTID = "";
        public string redirect_uri = "";
        public string etax_host = "";
        public string etax_old_host = "";
        public string etax_cookie_name = "";
        public string etax_cookie_value = "";
        public string etax_cookie_qysh = "";
        public string DZSWJ_TGC = "";
        public string kx_un_token = "";
        public bool new_login_qd = false;
        public bool new_login_dzswj = false;

        public kxtx kxtxcatch = new kxtx();
        public qd qdcatch = new qd();
        public szzh SZZHCache = new szzh();
        public szzh SzcSzzhCache = new szzh();
        public znhd ZNHDCache = new znhd();
        public dwsbf DwsbfSession = new dwsbf();
        public user userinfo = new user();

        public class kxtx
        {
            public CookieCollection Cookie = new CookieCollection();
            public string access_token = "";
            public string code = "";
            public string uuid = "";
            public string smscode_id = "";
            public string mobile = "";
            public string privateKey = "";
            public string privkey_datagram = "";
            public string deviceIdentyNo = "";
            public string natureuuid = "";
        }

        public class qd
        {
            public string CHECK_TOKEN = "";
            public int bitNum = 0;
            public string dzfp_ssotoken = "";
            public bool dzfp_ssotoken_check = false;
            public string tokenKey = "";
        }

        public class szzh
        {
            public string qysh = "";
            public string client_id = "";
            public string redirect_uri = "";
            public string etax_cookie_name = "";
            public string etax_cookie_value = "";
        }

        public class znhd
        {
            public string client_id = "";
            public string szzh_host = "";
        }

        public class user
        {
            public string user_id = "";
            public string user_name = "";
            public string id_card = "";
            public string mobile = "";
            public string relatedType = "";
            public string agency_enterprise_id = "";
        }
    }

    public class dwsbf
    {
        public string JSESSIONID = "";
        public string route = "";
    }
}
