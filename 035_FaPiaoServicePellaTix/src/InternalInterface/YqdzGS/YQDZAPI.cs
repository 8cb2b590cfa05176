/*
 * Wraps the YQDZInterface calls in helpers that return true or false: they log in, find the
 * company and its customers, log in to a customer and read JSON result lists with Newtonsoft.Json.
 * A successful login stores the previous month of the server time in the shared static Period,
 * which many later queries send along, so a login has to come first. Test shows the working order:
 * login, company lookup, customer listing, customer login, then the per-customer queries. Each
 * response goes through IsSuccess, which checks the head code and on failure swaps the raw text
 * for the head message, before the body is read. Paged queries ask for page 1, 2, and so on, and
 * gather the items into one JArray until the reported total is reached. Most queries also have an
 * overload with an int count that repeats a failing request; exceptions are caught and their
 * message comes back in outData.
 */
using System;

using FaPiaoService.PellaTix.ExternalInterface;
using FaPiaoService.PellaTix.CommonBase;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS
{
    /// <summary>
    /// Has only static members, so all callers in the process share one Period; a login for one
    /// account changes the period that later queries for any account send.
    /// </summary>
    class YQDZAPI
    {


        private static int productType = 0;

        /// <summary>
        /// Holds the month before the server time from the last successful login, formatted as
        /// yyyyMM. It stays empty until a login succeeds. For example, a server time in March gives
        /// the February period, and a January time rolls back to December of the year before.
        /// </summary>
        private static String Period = "";

        /// <summary>
        /// Calls doLogin and, on a successful answer, exchanges the returned data.code through
        /// doLoginCallback; only that callback can make this method return true. When the server
        /// reports verCode.error.over.count, it fetches the image, runs a code check and, if the
        /// check answers success, repeats the whole login with isFirst false. A false doLogin, any
        /// other failure code or an exception gives false, with outData holding the last response
        /// or the exception message.
        /// </summary>
        public static bool Login(string username, string pwd, out String outData, bool isFirst = true)
        {
            try
            {
                bool result = YQDZInterface.doLogin(username, pwd, out outData, isFirst);
                if (result)
                {
                    // A missing success, time, data.code or messageCode key makes the indexer
                    // return null, so ToString throws; the catch below turns that into false with
                    // the exception message in outData.
                    JObject jo = JObject.Parse(outData);
                    // Json.NET renders a JSON boolean true as "True" through ToString, which is
                    // what this string compare relies on.
                    if (jo["success"].ToString() == "True")
                    {
                        // Parses the server time, steps back one month and formats it as yyyyMM;
                        // AddMonths handles the year change, so a January time yields December of
                        // the previous year.
                        Period = Convert.ToDateTime(jo["time"].ToString()).AddMonths(-1).ToString("yyyyMM");
                        string code = jo["data"]["code"].ToString();

                        // The callback's result is this method's result, and outData is replaced
                        // by the callback response, so a true return shows the callback worked and
                        // not only the login step.
                        return YQDZInterface.doLoginCallback(code, out outData);
                    }
                    else
                    {
                        // Only this message code leads to the image step; every other failure code
                        // falls through to the final false with the login response left in
                        // outData.
                        if (jo["messageCode"].ToString() == "verCode.error.over.count") // 验证码错误
                        {
                            // The image response in outData is overwritten by the code check right
                            // after, so it does not reach the caller on this path.
                            YQDZInterface.authImageServlet(out outData);

                            string verCode = "";

                            if (YQDZInterface.checkVerCode(verCode, out outData))
                            {
                                jo = JObject.Parse(outData);
                                if (jo["success"].ToString() == "True")
                                {
                                    // Repeats the login with isFirst false, and that attempt's
                                    // result and outData are what the caller receives.
                                    return Login(username, pwd, out outData, false);
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }
        /// <summary>
        /// Two-step login for a caller that can show an image. The first call passes an empty
        /// verCode. If isYzm comes back true, the return value only says whether the image fetch
        /// worked, and outData holds that response. The caller then reads the code and calls again
        /// with it. A non-empty verCode is checked before the login runs with isFirst false; a
        /// failed check, or a check answer without success, ends with false.
        /// </summary>
        public static bool Login(string username, string pwd, out String outData, out bool isYzm, string verCode = "")
        {
            isYzm = false;
            try
            {
                bool isFirst = true;
                // An empty verCode skips the check, so the first call goes straight to doLogin
                // with isFirst true.
                if (verCode != "")
                {
                    isFirst = false;
                    if (!YQDZInterface.checkVerCode(verCode, out outData))
                        return false;
                    // The code check's own response must report success; otherwise the login is
                    // not tried and outData keeps that check response.
                    JObject jo = JObject.Parse(outData);
                    if (jo["success"].ToString() != "True")
                        return false;
                }


                // Runs after the code check, so the outData the caller receives from here on
                // belongs to the login or later steps.
                bool result = YQDZInterface.doLogin(username, pwd, out outData, isFirst);

                if (result)
                {
                    JObject jo = JObject.Parse(outData);
                    if (jo["success"].ToString() == "True")
                    {
                        // Same period rule as in the other Login: the month before the server
                        // time, as yyyyMM.
                        Period = Convert.ToDateTime(jo["time"].ToString()).AddMonths(-1).ToString("yyyyMM");
                        string code = jo["data"]["code"].ToString();

                        return YQDZInterface.doLoginCallback(code, out outData);
                    }
                    else
                    {
                        if (jo["messageCode"].ToString() == "verCode.error.over.count") // 验证码错误
                        {
                            // isYzm is set before the image fetch, so it is true even if
                            // authImageServlet fails, and the caller can tell the image case apart
                            // from a plain login failure.
                            isYzm = true;
                            return YQDZInterface.authImageServlet(out outData);
                        }
                    }
                }
                // Reached when doLogin fails, or when the answer is a failure with a different
                // message code; isYzm stays false.
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Checks the common response envelope used by the data queries. It returns true only when
        /// head.code is "00000000". Any other code copies head.msg into data through the ref
        /// parameter, so the caller's outData then carries the server's message instead of the raw
        /// JSON. A response without head, a missing head.code or text that is not JSON gives false
        /// and leaves data as it was received.
        /// </summary>
        private static bool IsSuccess(ref string data)
        {
            try
            {
                JObject jo = JObject.Parse(data);
                // A response with no head property is treated as a failure without changing data.
                if (jo.Property("head") == null)
                    return false;

                if (jo["head"]["code"].ToString() != "00000000")
                {
                    data = jo["head"]["msg"].ToString();
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Logs the session in to one customer of the company for the current Period. The parameter
        /// productType hides the static field of the same name. Only the exact string "yqzs"
        /// selects CustomerLoginYQZS, and every other value, including the default "0", uses
        /// CustomerLogin. The login counts as done only when the body code is ITWPWD0001.
        /// </summary>
        public static bool CustomerLogin(string companyId, string customerId, out String outData, string productType = "0")
        {
            try
            {
                bool result = false;
                if (productType != "yqzs")
                    result = YQDZInterface.CustomerLogin(companyId, customerId, Period, out outData);
                else
                {
                    result = YQDZInterface.CustomerLoginYQZS(companyId, customerId, Period, out outData);

                }
                if (result)
                {
                    // A failing head code returns false with head.msg already placed in outData by
                    // IsSuccess.
                    if (!IsSuccess(ref outData))
                        return false;

                    JObject jo = JObject.Parse(outData);
                    // A successful head without a body still counts as failure.
                    if (jo.Property("body") == null)
                        return false;

                    // A response that passes IsSuccess but carries any other body code, or no body
                    // code at all, ends in false; a missing body.code throws and is caught.
                    if (jo["body"]["code"].ToString() == "ITWPWD0001")
                        return true;
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the group of the logged-in account. body.id becomes CompanyId, and
        /// body.locationCode becomes qym, which GetAllCustomerWithRegTime takes as its area code.
        /// Both are set to empty first, so they stay empty on every failure path.
        /// </summary>
        public static bool GetCompanyIdQym(out String CompanyId, out String qym, out String outData)
        {
            CompanyId = "";
            qym = "";
            try
            {
                var result = YQDZInterface.getGroup(out outData);
                if (result)
                {
                    if (!IsSuccess(ref outData))
                        return false;

                    JObject jo = JObject.Parse(outData);
                    if (jo.Property("body") == null)
                        return false;

                    JToken jo1 = jo["body"];

                    if (jo.Property("body") != null)
                    {
                        // A JSON null body renders as an empty string through ToString and is
                        // treated as failure, like a missing body.
                        if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                        {
                            // A body without id or locationCode makes the indexer return null and
                            // ToString throw; the catch returns false with CompanyId possibly set
                            // and qym still empty.
                            CompanyId = jo1["id"].ToString();
                            qym = jo1["locationCode"].ToString();
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Collects every page of queryList for the current Period and the given area code into
        /// Arr. Pages are numbered from 1 and no page size is passed here. The loop goes on while
        /// the reported totalNum is larger than the number of items collected so far across all
        /// pages. Arr is created before the try, so a caller gets the items gathered up to any
        /// failure.
        /// </summary>
        public static bool GetAllCustomerWithRegTime(string AreaCode, out JArray Arr, out String outData)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                // Example: with totalNum 45 and 20 items per page, the counts after pages 1 and 2
                // are 20 and 40, both below 45, so paging goes on; after page 3 the count is 45
                // and the loop stops. If the first page brings no items, the count is 0 and the
                // loop stops at once.
                do
                {
                    i++;
                    // i is the 1-based page number, raised before each request, so the first
                    // request asks for page 1.
                    result = YQDZInterface.queryList(Period, AreaCode, i, out outData);
                    if (result)
                    {
                        // A failing head code stops the method at once, with head.msg in outData;
                        // items from earlier pages stay in Arr.
                        if (!IsSuccess(ref outData))
                            return false;

                        JObject jo = JObject.Parse(outData);
                        if (jo.Property("body") != null)
                        {
                            JToken jo1 = jo["body"];
                            if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                            {
                                // If pageItemList is absent or is not an array, the cast or the
                                // foreach throws, and the catch returns false.
                                JArray ArrA = (JArray)jo1["pageItemList"];
                                foreach (JToken jToken in ArrA)
                                    Arr.Add(jToken);

                                //总数-集合数
                                if (Arr.Count > 0)
                                    flag = Convert.ToInt32(jo1["totalNum"]) > Arr.Count;
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                            flag = false;
                    }
                } while (result && flag);
                // Returns the result of the last request: true when paging ended normally, false
                // when the last call failed, with outData holding that call's response.
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Collects all pages of queryCustomerDeclaration for the current Period and a CompanyId,
        /// such as the one from GetCompanyIdQym. Items come from body.customerList, and paging
        /// stops once body.total is no longer larger than the number collected. Failure handling
        /// and the partly filled Arr behave as in GetAllCustomerWithRegTime.
        /// </summary>
        public static bool GetAllCustomerDeclarations(string CompanyId,out JArray Arr, out String outData)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    // Sends the static Period, so a login must have set it; before any login an
                    // empty string is sent.
                    result = YQDZInterface.queryCustomerDeclaration(Period, CompanyId, i, out outData);
                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                            return false;

                        JObject jo = JObject.Parse(outData);
                        if (jo.Property("body") != null)
                        {
                            JToken jo1 = jo["body"];
                            if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                            {
                                // A missing or non-array customerList throws inside the try and
                                // yields false.
                                JArray ArrA = (JArray)jo1["customerList"];
                                foreach (JToken jToken in ArrA)
                                    Arr.Add(jToken);

                                //总数-集合数
                                if (Arr.Count > 0)
                                    flag = Convert.ToInt32(jo1["total"]) > Arr.Count;
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                            flag = false;
                    }
                } while (result && flag);
                // false here means the last page request failed; a head failure has already
                // returned earlier.
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Collects all pages of pageEmployee for a customer in the current Period, reading
        /// body.list and comparing the count with body.total. Unlike the other pagers, it also
        /// treats a body that carries both code and msg as an error, even when the head reported
        /// success. The customer is usually logged in first through CustomerLogin, as Test does.
        /// </summary>
        public static bool GetAllEmployees(string customerId, out JArray Arr, out String outData)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    result = YQDZInterface.pageEmployee(Period, customerId, i, out outData);
                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                            return false;

                        JObject jo = JObject.Parse(outData);
                        if (jo.Property("body") != null)
                        {
                            
                            JToken jo1 = jo["body"];
                            if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                            {
                                // The cast assumes the body is a JSON object; an array or a plain
                                // value there throws and is caught as failure.
                                JObject jo2 = (JObject)jo1;
                                // Both properties must be present; a body with only one of them is
                                // read as a normal page, and then list is needed.
                                if (jo2.Property("code") != null && jo2.Property("msg") != null)
                                {
                                    // Puts the body message in outData so the caller sees the
                                    // reason, while items from earlier pages stay in Arr.
                                    outData = jo1["msg"].ToString();
                                    return false;
                                }

                                JArray ArrA = (JArray)jo1["list"];
                                foreach (JToken jToken in ArrA)
                                    Arr.Add(jToken);

                                //总数-集合数
                                if (Arr.Count > 0)
                                    flag = Convert.ToInt32(jo1["total"]) > Arr.Count;
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                            flag = false;
                    }
                } while (result && flag);
                // Returns the last request's result; with an empty first page this is true and Arr
                // is empty.
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Pages through ZhsdsQueryList for the period passed in, not the static Period, and passes
        /// incomeItemCode through unchanged. Items come from body.showList, and the stop test
        /// compares the count with totalIncome.employee. A missing totalIncome makes the second
        /// indexer step throw, which the catch turns into false.
        /// </summary>
        public static bool GetZcgzxj(string period, string customerId,out JArray Arr, out String outData, string incomeItemCode)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    // The page number and incomeItemCode go to the request as given; no check is
                    // made on incomeItemCode here.
                    result = YQDZInterface.ZhsdsQueryList(period, customerId, i, out outData, incomeItemCode);
                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                            return false;

                        JObject jo = JObject.Parse(outData);
                        if (jo.Property("body") != null)
                        {
                            JToken jo1 = jo["body"];
                            if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                            {
                                // showList items from every page are appended in page order.
                                JArray ArrA = (JArray)jo1["showList"];
                                foreach (JToken jToken in ArrA)
                                    Arr.Add(jToken);

                                //总数-集合数
                                if (Arr.Count > 0)
                                    flag = Convert.ToInt32(jo1["totalIncome"]["employee"]) > Arr.Count;
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                            flag = false;
                    }
                } while (result && flag);
                // A true result means paging ended because the count reached totalIncome.employee,
                // or because the first page brought no items.
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Same paging as GetZcgzxj, but over queryDeclarationBody, without an item code, and with
        /// totalIncome.total as the stopping count. The period comes from the caller.
        /// </summary>
        public static bool GetScjysbAb(string period, string customerId, out JArray Arr, out String outData)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    // Uses the caller's period; Test never calls this method.
                    result = YQDZInterface.queryDeclarationBody(period, customerId, i, out outData);
                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                            return false;

                        JObject jo = JObject.Parse(outData);
                        if (jo.Property("body") != null)
                        {
                            JToken jo1 = jo["body"];
                            if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                            {
                                JArray ArrA = (JArray)jo1["showList"];
                                foreach (JToken jToken in ArrA)
                                    Arr.Add(jToken);

                                //总数-集合数
                                if (Arr.Count > 0)
                                    flag = Convert.ToInt32(jo1["totalIncome"]["total"]) > Arr.Count;
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                            flag = false;
                    }
                } while (result && flag);
                // Returns the last request's result, as the other pagers do.
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }
        /// <summary>
        /// Makes a single request for the declaration details of one customer and period, with no
        /// paging. It returns true only when the body is present and non-empty; then the items of
        /// body.declarationDetailList are copied into Arr. An absent or empty body gives false with
        /// an empty Arr.
        /// </summary>
        public static bool GetSbjkHj(string period, string customerId, out JArray Arr, out String outData)
        {
            Arr = new JArray();
            try
            {
                var result = YQDZInterface.queryDeclaration(period, customerId, out outData);
                if (result)
                {
                    if (!IsSuccess(ref outData))
                        return false;

                    JObject jo = JObject.Parse(outData);
                    if (jo.Property("body") != null)
                    {
                        JToken jo1 = jo["body"];
                        if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                        {
                            // A missing or non-array declarationDetailList throws and is reported
                            // as false with the exception message.
                            JArray ArrA = (JArray)jo1["declarationDetailList"];
                            foreach (JToken jToken in ArrA)
                                Arr.Add(jToken);

                            // Returns true even when the list is empty, because only the body
                            // itself is checked.
                            return true;
                        }
                    }
                }
                // Reached on a failed request or an absent or empty body; outData then holds the
                // raw response or the error from the request.
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Pages through queryDeclarationIncome for the caller's period, reading
        /// body.declarationIncomeList and stopping once body.totalNumber is no longer above the
        /// collected count. Failure handling matches the other pagers.
        /// </summary>
        public static bool GetSbjkMx(string period, string customerId, out JArray Arr, out String outData)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    // The page number starts at 1 and goes up by one each round of the do loop.
                    result = YQDZInterface.queryDeclarationIncome(period, customerId, i, out outData);
                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                            return false;

                        JObject jo = JObject.Parse(outData);
                        if (jo.Property("body") != null)
                        {
                            JToken jo1 = jo["body"];
                            if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                            {
                                // Items from all pages end up in one Arr in page order.
                                JArray ArrA = (JArray)jo1["declarationIncomeList"];
                                foreach (JToken jToken in ArrA)
                                    Arr.Add(jToken);

                                //总数-集合数
                                if (Arr.Count > 0)
                                    flag = Convert.ToInt32(jo1["totalNumber"]) > Arr.Count;
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                            flag = false;
                    }
                } while (result && flag);
                // The final result reflects only the last request, since any earlier failed head
                // has already returned.
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }
        /// <summary>
        /// Fetches in one request the declaration records of a customer between periodStart and
        /// periodEnd, sending the static Period as well. Records come from
        /// body.declarationRecordListCustomerResultVOList. An absent or empty body gives false.
        /// </summary>
        public static bool GetDeclarationRecord(string periodStart,string periodEnd ,string customerId, out JArray Arr,
            out String outData)
        {
            Arr = new JArray();
            try
            {
                // Period comes from the last login, while the range bounds come from the caller;
                // the two are sent as separate arguments.
                var result = YQDZInterface.queryListForSingle(Period, customerId, periodStart,periodEnd, out outData);
              
                if (result)
                {
                    if (!IsSuccess(ref outData))
                        return false;

                    JObject jo = JObject.Parse(outData);
                    if (jo.Property("body") != null)
                    {
                        JToken jo1 = jo["body"];
                        if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                        {
                            // The cast needs an array under this key; anything else throws and is
                            // caught.
                            JArray ArrA = (JArray)jo1["declarationRecordListCustomerResultVOList"];
                            foreach (JToken jToken in ArrA)
                                Arr.Add(jToken);
                            // True as soon as the body is non-empty, even if the list has no
                            // records.
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }
        /// <summary>
        /// Queries a period range for one customer; here the body itself is the array of results,
        /// not an object that holds one. Unlike GetDeclarationRecord, a successful head with an
        /// absent or empty body still returns true, with Arr left empty.
        /// </summary>
        public static bool GetByPeriodRange(string periodStart, string periodEnd, string customerId,out JArray Arr,
            out String outData)
        {
            Arr = new JArray();
            try
            {
                var result = YQDZInterface.queryByPeriodRange(Period, customerId, periodStart, periodEnd, out outData);
              
                if (result)
                {
                    if (!IsSuccess(ref outData))
                        return false;

                    JObject jo = JObject.Parse(outData);
                    // The body is read directly, with no Property check, so a missing body simply
                    // gives null here.
                    JToken jo1 = jo["body"];
                    if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                    {
                       
                            // Casting the body to JArray means an object body throws, and the
                            // catch returns false.
                            JArray ArrA = (JArray)jo["body"];
                            foreach (JToken jToken in ArrA)
                                Arr.Add(jToken);
                            return true;
                      }
                      // A successful head with no usable body counts as success with no rows, so
                      // callers cannot tell an empty range from a missing body by the return
                      // value.
                      return true;
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }
   
        /// <summary>
        /// Makes one queryDeclarationStatistic request with the static Period, the customer and the
        /// range, passing the fixed argument 1. Like GetByPeriodRange, it expects the body to be an
        /// array and returns true with an empty Arr when the body is absent or empty.
        /// </summary>
        public static bool queryDeclarationStatistic(string periodStart, string periodEnd, string customerId, out JArray Arr,
            out String outData)
        {
            Arr = new JArray();
            try
            {

                // Only one request is made; no further calls follow, whatever the response holds.
                bool result = YQDZInterface.queryDeclarationStatistic(Period, customerId, periodStart, periodEnd, 1, out outData);

                if (result)
                {
                    if (!IsSuccess(ref outData))
                        return false;

                    JObject jo = JObject.Parse(outData);
                    JToken jo1 = jo["body"];
                    if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                    {

                        // Each element of the body array is copied into Arr as it comes.
                        JArray ArrA = (JArray)jo["body"];
                        foreach (JToken jToken in ArrA)
                            Arr.Add(jToken);
                        return true;
                    }
                    // An absent or empty body still yields true, with Arr empty.
                    return true;
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }
   
        /// <summary>
        /// Requests the declaration record download for a customer and range. Unlike the other
        /// range queries, it does not send the static Period, so it works without the period a
        /// login sets. The body is read as an array, and an empty or absent body returns true with
        /// no rows.
        /// </summary>
        public static bool DeclarationRecordDownload(string periodStart, string periodEnd, string customerId,
            out JArray Arr,
            out String outData)
        {
            Arr = new JArray();
            try
            {
                // Argument order differs from the other range queries: customerId comes first,
                // then the range.
                var result = YQDZInterface.DeclarationRecordDownload(customerId, periodStart, periodEnd, out outData);

                if (result)
                {
                    if (!IsSuccess(ref outData))
                        return false;

                    JObject jo = JObject.Parse(outData);
                    JToken jo1 = jo["body"];
                    if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                    {

                        // An object body makes this cast throw, which becomes false through the
                        // catch.
                        JArray ArrA = (JArray)jo["body"];
                        foreach (JToken jToken in ArrA)
                            Arr.Add(jToken);
                        return true;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the calls in their required order using the overloads that take an attempt count,
        /// with 3 as the count each time, and with fixed literal account and customer values.
        /// Return values are ignored; only the shared Period and the outs carry data from one step
        /// to the next.
        /// </summary>
        public static void Test()
        {
            string outData;
            bool isYzm;

            // The empty verCode makes this a first-step login; if an image is requested, nothing
            // here handles it, and later calls run with whatever Period holds.
            Login("10000000000", "<password>", out outData, out isYzm, "");

            string CompanyId, qym;
            // The trailing 3 selects the retrying overload; CompanyId and qym from here feed the
            // customer listing and customer login.
            GetCompanyIdQym(out CompanyId, out qym, out outData, 3);

            JArray Arr;
            // qym from the group lookup is passed as the area code.
            GetAllCustomerWithRegTime(qym, out Arr, out outData, 3);

            GetAllCustomerDeclarations(CompanyId, out Arr, out outData, 3);

            string customerId = "000000000000";

            // The retrying CustomerLogin always uses the non-yqzs endpoint.
            CustomerLogin(CompanyId, customerId, out outData, 3);

            GetAllEmployees(customerId, out Arr, out outData, 3);
            // Period here is the static field set by the login, so these per-customer queries
            // cover the month before the server time; the empty string is the income item code.
            GetZcgzxj(Period, customerId, out Arr, out outData, 3, "");
            GetSbjkHj(Period, customerId, out Arr, out outData, 3);
            GetSbjkMx(Period, customerId, out Arr, out outData, 3);
            // Only the literal range bounds vary here; Period is still sent alongside them by the
            // range methods that take it.
            GetDeclarationRecord("202301", "202305", customerId, out Arr, out outData, 3);
            GetByPeriodRange("202301", "202305", customerId, out Arr, out outData, 3);
            queryDeclarationStatistic("202301", "202305", customerId, out Arr, out outData, 3);
            DeclarationRecordDownload("202301", "202305", customerId, out Arr, out outData, 3);

        }

        /// <summary>
        /// Reads body.poi for one customer from YQZSGetCustomerInfo with the current Period and
        /// returns it as a bool. In every other case it returns true: a failed request, a failing
        /// head, an absent or empty body, or an exception. A true result therefore does not show
        /// that the flag was actually read.
        /// </summary>
        public static bool YQZSGetSCJY(string companyId, string customerId)
        {
            try
            {
                JArray Arr = new JArray();
                string outData;
              // Uses the static Period, so it relies on a login having set it.
              var  result = YQDZInterface.YQZSGetCustomerInfo(companyId, customerId, Period, out outData);

                if (result)
                {
                    // A failing head makes this return false, the only path besides a false poi
                    // value that gives false.
                    if (!IsSuccess(ref outData))
                        return false;

                    JObject jo = JObject.Parse(outData);

                    JToken jo1 = jo["body"];
                    if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                    {
                        // bool.Parse accepts "True" or "true" in any letter case; other text, or a
                        // missing poi, throws and ends in the catch, which returns true.
                        return bool.Parse(jo1["poi"].ToString());
                    }
                    return true;
                }
                return true;
            }
            catch (Exception)
            {

                return true;
            }
        }

        /// <summary>
        /// A second two-step login over the win_ and v1_oauth2 endpoints, following the same
        /// protocol as the second Login. An empty verCode skips the check. If the result is
        /// verCode.error.over.count, isYzm is set and the return value only reports whether the
        /// image was fetched. On success the Period is set and login_callback decides the result.
        /// Steps are written to LogHelper under "NORDEREX".
        /// </summary>
        public static bool YQZSLogin2(string username, string pwd, out String outData, out bool isYzm, string verCode = "")
        {
            isYzm = false;
            try
            {
                bool isFirst = true;
                if (verCode != "")
                {
                    // A failed code check is logged with its response and ends the call before any
                    // login attempt.
                    if (!YQDZInterface.win_checkVerCode(verCode, out outData))
                    {
                        LogHelper.Log("NORDEREX", "win_checkVerCode=>" + outData);
                        return false;
                    }
                        
                    JObject jo = JObject.Parse(outData);

                    // A check response without success ends with false and no log line.
                    if (jo["success"].ToString() != "True")
                        return false;

                    isFirst = false;
                }

                bool result = YQDZInterface.v1_oauth2_doLogin(username, pwd, out outData);

                if (result)
                {
                    // Logs the login response on success and on failure, before its content is
                    // examined.
                    LogHelper.Log("NORDEREX", "v1_oauth2_doLogin=>" + outData);
                    JObject jo = JObject.Parse(outData);
                    if (jo["success"].ToString() == "True")
                    {
                        // Same period rule as the other logins: one month back from the server
                        // time, formatted as yyyyMM.
                        Period = Convert.ToDateTime(jo["time"].ToString()).AddMonths(-1).ToString("yyyyMM");
                        string code = jo["data"]["code"].ToString();

                        // The callback result becomes the return value, and outData holds the
                        // callback response.
                        return YQDZInterface.login_callback(code, out outData);
                    }
                    else
                    {
                        if (jo["messageCode"].ToString() == "verCode.error.over.count") // 验证码错误
                        {
                            // Set before the image fetch, so it shows the image case even if the
                            // fetch fails.
                            isYzm = true;
                            return YQDZInterface.win_authImageServlet(out outData);
                        }
                    }
                }
                // Logs again for a failed request, and for a failure code other than the
                // over-count code.
                LogHelper.Log("NORDEREX", "v1_oauth2_doLogin=>" + outData);
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists the companies linked to the account through relation_company_platform. Each item
        /// is copied into Arr with three added string fields: customerId taken from companyId,
        /// taxNo taken from taxNumber, and isPoi set to "true". accountId comes straight from the
        /// call. There is no try block here, so parse errors and missing keys reach the caller as
        /// exceptions.
        /// </summary>
        public static bool YQZSGetCompany(out JArray Arr, out string accountId, out string errorMsg)
        {
            Arr = new JArray();

            errorMsg = "";

            // The raw response is logged whatever the result, before any check.
            bool result = YQDZInterface.relation_company_platform(out string outData, out accountId);

            LogHelper.Log("NORDEREX", "relation_company_platform=>" + outData);

            if (result)
            {
                JObject jo = JObject.Parse(outData);

                // Checks the head inline in the same way as IsSuccess, but the message goes to
                // errorMsg, since there is no outData parameter.
                if (jo["head"]["code"].ToString() != "00000000")
                {
                    errorMsg = jo["head"]["msg"].ToString();
                    return false;
                }

                // Re-parses the body from its text as an array; a body that is not an array throws
                // to the caller.
                JArray newjo = JArray.Parse(jo["body"].ToString());
                foreach (var item in newjo)
                {
                    JObject CusObj = JObject.FromObject(item);
                    // A missing companyId or taxNumber on an item makes ToString throw, ending the
                    // whole listing with an exception.
                    CusObj["customerId"] = item["companyId"].ToString();
                    CusObj["taxNo"] = item["taxNumber"].ToString();

                    CusObj["isPoi"] = "true";
                    Arr.Add(CusObj);
                }
            }

            // Returns the request's result; when it is false, Arr is empty and errorMsg stays
            // empty.
            return result;
        }

        /// <summary>
        /// Retrying customer login that always uses the CustomerLogin endpoint. A failed request,
        /// or a failing head, is repeated while the attempt number is below time. A missing body or
        /// a body code other than ITWPWD0001 ends at once without a retry. outData holds the
        /// response of the last attempt.
        /// </summary>
        public static bool CustomerLogin(string companyId, string customerId, out String outData, int time)
        {
            try
            {
                // Example: with time 3, attempts 1 and 2 may continue, since 3 > 1 and 3 > 2, and
                // attempt 3 stops, so at most three calls are made. With time 0 or 1 there is only
                // one attempt.
                for (int i = 1; ; i++)
                {
                    bool result = YQDZInterface.CustomerLogin(companyId, customerId, Period, out outData);
                    if (result)
                    {
                        // On a failing head, outData already holds head.msg; the next attempt
                        // overwrites it.
                        if (!IsSuccess(ref outData))
                        {
                            if (time > i)
                                continue;
                            return false;
                        }

                        JObject jo = JObject.Parse(outData);
                        if (jo.Property("body") == null)
                            return false;

                        // A successful head with another body code breaks out below without
                        // retrying.
                        if (jo["body"]["code"].ToString() == "ITWPWD0001")
                            return true;
                    }
                    else
                    {
                        if (time > i)
                            continue;
                    }
                    // Reached after a non-matching body code, or once a failed request has used up
                    // its attempts; both give false.
                    break;
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }


        /// <summary>
        /// Retrying version of GetCompanyIdQym. A failed request or a failing head is tried again
        /// up to time attempts in all. A missing or empty body returns false at once. The outs
        /// start empty and are set only together with a true result.
        /// </summary>
        public static bool GetCompanyIdQym(out String CompanyId, out String qym, out String outData, int time)
        {
            CompanyId = "";
            qym = "";
            try
            {
                for (int i = 1; ; i++)
                {
                    var result = YQDZInterface.getGroup(out outData);
                    if (result)
                    {
                        // The retry counter i counts whole attempts; outData from the last attempt
                        // is what the caller sees.
                        if (!IsSuccess(ref outData))
                        {
                            if (time > i)
                                continue;
                            return false;
                        }

                        JObject jo = JObject.Parse(outData);
                        // A missing body is not retried, unlike a failing head.
                        if (jo.Property("body") == null)
                            return false;

                        JToken jo1 = jo["body"];

                        if (jo.Property("body") != null)
                        {
                            if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                            {
                                CompanyId = jo1["id"].ToString();
                                qym = jo1["locationCode"].ToString();
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if (time > i)
                            continue;
                    }
                    // Reached when a non-empty body was not found, or when failed requests have
                    // used up their attempts.
                    break;
                }

                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrying pager over queryList. Each page is requested up to time times, and the counter
        /// j restarts at 1 for every page, so with time 3 and four pages there can be up to twelve
        /// calls. Once a page's attempts run out on a failed request or head, the method returns
        /// false with the pages gathered so far left in Arr.
        /// </summary>
        public static bool GetAllCustomerWithRegTime(string AreaCode, out JArray Arr, out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    // Retry loop for the current page i; it exits through break after a handled
                    // response, or through return.
                    for (int j = 1; ; j++)
                    {
                        result = YQDZInterface.queryList(Period, AreaCode, i, out outData);
                        if (result)
                        {
                            if (!IsSuccess(ref outData))
                            {
                                // A failing head is retried for the same page number, not the next
                                // one.
                                if (time > j)
                                    continue;
                                return false;
                            }

                            JObject jo = JObject.Parse(outData);
                            if (jo.Property("body") != null)
                            {
                                JToken jo1 = jo["body"];
                                if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                                {
                                    JArray ArrA = (JArray)jo1["pageItemList"];
                                    foreach (JToken jToken in ArrA)
                                        Arr.Add(jToken);

                                    //总数-集合数
                                    if (Arr.Count > 0)
                                        flag = Convert.ToInt32(jo1["totalNum"]) > Arr.Count;
                                    else
                                        flag = false;
                                }
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                        {
                            // A failed request on the final attempt returns false here at once,
                            // rather than leaving the do loop with result false.
                            if (time > j)
                                continue;
                            return false;
                        }
                        // Leaves the retry loop; the do-while then decides from result and flag
                        // whether to ask for the next page.
                        break;
                    }

                } while (result && flag);
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrying pager over queryCustomerDeclaration, with body.customerList and body.total as
        /// in the plain overload. Each page gets up to time attempts, with a counter that restarts
        /// per page. Retries cover only failed requests and failing heads; parse and cast errors go
        /// straight to the catch.
        /// </summary>
        public static bool GetAllCustomerDeclarations(string CompanyId, out JArray Arr, out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    for (int j = 1; ; j++)
                    {
                        // Each retry repeats the same page number i with the static Period.
                        result = YQDZInterface.queryCustomerDeclaration(Period, CompanyId, i, out outData);
                        if (result)
                        {
                            if (!IsSuccess(ref outData))
                            {
                                if (time > j)
                                    continue;
                                return false;
                            }

                            JObject jo = JObject.Parse(outData);
                            if (jo.Property("body") != null)
                            {
                                JToken jo1 = jo["body"];
                                if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                                {
                                    JArray ArrA = (JArray)jo1["customerList"];
                                    foreach (JToken jToken in ArrA)
                                        Arr.Add(jToken);

                                    //总数-集合数
                                    if (Arr.Count > 0)
                                        flag = Convert.ToInt32(jo1["total"]) > Arr.Count;
                                    else
                                        flag = false;
                                }
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                        {
                            if (time > j)
                                continue;
                            // The last failed attempt for a page ends the whole method, with
                            // earlier pages kept in Arr.
                            return false;
                        }
                        break;
                    }

                } while (result && flag);
                // Reaching here means paging stopped on the total or on an empty first page, so
                // result is true.
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrying pager over pageEmployee. It keeps the plain overload's check on a body that has
        /// both code and msg, and that error is returned at once without retry. Each page gets up
        /// to time attempts, with a counter that restarts per page.
        /// </summary>
        public static bool GetAllEmployees(string customerId, out JArray Arr, out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    for (int j = 1; ; j++)
                    {
                        // Repeats the same page i for the given customer with the static Period.
                        result = YQDZInterface.pageEmployee(Period, customerId, i, out outData);
                        if (result)
                        {
                            if (!IsSuccess(ref outData))
                            {
                                if (time > j)
                                    continue;
                                return false;
                            }

                            JObject jo = JObject.Parse(outData);
                            if (jo.Property("body") != null)
                            {

                                JToken jo1 = jo["body"];
                                if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                                {
                                    JObject jo2 = (JObject)jo1;
                                    // Body-level errors are not retried, even when attempts
                                    // remain.
                                    if (jo2.Property("code") != null && jo2.Property("msg") != null)
                                    {
                                        outData = jo1["msg"].ToString();
                                        return false;
                                    }

                                    JArray ArrA = (JArray)jo1["list"];
                                    foreach (JToken jToken in ArrA)
                                        Arr.Add(jToken);

                                    //总数-集合数
                                    if (Arr.Count > 0)
                                        flag = Convert.ToInt32(jo1["total"]) > Arr.Count;
                                    else
                                        flag = false;
                                }
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                        {
                            if (time > j)
                                continue;
                            // Attempts for this page are used up, so the method returns false with
                            // outData holding the last response.
                            return false;
                        }
                        break;
                    }

                } while (result && flag);
                // true, since any failure returns earlier inside the retry loop.
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrying pager over ZhsdsQueryList with the caller's period and incomeItemCode, stopping
        /// on totalIncome.employee. Each page is tried up to time times; the time parameter comes
        /// before incomeItemCode here, unlike in the plain overload's order.
        /// </summary>
        public static bool GetZcgzxj(string period, string customerId, out JArray Arr, out String outData, int time, string incomeItemCode)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    for (int j = 1; ; j++)
                    {
                        // The same page and incomeItemCode are sent again on each retry.
                        result = YQDZInterface.ZhsdsQueryList(period, customerId, i, out outData, incomeItemCode);
                        if (result)
                        {
                            if (!IsSuccess(ref outData))
                            {
                                if (time > j)
                                    continue;
                                return false;
                            }

                            JObject jo = JObject.Parse(outData);
                            if (jo.Property("body") != null)
                            {
                                JToken jo1 = jo["body"];
                                if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                                {
                                    JArray ArrA = (JArray)jo1["showList"];
                                    foreach (JToken jToken in ArrA)
                                        Arr.Add(jToken);

                                    //总数-集合数
                                    if (Arr.Count > 0)
                                        flag = Convert.ToInt32(jo1["totalIncome"]["employee"]) > Arr.Count;
                                    else
                                        flag = false;
                                }
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                        {
                            if (time > j)
                                continue;
                            return false;
                        }
                        break;
                    }
                } while (result && flag);
                // Any failure has already returned inside the loop, so this is true.
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrying pager over queryDeclarationBody with the caller's period, stopping on
        /// totalIncome.total. Each page gets up to time attempts.
        /// </summary>
        public static bool GetScjysbAb(string period, string customerId, out JArray Arr, out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    for (int j = 1; ; j++)
                    {
                        // Retries repeat page i unchanged.
                        result = YQDZInterface.queryDeclarationBody(period, customerId, i, out outData);
                        if (result)
                        {
                            if (!IsSuccess(ref outData))
                            {
                                if (time > j)
                                    continue;
                                return false;
                            }

                            JObject jo = JObject.Parse(outData);
                            if (jo.Property("body") != null)
                            {
                                JToken jo1 = jo["body"];
                                if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                                {
                                    JArray ArrA = (JArray)jo1["showList"];
                                    foreach (JToken jToken in ArrA)
                                        Arr.Add(jToken);

                                    //总数-集合数
                                    if (Arr.Count > 0)
                                        flag = Convert.ToInt32(jo1["totalIncome"]["total"]) > Arr.Count;
                                    else
                                        flag = false;
                                }
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                        {
                            if (time > j)
                                continue;
                            // Out of attempts for this page: false, with Arr holding the earlier
                            // pages.
                            return false;
                        }
                        break;
                    }
                } while (result && flag);
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }
        /// <summary>
        /// Retrying single request for the declaration details. A failed request or head is
        /// repeated up to time attempts in all. An absent or empty body breaks out without retry
        /// and gives false.
        /// </summary>
        public static bool GetSbjkHj(string period, string customerId, out JArray Arr, out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                for (int i = 1; ; i++)
                {
                    var result = YQDZInterface.queryDeclaration(period, customerId, out outData);
                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                        {
                            // With attempts left, the next loop pass repeats the same request;
                            // outData then carries the newer response.
                            if (time > i)
                                continue;
                            return false;
                        }

                        JObject jo = JObject.Parse(outData);
                        if (jo.Property("body") != null)
                        {
                            JToken jo1 = jo["body"];
                            if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                            {
                                JArray ArrA = (JArray)jo1["declarationDetailList"];
                                foreach (JToken jToken in ArrA)
                                    Arr.Add(jToken);

                                // True once body.declarationDetailList has been copied, even if it
                                // was empty.
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if (time > i)
                            continue;
                    }
                    // Reached for an unusable body, or after the last failed request; the method
                    // then returns false.
                    break;
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrying pager over queryDeclarationIncome with the caller's period, stopping once
        /// body.totalNumber is no longer above the collected count. Each page has its own attempt
        /// counter up to time.
        /// </summary>
        public static bool GetSbjkMx(string period, string customerId, out JArray Arr, out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                var flag = true;
                var result = false;
                int i = 0;

                do
                {
                    i++;
                    for (int j = 1; ; j++)
                    {
                        // The page number i only goes up after a page was handled, so retries
                        // never skip a page.
                        result = YQDZInterface.queryDeclarationIncome(period, customerId, i, out outData);
                        if (result)
                        {
                            if (!IsSuccess(ref outData))
                            {
                                if (time > j)
                                    continue;
                                return false;
                            }

                            JObject jo = JObject.Parse(outData);
                            if (jo.Property("body") != null)
                            {
                                JToken jo1 = jo["body"];
                                if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                                {
                                    JArray ArrA = (JArray)jo1["declarationIncomeList"];
                                    foreach (JToken jToken in ArrA)
                                        Arr.Add(jToken);

                                    //总数-集合数
                                    if (Arr.Count > 0)
                                        flag = Convert.ToInt32(jo1["totalNumber"]) > Arr.Count;
                                    else
                                        flag = false;
                                }
                                else
                                    flag = false;
                            }
                            else
                                flag = false;
                        }
                        else
                        {
                            if (time > j)
                                continue;
                            // A failed request on the last attempt ends the method with false.
                            return false;
                        }
                        break;
                    }
                } while (result && flag);
                return result;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }
        /// <summary>
        /// Retrying version of GetDeclarationRecord: the same request with the static Period and
        /// the range, repeated up to time attempts on a failed request or head. An absent or empty
        /// body gives false without retry.
        /// </summary>
        public static bool GetDeclarationRecord(string periodStart, string periodEnd, string customerId, out JArray Arr,
            out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                for (int i = 1; ; i++)
                {
                    // Each attempt sends the same Period, customer and range.
                    var result = YQDZInterface.queryListForSingle(Period, customerId, periodStart, periodEnd, out outData);

                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                        {
                            if (time > i)
                                continue;
                            return false;
                        }

                        JObject jo = JObject.Parse(outData);
                        if (jo.Property("body") != null)
                        {
                            JToken jo1 = jo["body"];
                            if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                            {
                                JArray ArrA = (JArray)jo1["declarationRecordListCustomerResultVOList"];
                                foreach (JToken jToken in ArrA)
                                    Arr.Add(jToken);
                                // True once the record list has been copied, whatever its length.
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if (time > i)
                            continue;
                    }
                    // Reached for an unusable body or after the final failed request; false
                    // follows.
                    break;
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrying version of GetByPeriodRange. Failed requests and failing heads are tried up to
        /// time attempts; a successful head returns true even with an absent or empty body and an
        /// empty Arr.
        /// </summary>
        public static bool GetByPeriodRange(string periodStart, string periodEnd, string customerId, out JArray Arr,
            out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                for (int i = 1; ; i++)
                {
                    var result = YQDZInterface.queryByPeriodRange(Period, customerId, periodStart, periodEnd, out outData);

                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                        {
                            if (time > i)
                                continue;
                            return false;
                        }

                        JObject jo = JObject.Parse(outData);
                        JToken jo1 = jo["body"];
                        if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                        {

                            // The body itself must be an array; otherwise the cast throws and the
                            // catch gives false without retry.
                            JArray ArrA = (JArray)jo["body"];
                            foreach (JToken jToken in ArrA)
                                Arr.Add(jToken);
                            return true;
                        }
                        // A successful head with an absent or empty body still counts as success,
                        // with no rows.
                        return true;
                    }
                    else
                    {
                        if (time > i)
                            continue;
                    }
                    break;
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrying version of queryDeclarationStatistic with the same fixed argument 1. Only
        /// failed requests and failing heads are retried; a successful head returns true, with rows
        /// when the body is a non-empty array.
        /// </summary>
        public static bool queryDeclarationStatistic(string periodStart, string periodEnd, string customerId, out JArray Arr,
            out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                for (int i = 1; ; i++)
                {
                    // Every attempt repeats the identical request.
                    bool result = YQDZInterface.queryDeclarationStatistic(Period, customerId, periodStart, periodEnd, 1, out outData);

                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                        {
                            if (time > i)
                                continue;
                            return false;
                        }

                        JObject jo = JObject.Parse(outData);
                        JToken jo1 = jo["body"];
                        if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                        {

                            JArray ArrA = (JArray)jo["body"];
                            foreach (JToken jToken in ArrA)
                                Arr.Add(jToken);
                            return true;
                        }
                        // An absent or empty body after a successful head is treated as success
                        // with no rows.
                        return true;
                    }
                    else
                    {
                        if (time > i)
                            continue;
                    }
                    break;
                }
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrying version of DeclarationRecordDownload. Like the plain overload it does not send
        /// the static Period, and it reads the body as an array. It returns true after any
        /// successful head, and false once failed requests or heads have used up the time attempts.
        /// </summary>
        public static bool DeclarationRecordDownload(string periodStart, string periodEnd, string customerId,
            out JArray Arr,
            out String outData, int time)
        {
            Arr = new JArray();
            try
            {
                for (int i = 1; ; i++)
                {
                    // customerId comes first in this call, unlike the other range requests.
                    var result = YQDZInterface.DeclarationRecordDownload(customerId, periodStart, periodEnd, out outData);

                    if (result)
                    {
                        if (!IsSuccess(ref outData))
                        {
                            if (time > i)
                                continue;
                            return false;
                        }

                        JObject jo = JObject.Parse(outData);
                        JToken jo1 = jo["body"];
                        if (jo1 != null && !string.IsNullOrEmpty(jo1.ToString()))
                        {

                            JArray ArrA = (JArray)jo["body"];
                            foreach (JToken jToken in ArrA)
                                Arr.Add(jToken);
                            return true;
                        }
                        // A successful head without a usable body returns true with Arr empty.
                        return true;
                    }
                    else
                    {
                        if (time > i)
                            continue;
                    }
                    break;
                }
                // Reached once failed requests have used up their attempts; outData holds the last
                // response.
                return false;
            }
            catch (Exception ee)
            {
                outData = ee.Message;
                return false;
            }
        }
    }
}
