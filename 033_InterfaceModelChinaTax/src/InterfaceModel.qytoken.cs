/*
 * Per-company login records: a company's e-tax login (ChinaTaxUser: tax number, account, password,
 * the DZSWJ_TGC login ticket and the authorisation time Sqsj) and a company's token state (qytoken:
 * token, ticket, device password, region code, tax period ssq and the period's dates). All text.
 */
namespace InterfaceModel
{
    public class ChinaTaxUser
    {
        public string qysh = "";
        public string account = "";
        public string pwd = "";
        public string DZSWJ_TGC = "";
        public string Sqsj = "";
    }

    public class qytoken
    {
        public string qysh = "";
        public string token = "";
        public string DZSWJ_TGC = "";
        public string idcard = "";
        public string pwd = "";
        public string device_pwd = "";
        public string dqbm = "";
        public string ssq = "";
        public string G_Czjzrq = "";
        public string G_Kpqsrq = "";
        public string G_Kpjzrq = "";
    }
}
