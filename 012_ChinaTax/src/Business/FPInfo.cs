/*
 * Queries the electronic tax bureau's invoice list for one taxpayer and gathers every page of
 * results across a date range of any length. fpxxAll cuts the range into three-month spans,
 * fpxx3MonthAll walks the 40-row pages of one span, and fplbxx posts a single page request with
 * retries and re-login. The login credential travels by ref through all three, so a fresh
 * credential obtained by a re-login inside one page call is reused for every later page and span.
 * A failed span or page records its error while the rest are still fetched, so callers get partial
 * results along with the last error.
 */
using ChinaTax.Common;
using ChinaTax.Model;
using Newtonsoft.Json;
using System;

namespace ChinaTax.Business
{
    class FPInfo
    {
        //发票下载列表查询
        private static string url { get { return EtaxPost.Host + "nsrfp/query/fplbxx"; } }

        /**
        * 函数名称  :  fplbxx
        * 功能描述  :  查询开票和受票发票列表
        * 参数说明  :  @qysh-纳税人识别号
        * 参数说明  :  @DZSWJ_TGC-电子税务局登录凭证
        * 参数说明  :  @cxsf-查询身份 00开具 01受票 02查询所有 默认开具发票
        * 参数说明  :  @fplb-发票类别 3-电子专票 4-电子普票 默认查询电子发票
        * 参数说明  :  @kprqq-开票日期起
        * 参数说明  :  @kprqz-开票日期止
        * 参数说明  :  @pageIndex-当前页码
        * 参数说明  :  @pageSize-页面大小
        * 返回值    :  @
        * 异常描述  :  @
        * 创建时间  :  2022/2/14
        */
        public static bool fplbxx(string qysh, ref string dzswjTgc, string cxsf, string fplb, string kprqq, string kprqz, string pageIndex, string pageSize, out string error, out InterfaceModel.fplbxx fp, string fpdm = "", string fphm = "")
        {
            error = "";
            fp = new InterfaceModel.fplbxx();
            // The cached user is looked up even when a credential is passed in, because
            // login_again later needs its account and password to log in again; a cache miss here
            // can itself trigger a login.
            InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error); //获取缓存企业参数
            if (string.IsNullOrEmpty(dzswjTgc))
            {
                if (user == null)
                {
                    return false;
                }
                // With no credential supplied, the cached user's credential is used; a missing
                // user means getUsers failed, and its error is passed back.
                dzswjTgc = user.DZSWJ_TGC;
            }
            else
            {
                // A caller-supplied credential is enough to proceed, so any error left by getUsers
                // is dropped.
                error = "";
            }

            Model.Fplbxx req = new Model.Fplbxx();
            req.cxsf = cxsf;
            req.fplb = fplb;
            req.kprqq = kprqq;
            req.kprqz = kprqz;
            req.fpdm = fpdm;
            req.fphm = fphm;
            req.pageIndex = pageIndex;
            req.pageSize = pageSize;

            // Each pass is one attempt with the current credential; i is handed to login_again,
            // which re-logs only while i is below 3, so there are at most two re-logins and three
            // attempts before failing.
            for (int i = 1; ; i++)
            {
                //获取发票
                string sUrlQuery = "";
                int j = 0;
                // An empty body is treated as a network failure, and the same request is posted up
                // to three times before giving up.
                for (; j < 3; j++)
                {
                    sUrlQuery = Common.HttpTlsHelper.HttpPost_Tgc(url, JsonConvert.SerializeObject(req), dzswjTgc);
                    if (!string.IsNullOrEmpty(sUrlQuery)) break;
                }
                if (string.IsNullOrEmpty(sUrlQuery))
                {
                    error = "网络繁忙，请稍后再试";
                    return false;
                }

                try
                {
                    fp = JsonConvert.DeserializeObject<InterfaceModel.fplbxx>(sUrlQuery);
                    if (!fp.success)
                    {
                        error = fp.message;
                        // When the failed reply looks like a session timeout or a login page,
                        // login_again logs in again and updates dzswjTgc and user, and the loop
                        // repeats the request with the new credential.
                        if (PublicVar.login_again(i, sUrlQuery, qysh, ref dzswjTgc, ref user, ref error))
                        {
                            continue;
                        }

                        return false;
                    }

                    // The server may leave out the taxpayer's own number; for issued invoices (00)
                    // it is filled in as seller, for received ones (01) as buyer, and query 02 is
                    // left as returned.
                    foreach (InterfaceModel.result m in fp.value.result)
                    {
                        if (cxsf == "00")
                        {
                            if (string.IsNullOrEmpty(m.xfsbh)) m.xfsbh = qysh;
                        }
                        if (cxsf == "01")
                        {
                            if (string.IsNullOrEmpty(m.gfsbh)) m.gfsbh = qysh;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A reply that is not the expected JSON, such as an HTML login page, lands
                    // here; its message is taken from the basic reply shape when that parses, and
                    // otherwise error keeps its earlier value.
                    LogHelper.WriteLine(ex.ToString() + ",\r\nsUrlQuery:" + sUrlQuery);
                    try
                    {
                        InterfaceModel.etaxbase back = JsonConvert.DeserializeObject<InterfaceModel.etaxbase>(sUrlQuery);
                        if (!back.success)
                            error = back.message;
                    }
                    catch
                    {
                    }
                    if (PublicVar.login_again(i, sUrlQuery, qysh, ref dzswjTgc, ref user, ref error))
                    {
                        continue;
                    }
                    return false;
                }
                // Reached only after a successful parse, ending the retry loop.
                break;
            }

            error = "";
            return true;

        }

        /**
        * 函数名称  :  fpxxAll
        * 功能描述  :  接受用户输入时间范围，对可能超过时间范围的进行拆分后统一返回开票信息
        * 参数说明  :  @qysh-纳税人识别号（必填）
        * 参数说明  :  @DZSWJ_TGC-电子税务局登录凭证（必填）
        * 参数说明  :  @cxsf-查询身份 00开具 01受票 02查询所有 默认开具发票
        * 参数说明  :  @fplb-发票类别 3-电子专票 4-电子普票 默认查询电子发票
        * 参数说明  :  @kprqq-开票日期起 (输入框判断，精确到日)
        * 参数说明  :  @kprqz-开票日期止 (输入框判断，精确到日)
        * 返回值    :  @
        * 异常描述  :  @
        * 创建时间  :  2023/3/27
        */
        public static bool fpxxAll(string qysh, ref string dzswjTgc, string cxsf, string fplb, string kprqq, string kprqz, out string error, out InterfaceModel.fplbxx fpout)
        {
            error = "";
            fpout = new InterfaceModel.fplbxx();

            //3个月一拆分
            DateTime sd = DateTime.Parse(kprqq);
            DateTime mj = sd;
            string chunkError = null;
            // Example: from the 15th of month 1 to the 30th of month 6 gives the spans 15th of
            // month 1 to 14th of month 4, then 15th of month 4 to 30th of month 6; the next start,
            // the 15th of month 7, is not before the end, so the loop stops. Unparsable dates
            // throw from DateTime.Parse.
            for (; sd < DateTime.Parse(kprqz); sd = sd.AddMonths(3))
            {

                if (sd.AddMonths(3) < DateTime.Parse(kprqz))
                    mj = sd.AddMonths(3).AddDays(-1);
                else
                    mj = DateTime.Parse(kprqz);

                InterfaceModel.fplbxx fp = new InterfaceModel.fplbxx();
                
                if (!Business.FPInfo.fpxx3MonthAll(qysh, ref dzswjTgc, cxsf, fplb, sd.ToString("yyyy-MM-dd"), mj.ToString("yyyy-MM-dd"), out error, out fp))
                {
                    // A credential error means every later span would fail too, so the whole query
                    // stops at once; the text matches the message login_again sets when it has no
                    // account or password.
                    if (error.Contains("TGC无效"))
                    {
                        return false;
                    }
                    // Other failures keep only the most recent error and move on to the next span,
                    // still keeping whatever rows that span returned.
                    chunkError = error;
                }

                if (fp.value != null)
                {
                    foreach (InterfaceModel.result m in fp.value.result)
                    {
                        fpout.value.result.Add(m);
                    }
                }
            }

            // total is rewritten as the number of rows actually collected, not the sum of the
            // server's totals.
            fpout.value.total = fpout.value.result.Count.ToString();
            if (chunkError != null)
            {
                error = chunkError;
                return false;
            }
            return true;

        }

        /**
        * 函数名称  :  fpxx3MonthAll
        * 功能描述  :  跨月拆分后一次获取
        * 参数说明  :  @qysh-纳税人识别号（必填）
        * 参数说明  :  @DZSWJ_TGC-电子税务局登录凭证（必填）
        * 参数说明  :  @cxsf-查询身份 00开具 01受票 02查询所有 默认开具发票
        * 参数说明  :  @fplb-发票类别 3-电子专票 4-电子普票 默认查询电子发票
        * 参数说明  :  @kprqq-开票日期起 (输入框判断，精确到日,且已经拆分过，小于3Mon)
        * 参数说明  :  @kprqz-开票日期止 (输入框判断，精确到日)
        * 返回值    :  @
        * 异常描述  :  @
        * 创建时间  :  2023/3/27
        */
        public static bool fpxx3MonthAll(string qysh, ref string dzswjTgc, string cxsf, string fplb, string kprqq, string kprqz, out string error, out InterfaceModel.fplbxx fpout)
        {
            int pageIndex = 1;
            // Rows per page requested from the server; total is counted down by this amount to
            // decide how many more pages to fetch.
            int pageSize = 40;
            int total = 0;

            error = "";
            fpout = new InterfaceModel.fplbxx();
            InterfaceModel.fplbxx fp = new InterfaceModel.fplbxx();
            if (!fplbxx(qysh, ref dzswjTgc, cxsf, fplb, kprqq, kprqz, pageIndex.ToString(), pageSize.ToString(), out error, out fp))
                return false;
            else
            {
                // If the first reply has no value, true is returned with an empty result.
                if (fp.value != null)
                {
                    total = int.Parse(fp.value.total);
                    fpout = fp;
                    // Example: a total of 95 leaves 55 after page 1, so page 2 is fetched (15
                    // left), then page 3 (-25 left), and the loop ends after three pages.
                    total -= pageSize;
                    string pageError = null;
                    while (total > 0)
                    {
                        pageIndex++;
                        if(!fplbxx(qysh, ref dzswjTgc, cxsf, fplb, kprqq, kprqz, pageIndex.ToString(), pageSize.ToString(), out error,out fp ))
                            {
                                // A failed page is recorded but the loop keeps going, so later
                                // pages are still fetched; total drops on every pass, so the loop
                                // always ends.
                                pageError = error;
                            }

                        total -= pageSize;
                        if (fp.value != null)
                        {
                            foreach (InterfaceModel.result m in fp.value.result)
                            {
                                fpout.value.result.Add(m);
                            }
                        }
                    }
                    fpout.value.total = fpout.value.result.Count.ToString();
                    if (pageError != null)
                    {
                        error = pageError;
                        return false;
                    }
                }
                return true;
            }

            
        }
    }
}
