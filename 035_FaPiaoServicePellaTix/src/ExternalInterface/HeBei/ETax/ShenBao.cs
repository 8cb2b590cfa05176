/*
 * Routes a JSON request either to another region's handler, to one of two local string utilities,
 * or to the portal at one of two base addresses. For a portal call, main optionally rewrites the
 * parsed request through set_config, which runs set_sbformdata before set_formulaData and shares
 * the bbs list between them. It then builds cookies and headers, requires a DZSWJ_TGC cookie, and
 * posts the request. If the reply shows an expired login and the TGC came from the local cache, it
 * logs in again with stored credentials and repeats the post once. Every outcome is mapped to a
 * string result code.
 */
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax
{
    internal partial class ShenBao
    {
        /// <summary>
        /// Returns "10000" on success, "40000" for an unsupported dqbm, "40003" when config setup
        /// fails or no DZSWJ_TGC is available, "40002" when the HTTP call fails, "40001" when the
        /// login stays expired, and "49000" for any exception; out_data holds the portal reply or a
        /// {"value":...} wrapper.
        /// </summary>
        public static string main(string data, out string out_data, out string errMsg)
        {
            errMsg = "";
            out_data = "";
            try
            {
                // Default base address, used when dqbm is absent or empty; only dqbm "1399"
                // switches it.
                string website = "https://etax.hebei.chinatax.gov.cn";

                JObject jsoninfo = JObject.Parse(data);

                // A missing or empty dqbm is not rejected; it falls through to the default portal.
                if (jsoninfo["dqbm"] != null && !string.IsNullOrEmpty(jsoninfo["dqbm"].ToString()))
                {
                    switch (jsoninfo["dqbm"].ToString())
                    {
                        case "12"://天津
                            return old_etax.tianjin_etax.main(data, out out_data, out errMsg);
                        case "23"://黑龙江
                            return HeiLongJiang.hlj_etax_http.main(data, out out_data, out errMsg);
                        // This is the only code that stays in this method but changes the target
                        // address; "12" and "23" return whatever their own handlers return.
                        case "1399":
                            website = "https://etax99.hebei.chinatax.gov.cn:5100";
                            break;
                        // Any other non-empty dqbm, such as "13", ends here with "40000" before
                        // func is even read.
                        default:
                            errMsg = "暂不支持该地区";
                            return "40000";
                    }
                }

                // If func is missing, ToString on the null token throws, and the catch below turns
                // that into "49000".
                string func = jsoninfo["func"].ToString();
                // The body is serialized here for the local functions and again after set_config,
                // and that later string is what is posted and uploaded; an absent body becomes "".
                string Querydata = jsoninfo["body"] == null ? "" : JsonConvert.SerializeObject(jsoninfo["body"]);
                // Hash and LZString are answered locally with no cookies, login or upload, and
                // both wrap their result as {"value":"..."} without escaping it.
                if (func == "Hash")
                {
                    out_data = CommonBase.Crypto.HMacSHA256Helper.Times33Etax(Querydata);
                    out_data = "{\"value\":\"" + out_data + "\"}";
                    return "10000";
                }
                else if (func == "LZString")
                {
                    // Unlike the Hash branch, this reads body directly, so a request without a
                    // body throws here and returns "49000".
                    out_data = CommonBase.Compress.LZString.CompressToBase64(jsoninfo["body"].ToString());
                    out_data = "{\"value\":\"" + out_data + "\"}";
                    return "10000";
                }


                // set_config may add formulaData to jsoninfo["body"], so Querydata is serialized
                // again afterwards.
                if (!set_config(ref jsoninfo, out  errMsg)) return "40003";
                Querydata = jsoninfo["body"] == null ? "" : JsonConvert.SerializeObject(jsoninfo["body"]);
                // The tax number is both the TGC cache key and part of the credential lookup key
                // used on re-login.
                string qysh = jsoninfo["qysh"] == null ? "" : jsoninfo["qysh"].ToString();
                LogHelper.Log(LogFileName, "================企业税号=>" + qysh + "================");
                // A request without a headers object throws here; a missing Method, or any value
                // other than POST in any case, selects the non-POST header set.
                bool is_Post = jsoninfo["headers"]["Method"] != null && jsoninfo["headers"]["Method"].ToString().ToUpper() == "POST";
                // Temporary holder, used only to merge the cached TGC into cookies through add.
                Dictionary<string, string> dZGL_TGC = new Dictionary<string, string>();
                Dictionary<string, string> cookies = set_Dic(jsoninfo, "cookies");
                List<ETaxLogin.TGC> TGCList = new List<ETaxLogin.TGC>();

                // The cache is consulted only when the caller did not send DZSWJ_TGC, so TGCList
                // stays empty for caller-supplied tickets, and that later blocks automatic
                // re-login.
                if (cookies.Where(p => p.Key == "DZSWJ_TGC").ToList().Count == 0)
                {
                    //尝试从本地TGC缓存取
                    TGCList = ETaxLogin.getTGC(qysh);
                    // Only the first cached entry is used, both for the cookie here and for the
                    // credential lookup on re-login.
                    if (TGCList.Count > 0)
                    {
                        LogHelper.Log(LogFileName, "DZSWJ_TGC添加=>" + MaskValue(TGCList.First().dzswjTgc));
                        LogHelper.Log(LogFileName, "data=>" + TGCList.First().data);
                        dZGL_TGC.Add("DZSWJ_TGC", TGCList.First().dzswjTgc);
                        cookies = add(dZGL_TGC, cookies);
                    }
                }
                // Stays true only when the portal reported an expired login and no re-login
                // succeeded; it decides both whether the call is uploaded and whether "40001" is
                // returned.
                bool login_error = false;
                Dictionary<string, string> header = set_Dic(jsoninfo, "headers");
                // Caller headers are combined with the defaults from header_init for this method
                // and site.
                header = add(header_init(is_Post, website), header);
                // Taken before the first post, so the uploaded timing covers any re-login and
                // retry.
                DateTime upload_first_time = DateTime.Now;
                // A ticket is required from either the caller or the cache; without one no request
                // is sent.
                if (cookies.Where(p => p.Key == "DZSWJ_TGC").ToList().Count > 0)
                    LogHelper.Log(LogFileName, "DZSWJ_TGC=>" + MaskValue(cookies.Where(p => p.Key == "DZSWJ_TGC").ToList()[0].Value));
                else
                { LogHelper.Log(LogFileName, "未获取到DZSWJ_TGC"); errMsg = "请先登陆"; return "40003"; }
                LogHelper.Log(LogFileName, "========所有cookies========");
                foreach (var c in cookies)
                {
                    LogHelper.Log(LogFileName, c.Key + "=>" + MaskValue(c.Value));
                }
                // statusCode is filled here and reused in the upload; a retry overwrites it, so
                // the upload reports the last attempt.
                bool isSuccess = HttpPost(out out_data, out errMsg, func, header, set_cookies(cookies), out HttpStatusCode statusCode, Querydata, website);
                LogHelper.Log(LogFileName, "接口返回=>" + out_data);
                //判断登陆是否失效 重新登陆
                if (isSuccess && valid_login_out(out_data))
                {
                    // Entered only when the HTTP call itself succeeded and valid_login_out
                    // recognised the reply as a logged-out response.
                    login_error = true;
                    LogHelper.Log(LogFileName, "判定 登录失效");

                    // Credentials can be found only through the cached entry's account and type,
                    // so a caller-supplied ticket leads straight to "登录失效".
                    if (TGCList.Count > 0)
                    {
                        //尝试从本地数据库取值账号密码，重新登录
                        InternalInterface.QDPT.LoginCache LogObj = new InternalInterface.QDPT.LoginCache();
                        LogObj.qysh = qysh;
                        string msg = "";
                        // The lookup key is the plain concatenation qysh + account + type, with no
                        // separator.
                        InternalInterface.QDPT.QDPTIterface.GetQyxx_local_first(qysh + TGCList.First().account + TGCList.First().type, ref LogObj, ref msg);

                        string out_data_relogin = "";
                        // data is passed by ref and logged afterwards, so the logged value is
                        // whatever re_login leaves in it; on failure errMsg carries re_login's
                        // message and login_error stays true.
                        if (ETaxLogin.re_login(LogObj, ref out_data_relogin, ref data, ref errMsg))
                        {
                            LogHelper.Log(LogFileName, "已重新登录=>" + data);
                            login_error = false;
                            // Remove before Add, because Dictionary.Add throws on a duplicate key,
                            // while Remove on a missing key does nothing.
                            cookies.Remove("DZSWJ_TGC");
                            cookies.Add("DZSWJ_TGC", out_data_relogin);
                            //再次请求
                            LogHelper.Log(LogFileName, "========准备再次请求_所有cookies========");
                            foreach (var c in cookies)
                            {
                                LogHelper.Log(LogFileName, c.Key + "=>" + MaskValue(c.Value));
                            }
                            isSuccess = HttpPost(out out_data, out errMsg, func, header, set_cookies(cookies), out statusCode, Querydata, website);
                            LogHelper.Log(LogFileName, "再次请求_接口返回=>" + out_data);
                        }

                    }
                    else
                    {
                        // errMsg is set, but the result is still "40001", because isSuccess is
                        // true on this path.
                        errMsg = "登录失效";
                    }

                }
                // Expired-login outcomes are never uploaded; a successful retry clears
                // login_error, so the retried call is uploaded instead.
                if (!login_error)
                {
                    // When the HTTP call failed, the outcome is false and keeps HttpPost's errMsg;
                    // otherwise valid_sb judges the reply and replaces errMsg with its own
                    // message.
                    bool SBjg = isSuccess;
                    if (isSuccess)
                        SBjg = valid_sb(out_data, out errMsg);
                    upLoadInfo.upload(2, func, upload_first_time, SBjg, errMsg, DateTime.Now, ((int)statusCode).ToString(), Querydata, out_data);
                }
                // Checked before login_error, so a retry after re-login that fails returns "40002"
                // rather than "40001".
                if (!isSuccess)
                {
                    errMsg = "接口访问失败";
                    return "40002";
                }
                // Reached only with a successful HTTP call whose reply still showed an expired
                // login.
                if (login_error)
                {
                    return "40001";
                }
                return "10000";
            }
            catch (System.Exception e)
            {
                // The full exception text, including the stack trace, goes back to the caller as
                // errMsg.
                errMsg = e.ToString();
                LogHelper.Log(LogFileName, e.ToString());
                return "49000";
            }

        }

        /// <summary>
        /// Keeps the first six characters, so "abcdefgh" gives "abcdef***"; null, empty or values
        /// of six characters or fewer give just "***", so a short value's length is not shown.
        /// </summary>
        private static string MaskValue(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length <= 6) return "***";
            return value.Substring(0, 6) + "***";
        }

        /// <summary>
        /// With no config object, this returns true and an empty msg without changes; each step
        /// runs only when its flag is true, and a false result stops the later steps.
        /// </summary>
        private static bool set_config(ref JObject Querydata, out string msg)
        {
            bool isSuccess = true;
            msg = "";
            if (Querydata["config"] != null)
            {
                List<string> bbs = new List<string>();
                // bbs starts empty and can only be filled by set_sbformdata, so with sbformdata
                // off, formulaData gets no entries.
                if (Querydata["config"]["sbformdata"] != null)
                {
                    // bool.Parse accepts only "true" or "false" in any case; any other flag value
                    // throws, and main returns "49000".
                    if (bool.Parse(Querydata["config"]["sbformdata"].ToString()))
                        isSuccess = set_sbformdata(ref Querydata, out msg, ref bbs);
                }
                // A failed sbformdata step skips formulaData and leaves msg as set_sbformdata set
                // it.
                if (!isSuccess) return isSuccess;
                // Both flags are read independently, so formulaData can run with sbformdata off
                // and then uses an empty bbs.
                if (Querydata["config"]["formulaData"] != null)
                {
                    if (bool.Parse(Querydata["config"]["formulaData"].ToString()))
                        isSuccess = set_formulaData(ref Querydata, bbs);
                }
                if (!isSuccess) return isSuccess;
            }
            return isSuccess;
        }

        /// <summary>
        /// Always returns true; an sbzlDm that matches no case leaves the body unchanged.
        /// </summary>
        private static bool set_formulaData(ref JObject Querydata, List<string> bbs)
        {
            bool isSuccess = true;
            string formulaData = "";
            // A request without body or sbzlDm throws here, and the exception surfaces as "49000"
            // in main.
            switch (Querydata["body"]["sbzlDm"].ToString())
            {
                case "29891":
                    // Builds JSON text by concatenation: each code found in bbs adds a
                    // "code":"constant", entry in a fixed order, and the trailing comma is trimmed
                    // at the end.
                    formulaData = "{";
                    if (bbs.Contains("002")) formulaData += "\"002\":\"NoIgwgjAnABAvDASgeQKoDkAiAKAyqgWWzADYAuSADgEoAaAJmpFpE2niTSz0O03LY0GTFgAl2CFBhz4io8uKGNmIAOITO0nkVXl1SkSFEBmCByndZ2UfQhkTABmoBaG8df0ALMJWrT5rhleVVsyPydnEPcQ72UxY3oArXEoAGoTCFoYOLUEpO51NL9M7MMwY1hJQO1iUPKDFUwK/KCiTFCmhpYwTwcW4mhU8qgfFkxe/rY0ppGc0U9PfpNPdOMAVlXKVwrUq3mHe09jOhzVBf6/Fb8Nvy2/NKszg7Pj0aNPNaWE9IW3s8+qlo/PRUmdYkwALpAA\",";
                    if (bbs.Contains("004")) formulaData += "\"004\":\"NoIgogTAzABAvDASgeQKoDkAiAKMBWAWgGVUBZXANgC4wBGWgSgGo6AWF2vJk8ugDhoQIDADTCQIkADFo8JGizYphHkupT6zDew1dVGgTOFiGE8BApyUGHJCgsIrApDwmzMywmuKZ9mU5lXcUlIPisFWwtnCAB2N0kZMK8IpSiZOODwKFpwm1woCBYoDNME7NyfAqYpYvjwVlYKyL4i2jqpBqbUlpq28QBdIA===\",";
                    if (bbs.Contains("006")) formulaData += "\"006\":\"NoIgYgnABAvFBOB7ArgOwCYAoDOyC2mYAbAFxgAcAlADQBMlI14AjACywIoY76HMAMZZgGYa9RiwCsHJGiyQAtGDZ0GTMLVoyuWXAWUB2MrWZi14Wge1ye+2sONEzEjeWvcNtJZdUvhw911eMGFBEPpfdWErOFluPUJhVjJhJ0jwYTdYnUThJWj0sFZ+QL5JAGpXSszqiELWLWybIv5K1mZComZShKLJMiJ+Z3UDbqaPIgMlInJKogglA350gHFocaCCFdIVqlW2Ht4VgRJj0X3pDcw1hWPWVc1DreYjFZNhkDeYzhsEt4c3mlxEw3lkftw3l4vqt/E9rqFTsIIsDPtE4SskoigeYMWC4lgMXkMQZVsVSscKqDyrjqcI6iiVg1ycVqe1Vl10ax+tshqtRuTJrcZtT5rclr4ALpAA\",";
                    // For bbs ["002","006"] this gives {"002":"…","006":"…"}; for an empty bbs,
                    // "{" plus "}" gives "{}". The result is stored as a string value, not as a
                    // nested object.
                    Querydata["body"]["formulaData"] = formulaData.TrimEnd(',') + "}";
                    break;
                case "29892":
                    // Uses the same 002, 004 and 006 constants as 29891, and also offers 005.
                    formulaData = "{";
                    if (bbs.Contains("002")) formulaData += "\"002\":\"NoIgwgjAnABAvDASgeQKoDkAiAKAyqgWWzADYAuSADgEoAaAJmpFpE2niTSz0O03LY0GTFgAl2CFBhz4io8uKGNmIAOITO0nkVXl1SkSFEBmCByndZ2UfQhkTABmoBaG8df0ALMJWrT5rhleVVsyPydnEPcQ72UxY3oArXEoAGoTCFoYOLUEpO51NL9M7MMwY1hJQO1iUPKDFUwK/KCiTFCmhpYwTwcW4mhU8qgfFkxe/rY0ppGc0U9PfpNPdOMAVlXKVwrUq3mHe09jOhzVBf6/Fb8Nvy2/NKszg7Pj0aNPNaWE9IW3s8+qlo/PRUmdYkwALpAA\",";
                    if (bbs.Contains("004")) formulaData += "\"004\":\"NoIgogTAzABAvDASgeQKoDkAiAKMBWAWgGVUBZXANgC4wBGWgSgGo6AWF2vJk8ugDhoQIDADTCQIkADFo8JGizYphHkupT6zDew1dVGgTOFiGE8BApyUGHJCgsIrApDwmzMywmuKZ9mU5lXcUlIPisFWwtnCAB2N0kZMK8IpSiZOODwKFpwm1woCBYoDNME7NyfAqYpYvjwVlYKyL4i2jqpBqbUlpq28QBdIA===\",";
                    if (bbs.Contains("005")) formulaData += "\"005\":\"NoIgwgjBAEC80CUDyBVAcgEQBQGUUFkswB2ALkgAYBKAGgCYqQbwIAWORVTXAoiAVnIQAHLQZMWATg7J02MHQoBqBRBV069RswUBmGV2x5CC1uTqSx2lnQNy+ulWyeT1urRLC6Kd7pDWQmuLMGFC+RrwYZKHUHiFs4TyEoYKhonEgodLwstwYikr5avlB1vn6OYZJWPlm+ZYZobaV9qGOoayFEK7ljd6JocUQpRIAomEt3MZYo2TjscEg4+yTEYTjguPpi+PZnPajBYdqhyPMhxX7U7yHZocNO8OJ447LSrvvdO47/aszUO9hhkAGITK5rLDAsighbWUErcHVUGCUHbOHdRLAgpYtRYs4gLGXXIQrFmLEPdHNRGgxzwpSg1yEkG/akA0H4gDiYOJ1Q5ZC5sIkXIRPOmXMEXLRQoxfw5BTlajlnK+iTFdDMcop0qpPK5jmFSi5rjl32sHJZuoBXPxAAluVVpjayHbBcw7SKHbw7YI7VK3TLETaCkG1EHbSq/o71aQg1r/TqqnbHO6lHbXEHTRIbRbEwC7fiAJL2+zTAtkIuukBFj0l3hFwRFv1VgM8gsFNtqNuFiOI0vRttx5sJ+xFxzVpRF1xtzPMAs5kcAov4gBSxeuhGXZFXldXNfXWFXglXTdXex5y4KF7UF5XPdFvAvZgvg9Xw+4q8cu6Up+/Xwyy/nd8AVfDIAGk1whUCyHAytwL3SCBFIcCm3As8qlAgoMLUDD8QwolPUIDCzAwwdwLfbBwMcOClFQmi/0WUDAIogEyIyAAZCDqjYsgOMrDj4K4xCOKbDi0PsNiCgktQJPxCT8NrQgJLMCTBw48isA4xx+KUUSdPo6w2KYjSATUjJ8GIRISEKYh3hsqFDWIABaJ0JxszcaJs7izOESzhEKPzRj84E/I5YRnL8gs/OXPzQL8tjhDMsS/B6VxRkZY1JGcqdXGXVxQNcNjJDMiAfD+SgumUeZ6RKw0SucmqK2/GqYJ0kripgMqAUGQFcStKB6s7YCWJMqBivUwIujoQEpvZWq6HqqalyaqayNa/F8AgeS/E2rpXh2mlat0eqxx2j8aJ2zTioEyBOg6QFOjpYV6s6ccv2o/jiv4SyBC6fhAT+5Fav4eq/vrJq/vAv6OP4YqADZvthrpEfGRHQURrlYfqxGi0R1dEfAxGONh4qLM6mzQhs8Y7IgGyuScu0bKLNyafOzyaeKnzOr8tJASCkRarC30J3549zrikRiqS+Rui6VKZYZWrMrTYWcpl2jRLMxRLIKfJKuxeVFGc9tL0wyTFE1jrEVUQo6BOW36XthUjc7e2rzo6Tbc18aNBtqbTgdqalSNxafZvOippkzWtvkL4bdeWPCUNL4jbHWOLyo2O5M1671Rtzpbgdzo5VYI2Xtzx86M6JTNa+sq6D+/I/sOAH66T4Gg1B1uLwh1uJJhxZ8DoeG68R/JkaHh30aHo3sYni98YniTiYHuhSat1ebcpjesVp1ejcZjeLxsjDPNXzXOfX7m6AC6+HZC6+jYi2+Lxi2+JISlepaICwbdSn/ySTkrH+A5fx5R/ipMyRkvDKAwN4d4cDgRwPNBQZycC5zKAAsoRiyhDIUAyGgTi0w0BkAIZWAhAkiGIQIU2AhX80AFHoWoeh+J6HR2qPQsw9DBwEPUgQxw5ClC0MEfpCQaAjIEKYUCRYSBCG8CQGQGRlYZEULkYhGRTYZFfyQAUbRahtH4m0Ww6Y2izDaMHDI9SMjHDKKUJo2xIjmBICMjIvRUjrAAAVZGEHcWQTxlZPEqO8YhTxTZPFf3cQUCJagIn4giUY3gESzARMHJ49SnjHABKUGErJDiQDuKMp46JbiJAAEUvFYBKWQMplYymBIqYhMpTYylfxKQUVpahWn4lafEwgrSzCtMHGU9SZTHC1KUM08ZuSSlGTKR04pzAEDlIQGQRZlZFl1MWYIRZTZFlfwQAUfZah9n4n2T0rA+yzD7MHIs9SizHDrKULsx5uSEBGUWUc+ZIAcDlJwGQb5lZvl1O+YIb5TZvlfxwAUSFahIX4khWcyFZhIWDm+epb5jhAVKHBVi3JOAjLfJhZ8gAKuUolZASWVhJXUklggSVNhJV/IlBQmVqCZfiJlZymVmCZYOEl6kSWOCpUoBlwrclEqMiS1lnyUDlJQGQGVlYZV1JlYIGVTYZVfxQAULVagtX4i1WcrVZgtWDhlepGVjglVKA1da3JKAjIyt1Z8gAauU51ZBXWVldXU11ghXVNldV/Z1BRg1qGDfiYNZzg1mGDYOV16lXWOG9UoQNKbcnOqMq6sNnyADq5Sc1kDzZWPNdS82CDzU2PNX8c0FBrWoGt+Ia1nJrWYGtg483qTzY4EtSgq29tyTmoyeb62fIABprx5MQ2xNkfHjJsssxyvzhU2TlSmmyBaMijovpOvySA/LuL8iUvyCAwo4D8kSvyKA/LOr8jmj+1hR10NcEgVw7jXAlNcAgTKOBXBEtcCgVwzrXA5qKosUdJVEikNsTVPx4yaqrMXTVCl1qaqet7W1MDnEJHQaKXMj5EBENSqddmkdEBN1PD+Dw6DU1UlwamjcxDU0+UoamvG9D+JwNsL4dBjJO0RmPM2ohwVO0LUpp2l28jAkBE2MyWM9ZiHOhCqtcmkt5Ha6IgIX9GRf1PF/TKX9TZiG/o0pQ39X16H+4PogMPDT1noOI08YjMpiNFmY2+YjEliMZWI1dYjPNy8rMTqqAQmyMiZ0szKfOmmiGbIkpXSzV1672aYe3cF/m6isn80aQJ09/M6UoevfzCt5G6EyzsdkiZuzEO/plja1NVbN1a0ozoyJbSDmG0hcoJlygtXKGDcoGteCwO20g/bXROSOn20OYu+2LLbVhvtnWxrvCfb6JyVNTpzz5qwtFVNPVaapoNsa1x2OhicmjNjqcmbgrY4GrTd23Jo71Sjc6CYnJnQ+nPJLoi0VnQjVps6C2xr6nJ2t20Tp1urSDP1xm8Z1uWqzOtxrZZiQT2bOg8RtohzE9WkuenpCjzE8tU+YnjWgLqPV6jdCxvCJNlWnzr3pC2LG8tU2WDeus+w3Uv2Hobu2+ETD2332ae2+TLL232Dbe6+jW6E/zMTk99P8rkzd/T/E1abgMWE3eIuBTjlD5OUNM5QryUF4q63A+1fW4GDqG4wAAukAA==\",";
                    if (bbs.Contains("006")) formulaData += "\"006\":\"NoIgYgnABAvFBOB7ArgOwCYAoDOyC2mYAbAFxgAcAlADQBMlI14AjACywIoY76HMAMZZgGYa9RiwCsHJGiyQAtGDZ0GTMLVoyuWXAWUB2MrWZi14Wge1ye+2sONEzEjeWvcNtJZdUvhw911eMGFBEPpfdWErOFluPUJhVjJhJ0jwYTdYnUThJWj0sFZ+QL5JAGpXSszqiELWLWybIv5K1mZComZShKLJMiJ+Z3UDbqaPIgMlInJKogglA350gHFocaCCFdIVqlW2Ht4VgRJj0X3pDcw1hWPWVc1DreYjFZNhkDeYzhsEt4c3mlxEw3lkftw3l4vqt/E9rqFTsIIsDPtE4SskoigeYMWC4lgMXkMQZVsVSscKqDyrjqcI6iiVg1ycVqe1Vl10ax+tshqtRuTJrcZtT5rclr4ALpAA\",";
                    Querydata["body"]["formulaData"] = formulaData.TrimEnd(',') + "}";
                    break;
                // This report type draws on codes 001 to 003 instead of the 002 and later codes
                // above.
                case "29909":
                    formulaData = "{";
                    if (bbs.Contains("001")) formulaData += "\"001\":\"NoIgogjAnABAvDATgewK4DsAmAKAzqgW2zADYAuSADgEoAaAJmpFpABFp4k0s9DtXy7GgyYsw9AMycUGHOIgBqcfRHM2k6dxyt6inSsZrxAdk2zi9AKwBacSVUsdphDJ46bO+4bH1YLrRbGtvSUDup+XOZO1jqh3uASUv7m4lBKEgAM6YpgEgaibIlmbr4KrJllEnp5YbmUxXISlukk6cZh5fXJbk2VreXt8WAALPQNxNBKkukS6ZRKwxAdo+PsaTqz5ZsS86yLYQBSuuP4RAfkB9B08QDSx904p9g35DdXhyEnfEcSZEfG1wKdy6kR4TzuvzuAMOVXGR0UR3mB0yYRusIez10CmB2JR8WRJDhEmG1mRllREkJGLRJLR5PxiyJrWRxgUyKRwwyqMZ1MpuNZaPmN05hxWGIOizZVW5Y2pkrRS0MAF0gA=\",";
                    if (bbs.Contains("002")) formulaData += "\"002\":\"NoIgogHABAvFBOB7ArgOwCYAowFYC0YAbAQOwA0ATAJQhkgBiOsCKG2OA1AN4A2AzgA8BfAHT8hwAMaJ0AUxgBGAAxKAuiIBuAQx7JZAX0o06YBQGZmSNFkgcwATgLKnCpxSO0GhS6xuFu4sJiggJSMvLKCuraugYeJgrQcFZspmZ2CgAsGZymxKbk1J70JD7W2CQBIaKBYXKKShTROnqGRSYUSmWpiU728QxJLOWMePTEJQP09t029lVCNSF1EUqZzbFtxgzKs9jKC0G10vXKOButUwoKe6YKh0sSJ6uEF3HtOxS3ChQPwU/hBokN5bYrmPb0CAcaZjZz0a6w9wfeGZb7ZXjVf6hZ4Newgq5MZK+facDGLLErRTKfHIhTeInlPJ/Y6A65RTQtd7beGlBk9Spko7LHHXJoczZXIYpLDw9Io6EKTjwiYKQrchQzPk2DXM4WsrI07mdCG9eH9IqqIA\",";
                    if (bbs.Contains("003")) formulaData += "\"003\":\"NoIgwgnABAvFBOB7ArgOwCYAowA4DUYA7AQGwA0ATAJQhngCMALLAihtvQMwH0U/08ADJRp0w9AKwskaLJAC04xiNrgK9aWzkVBPCD3zjCKsRSlwZ7MBUYEK3axRNqSm2dnWKzzsJw0WtbE5da31rHB9Oc1Z3X1tfB04nalVfVwDYv0UoyJw3K0k7EgJOYt9jFLEJPIz2AGdkAFtsRgoALjAJQiofEhqYqxJGRRIJUhIRipoAXSA\",";
                    Querydata["body"]["formulaData"] = formulaData.TrimEnd(',') + "}";
                    break;
                // Offers only 001 and 002, with the same constants as 29909.
                case "29908":
                    formulaData = "{";
                    if (bbs.Contains("001")) formulaData += "\"001\":\"NoIgogjAnABAvDATgewK4DsAmAKAzqgW2zADYAuSADgEoAaAJmpFpABFp4k0s9DtXy7GgyYsw9AMycUGHOIgBqcfRHM2k6dxyt6inSsZrxAdk2zi9AKwBacSVUsdphDJ46bO+4bH1YLrRbGtvSUDup+XOZO1jqh3uASUv7m4lBKEgAM6YpgEgaibIlmbr4KrJllEnp5YbmUxXISlukk6cZh5fXJbk2VreXt8WAALPQNxNBKkukS6ZRKwxAdo+PsaTqz5ZsS86yLYQBSuuP4RAfkB9B08QDSx904p9g35DdXhyEnfEcSZEfG1wKdy6kR4TzuvzuAMOVXGR0UR3mB0yYRusIez10CmB2JR8WRJDhEmG1mRllREkJGLRJLR5PxiyJrWRxgUyKRwwyqMZ1MpuNZaPmN05hxWGIOizZVW5Y2pkrRS0MAF0gA=\",";
                    if (bbs.Contains("002")) formulaData += "\"002\":\"NoIgogHABAvFBOB7ArgOwCYAowFYC0YAbAQOwA0ATAJQhkgBiOsCKG2OA1AN4A2AzgA8BfAHT8hwAMaJ0AUxgBGAAxKAuiIBuAQx7JZAX0o06YBQGZmSNFkgcwATgLKnCpxSO0GhS6xuFu4sJiggJSMvLKCuraugYeJgrQcFZspmZ2CgAsGZymxKbk1J70JD7W2CQBIaKBYXKKShTROnqGRSYUSmWpiU728QxJLOWMePTEJQP09t029lVCNSF1EUqZzbFtxgzKs9jKC0G10vXKOButUwoKe6YKh0sSJ6uEF3HtOxS3ChQPwU/hBokN5bYrmPb0CAcaZjZz0a6w9wfeGZb7ZXjVf6hZ4Newgq5MZK+facDGLLErRTKfHIhTeInlPJ/Y6A65RTQtd7beGlBk9Spko7LHHXJoczZXIYpLDw9Io6EKTjwiYKQrchQzPk2DXM4WsrI07mdCG9eH9IqqIA\",";
                    Querydata["body"]["formulaData"] = formulaData.TrimEnd(',') + "}";
                    break;

            }
            // The flag is never cleared, so callers can only get true from this method.
            return isSuccess;
        }
    }
}
