/*
 * One enterprise's login on the platform: tax number, account, password and the SCSESSIONID
 * session that the Business classes send with each request.
 */
namespace nuonuo
{
    public class nuonuoUser
    {
        public string qysh = "";
        public string account = "";
        public string pwd = "";
        public string SCSESSIONID = "";
    }
}
