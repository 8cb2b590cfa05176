/*
 * The steps Funs.C51AndInvoiceKinds.cs's commands hand on to: the C51 invoice assistant's download and start through
 * ProDownload.exe (FUNCTION\AlritecC51), a backup of a run's invoices for the book it was asked
 * for (backup\<bookId>.json, in the cloud-book invoice form), and one company's invoice-type
 * query (getpzxx): each device's invoice kinds and stock, sent to the FPC service.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using InterfaceModel;
using SelteNia;
using XxPublicInterface;

namespace WinService
{
    partial class Funs
    {
        const string C51Exe = "C51InvoiceAssist.exe";

        static bool C51Exists(string strPlan)
        {
            return File.Exists(strPlan + "\\FUNCTION\\AlritecC51\\" + C51Exe);
        }

        static void RunProDownload(string strPlan, ProDownload proDown)
        {
            ProcHelper.RunSync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(proDown))));
        }

        /// <summary>
        /// 启动发票助手（已下载时），结束后清除下载状态
        /// </summary>
        static void LaunchDownload(string strPlan, openAlritecC51 openData)
        {
            ProDownloadExd proDown = new ProDownloadExd();
            proDown.name = "AlritecC51";
            proDown.exeplan = GetIniHelpPath(strPlan + "ProDownload.INI", "AlritecC51", "Web_url");
            proDown.sh = openData.qysh;
            proDown.fjh = openData.fjh;
            proDown.openkey = openData.openkey;
            proDown.open = true;
            proDown.hide = openData.hide == "1";
            RunProDownload(strPlan, proDown);
            PublicVar.AlritecC51State = "";
        }

        /// <summary>
        /// 未下载发票助手时下载（失败时切换诺云再试一次），下载完成后若有待开启的请求则开启
        /// </summary>
        static void download_C51(bool usingenuoyun)
        {
            string strPlan = AppDomain.CurrentDomain.BaseDirectory;
            if (PublicVar.AlritecC51State == "正在下载")
                return;
            bool downloading = !C51Exists(strPlan);
            if (!downloading && GetIniHelpPath(strPlan + "ProDownload.INI", "AlritecC51", "prostate") != "downloding")
                return;
            PublicVar.AlritecC51State = "正在下载";
            Task.Factory.StartNew(() =>
            {
                try
                {
                    for (int i = 0; downloading && i < 2 && !C51Exists(strPlan); i++)
                    {
                        ProDownload proDown = new ProDownload();
                        proDown.name = "AlritecC51";
                        proDown.exeplan = GetIniHelpPath(strPlan + "ProDownload.INI", "AlritecC51", "Web_url");
                        if (PublicVar.openAlritecC51 != null)
                            proDown.hide = PublicVar.openAlritecC51.hide == "1";
                        proDown.usingenuoyun = usingenuoyun ? "1" : "";
                        RunProDownload(strPlan, proDown);
                        usingenuoyun = !usingenuoyun;
                    }
                    while (!downloading && GetIniHelpPath(strPlan + "ProDownload.INI", "AlritecC51", "prostate") == "downloding")
                        Thread.Sleep(1000);
                    PublicVar.AlritecC51State = "";
                    if (!C51Exists(strPlan))
                        LogHelper.WriteLine("download_C51=>下载失败");
                    else if (PublicVar.openAlritecC51 != null)
                        LaunchDownload(strPlan, PublicVar.openAlritecC51);
                }
                catch (Exception ex)
                {
                    PublicVar.AlritecC51State = "";
                    LogHelper.WriteLine(ex.ToString());
                }
            });
        }

        /// <summary>
        /// 按账套备份本次取到的销项、进项发票
        /// </summary>
        static void SaveBackupInvoices(string bookId, FPXX FPxx_xx, FPXX FPxx_jx)
        {
            try
            {
                JArray list = new JArray();
                foreach (FPXX fp in new[] { FPxx_xx, FPxx_jx })
                {
                    string json = ModelFunc.FPXXTochange(JsonConvert.SerializeObject(fp), "IXTADOR");
                    if (!string.IsNullOrEmpty(json)) list.Merge(JArray.Parse(json));
                }
                foreach (JObject item in list) item["bookId"] = bookId;
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backup");
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, bookId + ".json"), list.ToString(Formatting.None));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 获取一个企业各设备的票种信息（每天一次），上传设备信息
        /// </summary>
        public void getpzxx_list(getpzxx_qy q, findDeviceRtn findDeviceRtn)
        {
            string error = "";
            bool ok = true;
            try
            {
                if (QuaneTia.fpRunModel.pzneedwork(q.qysh))
                {
                    Progress.addProgress(q.progress, q.qysh, 0, 1, "开始获取票种信息");
                    foreach (SubmitBase sk in q.sksb)
                    {
                        string token = "", etaxid = "", Etax_Id = "", Etax_Pwd = "", quip_id = "", quip_pwd = "", resp = "";
                        if (!string.IsNullOrEmpty(q.entId) && ObbezoSvrInft.getToken(ref token))
                            ObbezoSvrInft.getSetting(sk.sblx, sk.sbbh, q.entId, q.userId, q.qysh, "3", sk.fjh, findDeviceRtn.data.sbbh,
                                ref etaxid, ref Etax_Id, ref Etax_Pwd, ref quip_id, ref quip_pwd, ref resp, ref token);
                        Progress.addProgress(q.progress, q.qysh, 0, 4, "获取票种信息中");
                        qytoken qy = tokenadmin.getqyxx(q.qysh) ?? new qytoken();
                        string err, SaasError, TaxError;
                        SBXX sbxx;
                        bool got = XxInterfaceChoose.FPZL(q.qysh, q.qymc, q.saasaccount, q.saaspwd, Etax_Id, Etax_Pwd, qy.DZSWJ_TGC, sk.fjh, out err, out SaasError, out TaxError, out sbxx);
                        if (got)
                        {
                            foreach (pzsqxx p in sbxx.pzsqxx)
                                sk.fpzlxx.Add(new fpzlxx() { fpzldm = p.fpzl_dm, fpzlmc = p.fpzl_mc, fpxe = p.dzkpxe, kcsl = p.fpkc, lxxe = p.lxxe });
                            sbxx.nsrsbh = q.qysh;
                            sbxx.fjh = sk.fjh;
                            sbxx.sbbh = sk.sbbh;
                            sbxx.sblx = sk.sblx;
                            string uperr;
                            if (!FPCService.addSbxx(sbxx, out uperr)) err += uperr;
                        }
                        else err += TaxError + SaasError;
                        if (!got && string.IsNullOrEmpty(err)) err = "获取票种信息失败";
                        if (!got || !string.IsNullOrEmpty(err)) ok = false;
                        sk.state.code = string.IsNullOrEmpty(err) ? 200 : 900;
                        sk.state.detail = err;
                        if (!string.IsNullOrEmpty(err)) error += err + ";";
                        Progress.addProgress(q.progress, q.qysh, 0, 4, "已获取票种信息", 0, err);
                    }
                    QuaneTia.fpRunModel.savePZ(q.qysh, ok);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                error += "系统异常，请刷新重试或联系管理员";
            }
            Progress.endProgress(q.progress, q.qysh, 0, error, JsonConvert.SerializeObject(q));
        }
    }
}
