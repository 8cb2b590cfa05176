/*
 * Exposes static entry points for a tax-service client. Each public query method resolves a
 * session cookie, forwards the request to a matching ChinaTax.Business routine, and returns its
 * success flag, with the data in out parameters. The cookie comes from PublicVar.getUsers, given
 * the tax number, account and password. In most methods a caller-supplied dzswjTgc is kept, and
 * the looked-up user's DZSWJ_TGC only fills an empty one. The invoice range queries fan out over
 * identity codes and invoice category codes and merge the per-category results into one output; in
 * FPC mode they also reshape the results through ModelFunc JSON conversions and
 * FPCService.searchMx before fetching per-invoice details. Exceptions in the query methods are
 * logged through Common.LogHelper and turned into a false return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using SelteNia;
using InterfaceModel;

namespace ChinaTax
{
    /// <summary>
    /// All members are static and hold no state between calls. The public methods take dzswjTgc by
    /// value, so a cookie that a business call renews through ref never flows back to the caller.
    /// </summary>
    public class ChinaTaxClass
    {
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="userinfo"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool TaxLogin(string qysh, string account, string pwd, out string userinfo, out string error)
        {
            ChinaTaxUser users;
            // The success flag and error come straight from NoDeviceLogin; this wrapper adds no
            // try block, so exceptions from the login propagate to the caller.
            bool b = ChinaTax.Business.Login.NoDeviceLogin(qysh, account, pwd, out users, out error, false);
            // The user object goes back as JSON text, so a null user becomes the string null;
            // callers should read the outcome from the returned flag rather than from userinfo.
            userinfo = JsonConvert.SerializeObject(users);
            return b;
        }

        /// <summary>
        /// 查询发票
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">平台账户</param>
        /// <param name="pwd">平台密码</param>
        /// <param name="dzswjTgc">节点服务器Cookie</param>
        /// <param name="cxsf">查询身份  01 购买方 02销售方</param>
        /// <param name="fplb">发票类别 03 机动车发票（不能通过发票查询接口查询） 07 二手车销售统一发票（不能通过发票查询接口查询）</param>
        /// <param name="kprqqs">发票开票起始日期</param>
        /// <param name="kprqjz">发票开票截至日期</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页条数 </param>
        /// <param name="error">返回错误信息</param>
        /// <param name="fp">发票信息</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <returns></returns>
        public static bool fplbxx(string qysh, string account, string pwd, string dzswjTgc, string cxsf, string fplb, DateTime kprqqs, DateTime kprqjz, string pageIndex, string pageSize, out string error, out InterfaceModel.fplbxx fp, string fpdm = "", string fphm = "")
        {
            // Outputs are set first so that every early return or caught exception still leaves fp
            // non-null and error defined.
            error = "";
            fp = new InterfaceModel.fplbxx();
            try
            {
                // Only the date part is sent; any time of day on kprqqs or kprqjz is dropped by
                // the format.
                string kprqq = kprqqs.ToString("yyyy-MM-dd");//开始时间（格式形如：2012-01-15）
                string kprqz = kprqjz.ToString("yyyy-MM-dd");//结束时间（格式形如：2012-01-15）
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                // Unlike the other query methods, a user found by getUsers replaces the cookie the
                // caller passed; the caller's value is used only when getUsers returns null.
                if(user!=null) {
                    dzswjTgc = user.DZSWJ_TGC;
                }
                // With no cookie from either source, the method returns false, and error holds
                // whatever getUsers set.
                if (string.IsNullOrEmpty(dzswjTgc)) return false;
                // The cookie is passed by ref, so the business layer may renew it, but the renewed
                // value stays local to this call.
                return ChinaTax.Business.FPInfo.fplbxx(qysh, ref dzswjTgc, cxsf, fplb, kprqq, kprqz, pageIndex, pageSize, out error, out fp, fpdm, fphm);
            }
            catch (Exception ex)
            {
                // After an exception, error keeps whatever value it had when the throw happened,
                // which may be empty, so callers cannot rely on it to explain the false.
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 发票查询（接口查询）
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="dzswjTgc">节点服务器Cookie</param>
        /// <param name="cxsf">查询身份  01 购买方 02销售方</param>
        /// <param name="kprqq">发票开票起始日期</param>
        /// <param name="kprqz">发票开票截至日期</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="fpout">开票信息</param>
        /// <returns></returns>
        private static bool fpxxAll(string qysh, string dzswjTgc, string cxsf, string kprqq, string kprqz, out string error, out fplbxx fpout)
        {
            // Queries each invoice category in turn for one identity and concatenates the results.
            // The first failed category returns false, leaving fpout holding only the categories
            // gathered before it.
            error = "";
            fpout = new fplbxx();
            List<string> fplbs = new List<string>();
            fplbs.Add("00");//增值税发票
            fplbs.Add("01");//货物运输业增值税专用发票
            fplbs.Add("02");//通用机打发票
            fplbs.Add("03");//机动车发票
            fplbs.Add("07");//二手车销售统一发票
            fplbs.Add("12");//区块建发票
            foreach (var fplb in fplbs)
            {
                // This skip applies only to identity 01 and only to category 03; for any other
                // identity all six categories are queried.
                if (cxsf == "01" && fplb == "03")//机动车的话购买方没有开票人，查询不出结果来
                {
                    continue;
                }
                fplbxx fps = new fplbxx();
                // dzswjTgc is this method's own copy passed by ref, so a cookie renewed during one
                // category call is reused by the next category call.
                bool b = ChinaTax.Business.FPInfo.fpxxAll(qysh, ref dzswjTgc, cxsf, fplb, kprqq, kprqz, out error, out fps);
                if (!b) return false;
                foreach (result f in fps.value.result)
                {
                    fpout.value.result.Add(f);
                }
            }
            // The total is recomputed from the merged list rather than taken from the service. For
            // example, 2 results from 00 and 3 from 02 give "5".
            fpout.value.total = fpout.value.result.Count.ToString();
            return true;
        }

            /// <summary>
            ///  发票查询（接口查询）
            /// </summary>
            /// <param name="qysh">企业税号</param>
            /// <param name="account">平台账户</param>
            /// <param name="pwd">平台密码</param>
            /// <param name="dzswjTgc">节点服务器Cookie</param>
            /// <param name="cxsf">查询身份  01 购买方 02销售方</param>
            /// <param name="fplb">发票类别 03 机动车发票 07 二手车发票</param>
            /// <param name="fpdm">发票代码</param>
            /// <param name="fphm">发票号码</param>
            /// <param name="error">返回错误信息</param>
            /// <param name="fp">发票信息</param>
            /// <returns></returns>
            public static bool fpxxcx(string qysh, string account, string pwd, string dzswjTgc, string cxsf, string fplb, string fpdm, string fphm, out string error, out InterfaceModel.ChinaTax.fpxxcx fp)
        {
            error = "";
            fp = new InterfaceModel.ChinaTax.fpxxcx();
            try
            {
                // The cookie fallback shared by the later methods: a non-empty caller cookie wins,
                // and the user's DZSWJ_TGC is used only when it is empty. If it is empty and no
                // user was found, the method returns false with getUsers' error.
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                if (string.IsNullOrEmpty(dzswjTgc))
                {
                    if (user == null)
                    {
                        return false;
                    }
                    else
                    {
                        dzswjTgc = user.DZSWJ_TGC;
                    }
                }
                else error = "";
                // The flag and outputs of Query.fpxxcx are returned unchanged.
                return ChinaTax.Business.Query.fpxxcx(qysh, ref dzswjTgc, cxsf, fplb, fpdm, fphm, out error, out fp);
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 时间段查询发票信息
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">平台账户</param>
        /// <param name="pwd">平台密码</param>
        /// <param name="dzswjTgc">节点服务器cookie</param>
        /// <param name="kprqqs">发票开具开始日期</param>
        /// <param name="kprqjz">发票开具截至日期</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="fpout">发票信息</param>
        /// <param name="cxsf">查询身份  01 购买方 02销售方</param>
        /// <param name="fplb">发票类别</param>
        /// <returns></returns>
        public static bool fpxxAll(string qysh, string account, string pwd, string dzswjTgc, DateTime kprqqs, DateTime kprqjz, out string error, out InterfaceModel.fplbxx fpout, string cxsf = "", string fplb = "")
        {
            error = "";
            fpout = new fplbxx();
            try
            {
                string kprqq = kprqqs.ToString("yyyy-MM-dd");
                string kprqz = kprqjz.ToString("yyyy-MM-dd");
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                if (string.IsNullOrEmpty(dzswjTgc))
                {
                    if (user == null)
                    {
                        return false;
                    }
                    else
                    {
                        dzswjTgc = user.DZSWJ_TGC;
                    }
                }
                else error = "";
                // There are three routes. An empty cxsf queries both identities over all
                // categories; a cxsf with an empty fplb queries all categories for that identity;
                // with both set, the single category is queried directly.
                if (string.IsNullOrEmpty(cxsf))   //为空则两个查询方式都查
                {
                    List<string> lst_cxsf = new List<string>();
                    // This loop uses the codes 00 and 01, so on the 01 pass the helper skips
                    // category 03.
                    lst_cxsf.Add("00");//购买方
                    lst_cxsf.Add("01");//销售方
                    foreach (var cx in lst_cxsf)
                    {
                        fplbxx tjpjCxJgs = new fplbxx();
                        bool b = fpxxAll(qysh, dzswjTgc, cx, kprqq, kprqz, out error, out tjpjCxJgs);
                        // A failed identity aborts the whole call. fpout keeps the results already
                        // merged, and its total is not recomputed.
                        if (!b) return false;
                        foreach (result f in tjpjCxJgs.value.result)
                        {
                            fpout.value.result.Add(f);
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(fplb))   //不为空时，如果发票类型为空的时候走这个接口
                    {
                        // The helper's output is returned as is, including the total the helper
                        // computed.
                        return fpxxAll(qysh, dzswjTgc, cxsf, kprqq, kprqz, out error, out fpout);
                    }
                    else
                    {
                        // A single category goes straight to the service, and its result, total
                        // included, is returned as the service built it.
                        return ChinaTax.Business.FPInfo.fpxxAll(qysh, ref dzswjTgc, cxsf, fplb, kprqq, kprqz, out error, out fpout);
                    }
                }
                // Merged totals are counted here. For example, 4 buyer-side and 3 seller-side
                // results give "7".
                fpout.value.total = fpout.value.result.Count.ToString();
                return true;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 时间段查询发票信息
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">平台账户</param>
        /// <param name="pwd">平台密码</param>
        /// <param name="dzswjTgc">节点服务器cookie</param>
        /// <param name="kprqqs">发票开具开始日期</param>
        /// <param name="kprqjz">发票开具截至日期</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="fpout">发票信息</param>
        /// <param name="cxsf">查询身份  00 购买方 01销售方</param>
        /// <param name="fplb">发票类别 00 增值税专用发票 01 货物运输业增值税专用发票 02 普通机打发票 03 机动车发票 07 二手车发票</param>
        /// <returns></returns>
        public static bool fpxxAll(string qysh, string account, string pwd, string dzswjTgc, DateTime kprqqs, DateTime kprqjz, out string error, out List<InterfaceModel.ChinaTax.fpxxcx> fps, string cxsf = "", string fplb = "", string model = "FPC")
        {
            // Uses the same routing as the fplbxx overload but returns per-invoice detail records.
            // model picks the path: "FPC", the default, reshapes the results and enriches them;
            // any other value fetches details one invoice at a time.
            error = "";
            fps = new List<InterfaceModel.ChinaTax.fpxxcx>();
            try
            {
                string kprqq = kprqqs.ToString("yyyy-MM-dd");
                string kprqz = kprqjz.ToString("yyyy-MM-dd");
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                if (string.IsNullOrEmpty(dzswjTgc))
                {
                    if (user == null)
                    {
                        return false;
                    }
                    else
                    {
                        dzswjTgc = user.DZSWJ_TGC;
                    }
                }
                else error = "";
                if (string.IsNullOrEmpty(cxsf))   //为空则两个查询方式都查
                {
                    List<string> lst_cxsf = new List<string>();
                    lst_cxsf.Add("00");//购买方
                    lst_cxsf.Add("01");//销售方
                    foreach (var cx in lst_cxsf)
                    {
                        List<InterfaceModel.ChinaTax.fpxxcx> fps2 = new List<InterfaceModel.ChinaTax.fpxxcx>();
                        // model is passed through so that both identities follow the same path.
                        bool b = fpxxAll(qysh, dzswjTgc, cx, kprqq, kprqz, out error, out fps2,model);
                        if (!b) return false;
                        foreach (InterfaceModel.ChinaTax.fpxxcx f2 in fps2)
                        {
                            fps.Add(f2);
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(fplb))   //不为空时，如果发票类型为空的时候走这个接口
                    {
                        return fpxxAll(qysh, dzswjTgc, cxsf, kprqq, kprqz, out error, out fps, model);
                    }
                    else
                    {
                        fplbxx fpout = new fplbxx();
                        bool b = false;
                        // Only this identity and category pair is rejected up front with a
                        // message; every other pair goes to the service.
                        if (cxsf == "01" && fplb == "03")
                        {
                            error = "不支持此类查询";
                            return false;
                        }
                        else
                        {
                            fpout = new fplbxx();
                            // A failed category query falls to the else below and returns false
                            // with fps still empty.
                            b = ChinaTax.Business.FPInfo.fpxxAll(qysh, ref dzswjTgc, cxsf, fplb, kprqq, kprqz, out error, out fpout);
                            if (b)  //柴汽
                            {
                                if (model == "FPC")  //这里是为了解决可能存在的柴汽车票
                                {
                                    // The service result is serialized so that
                                    // ModelFunc.changeToFPXX can convert it, as JSON text, into an
                                    // FPXX with FPC and HYFPC sections.
                                    string str_fpout = JsonConvert.SerializeObject(fpout);
                                    string str_fpout2 = "";
                                    // When nothing is found, nothing is added and the method still
                                    // returns true.
                                    if (fpout.value.result.Count > 0)  //查询到发票
                                    {
                                        str_fpout = ModelFunc.changeToFPXX(str_fpout, "ChinaTaxless", "2");
                                        FPXX fpout2 = JsonConvert.DeserializeObject<FPXX>(str_fpout);
                                        // Serializing and deserializing fpout2 gives fpout3 as a
                                        // separate object graph. searchMx can then change fpout3
                                        // through ref while fpout2 keeps the unenriched data,
                                        // which serves as the fallback and as the merge base.
                                        str_fpout2 = JsonConvert.SerializeObject(fpout2);
                                        FPXX fpout3 = JsonConvert.DeserializeObject<FPXX>(str_fpout2);
                                        string error1 = "";
                                        bool b1 = FPCService.searchMx(ref fpout3, out error1);
                                        // If searchMx fails, the matching below runs against the
                                        // unenriched copy.
                                        if (!b1) fpout3 = fpout2;  //看能不能检索
                                        List<InterfaceModel.ChinaTax.fpxxcx> hl = new List<InterfaceModel.ChinaTax.fpxxcx>();   //hl赋值fpout
                                        foreach (result f in fpout.value.result)   //这里是对原有增值税普通发票
                                        {
                                            InterfaceModel.ChinaTax.fpxxcx tjpjCxJg = new InterfaceModel.ChinaTax.fpxxcx();
                                            // The condition is true when the invoice's fpdm and
                                            // fphm pair appears in either the FPC list or the
                                            // HYFPC list. Such invoices get a detail fetch and are
                                            // collected in hl. For example, a pair found only in
                                            // HYFPC still gives true.
                                            if (!((fpout3.FPC.fpxx.Where(t => t.fpdm == f.fpdm && t.fphm == f.fphm).ToList().Count() <= 0) && (fpout3.HYFPC.fpxx.Where(t => t.fpdm == f.fpdm && t.fphm == f.fphm).ToList().Count() <= 0)))  //似乎这张需要补充到查询结果里面去
                                            {
                                                // A failed detail fetch only skips this invoice. It
                                                // overwrites error but does not change the method's
                                                // return value.
                                                b = ChinaTax.Business.Query.fpxxcxAll(qysh, ref dzswjTgc, cxsf, fplb, f, out error, out tjpjCxJg);
                                                if (b)
                                                {
                                                    hl.Add(tjpjCxJg);
                                                }
                                            }
                                            // This check is independent of the one above. Any
                                            // invoice whose fpzlmc contains 车 gets its own detail
                                            // fetch, added straight to fps, so one invoice can
                                            // cause two detail requests.
                                            if (f.fpzlmc.Contains("车"))    //规避汽车发票问题
                                            {
                                                b = ChinaTax.Business.Query.fpxxcxAll(qysh, ref dzswjTgc, cxsf, fplb, f, out error, out tjpjCxJg);
                                                if (b)
                                                {
                                                    fps.Add(tjpjCxJg);
                                                }
                                            }
                                        }
                                        // The hl details are converted to FPXX and combined with
                                        // fpout2 through ModelFunc.add.
                                        InterfaceModel.FPXX fpxx1 = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(hl), "ChinaTax", "2"));
                                        fpout2 = InterfaceModel.ModelFunc.add(fpxx1, fpout2);

                                        // The merged FPXX is turned back into fpxxcx records
                                        // through FPXXTochange and appended after any records
                                        // added directly above.
                                        List<InterfaceModel.ChinaTax.fpxxcx> fps2 = JsonConvert.DeserializeObject<List<InterfaceModel.ChinaTax.fpxxcx>>(ModelFunc.FPXXTochange(JsonConvert.SerializeObject(fpout2), "ChinaTax"));
                                        foreach (InterfaceModel.ChinaTax.fpxxcx f in fps2)
                                        {
                                            fps.Add(f);
                                        }
                                    }
                                }
                                else
                                {
                                    // On the non-FPC path each invoice's detail is fetched one by
                                    // one; failed fetches are left out.
                                    foreach (result f in fpout.value.result)
                                    {
                                        InterfaceModel.ChinaTax.fpxxcx fpxxcx = new InterfaceModel.ChinaTax.fpxxcx();
                                        b = ChinaTax.Business.Query.fpxxcxAll(qysh, ref dzswjTgc, cxsf, fplb, f, out error, out fpxxcx);
                                        if (b)
                                        {
                                            fps.Add(fpxxcx);
                                        }
                                    }
                                }
                            }
                            else return false;
                        }
                    }
                }
                // Reaching this point means every category query succeeded. Individual detail
                // failures do not change the true result, though error may still hold the last
                // such message.
                return true;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// 发票查询（接口查询）
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="dzswjTgc">节点服务器Cookie</param>
        /// <param name="cxsf">查询身份  01 购买方 02销售方</param>
        /// <param name="kprqq">发票开票起始日期</param>
        /// <param name="kprqz">发票开票截至日期</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="fpout">开票信息</param>
        /// <returns></returns>
        private static bool fpxxAll(string qysh, string dzswjTgc, string cxsf, string kprqq, string kprqz, out string error, out List<InterfaceModel.ChinaTax.fpxxcx> fpout,string model)
        {
            // Per-identity worker for the list overload. It loops over the same six category
            // codes, applies the FPC path or the plain path to each category, and appends
            // everything to fpout.
            error = "";
            fpout = new List<InterfaceModel.ChinaTax.fpxxcx>();
            List<string> fplbs = new List<string>();
            fplbs.Add("00");//增值税发票
            fplbs.Add("01");//货物运输业增值税专用发票
            fplbs.Add("02");//通用机打发票
            fplbs.Add("03");//机动车发票
            fplbs.Add("07");//二手车销售统一发票
            fplbs.Add("12");//区块链发票
            foreach (var fplb in fplbs)
            {
                // Here identity 01 skips both 03 and 07, one category more than the fplbxx helper
                // skips.
                if (cxsf == "01" && (fplb == "03" || fplb == "07"))//机动车的话购买方没有开票人，查询不出结果来
                {
                    continue;
                }
                fplbxx fps = new fplbxx();
                // Any failed category stops the loop and returns false, and fpout keeps the
                // records already added. Because dzswjTgc is this method's own copy passed by ref,
                // a renewed cookie carries into the following calls.
                if (!ChinaTax.Business.FPInfo.fpxxAll(qysh, ref dzswjTgc, cxsf, fplb, kprqq, kprqz, out error, out fps)) return false;
                if (model == "FPC")
                {
                    if (fps.value.result.Count > 0)  //查询到发票
                    {
                        // This is the same conversion chain as the public overload: fps2 is the
                        // converted base, and fps_hb is a separate copy made through a JSON round
                        // trip and handed to searchMx.
                        string fps_str = JsonConvert.SerializeObject(fps);

                        string fps_str2 = InterfaceModel.ModelFunc.changeToFPXX(fps_str, "ChinaTaxless", "2");
                        FPXX fps2 = JsonConvert.DeserializeObject<FPXX>(fps_str2);
                        string fps_hb2 = JsonConvert.SerializeObject(fps2);
                        FPXX fps_hb = JsonConvert.DeserializeObject<FPXX>(fps_hb2);
                        string error1 = "";
                        bool b1 = FPCService.searchMx(ref fps_hb, out error1);
                        // If searchMx fails, matching uses the unenriched fps2.
                        if (!b1) fps_hb = fps2;  //看能不能检索
                        List<InterfaceModel.ChinaTax.fpxxcx> hl = new List<InterfaceModel.ChinaTax.fpxxcx>();   //hl赋值fpout
                        foreach (result f in fps.value.result)   //这里是对原有增值税普通发票
                        {
                            InterfaceModel.ChinaTax.fpxxcx tjpjCxJg = new InterfaceModel.ChinaTax.fpxxcx();
                            // The invoice is matched by its fpdm and fphm pair in either the FPC
                            // list or the HYFPC list.
                            if (!((fps_hb.FPC.fpxx.Where(t => t.fpdm == f.fpdm && t.fphm == f.fphm).ToList().Count() <= 0) && (fps_hb.HYFPC.fpxx.Where(t => t.fpdm == f.fpdm && t.fphm == f.fphm).ToList().Count() <= 0)))  //似乎这张需要补充到查询结果里面去
                            {
                                if (ChinaTax.Business.Query.fpxxcxAll(qysh, ref dzswjTgc, cxsf, fplb, f, out error, out tjpjCxJg))
                                {
                                    hl.Add(tjpjCxJg);
                                }
                            }
                            // Invoices whose fpzlmc contains 车 get a separate detail fetch added
                            // directly to fpout, whether or not they matched above.
                            if (f.fpzlmc.Contains("车"))    //规避汽车发票问题
                            {
                                if (ChinaTax.Business.Query.fpxxcxAll(qysh, ref dzswjTgc, cxsf, fplb, f, out error, out tjpjCxJg))
                                {
                                    fpout.Add(tjpjCxJg);
                                }
                            }
                        }
                        InterfaceModel.FPXX fpxx1 = JsonConvert.DeserializeObject<FPXX>(InterfaceModel.ModelFunc.changeToFPXX(JsonConvert.SerializeObject(hl), "ChinaTax", "2"));
                        // fps2 is replaced by the merged FPXX before it is converted back to
                        // fpxxcx records.
                        fps2 = InterfaceModel.ModelFunc.add(fpxx1, fps2);


                        List<InterfaceModel.ChinaTax.fpxxcx> fps3 = JsonConvert.DeserializeObject<List<InterfaceModel.ChinaTax.fpxxcx>>(
                            InterfaceModel.ModelFunc.FPXXTochange(JsonConvert.SerializeObject(fps2), "ChinaTax"));
                        foreach (InterfaceModel.ChinaTax.fpxxcx f in fps3)
                        {
                            fpout.Add(f);
                        }
                    }
                }
                else
                {
                    foreach (result f in fps.value.result)
                    {
                        InterfaceModel.ChinaTax.fpxxcx fpxxcx = new InterfaceModel.ChinaTax.fpxxcx();
                        // A failed detail fetch skips only that invoice, and the loop moves on.
                        if (!ChinaTax.Business.Query.fpxxcxAll(qysh, ref dzswjTgc, cxsf, fplb, f, out error, out fpxxcx)) continue;
                        fpout.Add(fpxxcx);
                    }
                }
            }
            // Returns true once every category query has succeeded, regardless of how many detail
            // fetches failed.
            return true;
        }

        /// <summary>
        /// 查询票种核定信息
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">平台账户</param>
        /// <param name="pwd">平台密码</param>
        /// <param name="dzswjTgc">节点服务器Cookie</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="pzhd">票种核定信息</param>
        /// <returns></returns>
        public static bool getpzhd(string qysh, string account, string pwd, string dzswjTgc, out string error, out InterfaceModel.ChinaTax.pzhd pzhd)
        {
            error = "";
            pzhd = new InterfaceModel.ChinaTax.pzhd();
            try
            {
                // Uses the same cookie fallback as fpxxcx: getUsers is consulted, but its user
                // only matters when the caller's cookie is empty.
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                if (string.IsNullOrEmpty(dzswjTgc))
                {
                    if (user == null)
                    {
                        return false;
                    }
                    else
                    {
                        dzswjTgc = user.DZSWJ_TGC;
                    }
                }
                else error = "";
                // The flag, error and pzhd from Nsrxx.getpzhd are returned unchanged.
                return ChinaTax.Business.Nsrxx.getpzhd(qysh, ref dzswjTgc, out error, out pzhd);
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 查询纳税人信息
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">平台账户</param>
        /// <param name="pwd">平台密码</param>
        /// <param name="dzswjTgc">节点服务器Cookie</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="nsrxx">纳税人信息</param>
        /// <returns></returns>
        public static bool getnsrxx(string qysh, string account, string pwd, string dzswjTgc, out string error, out InterfaceModel.ChinaTax.nsrxx nsrxx)
        {
            error = "";
            nsrxx = new InterfaceModel.ChinaTax.nsrxx();
            try
            {
                // The same cookie fallback applies; with an empty cookie and no user found, the
                // method returns false before any request is made.
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                if (string.IsNullOrEmpty(dzswjTgc))
                {
                    if (user == null)
                    {
                        return false;
                    }
                    else
                    {
                        dzswjTgc = user.DZSWJ_TGC;
                    }
                }
                else error = "";
                // The result of Nsrxx.getnsrxx is passed through as is.
                return ChinaTax.Business.Nsrxx.getnsrxx(qysh, ref dzswjTgc, out error, out nsrxx);
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 查询代开发票信息
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">平台账户</param>
        /// <param name="pwd">平台账户密码</param>
        /// <param name="dzswjTgc">节点服务器Cookie</param>
        /// <param name="sqrqq">代开发票起始日期</param>
        /// <param name="sqrqz">代开发票截至日期</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="dkxxs">返回代开详情</param>
        /// <param name="kjbz">为空则查询全部 1未开票 8代开失败 9已开票 11退票 13代开票中 2条作废 </param>
        /// <returns></returns>
        public static bool dkxx(string qysh, string account, string pwd, string dzswjTgc, DateTime sqrqq, DateTime sqrqz, out string error, out List<InterfaceModel.ChinaTax.dkxx_detail> dkxxs, out InterfaceModel.ChinaTax.dkxx dkxx_list_yc, string kjbz = "")
        {
            error = "";
            dkxxs = new List<InterfaceModel.ChinaTax.dkxx_detail>();
            dkxx_list_yc = new InterfaceModel.ChinaTax.dkxx();
            try
            {
                // Resolves the cookie once; the same local cookie then serves the list call and
                // every detail call below.
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                if (string.IsNullOrEmpty(dzswjTgc))
                {
                    if (user == null)
                    {
                        return false;
                    }
                    else
                    {
                        dzswjTgc = user.DZSWJ_TGC;
                    }
                }
                else error = "";
                InterfaceModel.ChinaTax.dkxx dkxx = new InterfaceModel.ChinaTax.dkxx();
                // Works in two stages. It first lists the applications in the date range, filtered
                // by kjbz, where an empty kjbz asks for all of them.
                bool b = ChinaTax.Business.fpweb.dkxx_list(qysh, ref dzswjTgc, sqrqq, sqrqz, out error, out dkxx, kjbz);
                // A failed list call returns false with both outputs empty.
                if (!b) return false;
                if (b)
                {
                    foreach (var item in dkxx.value)
                    {
                        InterfaceModel.ChinaTax.dkxx_detail dkxx_detail = new InterfaceModel.ChinaTax.dkxx_detail();
                        // Fetches the detail for one application by dksquuid, passing the list
                        // item's dkfplbmc, whereas the public dkxx_detail passes an empty string
                        // there.
                        b = ChinaTax.Business.fpweb.dkxx_detail(qysh, ref dzswjTgc, item.dksquuid, out error, out dkxx_detail, item.dkfplbmc);
                        if (b)
                        {
                            // The status from the list item is copied onto the detail record
                            // before it is stored.
                            dkxx_detail.value.sqzt = item.sqzt;
                            dkxxs.Add(dkxx_detail);
                        }
                        else
                        {
                            // Items whose detail fetch failed get qysh written into xfsh and are
                            // collected in dkxx_list_yc, so the caller can tell which applications
                            // lack details.
                            item.xfsh = qysh;
                            dkxx_list_yc.value.Add(item);
                        }
                    }
                }
                // Returns true even if every detail fetch failed. For example, 3 listed items with
                // 1 failure give 2 entries in dkxxs and 1 in dkxx_list_yc.
                return true;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 查询代开发票列表
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">平台账户</param>
        /// <param name="pwd">平台账户密码</param>
        /// <param name="dzswjTgc">节点服务器Cookie</param>
        /// <param name="sqrqq">代开发票起始日期</param>
        /// <param name="sqrqz">代开发票截至日期</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="dkxx">返回代开详情</param>
        /// <param name="kjbz">为空则查询全部 1未开票 8代开失败 9已开票 11退票 13代开票中 2条作废</param>
        /// <returns></returns>
        public static bool dkxx_list(string qysh, string account, string pwd, string dzswjTgc, DateTime sqrqq, DateTime sqrqz, out string error, out InterfaceModel.ChinaTax.dkxx dkxx, string kjbz = "")
        {
            error = "";
            dkxx = new InterfaceModel.ChinaTax.dkxx();
            try
            {
                // This is the same cookie fallback as the other single-call wrappers.
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                if (string.IsNullOrEmpty(dzswjTgc))
                {
                    if (user == null)
                    {
                        return false;
                    }
                    else
                    {
                        dzswjTgc = user.DZSWJ_TGC;
                    }
                }
                else error = "";
                // The list from fpweb.dkxx_list is returned without fetching any details.
                return ChinaTax.Business.fpweb.dkxx_list(qysh, ref dzswjTgc, sqrqq, sqrqz, out error, out dkxx, kjbz);
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 查询代开详情
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">平台账户</param>
        /// <param name="pwd">平台账户密码</param>
        /// <param name="dzswjTgc">节点服务器Cookie</param>
        /// <param name="dksquuid">代开申请发票的uuid</param>
        /// <param name="error">返回错误信息</param>
        /// <param name="dkxx_detail">返回代开详情</param>
        /// <returns></returns>
        public static bool dkxx_detail(string qysh, string account, string pwd, string dzswjTgc, string dksquuid, out string error, out InterfaceModel.ChinaTax.dkxx_detail dkxx_detail)
        {
            error = "";
            dkxx_detail = new InterfaceModel.ChinaTax.dkxx_detail();
            try
            {
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                if (string.IsNullOrEmpty(dzswjTgc))
                {
                    if (user == null)
                    {
                        return false;
                    }
                    else
                    {
                        dzswjTgc = user.DZSWJ_TGC;
                    }
                }
                else error = "";
                // The empty final argument differs from dkxx, which passes the list item's
                // dkfplbmc for the same parameter.
                return ChinaTax.Business.fpweb.dkxx_detail(qysh, ref dzswjTgc, dksquuid, out error, out dkxx_detail, "");
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 缴款状态查询
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="account">平台账户</param>
        /// <param name="pwd">平台账户密码</param>
        /// <param name="dzswjTgc">节点服务器Cookie</param>
        /// <param name="skssqq">税款所属期开始日期</param>
        /// <param name="skssqz">税款所属期截至日期</param>
        /// <param name="error"></param>
        /// <param name="jkzt"></param>
        /// <returns></returns>
        public static bool query_jkzt(string qysh, string account, string pwd, string dzswjTgc, DateTime skssqq, DateTime skssqz, out string error, out InterfaceModel.ChinaTax.jkzt jkzt)
        {
            error = "";
            jkzt = new InterfaceModel.ChinaTax.jkzt();
            try
            {
                // The same cookie fallback applies before the payment-status call.
                InterfaceModel.ChinaTaxUser user = PublicVar.getUsers(qysh, out error, account, pwd, dzswjTgc);
                if (string.IsNullOrEmpty(dzswjTgc))
                {
                    if (user == null)
                    {
                        return false;
                    }
                    else
                    {
                        dzswjTgc = user.DZSWJ_TGC;
                    }
                }
                else error = "";
                // skssqq and skssqz are passed as DateTime values, not formatted strings, unlike
                // the invoice range queries.
                return ChinaTax.Business.fpweb.query_jkzt(qysh, ref dzswjTgc, skssqq, skssqz, out error, out jkzt);
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
    }

    /// <summary>
    /// A plain holder of session and configuration values kept in public fields, with every string
    /// starting empty rather than null.
    /// </summary>
    internal class PublicList
    {
        public string Dqbm = "";
        public string Token = "";
        public string Qysh = "";//主要使用的企业税号，其他需要传入税号的请参照这个
        public string Account = "";
        public string Pwd = "";
        /// <summary>
        /// The GxFp period defaults are parsed from fixed strings each time an instance is created.
        /// </summary>
        public DateTime GxFpStart = Convert.ToDateTime("2021-05-01");
        public DateTime GxFpEnd = Convert.ToDateTime("2021-05-31");
        public string Ssq = "";
        public string SvrVersion = "";
        public string HbServiceUrl = "";
        public string Sqsj = "";   //存储申请时间
    }
}
