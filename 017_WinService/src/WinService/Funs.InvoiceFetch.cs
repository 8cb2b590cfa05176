/*
 * Accepts a JSON request, decodes its openkey into a list of "qy" entries, and hands each entry
 * either to getfpxx_list on this thread or to a new background thread running InvoiceWorkItem.Run.
 * Before that, a single-entry request asking for "xx" with getmodel "1" is checked against the
 * device returned by findDevice. Each entry that carries a progress code gets two progress
 * counters sized from its options. All entries share one DeviceContext and one RequestContext. A
 * non-empty PublicVar.JxXxState turns the call into an error reply, and any exception is logged
 * with the raw input and turned into a generic error.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using InterfaceModel;
namespace WinService
{
    partial class Funs
    {
        /// <summary>
        /// 根据查验对象获取发票信息
        /// </summary>
        public string GetInvoiceInfo(string data)
        {
            // Exceptions from the body, such as a "qy" array missing from the decoded key or a
            // missing "qysh" or "fjh" field where one is read, land in the catch and yield the
            // generic error text instead of propagating.
            try
            {
                LogHelper.WriteLine("getfpxx:" + data);
                // Called on every request before the payload is parsed.
                run_server_main();
                InvoiceResponse g = new InvoiceResponse();
                RequestContext rdata = new RequestContext();
                rdata.openrun = JsonConvert.DeserializeObject<openrun>(data);
                // A non-empty JxXxState blocks all work, and its text becomes the reply detail.
                if (string.IsNullOrEmpty(PublicVar.JxXxState))
                {
                    DeviceContext device = new DeviceContext();
                    device.findDeviceRtn = null;//当前授控设备信息
                    // The openkey passes through keymodel, is Base64-decoded as UTF-8 and parsed
                    // as JSON; the "qy" array of that JSON drives both loops below.
                    string key = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(rdata.openrun.openkey)));
                    JObject jx = JObject.Parse(key);
                    int qycount = jx["qy"].Count<JToken>();

                    if (qycount == 1)
                    {
                        JToken j = jx["qy"][0];
                        string qysh = JObject.Parse(j["params"].ToString())["qysh"].ToString();
                        string OptID = j["OptID"].ToString();
                        // Defaults to "0" here, while the progress loop below defaults a missing
                        // getmodel to "1,2,3,4".
                        string getmodel = j["getmodel"] == null || j["getmodel"].ToString() == "" ? "0" : j["getmodel"].ToString();//0:获取jx xx 1:获取jx 2:获取xx
                        string fjh = JObject.Parse(j["params"].ToString())["fjh"].ToString();
                        // Only this combination triggers the device checks; for other single
                        // entries findDeviceRtn stays null and is passed on to the work items as
                        // is.
                        if (OptID.Split(',').ToList().Contains("xx") && getmodel=="1")
                        {
                            // findDeviceRtn was set to null just above, so this lookup runs every
                            // time the check is reached.
                            if (device.findDeviceRtn == null) device.findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                            if (string.IsNullOrEmpty(device.findDeviceRtn.data.qysh))
                            {
                                g.state.detail = "请插入税控设备";
                                g.state.code = (int)RetCode.ErrOth;
                                return JsonConvert.SerializeObject(g);
                            }
                            if (qysh != device.findDeviceRtn.data.qysh)
                            {
                                g.state.detail = "插入的税控设备与请求的不一致";
                                g.state.code = (int)RetCode.ErrOth;
                                return JsonConvert.SerializeObject(g);
                            }
                            // An empty fjh skips the check, and the fjh comparison applies only
                            // when sblx is "0" or "2".
                            if (!string.IsNullOrEmpty(fjh))
                            {
                                if ((device.findDeviceRtn.data.sblx == "0" || device.findDeviceRtn.data.sblx == "2") && fjh != device.findDeviceRtn.data.fjh)
                                {
                                    g.state.detail = "插入的税控设备分机号与请求的不一致";
                                    g.state.code = (int)RetCode.ErrOth;
                                    return JsonConvert.SerializeObject(g);
                                }
                            }
                        }

                    }
                    
                       // With several entries the device is looked up once and shared by all of
                       // them, without the qysh and fjh checks done for a single entry.
                       if (qycount > 1)
                            {
                              if (device.findDeviceRtn == null) device.findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                         }


                    foreach (var item in jx["qy"])
                    {
                        JToken j = item;
                        int innercount = 0;
                        int answer = 0;
                        // Entries without a progress code get no progress counters but are still
                        // dispatched in the next loop.
                        string progresscode = JObject.Parse(j["params"].ToString())["progress"] == null ? "" : JObject.Parse(j["params"].ToString())["progress"].ToString();
                        if (!string.IsNullOrEmpty(progresscode))
                        {
                            string OptID = j["OptID"].ToString();//xx jx yls sbxx
                            string qysh = JObject.Parse(j["params"].ToString())["qysh"].ToString();
                            string getmodel = j["getmodel"] == null || j["getmodel"].ToString() == "" ? "1,2,3,4" : j["getmodel"].ToString();//0:获取jx xx 1:获取jx 2:获取xx 3:获取二维码 4:获取pdf
                            string datamodel = j["datamodel"] == null || j["datamodel"].ToString() == "" ? "0" : j["datamodel"].ToString();//数据返回模式 0:http 1:websocket
                            string entId = JObject.Parse(j["params"].ToString())["entId"] == null ? "" : JObject.Parse(j["params"].ToString())["entId"].ToString();
                            string uesrId = JObject.Parse(j["params"].ToString())["userId"] == null ? "" : JObject.Parse(j["params"].ToString())["userId"].ToString();
                            string fjh = JObject.Parse(j["params"].ToString())["fjh"].ToString();
                            string endtime = JObject.Parse(j["params"].ToString())["jssj"].ToString();
                            string gdmx = j["jxmx"] == null || j["jxmx"].ToString() == "" ? "0" : j["jxmx"].ToString();//0:不获取 1:获取
                            // The default is written back into the JToken inside jx, so the next
                            // loop's innerdata for this entry carries xxdk set to "1".
                            if (j["xxdk"] == null || j["xxdk"].ToString() == "") j["xxdk"] = "1";//xx打开方式 0:API 1:页面 2:二维码
                            string xxdk = j["xxdk"].ToString();//xx打开方式 0:API 1:页面 2:二维码
                            string fs = j["gxzt"] == null || j["gxzt"].ToString() == "" ? "0,1" : j["gxzt"].ToString(); //0:归档  1:取消归档
                            // innercount sizes the type-2 counter and answer the type-1 counter,
                            // and each requested step adds its share. Example: OptID "jx" with
                            // default getmodel "1,2,3,4", datamodel "0", jxmx "0" and gxzt "0,1"
                            // gives answer 3+2+2+3+1+1 = 12 and innercount 1+1 = 2.
                            if (OptID.Split(',').ToList().Contains("xx"))
                            {
                                if (getmodel.Split(',').ToList().Contains("2")) innercount++;//获取xx详情
                                if (xxdk == "0") innercount++;//是否获取api详情
                                if (getmodel.Split(',').ToList().Contains("3")) innercount++;//获取xx二维码
                            }
                            if (OptID.Split(',').ToList().Contains("jx") && getmodel.Split(',').ToList().Contains("2")) answer += 3;
                            // Adds one step per listed gxzt value, so the default "0,1" adds 2.
                            if (OptID.Split(',').ToList().Contains("jx") && getmodel.Split(',').ToList().Contains("4")) answer += fs.Split(',').Count();

                            if (datamodel.Split(',').ToList().Contains("0") && gdmx == "0") answer += 2;

                            // Example for OptID "xx" with all defaults: innercount is already 2
                            // from getmodel "2" and "3", then gains 2+1 here and 1 at the end to
                            // reach 6, while answer gets 2 for datamodel, 1 here and 1 at the end,
                            // making 4.
                            if ((OptID.Split(',').ToList().Contains("jx") && getmodel.Split(',').ToList().Contains("4")) || (getmodel.Split(',').ToList().Contains("1")))
                            {
                                if (OptID.Split(',').ToList().Contains("jx")) answer += 3;//查询获取申报信息 发送邮箱 获取Json文件
                                if (OptID.Split(',').ToList().Contains("xx") && getmodel.Split(',').ToList().Contains("1")) innercount += 2;//下载xml,pdf,查询获取申报信息
                                innercount +=1;
                                answer += 1;
                            }
                            if (OptID.Split(',').ToList().Contains("jx") && getmodel.Split(',').ToList().Contains("5")) answer += 1;//申报撤销
                            if (OptID.Split(',').ToList().Contains("xx") && getmodel.Split(',').ToList().Contains("5")) innercount += 1;
                            // Every entry with a progress code gets one more step on each counter,
                            // whatever its options.
                            answer += 1;
                            innercount += 1;//解析税控
                            Progress.addProgress(progresscode, qysh, 2, 0, "", innercount);//税控内部进度条状态
                            Progress.addProgress(progresscode, qysh, 1, 0, "", answer);//税控机操作进度状态
                        }
                    }
                    foreach (var item in jx["qy"])
                    {
                        JToken j = item;
                        // Reset for each entry, so each thread gets its own delegate bound to its
                        // own work item.
                        ThreadStart threadStart = null;//发白线程运行
                        InvoiceWorkItem data1 = new InvoiceWorkItem();
                        data1.Device = device;
                        data1.Request = rdata;
                        data1.Service2 = this;
                        data1.innerdata = j.ToString();
                        // With runmodel "1" the entries are processed one after another on this
                        // thread, and any returned messages are joined with ";" under code 901;
                        // otherwise each entry gets its own thread and the reply is returned
                        // without waiting for them.
                        if (rdata.openrun.runmodel == "1")
                        {
                            string listdetail = getfpxx_list(data1.innerdata, device.findDeviceRtn, rdata.openrun.runmodel);
                            if (!string.IsNullOrEmpty(listdetail))
                            {
                                g.state.detail = string.IsNullOrEmpty(g.state.detail) ? listdetail : g.state.detail + ";" + listdetail;
                                g.state.code = 901;
                            }
                            
                        }
                        else
                        {
                            if (threadStart == null) threadStart = new ThreadStart(data1.Run);
                            Thread threadSS = new Thread(threadStart);
                            threadSS.Start();
                            // Set for each started thread, so the reply reports Complete as soon
                            // as the threads are launched.
                            g.state.code = (int)RetCode.Complete;
                        }

                    }
                }
                else
                {
                    g.state.code = (int)RetCode.ErrOth;
                    g.state.detail = PublicVar.JxXxState;
                }

                return JsonConvert.SerializeObject(g);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                // The raw request is logged after the exception so the failing input is recorded
                // next to the error.
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
    }
}
