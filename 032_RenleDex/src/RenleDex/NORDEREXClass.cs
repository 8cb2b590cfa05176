/*
 * Handles JSON requests of the form {func, body}. Invoke picks a QYInterface implementation from
 * body.productType and routes the request. getQYList goes to GetQYXX, which logs in, with a
 * captcha round trip when needed, and returns the company list. getQYXX goes to GetSBXX, which
 * validates the request and hands it to GSYW on a background task; for each company GSYW fetches
 * and uploads staff records, then uploads income data month by month through QYHttp.BaseUpload.
 * Every call returns a status code string, puts the payload and error text in the out parameters,
 * and first prunes old entries from PublicVar.filePath.
 */
using RenleDex.CommonBase;
using RenleDex.QYProduct;
using RenleDex.QYProduct.NNYDZ;
using RenleDex.QYProduct.YQDZ;
using RenleDex.QYProduct.YQZS;
using RenleDex.QYProduct.YZF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenleDex
{
    public class NORDEREXClass
    {
        /// <summary>
        /// respStr and errMsg are assigned on every path before return. Any exception, including
        /// invalid JSON in reqStr or in body, becomes ReturnCode.未知异常, with the full exception text
        /// in errMsg.
        /// </summary>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            string ip = ComputerHelper.IP_Address();
            try
            {
                // Cleanup runs first on every call and swallows its own errors, so a failed prune
                // never blocks the request.
                DeleteBefore2();

                respStr = "";
                errMsg = "";

                JObject obj = JObject.Parse(reqStr);

                if (obj["func"] == null || string.IsNullOrWhiteSpace(obj["func"].ToString()))
                {
                    respStr = "";
                    errMsg = "方法名不能为空!";
                    return "99";
                }
                if (obj["body"] == null || string.IsNullOrWhiteSpace(obj["body"].ToString()))
                {
                    respStr = "";
                    errMsg = "内容不能为空!";
                    return "99";
                }

                string func = obj["func"].ToString();
                // If body is a JSON object, ToString yields its JSON text; if body is a string
                // holding JSON, it yields that string. Either way the text is parsed again below
                // and again by each handler.
                string body = obj["body"].ToString();

                var jobody = JObject.Parse(body);

                // A missing or empty productType falls back to yqdz. The product is resolved
                // before func is checked, so an unknown product is reported even when func is also
                // unknown.
                string productType = "yqdz";
                if (jobody["productType"] != null && !string.IsNullOrEmpty(jobody["productType"].ToString()))
                {
                    productType = jobody["productType"].ToString();
                }

                QYInterface init = null;
                switch (productType)
                {
                    case "nnydz":
                        init = new NNYDZClass();
                        break;
                    case "yqdz":
                        init = new YQDZClass();
                        break;
                    case "yqzs":
                        init = new YQZSClass();
                        break;
                    case "yzf":
                        init = new YZFClass();
                        break;
                    default:
                        respStr = "";
                        errMsg = "不存在的迁移产品";
                        return ((int)ReturnCode.参数不存在).ToString();
                }

                string code;

                // getQYList maps to GetQYXX and getQYXX maps to GetSBXX; any other name returns
                // "99".
                switch (func)
                {
                    case "getQYList":
                        code = GetQYXX(init, body, out respStr, out errMsg);
                        break;
                    case "getQYXX":
                        code = GetSBXX(init, body, out respStr, out errMsg);
                        break;
                    default:
                        respStr = "";
                        errMsg = "不存在的方法名：" + func;
                        code = "99";
                        break;
                }
                return code;
            }
            catch (Exception e)
            {
                respStr = "";
                errMsg = e.ToString();
                return ((int)ReturnCode.未知异常).ToString();
            }
        }

        /// <summary>
        /// 获取企业列表
        /// </summary>
        /// <param name="body"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        static string GetQYXX(QYInterface init, string body, out string respStr, out string errMsg)
        {
            // 41000 is the failure status returned whenever no branch below sets another one.
            int status = 41000;
            respStr = "";
            errMsg = "";

            var jobody = JObject.Parse(body);

            if (jobody["account"] == null || string.IsNullOrEmpty(jobody["account"].ToString()) || jobody["pwd"] == null || string.IsNullOrEmpty(jobody["pwd"].ToString()))
            {
                errMsg = "账号或密码不能为空";
                return status.ToString();
            }

            // With no captcha the call either asks for one, when the product needs it, or logs in
            // directly. When a captcha is supplied, the call always goes on to Login.
            string captcha = "";
            if (jobody["captcha"] != null && !string.IsNullOrEmpty(jobody["captcha"].ToString()))
            {
                captcha = jobody["captcha"].ToString();
            }

            string account = jobody["account"].ToString();
            string pwd = jobody["pwd"].ToString();

            string rs = "";
            if (string.IsNullOrEmpty(captcha))
            {
                //获取验证码
                if (init.IsNeedCaptcha)
                {
                    if (init.GetCaptcha(out rs))
                    {
                        status = (int)ReturnCode.提示验证码;
                        errMsg = "请输入验证码";
                        respStr = rs;
                    }
                    else
                    {
                        status = 41000;
                        errMsg = "验证码获取失败：" + rs;
                    }
                    return status.ToString();
                }
            }

            // Login and GetCompanyList report failures through errMsg, which the branches below
            // either prefix or replace. On success the company list is serialized as a JSON array
            // into respStr.
            if (init.Login(out errMsg, account, pwd, captcha))
            {
                if (init.GetCompanyList(out errMsg, out List<QYXXModel> qylist))
                {
                    status = (int)ReturnCode.成功;
                    errMsg = "处理成功";
                    respStr = JsonConvert.SerializeObject(qylist);
                }
                else
                {
                    status = 41000;
                    errMsg = "企业信息获取失败：" + errMsg;
                    return status.ToString();
                }
            }
            else
            {
                // Login signals that a captcha is needed by putting the numeric 提示验证码 code into
                // errMsg; a captcha is then fetched and returned as in the first step. Any other
                // login failure keeps status 41000 and Login's own message.
                if (errMsg == ((int)ReturnCode.提示验证码).ToString())
                {
                    if (init.GetCaptcha(out rs))
                    {
                        status = (int)ReturnCode.提示验证码;
                        errMsg = "请输入验证码";
                        respStr = rs;
                    }
                    else
                    {
                        status = 41000;
                        errMsg = "验证码获取失败：" + rs;
                    }
                }
            }
            return status.ToString();
        }

        /// <summary>
        /// Validates the request, starts the migration in the background and returns success at
        /// once. The outcome reaches the receiver only through the uploads GSYW makes and its log
        /// lines, never through this call's result.
        /// </summary>
        static string GetSBXX(QYInterface init, string body, out string respStr, out string errMsg)
        {
            int status = 41000;
            respStr = "";
            errMsg = "";


            var jobody = JObject.Parse(body);

            // frwLsh, qyxx, qyrqq and qyrqz must all be present and non-empty. The yyyyMM date
            // format is not checked here, so a bad value fails later inside GSYW, once per
            // company.
            if (jobody["frwLsh"] == null || string.IsNullOrEmpty(jobody["frwLsh"].ToString()) || jobody["qyxx"] == null || string.IsNullOrEmpty(jobody["qyxx"].ToString()))
            {
                errMsg = "迁移企业信息为空";
                return status.ToString();
            }
            if (jobody["qyrqq"] == null || string.IsNullOrEmpty(jobody["qyrqq"].ToString()) || jobody["qyrqz"] == null || string.IsNullOrEmpty(jobody["qyrqz"].ToString()))
            {
                errMsg = "迁移起止时间为空";
                return status.ToString();
            }

            status = (int)ReturnCode.成功;
            respStr = "{\"code\":\"10000\",\"msg\":\"处理成功！\"}";
            errMsg = "";

            // The task captures the parsed jobody and this call's own product instance; the caller
            // uses neither after returning.
            Task.Factory.StartNew(() =>
            {
                GSYW(jobody, init);
            });
            return status.ToString();
        }

        /// <summary>
        /// For each company in qyxx, GSYW fetches and uploads the staff list. If the upload reply
        /// allows it, income data is then fetched and uploaded month by month from qyrqq through
        /// qyrqz. An exception inside one company is logged, and the loop moves on to the next
        /// company. An exception outside the loop, such as qyxx not being a JSON array, ends the
        /// run without a log line.
        /// </summary>
        private static void GSYW(JObject jobody, QYInterface init)
        {
            try
            {
                string code;
                var frwLsh = jobody["frwLsh"].ToString();
                var qyrqq = jobody["qyrqq"].ToString();
                var qyrqz = jobody["qyrqz"].ToString();

                JArray qyxx = (JArray)jobody["qyxx"];
                foreach (var one in qyxx)
                {
                    try
                    {
                        LogHelper.Log("迁移开始：" + one["qysh"].ToString());

                        string qysh = one["qysh"].ToString();
                        string qyName = one["qyName"].ToString();
                        string jcfwQyId = one["jcfwQyId"].ToString();
                        string jcfwCompanyId = one["jcfwCompanyId"].ToString();
                        string id = one["id"].ToString();
                        // jysdBz is true only for the exact text "Y". Every field read here must
                        // be present, or the company fails with a logged exception.
                        bool jysdBz = one["jysdBz"].ToString() == "Y" ? true : false;
                        // zhsdBz starts as true and is recomputed after the staff upload: it
                        // becomes true when any staff record has sftzz equal to "0".
                        bool zhsdBz = true;
                        string nsqxDM = one["nsqxDm"].ToString();
                        string zrwshPici = one["zrwLsh"].ToString();

                        // qyrqq and qyrqz must be in yyyyMM form, for example "202301"; otherwise
                        // ParseExact throws and the company is logged as failed.
                        DateTime dqyrqq = DateTime.ParseExact(qyrqq, "yyyyMM", null);
                        DateTime dqyrqz = DateTime.ParseExact(qyrqz, "yyyyMM", null);
                        // qy is passed by ref to each init call, so whatever one call changes in
                        // it is seen by the later calls for this company.
                        QYXXModel qy = new QYXXModel() { qysh = qysh, qyName = qyName, jcfwQyId = jcfwQyId, jcfwCompanyId = jcfwCompanyId };

                        //3.1.11 人员信息

                        bool flb = init.GetStaffList(ref qy, out string ret, out List<RYXXModel> ryxx);
                        // The staff payload is built even when GetStaffList fails, with code "500"
                        // and the failure text as msg, so the failure is reported in the upload.
                        OuterRYXXModel ryxxmodel = new OuterRYXXModel()
                        {
                            id = id,
                            qysh = qysh,
                            qymc = qyName,
                            qyrqq = qyrqq,
                            qyrqz = qyrqz,
                            code = flb ? "200" : "500",
                            msg = flb ? "成功" : ret,
                            nsrjcxx = ryxx,
                        };
                        // The upload is named {qysh}_{frwLsh}_{zrwLsh}_BASE. On success, code
                        // holds the reply text, which is parsed below. If the upload fails, the
                        // company is skipped without a log line.
                        string ryupfile = $"{qysh}_{frwLsh}_{zrwshPici}_BASE";
                        if (QYHttp.BaseUpload("/sjqy/base/v1/upload", ryupfile, JsonConvert.SerializeObject(ryxxmodel), out code))
                        {
                            // After a failed staff fetch nothing more is done for this company;
                            // the failure has already been sent in the staff upload.
                            if (!flb)
                                continue;
                            zhsdBz = ryxx.Where(x => x.sftzz == "0").Count() > 0;
                            //4.1.1 综合所得收入明细信息
                            JObject jo = JObject.Parse(code);
                            // If the reply's value.isAgain is "N", this company stops after the
                            // staff upload; any other value runs the monthly loop. A reply without
                            // value.isAgain throws and is logged as a failure.
                            if (jo["value"]["isAgain"].ToString() == "N")
                            {
                                LogHelper.Log(qysh + " 人员信息返回N跳出");
                                continue;
                            }
                            else
                            {
                                // This is a do-while, so at least one month is processed even when
                                // qyrqq is after qyrqz. Example: 202301 to 202303 gives three
                                // uploads, for 202301, 202302 and 202303.
                                do
                                {
                                    // zhsd is always replaced by the out argument. jysd and jmxz
                                    // keep these empty lists in any month where the
                                    // operating-income fetch is skipped.
                                    List<ZHSDModel> zhsd = new List<ZHSDModel>();
                                    List<LWBCModel> lwbcxxxx = new List<LWBCModel>();
                                    List<JYSDModel> jysd = new List<JYSDModel>();
                                    List<JYSDJMXZModel> jmxz = new List<JYSDJMXZModel>();

                                    //3.1.10 综合所得收入信息
                                    init.GetComprehensiveIncomeList(ref qy, dqyrqq, out code, out zhsd);

                                    if (jysdBz)
                                    {
                                        // The fetch is skipped only when nsqxDm is "08" and the
                                        // month is not 03, 06, 09 or 12. For example, with "08",
                                        // 202305 is skipped and 202306 is fetched. Any other
                                        // nsqxDm value fetches every month.
                                        if (!(nsqxDM == "08" && !(new string[] { "03", "06", "09", "12" }).Contains(dqyrqq.ToString("MM"))))
                                        {
                                            //3.1.12 人员工资信息
                                            init.GetOperatingIncomeList(ref qy, dqyrqq, out code, out jysd, out jmxz);
                                        }
                                    }

                                    // isFinsh is "N" only for the month equal to qyrqz, so 202301
                                    // to 202303 sends "Y", "Y", "N". jysdBz is sent as received,
                                    // and zhsdBz as "Y" or "N".
                                    OuterSBXXModel model = new OuterSBXXModel()
                                    {
                                        id = id,
                                        qysh = qysh,
                                        qymc = qyName,
                                        code = flb ? "200" : "500",
                                        msg = flb ? "成功" : code,
                                        nsqxdm = one["nsqxDm"].ToString(),
                                        jysdBz = one["jysdBz"].ToString(),
                                        isFinsh = (dqyrqq == dqyrqz ? "N" : "Y"),
                                        zhsd = zhsd,
                                        jysd = jysd,
                                        lwbcxxxx = lwbcxxxx,
                                        jmxz = jmxz,
                                        zhsdBz = zhsdBz ? "Y" : "N",
                                    };

                                    // Each month gets one upload named
                                    // {qysh}_{frwLsh}_{zrwLsh}_{yyyyMM}_BUSINESS. Its result is
                                    // not checked, and the loop advances one month at a time until
                                    // the date passes qyrqz.
                                    string upfile = $"{qysh}_{frwLsh}_{zrwshPici}_{dqyrqq.ToString("yyyyMM")}_BUSINESS";
                                    QYHttp.BaseUpload("/sjqy/business/v1/upload", upfile, JsonConvert.SerializeObject(model), out code);
                                    dqyrqq = dqyrqq.AddMonths(1);
                                } while (!(DateTime.Compare(dqyrqq, dqyrqz) > 0));

                                // This is logged only when the monthly loop ran; a company stopped
                                // earlier logs no completion line.
                                LogHelper.Log("迁移完成：" + one["qysh"].ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.Log("迁移失败：" + one["qysh"] + " " + e.ToString());
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Prunes PublicVar.filePath, removing subfolders last written more than 12 hours ago and
        /// files more than 2 days old via FileHelper.DeleteDirectoryFile. A folder's LastWriteTime
        /// changes when entries are added or removed directly inside it, not when a file deeper
        /// down is edited. Any error, such as the folder not existing, stops the pruning silently.
        /// </summary>
        private static void DeleteBefore2()
        {
            try
            {
                string[] files = System.IO.Directory.GetDirectories(PublicVar.filePath);
                foreach (var file in files)
                {
                    System.IO.DirectoryInfo fi = new System.IO.DirectoryInfo(file);
                    if (fi.LastWriteTime < DateTime.Now.AddHours(-12))
                    {
                        FileHelper.DeleteDirectoryFile(file);
                    }
                }

                files = System.IO.Directory.GetFiles(PublicVar.filePath);
                foreach (var file in files)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(file);
                    if (fi.LastWriteTime < DateTime.Now.AddDays(-2))
                    {
                        FileHelper.DeleteDirectoryFile(file);
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
