/*
 * Persists one fetched invoice batch and drives two device-related requests. savefpxx_list splits
 * the batch into purchase and sales parts, saves them according to the data-model flags, and
 * records the outcome in a sync log and in per-stage progress. openAlritecC51 decodes a request,
 * checks it against the inserted tax device, resolves the device password, and then starts or
 * queues the invoice assistant. getpzxx decodes a multi-company request, registers progress for
 * each company, and hands each one to getpzxx_list on its own thread, returning before that work
 * ends.
 */
using InterfaceModel;
using JxPublicInterface;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using SelteNia;
using nuonuo;
using Newtonsoft.Json.Linq;

namespace WinService
{
    partial class Funs
    {
        /// <summary>
        /// Splits the batch by type, where "1" is purchase and "2" is sales. The sync log starts at
        /// status "1" and drops to "2" on any save failure, and error collects each failure
        /// message. The final remark and counts go to both progress stages, 1 and 2.
        /// </summary>
        private void savefpxx_list(string resoutid, FPXX FPXXsbak, string progress, string qysh, string kssj, string jssj, string OptID, string bookId, string datamodel, bool stateall, string error, string xxerror, string openkey)
        {
            string msg = "";
            bool xxSuccess = false;
            FPXX FPxx_xx = ModelFunc.find(FPXXsbak, "2");
            FPXX FPxx_jx = ModelFunc.find(FPXXsbak, "1");
            // The count is the sum of the four invoice collections (FPC, JDCFPC, ESCFPC, HYFPC).
            // With 3, 1, 0 and 2 invoices, jxsl is 6.
            int jxsl = FPxx_jx.FPC.fpxx.Count() + FPxx_jx.JDCFPC.fpxx.Count() + FPxx_jx.ESCFPC.fpxx.Count() + FPxx_jx.HYFPC.fpxx.Count();
            int xxsl = FPxx_xx.FPC.fpxx.Count() + FPxx_xx.JDCFPC.fpxx.Count() + FPxx_xx.ESCFPC.fpxx.Count() + FPxx_xx.HYFPC.fpxx.Count();

            if (!string.IsNullOrEmpty(bookId))
            {
                // The backup runs on a separate thread that is not awaited. The method continues
                // at once, and exceptions thrown in that thread are not caught here.
                new Thread(new ThreadStart(delegate ()
                {
                    SaveBackupInvoices(bookId, FPxx_xx, FPxx_jx);
                })).Start();
            }

            updSyncLog syncLog = new updSyncLog();
            syncLog.id = resoutid;
            syncLog.status = "1";

            // Removes the failed direction from OptID so that the summary save later only covers
            // what was fetched. Trace: with "jx,xx" and only the purchase failure text, OptID
            // becomes "xx" and xxSuccess ends true. With both failure texts, it becomes "xx" and
            // then "", because "jx" is gone by the second check.
            if (OptID.Split(',').Contains("jx") && error.Contains("进项获取失败"))
            {
                OptID = OptID.Split(',').Contains("xx") ? "xx" : "";
            }
            if (OptID.Split(',').Contains("xx"))
            {
                if (error.Contains("销项获取失败"))
                {
                    OptID = OptID.Split(',').Contains("jx") ? "jx" : "";
                    QuaneTia.fpRunModel.remove(openkey, false);
                }
                else
                {
                    xxSuccess = true;
                    QuaneTia.fpRunModel.remove(openkey, true);
                }
            }
            // Runs after the removal above, so the run record for openkey holds the counts and the
            // sales success flag from this batch.
            QuaneTia.fpRunModel.save(progress, xxsl.ToString(), jxsl.ToString(), xxSuccess, xxerror, openkey);

            // A "0" in the comma-separated datamodel saves invoice details, and a "1" saves the
            // summary. Both flags may be set.
            if (datamodel.Split(',').Contains("0"))
            {
                LogHelper.WriteLine("FPXXsbak" + FPXXsbak.FPC.fpxx.Count);
                if (!FPCService.addFpxx(FPXXsbak, out msg))
                {
                    syncLog.status = "2";
                    error += msg;
                    if (!string.IsNullOrEmpty(progress))
                    {
                        Progress.addProgress(progress, qysh, 1, 1, "", 1, "", new errorcode() { code = "26", msg = msg });
                        Progress.addProgress(progress, qysh, 2, 1, "", 1, "", new errorcode() { code = "26", msg = msg });
                    }
                }
            }

            if (stateall && datamodel.Split(',').Contains("1"))
            {
                // Parses kssj and jssj with DateTime.Parse, so an unparseable date throws out of
                // this method.
                if (!FPCService.addFphz(FPXXsbak, qysh, DateTime.Parse(kssj), DateTime.Parse(jssj), OptID, out msg))
                {
                    syncLog.status = "2";
                    error += msg;
                    if (!string.IsNullOrEmpty(progress))
                    {
                        Progress.addProgress(progress, qysh, 1, 1, "", 1, "", new errorcode() { code = "26", msg = msg });
                        Progress.addProgress(progress, qysh, 2, 1, "", 1, "", new errorcode() { code = "26", msg = msg });
                    }
                }
            }

            // The company record is written only when tokenadmin yields a non-empty period. A
            // failure here reports code 27 instead of 26.
            string ssq = tokenadmin.getssq(qysh);
            if (!string.IsNullOrEmpty(ssq))
            {
                if (!FPCService.addQyxx(new InterfaceModel.FPCModel.FPCQyxx() { qysh = qysh, ssyf = ssq }, out msg))
                {
                    syncLog.status = "2";
                    error += msg;
                    if (!string.IsNullOrEmpty(progress))
                    {
                        Progress.addProgress(progress, qysh, 1, 1, "", 1, "", new errorcode() { code = "27", msg = msg });
                        Progress.addProgress(progress, qysh, 2, 1, "", 1, "", new errorcode() { code = "27", msg = msg });
                    }
                }
            }

            // An incomplete fetch marks the log as failed even when every save succeeded.
            if (!stateall)
                syncLog.status = "2";
            syncLog.remark = error.Replace(";;", ";");
            // The log is updated only when a sync log id was supplied. The stored sales error text
            // is appended only when no xxerror was passed in.
            if (!string.IsNullOrEmpty(syncLog.id))
            {
                if (string.IsNullOrEmpty(xxerror))
                    syncLog.remark += QuaneTia.fpRunModel.getXXerrorl(progress);
                IXTADOR.IXTADOR_updSyncLog(syncLog);
            }

            if (!string.IsNullOrEmpty(progress))
            {
                string counts = "{\"jxsl\":\"" + jxsl + "\",\"xxsl\":\"" + xxsl + "\"}";
                // A successful run reports an empty remark, and a failed run reports the joined
                // error text. counts takes the form {"jxsl":"6","xxsl":"4"}.
                string remark = syncLog.status == "1" ? "" : syncLog.remark;
                Progress.addProgress(progress, qysh, 1, 1, counts, 0, remark);
                Progress.addProgress(progress, qysh, 2, 1, counts, 0, remark);
                Progress.endProgress(progress, qysh, 1, remark, counts);
                Progress.endProgress(progress, qysh, 2, remark, counts);
            }
        }

        /// <summary>
        /// Every early return keeps code ErrOth and carries a message in detail. Only the "already
        /// running", "downloading" and "launched" paths return Complete.
        /// </summary>
        public string openAlritecC51(string data)
        {
            try
            {
                LogHelper.WriteLine("openAlritecC51:" + data);
                stateRtn rtn = new stateRtn();
                rtn.state.code = (int)RetCode.ErrOth;
                string strPlan = AppDomain.CurrentDomain.BaseDirectory;
                // The payload is first passed through keymodel, then Base64-decoded to UTF-8 JSON.
                // If decoding fails, the catch logs the undecoded input.
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                openAlritecC51 openData = JsonConvert.DeserializeObject<openAlritecC51>(data);
                findDeviceRtn findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                if (string.IsNullOrEmpty(findDeviceRtn.data.qysh))
                {
                    rtn.state.detail = "请先插入税控设备";
                    return JsonConvert.SerializeObject(rtn);
                }
                if (findDeviceRtn.data.qysh != openData.qysh)
                {
                    rtn.state.detail = "请求的企业税号与插入的税控设备不相符";
                    return JsonConvert.SerializeObject(rtn);
                }
                // Device type "4" is matched by device number against the request's fjh field, and
                // other types are matched by extension number.
                if (findDeviceRtn.data.sblx == "4")
                {
                    if (findDeviceRtn.data.sbbh != openData.fjh)
                    {
                        rtn.state.detail = "请求的设备编号与插入的税控设备不相符";
                        return JsonConvert.SerializeObject(rtn);
                    }
                }
                else if (findDeviceRtn.data.fjh != openData.fjh)
                {
                    rtn.state.detail = "请求的分机号与插入的税控设备不相符";
                    return JsonConvert.SerializeObject(rtn);
                }

                string token = "";
                string etaxId = "";
                string settingExtra = "";
                string etaxPwd = "";
                string settingInfo = "";
                string outmsg = "";
                string entId = openData.entId;
                string userId = openData.userId;
                // Remote settings are fetched only when both entId and userId are present.
                // getSetting may fill openData.Equip_Pwd by reference, so the password check below
                // runs after this block. On failure, the detail shows whatever getToken or
                // getSetting left in token.
                if (!string.IsNullOrEmpty(entId) && !string.IsNullOrEmpty(userId))
                {
                    string type = "3";
                    if (!ObbezoSvrInft.getToken(ref token))
                    {
                        rtn.state.detail = token;
                        return JsonConvert.SerializeObject(rtn);
                    }
                    bool ok = ObbezoSvrInft.getSetting(findDeviceRtn.data.sblx, findDeviceRtn.data.sbbh, entId, userId, findDeviceRtn.data.qysh, type, findDeviceRtn.data.fjh, findDeviceRtn.data.sbbh, ref settingInfo, ref etaxId, ref etaxPwd, ref settingExtra, ref openData.Equip_Pwd, ref outmsg, ref token);
                    LogHelper.WriteLine("Etax_Id" + etaxId + ",outmsg" + outmsg);
                    if (!ok)
                    {
                        rtn.state.detail = token;
                        return JsonConvert.SerializeObject(rtn);
                    }
                }

                if (string.IsNullOrEmpty(openData.Equip_Pwd))
                {
                    rtn.state.detail = "请先设置设备口令";
                    return JsonConvert.SerializeObject(rtn);
                }
                // If the assistant process is already running, the method reports success without
                // downloading or launching anything.
                if (ProcHelper.AppExists2("C51InvoiceAssist"))
                {
                    rtn.state.detail = "发票助手已经启动";
                    rtn.state.code = (int)RetCode.Complete;
                    return JsonConvert.SerializeObject(rtn);
                }
                if (string.IsNullOrEmpty(openData.openkey))
                {
                    // When no openkey is given, it defaults to the Base64 of the device password.
                    // This is the key savefpxx_list later uses for the run record.
                    openData.openkey = Convert.ToBase64String(Encoding.UTF8.GetBytes(openData.Equip_Pwd));
                }
                // If a download is in progress, the request is stored in PublicVar.openAlritecC51
                // to be opened once it completes. Only the latest request is kept.
                download_C51(false);
                if (PublicVar.AlritecC51State == "正在下载")
                {
                    PublicVar.openAlritecC51 = openData;
                    rtn.state.code = (int)RetCode.Complete;
                    rtn.state.detail = "此功能正在下载安装,稍后自动开启";
                    return JsonConvert.SerializeObject(rtn);
                }
                // The launch runs on a background task, so Complete only means it was started.
                Task.Factory.StartNew(delegate ()
                {
                    LaunchDownload(strPlan, openData);
                });
                rtn.state.code = (int)RetCode.Complete;
                return JsonConvert.SerializeObject(rtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
       
        public string getpzxx(string data)
        {
            try
            {
                LogHelper.WriteLine("getpzxx:" + data);
                getpzxx rtn = new getpzxx();
                // The device is looked up once, and that same result is shared by every company
                // thread below.
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                getpzxx_data getpzxx_data = JsonConvert.DeserializeObject<getpzxx_data>(data);
                findDeviceRtn findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                foreach (getpzxx_qy q in getpzxx_data.qy)
                {
                    // Each company with a progress id gets a total of eight steps per device plus
                    // three. Two devices give 19. Companies without a progress id are neither
                    // registered nor processed.
                    if (!string.IsNullOrEmpty(q.progress))
                        Progress.addProgress(q.progress, q.qysh, 0, 0, "", q.sksb.Count * 8 + 3, "");
                }

                foreach (getpzxx_qy q in getpzxx_data.qy)
                {
                    if (!string.IsNullOrEmpty(q.progress))
                    {
                        // Each thread gets its own q, because C# scopes foreach variables per
                        // iteration. The method returns Complete without waiting for these
                        // threads.
                        new Thread(new ThreadStart(delegate ()
                        {
                            getpzxx_list(q, findDeviceRtn);
                        })).Start();
                    }
                }
                rtn.state.code = (int)RetCode.Complete;
                return JsonConvert.SerializeObject(rtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }
       
    }
}
