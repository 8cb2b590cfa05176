/*
 * Each public handler here takes a request string, turns it into JSON or a typed request, calls
 * one JxInterfaceChoose operation, and returns a JSON-serialized response object. All but JXlogin
 * first unwrap the input with keymodel and then Base64/UTF-8 decoding. The two query handlers copy
 * each returned FPInfoQueryModel into an InvoiceRecord for the reply and also save a converted
 * FPXX through FPCService.addFpxx, either inline or on a separate thread. The confirm handlers
 * send selections to the interface in groups of 20 or in one bulk call, then record them locally
 * in a collection chosen by fplx. SummarizeInvoiceTotals parses ';'-terminated, '='-separated
 * records, and ConfirmSignature builds the four-field form of those records for QRQM. Any
 * exception in a handler is logged and answered with funError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using JxPublicInterface.InterfaceModel;
using JxPublicInterface;
using InterfaceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WinService;
using PublicInterface;
using System.Threading;
using SelteNia;
using Upgrade;
using System.Management;
using inv51intfTools;



namespace WinService
{
    partial class Funs
    {

        /// <summary>
        /// Reads gxzt, qysh and sjlx, plus fpzt and savemodel with defaults. It picks the unpaged
        /// or the paged query by sjlx, fills the InvoiceQueryResponse on success, and always hands
        /// FPxx to FPCService.addFpxx, whether or not the query succeeded.
        /// </summary>
        public string QueryInvoiceUpdates(string data)
        {
            try
            {
                LogHelper.WriteLine("FPGXCX:" + data);
                InvoiceQueryResponse qbFpGxCxRtn = new InvoiceQueryResponse();
                InterfaceModel.FPXX FPxx = new InterfaceModel.FPXX();
                string saveResout = "";
                // data is reassigned to the decoded JSON. The catch block logs data, so it shows
                // the decoded text if the failure came after this line and the raw input if
                // keymodel or the decoding itself threw.
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject detail = JObject.Parse(data);
                // These three keys are required. If one is absent, the indexer yields null,
                // ToString throws, and the catch returns the generic error response.
                string gxzt = detail["gxzt"].ToString();
                string qysh = detail["qysh"].ToString();
                string sjlx = detail["sjlx"].ToString();
                // Optional keys get defaults: fpzt "-1" and savemodel "1". Any savemodel other
                // than "0" means a synchronous save below.
                string fpzt = detail["fpzt"] == null ? "-1" : detail["fpzt"].ToString();
                string savemodel = detail["savemodel"] == null ? "1" : detail["savemodel"].ToString();
                List<FPInfoQueryModel> models = new List<FPInfoQueryModel>();
                bool isok = false;
                // sjlx "1" fetches the whole unpaged set and also builds a jxdq record that is
                // attached to FPxx through setDQ. Any other sjlx value uses the paged WrzFP query,
                // which needs page and pageNums.
                if (sjlx == "1")
                {
                    jxdq dq = new jxdq();
                    dq.dqbz = "1";
                    // Any fpzt that contains "-1", for example "-1" or "0,-1", is stored on dq as
                    // empty. The query calls still receive the raw fpzt.
                    dq.fpzt = fpzt.Contains("-1") ? "" : fpzt;
                    dq.qysh = qysh;
                    if (gxzt == "1")
                    {
                        dq.rzlx += "1,";
                        // Removing "1," before appending it keeps the token from appearing twice.
                        // For example, "1,0," becomes "0," and then "0,1,".
                        dq.gxzt = dq.gxzt.Replace("1,", "") + "1,";
                        // The query fills models and writes its message straight into the
                        // response's state.detail through the out parameter.
                        isok = JxInterfaceChoose.WrzYgxDkFP(qysh, out models, out qbFpGxCxRtn.state.detail, fpzt);
                    }
                    else
                    {
                        dq.gxzt = dq.gxzt.Replace("0,", "") + "0,";
                        isok = JxInterfaceChoose.WrzWgxFP(qysh, out models, out qbFpGxCxRtn.state.detail, fpzt);
                    }
                    // This branch has no paging, so TotalNumber is simply the number of returned
                    // models. dq reaches FPxx only when the query succeeded.
                    if (isok)
                    {
                        qbFpGxCxRtn.data.TotalNumber = models.Count();
                        FPxx = ModelFunc.setDQ(FPxx, dq);
                    }

                }
                else
                {
                    // If page does not parse, TryParse leaves it 0, the response is marked ErrOth,
                    // and execution continues to the query below. The same holds for pageNums.
                    if (!int.TryParse(detail["page"].ToString(), out int page))
                    {
                        qbFpGxCxRtn.state.code = (int)RetCode.ErrOth;
                        qbFpGxCxRtn.state.detail = "page错误";
                    }
                    if (!int.TryParse(detail["pageNums"].ToString(), out int pageNums))
                    {
                        qbFpGxCxRtn.state.code = (int)RetCode.ErrOth;
                        qbFpGxCxRtn.state.detail = "pageNums错误";
                    }
                    // WrzFP returns a single page. TotalNumber comes from its out parameter, not
                    // from models.Count, so it can exceed the number of entries added to fpxx.
                    isok = JxInterfaceChoose.WrzFP(qysh, gxzt, page, pageNums, fpzt, out models, out qbFpGxCxRtn.data.TotalNumber, out qbFpGxCxRtn.state.detail);

                }

                // On success the models are converted twice: once into storage form by serializing
                // them, passing them through changeToFPXX with "JX" and "1", deserializing the
                // result and merging it into FPxx; and once field by field into InvoiceRecord
                // items for the reply.
                if (isok)
                {
                    InterfaceModel.FPXX qfpx = JsonConvert.DeserializeObject<InterfaceModel.FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(models), "JX", "1"));
                    FPxx = ModelFunc.add(FPxx, qfpx);
                    foreach (var item in models)
                    {
                        InvoiceRecord f = new InvoiceRecord();
                        f.fpdm = item.fpdm;
                        f.fphm = item.fphm;
                        f.fpje = item.fpje;
                        f.fplx = item.fplx;
                        f.fpse = item.fpse;
                        f.fpzt = item.fpzt;
                        f.glzt = item.glzt;
                        f.gxsj = item.gxsj;
                        f.gxzt = item.gxzt;
                        f.kprq = item.kprq;
                        f.nsrsbh = item.nsrsbh;
                        f.rzlx = item.rzlx;
                        f.rzzt = item.rzzt;
                        f.xfnsrmc = item.xfnsrmc;
                        f.xfsbh = item.xfsbh;
                        f.xxly = item.xxly;
                        f.yxse = item.yxse;
                        qbFpGxCxRtn.data.fpxx.Add(f);
                    }

                }
                else
                {
                    // A failed query only sets the code. The detail written by the query call
                    // stays in place.
                    qbFpGxCxRtn.state.code = (int)RetCode.ErrOth;
                }
                // savemodel "0" starts a new thread and returns without waiting, so an exception
                // inside addFpxx on that thread is not caught by this try block. The result of
                // addFpxx is ignored in both cases, and saveResout never reaches the response.
                if (savemodel == "0")
                {
                    // The lambda captures FPxx and saveResout. FPxx is not changed after this
                    // point in the method.
                    ThreadStart childref2 = new ThreadStart(() => { FPCService.addFpxx(FPxx, out saveResout); });
                    Thread childThread2 = new Thread(childref2);
                    childThread2.Start();
                }
                else
                {
                    FPCService.addFpxx(FPxx, out saveResout);

                }

                return JsonConvert.SerializeObject(qbFpGxCxRtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Follows the same flow as QueryInvoiceUpdates. It also reads the filters fpdm, fphm,
        /// xfsh, kprqq, kprqz, fplx and glzt, and forwards them to the EXT variants of the three
        /// query calls.
        /// </summary>
        public string QueryInvoiceUpdatesExt(string data)
        {
            try
            {
                LogHelper.WriteLine("FPGXCXEXT:" + data);
                InvoiceQueryResponse qbFpGxCxRtn = new InvoiceQueryResponse();
                InterfaceModel.FPXX FPxx = new InterfaceModel.FPXX();
                string saveResout = "";
                // After this line the catch block logs the decoded JSON instead of the raw
                // request.
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject detail = JObject.Parse(data);
                string gxzt = detail["gxzt"].ToString();
                string qysh = detail["qysh"].ToString();
                string sjlx = detail["sjlx"].ToString();
                string fpzt = detail["fpzt"] == null ? "-1" : detail["fpzt"].ToString();

                // A missing text filter defaults to an empty string. fplx and glzt default to
                // "-1", like fpzt.
                string fpdm = detail["fpdm"] == null ? "" : detail["fpdm"].ToString();
                string fphm = detail["fphm"] == null ? "" : detail["fphm"].ToString();
                string xfsh = detail["xfsh"] == null ? "" : detail["xfsh"].ToString();
                string kprqq = detail["kprqq"] == null ? "" : detail["kprqq"].ToString();
                string kprqz = detail["kprqz"] == null ? "" : detail["kprqz"].ToString();
                string fplx = detail["fplx"] == null ? "-1" : detail["fplx"].ToString();
                string glzt = detail["glzt"] == null ? "-1" : detail["glzt"].ToString();
                string savemodel = detail["savemodel"] == null ? "1" : detail["savemodel"].ToString();
                List<FPInfoQueryModel> models = new List<FPInfoQueryModel>();
                bool isok = false;
                // sjlx "1" takes the unpaged branch, which builds dq; any other value takes the
                // paged branch.
                if (sjlx == "1")
                {
                    jxdq dq = new jxdq();
                    dq.dqbz = "1";
                    dq.fpzt = fpzt.Contains("-1") ? "" : fpzt;
                    dq.qysh = qysh;
                    if (gxzt == "1")
                    {
                        dq.rzlx += "1,";
                        dq.gxzt = dq.gxzt.Replace("1,", "") + "1,";
                        // The filters follow fpzt in the fixed order fpdm, fphm, xfsh, fplx, glzt,
                        // kprqq, kprqz. The callee takes them positionally as strings, so a
                        // swapped pair would still compile.
                        isok = JxInterfaceChoose.WrzYgxDkFPEXT(qysh, out models, out qbFpGxCxRtn.state.detail, fpzt, fpdm, fphm, xfsh, fplx, glzt, kprqq, kprqz);
                    }
                    else
                    {
                        dq.gxzt = dq.gxzt.Replace("0,", "") + "0,";
                        isok = JxInterfaceChoose.WrzWgxFPEXT(qysh, out models, out qbFpGxCxRtn.state.detail, fpzt, fpdm, fphm, xfsh, fplx, glzt, kprqq, kprqz);
                    }
                    if (isok)
                    {
                        qbFpGxCxRtn.data.TotalNumber = models.Count();
                        FPxx = ModelFunc.setDQ(FPxx, dq);
                    }

                }
                else
                {
                    // As in the base query, a bad page or pageNums marks ErrOth but does not stop
                    // the WrzFPEXT call; the failed value is 0.
                    if (!int.TryParse(detail["page"].ToString(), out int page))
                    {
                        qbFpGxCxRtn.state.code = (int)RetCode.ErrOth;
                        qbFpGxCxRtn.state.detail = "page错误";
                    }
                    if (!int.TryParse(detail["pageNums"].ToString(), out int pageNums))
                    {
                        qbFpGxCxRtn.state.code = (int)RetCode.ErrOth;
                        qbFpGxCxRtn.state.detail = "pageNums错误";
                    }
                    // The paged call puts the same filter list after its out parameters, in the
                    // same order.
                    isok = JxInterfaceChoose.WrzFPEXT(qysh, gxzt, page, pageNums, fpzt, out models, out qbFpGxCxRtn.data.TotalNumber, out qbFpGxCxRtn.state.detail, fpdm, fphm, xfsh, fplx, glzt, kprqq, kprqz);

                }

                // The same double conversion as the base query: storage FPXX merged into FPxx, and
                // InvoiceRecord items for the reply.
                if (isok)
                {
                    InterfaceModel.FPXX qfpx = JsonConvert.DeserializeObject<InterfaceModel.FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(models), "JX", "1"));
                    FPxx = ModelFunc.add(FPxx, qfpx);
                    foreach (var item in models)
                    {
                        InvoiceRecord f = new InvoiceRecord();
                        f.fpdm = item.fpdm;
                        f.fphm = item.fphm;
                        f.fpje = item.fpje;
                        f.fplx = item.fplx;
                        f.fpse = item.fpse;
                        f.fpzt = item.fpzt;
                        f.glzt = item.glzt;
                        f.gxsj = item.gxsj;
                        f.gxzt = item.gxzt;
                        f.kprq = item.kprq;
                        f.nsrsbh = item.nsrsbh;
                        f.rzlx = item.rzlx;
                        f.rzzt = item.rzzt;
                        f.xfnsrmc = item.xfnsrmc;
                        f.xfsbh = item.xfsbh;
                        f.xxly = item.xxly;
                        f.yxse = item.yxse;
                        qbFpGxCxRtn.data.fpxx.Add(f);
                    }

                }
                else
                {
                    qbFpGxCxRtn.state.code = (int)RetCode.ErrOth;
                }
                // The save runs whatever isok is. "0" detaches it onto a thread; any other value
                // blocks until addFpxx returns.
                if (savemodel == "0")
                {
                    ThreadStart childref2 = new ThreadStart(() => { FPCService.addFpxx(FPxx, out saveResout); });
                    Thread childThread2 = new Thread(childref2);
                    childThread2.Start();
                }
                else
                {
                    FPCService.addFpxx(FPxx, out saveResout);

                }
                return JsonConvert.SerializeObject(qbFpGxCxRtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Deserializes a ConfirmDeductionRequest and sends its GxFp selections for qysh to DkGX in
        /// groups of 20. Once every group has been accepted, it stores each invoice locally. An
        /// empty list returns Complete without calling the interface.
        /// </summary>
        public string ConfirmInvoiceSelection(string data)
        {
            try
            {
                LogHelper.WriteLine("QRGX:" + data);
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                stateRtn stateRtn = new stateRtn();
                ConfirmDeductionRequest gxfp = JsonConvert.DeserializeObject<ConfirmDeductionRequest>(data);

                // A missing GxFp leaves fps null, and fps.Count then throws into the catch.
                List<FPGXReqModel> fps = gxfp.GxFp;
                if (fps.Count == 0)
                {
                    stateRtn.state.code = (int)RetCode.Complete;
                    return JsonConvert.SerializeObject(stateRtn);
                }
                List<FPGXReqModel> models = new List<FPGXReqModel>();
                for (int i = 0; i < fps.Count; i++)
                {
                    models.Add(fps[i]);
                    // The batch is sent after every 20th item. For example, 45 items give calls at
                    // i = 19 and i = 39 with 20 items each, and the remaining 5 go in the call
                    // after the loop.
                    if ((i + 1) % 20 == 0) //每20次执行一次
                    {
                        // The first rejected group ends the method with a prefixed message. Groups
                        // sent before it are not undone here, and nothing is recorded locally.
                        if (!JxInterfaceChoose.DkGX(gxfp.qysh, models, out stateRtn.state.detail))
                        {
                            stateRtn.state.code = (int)RetCode.ErrOth;
                            stateRtn.state.detail = "确认勾选失败:" + stateRtn.state.detail + ";";
                            return JsonConvert.SerializeObject(stateRtn);
                        }
                        // A new list starts the next group instead of clearing the one just passed
                        // to DkGX.
                        models = new List<FPGXReqModel>();
                    }
                }
                //列表中剩余状态更新
                if (models.Count > 0)
                {
                    if (!JxInterfaceChoose.DkGX(gxfp.qysh, models, out stateRtn.state.detail))
                    {
                        stateRtn.state.code = (int)RetCode.ErrOth;
                        stateRtn.state.detail = "确认勾选失败:" + stateRtn.state.detail + ";";
                        return JsonConvert.SerializeObject(stateRtn);
                    }
                }
                // The local record is written only while state.code equals 200. Nothing on the
                // success path above sets the code, so this depends on the value a new stateRtn
                // starts with.
                if (stateRtn.state.code == 200)
                {
                    InterfaceModel.FPXX qfpx = new InterfaceModel.FPXX();
                    foreach (var item in fps)
                    {
                        // fplx picks the collection. "02" goes to HYFPC as hyfp, "03" to JDCFPC as
                        // jdcfp, "15" to ESCFPC as escfp (which stores qysh in gfdm rather than
                        // gfsh), and every other value to FPC as fpxx.
                        switch (item.fplx)
                        {
                            case "02":
                                InterfaceModel.hyfp f10 = new InterfaceModel.hyfp();
                                f10.fpdm = item.fpdm;
                                f10.fphm = item.fphm;
                                f10.kprq = item.kprq;
                                f10.yxse = item.yxse;
                                f10.gxzt = item.gxzt;
                                f10.gfsh = gxfp.qysh;
                                f10.jxxbs = "1";
                                // gxsj is stamped with PublicVar.getTime only when the item's gxzt
                                // is "1"; otherwise it is left unset.
                                if (item.gxzt == "1")
                                    f10.gxsj = PublicVar.getTime().ToString("yyyy-MM-dd HH:mm:ss");
                                qfpx.HYFPC.fpxx.Add(f10);
                                break;
                            case "03":
                                InterfaceModel.jdcfp f03 = new InterfaceModel.jdcfp();
                                f03.fpdm = item.fpdm;
                                f03.fphm = item.fphm;
                                f03.kprq = item.kprq;
                                f03.yxse = item.yxse;
                                f03.gxzt = item.gxzt;
                                f03.gfsh = gxfp.qysh;
                                f03.jxxbs = "1";
                                if (item.gxzt == "1")
                                    f03.gxsj = PublicVar.getTime().ToString("yyyy-MM-dd HH:mm:ss");
                                qfpx.JDCFPC.fpxx.Add(f03);
                                break;
                            case "15":
                                InterfaceModel.escfp f15 = new InterfaceModel.escfp();
                                f15.fpdm = item.fpdm;
                                f15.fphm = item.fphm;
                                f15.kprq = item.kprq;
                                f15.yxse = item.yxse;
                                f15.gxzt = item.gxzt;
                                f15.gfdm = gxfp.qysh;
                                f15.jxxbs = "1";
                                if (item.gxzt == "1")
                                    f15.gxsj = PublicVar.getTime().ToString("yyyy-MM-dd HH:mm:ss");
                                qfpx.ESCFPC.fpxx.Add(f15);
                                break;
                            default:
                                InterfaceModel.fpxx f04 = new InterfaceModel.fpxx();
                                f04.fpdm = item.fpdm;
                                f04.fphm = item.fphm;
                                f04.kprq = item.kprq;
                                f04.yxse = item.yxse;
                                f04.gxzt = item.gxzt;
                                f04.gfsh = gxfp.qysh;
                                f04.jxxbs = "1";
                                if (item.gxzt == "1")
                                    f04.gxsj = PublicVar.getTime().ToString("yyyy-MM-dd HH:mm:ss");
                                qfpx.FPC.fpxx.Add(f04);
                                break;
                        }
                    }
                    // If the local save fails, the code becomes ErrOth and the save message
                    // replaces detail, even though the interface already accepted every group.
                    if (!FPCService.addFpxx(qfpx, out stateRtn.state.detail))
                        stateRtn.state.code = (int)RetCode.ErrOth;
                }
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Tries one bulk PLDKGX call first. If that call fails, it falls back to the grouped
        /// ConfirmInvoiceSelection path and adopts that path's state when it succeeds.
        /// </summary>
        public string BatchConfirmInvoiceSelection(string data)
        {
            try
            {
                LogHelper.WriteLine("PLQRGX:" + data);
                // The still-encoded input is kept because ConfirmInvoiceSelection does its own
                // keymodel and Base64 decoding and must receive the original string.
                string ofdata = data;
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                stateRtn stateRtn = new stateRtn();
                ConfirmDeductionRequest gxfp = JsonConvert.DeserializeObject<ConfirmDeductionRequest>(data);

                List<FPGXReqModel> fps = gxfp.GxFp;
                if (fps.Count == 0)
                {
                    stateRtn.state.code = (int)RetCode.Complete;
                    return JsonConvert.SerializeObject(stateRtn);
                }

                // PLDKGX writes its message into state.detail through the out parameter.
                if (!JxInterfaceChoose.PLDKGX(gxfp.qysh, fps, out stateRtn.state.detail))
                {
                    // The fallback resends the whole list in groups of 20 and does its own local
                    // save, so the else branch below does not run for this case.
                    stateRtn osr = JsonConvert.DeserializeObject<stateRtn>(ConfirmInvoiceSelection(ofdata));
                    if (osr.state.code != 200)
                    {
                        stateRtn.state.code = (int)RetCode.ErrOth;
                        // When the fallback also fails, the reported detail is PLDKGX's message,
                        // not the fallback's.
                        stateRtn.state.detail = "批量确认勾选失败:" + stateRtn.state.detail + ";";
                        return JsonConvert.SerializeObject(stateRtn);
                    }
                    else
                        stateRtn.state = osr.state;
                }
                else
                {
                    // As in ConfirmInvoiceSelection, local recording happens only while state.code
                    // is still 200, using the same fplx-to-collection mapping.
                    if (stateRtn.state.code == 200)
                    {
                        InterfaceModel.FPXX qfpx = new InterfaceModel.FPXX();
                        foreach (var item in fps)
                        {
                            switch (item.fplx)
                            {
                                case "02":
                                    InterfaceModel.hyfp f10 = new InterfaceModel.hyfp();
                                    f10.fpdm = item.fpdm;
                                    f10.fphm = item.fphm;
                                    f10.kprq = item.kprq;
                                    f10.yxse = item.yxse;
                                    f10.gxzt = item.gxzt;
                                    f10.gfsh = gxfp.qysh;
                                    f10.jxxbs = "1";
                                    if (item.gxzt == "1")
                                        f10.gxsj = PublicVar.getTime().ToString("yyyy-MM-dd HH:mm:ss");
                                    qfpx.HYFPC.fpxx.Add(f10);
                                    break;
                                case "03":
                                    InterfaceModel.jdcfp f03 = new InterfaceModel.jdcfp();
                                    f03.fpdm = item.fpdm;
                                    f03.fphm = item.fphm;
                                    f03.kprq = item.kprq;
                                    f03.yxse = item.yxse;
                                    f03.gxzt = item.gxzt;
                                    f03.gfsh = gxfp.qysh;
                                    f03.jxxbs = "1";
                                    if (item.gxzt == "1")
                                        f03.gxsj = PublicVar.getTime().ToString("yyyy-MM-dd HH:mm:ss");
                                    qfpx.JDCFPC.fpxx.Add(f03);
                                    break;
                                case "15":
                                    InterfaceModel.escfp f15 = new InterfaceModel.escfp();
                                    f15.fpdm = item.fpdm;
                                    f15.fphm = item.fphm;
                                    f15.kprq = item.kprq;
                                    f15.yxse = item.yxse;
                                    f15.gxzt = item.gxzt;
                                    f15.gfdm = gxfp.qysh;
                                    f15.jxxbs = "1";
                                    if (item.gxzt == "1")
                                        f15.gxsj = PublicVar.getTime().ToString("yyyy-MM-dd HH:mm:ss");
                                    qfpx.ESCFPC.fpxx.Add(f15);
                                    break;
                                default:
                                    InterfaceModel.fpxx f04 = new InterfaceModel.fpxx();
                                    f04.fpdm = item.fpdm;
                                    f04.fphm = item.fphm;
                                    f04.kprq = item.kprq;
                                    f04.yxse = item.yxse;
                                    f04.gxzt = item.gxzt;
                                    f04.gfsh = gxfp.qysh;
                                    f04.jxxbs = "1";
                                    if (item.gxzt == "1")
                                        f04.gxsj = PublicVar.getTime().ToString("yyyy-MM-dd HH:mm:ss");
                                    qfpx.FPC.fpxx.Add(f04);
                                    break;
                            }
                        }
                        // A failed local save turns the response into ErrOth with the save
                        // message, after the bulk call has already succeeded.
                        if (!FPCService.addFpxx(qfpx, out stateRtn.state.detail))
                            stateRtn.state.code = (int)RetCode.ErrOth;
                    }
                }
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Calls FPSQTJ for qysh and tjbz. It puts sqtjsj in the response and parses two record
        /// strings into tjjg and qrqmtjjg lists. tjbz "0" additionally resets rzzt for the qysh.
        /// </summary>
        public string SummarizeInvoiceTotals(string data)
        {
            try
            {
                LogHelper.WriteLine("TJ:" + data);
                StatisticsResponse Rtn = new StatisticsResponse();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject dataJson = JObject.Parse(data);
                // tjbz and qysh are required; a missing key throws and gives the generic error
                // response.
                string tjbz = dataJson["tjbz"].ToString();
                string qysh = dataJson["qysh"].ToString();
                string jzmxxx = null;
                string zjmxxx = null;
                if (JxInterfaceChoose.FPSQTJ(qysh, tjbz, out Rtn.data.sqtjsj, out jzmxxx, out zjmxxx, out Rtn.state.detail))
                {
                    if (!string.IsNullOrEmpty(jzmxxx))
                    {
                        string[] jzs = jzmxxx.Split(';');
                        // The loop stops before the last segment, so each record must end with
                        // ';'. For example, "a=b=c=d=e=f=g;" splits into the record and a trailing
                        // empty string, and only the record is read. A final record without a ';'
                        // is dropped.
                        for (int i = 0; i < jzs.Length - 1; i++)
                        {
                            string[] jz = jzs[i].Split('=');
                            // Only records with exactly seven fields are kept, in the order fplx,
                            // dkfpfs, dkzje, dkzyxse, bdkfpfs, bdkzje, bdkzyxse. Others are
                            // skipped silently.
                            if (jz.Length == 7)
                            {
                                tjjg tj = new tjjg();
                                tj.fplx = jz[0];
                                tj.dkfpfs = jz[1];
                                tj.dkzje = jz[2];
                                tj.dkzyxse = jz[3];
                                tj.bdkfpfs = jz[4];
                                tj.bdkzje = jz[5];
                                tj.bdkzyxse = jz[6];
                                Rtn.data.tjjg.Add(tj);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(zjmxxx))
                    {
                        string[] zjs = zjmxxx.Split(';');
                        // The same trailing-';' rule applies to this string.
                        for (int i = 0; i < zjs.Length - 1; i++)
                        {
                            string[] zj = zjs[i].Split('=');
                            // Four-field records map to fplx, fpfs, zje and zyxse. This is the
                            // format ConfirmSignature rebuilds from qrqmtjjg before signing.
                            if (zj.Length == 4)
                            {
                                SignatureStatistic qr = new SignatureStatistic();
                                qr.fplx = zj[0];
                                qr.fpfs = zj[1];
                                qr.zje = zj[2];
                                qr.zyxse = zj[3];
                                Rtn.data.qrqmtjjg.Add(qr);
                            }
                        }
                    }
                    if (tjbz == "0")
                    {
                        // A failed update sets ErrOth and its message, but the parsed results stay
                        // in the response. ConfirmSignature sets the same field to "1" after a
                        // successful signature.
                        if (!FPCService.updateRzztByQysh(qysh, "0", out Rtn.state.detail))
                            Rtn.state.code = (int)RetCode.ErrOth;
                    }
                }
                else
                {
                    Rtn.state.code = (int)RetCode.ErrOth;
                }
                return JsonConvert.SerializeObject(Rtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Requires a password. It looks up ssq for qysh and refuses to sign when ssq equals the
        /// current year and month. It then joins the qrqmtjjg entries into one record string and
        /// passes it with the password to JxInterfaceChoose.QRQM.
        /// </summary>
        public string ConfirmSignature(string data)
        {
            try
            {
                // Unlike the other decoded handlers, neither this log line nor the catch block
                // writes the request data.
                LogHelper.WriteLine("QRQM");
                stateRtn stateRtn = new stateRtn();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                QRQM gxfp = JsonConvert.DeserializeObject<QRQM>(data);
                string jzxx = "";
                if (string.IsNullOrEmpty(gxfp.password))
                {
                    stateRtn.state.code = (int)RetCode.ErrOth;
                    stateRtn.state.detail = "密码不能为空";
                    return JsonConvert.SerializeObject(stateRtn);
                }
                // The cached ssq from tokenadmin is tried first; UPssq is asked only when that
                // value is empty.
                string ssq = tokenadmin.getssq(gxfp.qysh);
                if (string.IsNullOrEmpty(ssq))
                {
                    // The UPssq request is the Base64 of UTF-8 JSON {"qysh": ...}. Only a 200
                    // reply supplies ssq.
                    string plainnsrsbh = "{\"qysh\":\"" + gxfp.qysh + "\"}";
                    plainnsrsbh = Convert.ToBase64String(Encoding.UTF8.GetBytes(plainnsrsbh));
                    PeriodQueryResponse rtnssq = JsonConvert.DeserializeObject<PeriodQueryResponse>(UPssq(plainnsrsbh));
                    if (rtnssq.state.code == 200)
                    {
                        ssq = rtnssq.data.ssq;
                    }
                }
                // If ssq is still empty, the period check is skipped and signing continues.
                if (!string.IsNullOrEmpty(ssq))
                {
                    // ssq is compared with DateTime.Now formatted as yyyyMM. The message shows
                    // only the month number.
                    if (ssq == DateTime.Now.ToString("yyyyMM"))
                    {
                        stateRtn.state.code = (int)RetCode.ErrOth;
                        stateRtn.state.detail = "当前所属期为" + DateTime.Now.Month + "月，不能签名";
                        return JsonConvert.SerializeObject(stateRtn);
                    }
                }
                foreach (var item in gxfp.qrqmtjjg)
                {
                    // Each entry becomes "fplx=fpfs=zje=zyxse;". For example, two entries give two
                    // ';'-terminated records, the four-field format SummarizeInvoiceTotals parses.
                    jzxx += item.fplx + "=" + item.fpfs + "=" + item.zje + "=" + item.zyxse + ";";
                }
                // jzxx is both the input and an out argument. The value written back is not read
                // afterwards.
                if (!JxInterfaceChoose.QRQM(gxfp.qysh, jzxx, gxfp.password, out jzxx, out stateRtn.state.detail))
                {
                    stateRtn.state.code = (int)RetCode.ErrOth;
                    // A generic message is used only when QRQM reports no detail of its own.
                    if (string.IsNullOrEmpty(stateRtn.state.detail))
                        stateRtn.state.detail = "签名失败";
                }
                else
                {
                    // After a successful signature, rzzt for the qysh is set to "1". The update's
                    // result is ignored apart from its message, which replaces detail, and the
                    // code is left as it was.
                    FPCService.updateRzztByQysh(gxfp.qysh, "1", out stateRtn.state.detail);
                }
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Makes sure a token exists for qysh, logging in through JXloginless if getqytoken returns
        /// none. It then asks QRQMIsSet and maps sfsjwbx "0" to code 400 and an interface failure
        /// to ErrOth. Any other outcome leaves the code unchanged.
        /// </summary>
        public string QRQMIsSet(string data)
        {
            try
            {
                LogHelper.WriteLine("QRQMIsSet");
                stateRtn stateRtn = new stateRtn();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject dataJson = JObject.Parse(data);
                string qysh = dataJson["qysh"].ToString();
                // The credential keys are optional and become null when absent; dqbm defaults to
                // "1300".
                string EtaxCardId = dataJson["EtaxCardId"] == null ? null : dataJson["EtaxCardId"].ToString();
                string EtaxPwd = dataJson["EtaxPwd"] == null ? null : dataJson["EtaxPwd"].ToString();
                string DZSWJ_TGC = dataJson["DZSWJ_TGC"] == null ? null : dataJson["DZSWJ_TGC"].ToString();
                string dqbm = dataJson["dqbm"] == null ? "1300" : dataJson["dqbm"].ToString();
                // detail is passed by ref, so a message from the token lookup or the login attempt
                // ends up in the response.
                qytoken tdyh = tokenadmin.getqytoken(qysh, ref stateRtn.state.detail, EtaxCardId, EtaxPwd, DZSWJ_TGC);
                if (tdyh == null || string.IsNullOrEmpty(tdyh.token))
                {
                    // A login is attempted only when there is no token object or its token is
                    // empty. If that login fails, the method returns before the QRQMIsSet query.
                    if (!JXloginless(null, qysh, EtaxCardId, EtaxPwd, "", ref stateRtn.state.detail, DZSWJ_TGC, dqbm))
                    {
                        stateRtn.state.code = (int)RetCode.ErrOth;
                        return JsonConvert.SerializeObject(stateRtn);
                    }
                }

                string sfsjwbx = "";
                // QRQMIsSet overwrites detail with its own message through the out parameter.
                if (JxInterfaceChoose.QRQMIsSet(qysh, out sfsjwbx, out stateRtn.state.detail))
                {
                    // The literal 400 is used here rather than a RetCode member, so callers can
                    // tell this answer apart from an interface failure.
                    if (sfsjwbx == "0")
                        stateRtn.state.code = 400;

                }
                else
                    stateRtn.state.code = (int)RetCode.ErrOth;
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// data is parsed as plain JSON, without keymodel or Base64 decoding. It logs in directly
        /// with the given credentials when they are present; otherwise it looks up a device and its
        /// settings and logs in with those. The result is only a state, whose detail on failure is
        /// the token variable's text.
        /// </summary>
        public string JXlogin(findDeviceRtn findDeviceRtn, string data)
        {
            try
            {
                stateRtn stateRtn = new stateRtn();
                JObject qr = JObject.Parse(data);
                string key = "";
                string outpublicinterfaceurl = "";
                string outinterfacesetting = "";
                string jg = "";
                string entid = qr["entId"] == null ? "" : qr["entId"].ToString();
                string caid = qr["userId"] == null ? "" : qr["userId"].ToString();
                string EtaxCardId = qr["EtaxCardId"] == null ? "" : qr["EtaxCardId"].ToString();
                string EtaxPwd = qr["EtaxPwd"] == null ? "" : qr["EtaxPwd"].ToString();
                string DZSWJ_TGC = qr["DZSWJ_TGC"] == null ? "" : qr["DZSWJ_TGC"].ToString();
                string devicepwd = qr["Equip_Pwd"] == null ? "" : qr["Equip_Pwd"].ToString();
                // dqbm defaults to "1300", the same default QRQMIsSet uses.
                string dqbm = qr["dqbm"] == null ? "1300" : qr["dqbm"].ToString();
                string logtype = "3";
                bool isok = false;
                string token = "";
                // && binds tighter than ||, so either the EtaxCardId and EtaxPwd pair or a
                // DZSWJ_TGC on its own is enough for the direct path.
                if (!string.IsNullOrEmpty(EtaxCardId) && !string.IsNullOrEmpty(EtaxPwd) || !string.IsNullOrEmpty(DZSWJ_TGC))
                {
                    // qysh is required and is trimmed before use. No device information is passed
                    // on this path.
                    isok = JXloginless(null, qr["qysh"].ToString().Trim(), EtaxCardId, EtaxPwd, devicepwd, ref token, DZSWJ_TGC, dqbm);
                }
                else
                {
                    // findDevice("") is used when the caller gives no device. If the found
                    // device's qysh differs from the requested one, it is replaced by a new
                    // findDeviceRtn, so sblx, sbbh and fjh then come from that object's defaults.
                    if (findDeviceRtn == null)
                        findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                    if (findDeviceRtn.data.qysh != qr["qysh"].ToString())
                    {
                        findDeviceRtn = new findDeviceRtn();
                    }
                    findDeviceRtn.data.qysh = qr["qysh"].ToString();
                    // A token is fetched first. getSetting then refills the URL, credentials, key,
                    // device password, DZSWJ_TGC and token through its ref parameters.
                    isok = ObbezoSvrInft.getToken(ref token);
                    if (isok)
                    {
                        isok = ObbezoSvrInft.getSetting(findDeviceRtn.data.sblx, findDeviceRtn.data.sbbh, entid, caid, findDeviceRtn.data.qysh, logtype, findDeviceRtn.data.fjh, findDeviceRtn.data.sbbh, ref outpublicinterfaceurl, ref EtaxCardId, ref EtaxPwd, ref key, ref devicepwd, ref DZSWJ_TGC, ref token);
                        // The login proceeds when getSetting succeeded or at least returned a
                        // device password. DZSWJ_TGC is passed as an empty string here, even if
                        // getSetting supplied one.
                        if (isok || !string.IsNullOrEmpty(devicepwd))
                        {
                            isok = JXloginless(findDeviceRtn, qr["qysh"].ToString().Trim(), EtaxCardId, EtaxPwd, devicepwd, ref token, "", dqbm);
                        }
                    }
                }
                // token is shared by ref across getToken, getSetting and JXloginless, so whatever
                // the last call left in it is reported as the failure detail.
                if (!isok)
                {
                    stateRtn.state.code = (int)RetCode.ErrOth;
                    stateRtn.state.detail = token;
                }

                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
    }
}
