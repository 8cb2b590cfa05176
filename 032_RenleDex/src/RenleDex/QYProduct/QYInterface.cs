/*
 * One payroll-tax product that NORDEREXClass moves companies from: log in (with a captcha where
 * the product asks one), list its client companies, then read staff and monthly income per company.
 */
using System;
using System.Collections.Generic;

namespace RenleDex.QYProduct
{
    interface QYInterface
    {
        bool IsNeedCaptcha { get; }

        bool GetCaptcha(out string captcha);

        bool Login(out string errMsg, string userName, string password, string captcha = "", string[] bz1 = null);

        bool GetCompanyList(out string errMsg, out List<QYXXModel> company);

        bool GetStaffList(ref QYXXModel company, out string errMsg, out List<RYXXModel> staffList);

        bool GetComprehensiveIncomeList(ref QYXXModel company, DateTime date, out string errMsg, out List<ZHSDModel> comprehensiveIncome);

        bool GetOperatingIncomeList(ref QYXXModel company, DateTime date, out string errMsg, out List<JYSDModel> operatingIncome, out List<JYSDJMXZModel> ExemptionNature);
    }
}
