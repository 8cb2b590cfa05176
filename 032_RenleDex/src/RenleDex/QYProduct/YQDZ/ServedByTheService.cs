/*
 * The yqdz, yqzs and yzf products that NORDEREXClass names, whose clients this part does not hold.
 * No caller reaches them: the service (FaPiaoService YqdzGS) moves those products with its own
 * clients and hands only nnydz to NORDEREXClass. Reached here, such a product asks no captcha and
 * refuses the login.
 */
using System;
using System.Collections.Generic;

namespace RenleDex.QYProduct
{
    class ServedByTheService : QYInterface
    {
        const string Msg = "该迁移产品不经此库处理";

        public bool IsNeedCaptcha { get { return false; } }

        public bool GetCaptcha(out string captcha) { captcha = Msg; return false; }

        public bool Login(out string errMsg, string userName, string password, string captcha = "", string[] bz1 = null) { errMsg = Msg; return false; }

        public bool GetCompanyList(out string errMsg, out List<QYXXModel> company) { errMsg = Msg; company = new List<QYXXModel>(); return false; }

        public bool GetStaffList(ref QYXXModel company, out string errMsg, out List<RYXXModel> staffList) { errMsg = Msg; staffList = new List<RYXXModel>(); return false; }

        public bool GetComprehensiveIncomeList(ref QYXXModel company, DateTime date, out string errMsg, out List<ZHSDModel> comprehensiveIncome) { errMsg = Msg; comprehensiveIncome = new List<ZHSDModel>(); return false; }

        public bool GetOperatingIncomeList(ref QYXXModel company, DateTime date, out string errMsg, out List<JYSDModel> operatingIncome, out List<JYSDJMXZModel> ExemptionNature) { errMsg = Msg; operatingIncome = new List<JYSDModel>(); ExemptionNature = new List<JYSDJMXZModel>(); return false; }
    }
}

namespace RenleDex.QYProduct.YQDZ
{
    class YQDZClass : ServedByTheService { }
}

namespace RenleDex.QYProduct.YQZS
{
    class YQZSClass : ServedByTheService { }
}

namespace RenleDex.QYProduct.YZF
{
    class YZFClass : ServedByTheService { }
}
