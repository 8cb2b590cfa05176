/*
 * The HeBei e-tax queries of invoices issued on the taxpayer's behalf (代开发票) and of tax payments:
 * the request list of a date window (dkxx_list), one request's detail (dkxx_Detail) and the payment
 * status (query_jkzt). Each posts its JSON with the DZSWJ_TGC login ticket to the bureau address
 * (033 tokenadmin.EtaxHost, the EtaxHost setting) and reads the reply envelope; the list and the
 * details are stored in the taxpayer's local database (SQLAdmin tables dkxx_list, dkxx_detail and
 * dkxx_detail_mx).
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using InterfaceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax
{
    public class DeductibleInvoices
    {
        private static string LogFileName = "DeductibleInvoices";

        public class DeductionList : etaxbase
        {
            public List<dkxx_value> value = new List<dkxx_value>();
        }

        /// <summary>
        /// 代开申请列表的一行（列名即 dkxx_list 表的列）
        /// </summary>
        public class dkxx_value
        {
            public string fpdm = "", fphm = "", sqzt = "", sqxh = "", sqrq = "", kpje = "", dkfplbdm = "", dkfplbmc = "",
                dksquuid = "", ghfnsrsbh = "", ghfnsrmc = "", xfsh = "", sqrxm = "", ybsfe = "", kjbz = "";
        }

        public class dkxx_detail : etaxbase
        {
            public dkxx_detail_value value = new dkxx_detail_value();
        }

        /// <summary>
        /// 代开申请明细：表头（dkxx_detail 表）与货物劳务行（dkxx_detail_mx 表）
        /// </summary>
        public class dkxx_detail_value
        {
            public string lzfpdm = "", lzfphm = "", dkfplbmc = "", dkfplbdm = "", dksquuid = "", sqzt = "", sqxh = "", kjrq = "",
                xhfnsrsbh = "", xhfnsrmc = "", ghfnsrsbh = "", ghfnsrmc = "", jehj = "", sehj = "", jshj = "", bz = "";
            public List<hwlwxx> hwlwxxDtoList = new List<hwlwxx>();
        }

        public class hwlwxx
        {
            public string hwlwmc = "", ggxh = "", jldwmc = "", slv = "", je = "", se = "", xse = "";
        }

        public class PaymentStatus : etaxbase
        {
            public JToken value;
        }

        private static bool post<T>(string path, string body, string dzswjTgc, out string error, out T back) where T : etaxbase, new()
        {
            back = new T();
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json;charset=UTF-8";
                    client.Headers[HttpRequestHeader.Cookie] = "DZSWJ_TGC=" + dzswjTgc;
                    back = JsonConvert.DeserializeObject<T>(client.UploadString(tokenadmin.EtaxHost + path, body)) ?? new T();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log<Service>(LogFileName, ex.ToString());
                error = "解析异常";
                return false;
            }
            error = back.success ? "" : (string.IsNullOrEmpty(back.message) ? "查询失败" : back.message);
            return back.success;
        }

        public static bool dkxx_list(string qysh, string dzswjTgc, DateTime sqrqq, DateTime sqrqz, out string error, out DeductionList dkxx, string kjbz = "", string dkfplbDm = "")
        {
            var req = new { nsrsbh = qysh, sqrqq = sqrqq.ToString("yyyy-MM-dd"), sqrqz = sqrqz.ToString("yyyy-MM-dd"), kjbz = kjbz, dkfplbDm = dkfplbDm };
            return post("fpdk/query/dkxx", JsonConvert.SerializeObject(req), dzswjTgc, out error, out dkxx);
        }

        public static bool dkxx_Detail(string qysh, string dzswjTgc, string dksquuid, out string error, out dkxx_detail detail,
            string dkfplbmc, string sqxh, string sqzt, string dkfplbdm, string fpdm, string fphm)
        {
            var req = new { nsrsbh = qysh, dksquuid = dksquuid, dkfplbmc = dkfplbmc, sqxh = sqxh, dkfplbdm = dkfplbdm };
            if (!post("fpdk/query/dkxxmx", JsonConvert.SerializeObject(req), dzswjTgc, out error, out detail))
                return false;
            var v = detail.value;
            v.dksquuid = dksquuid; v.dkfplbmc = dkfplbmc; v.sqxh = sqxh; v.sqzt = sqzt; v.dkfplbdm = dkfplbdm;
            if (string.IsNullOrEmpty(v.lzfpdm)) v.lzfpdm = fpdm;
            if (string.IsNullOrEmpty(v.lzfphm)) v.lzfphm = fphm;
            return true;
        }

        public static bool query_jkzt(string qysh, string dzswjTgc, string postdata, out string error, out PaymentStatus jkzt)
        {
            return post("sbjk/query/jkzt", postdata, dzswjTgc, out error, out jkzt);
        }

        private static bool save(string qysh, out string error, string tablename, object rows)
        {
            error = "";
            try
            {
                DataTable tb = JsonConvert.DeserializeObject<DataTable>(JsonConvert.SerializeObject(rows));
                tb.TableName = tablename;
                if (new SQLAdmin(qysh).insert(tb)) return true;
                error = "保存失败";
            }
            catch (Exception ex)
            {
                LogHelper.Log<Service>(LogFileName, ex.ToString());
                error = "保存失败：" + ex.Message;
            }
            return false;
        }

        public static bool dkxx_list_save(string qysh, out string error, List<dkxx_value> list, string tablename = "")
        {
            return save(qysh, out error, string.IsNullOrEmpty(tablename) ? "dkxx_list" : tablename, list);
        }

        public static bool dkxx_Detail_save(string qysh, out string error, List<dkxx_detail> details)
        {
            var heads = details.Select(d => { var h = JObject.FromObject(d.value); h.Remove("hwlwxxDtoList"); return h; }).ToList();
            var lines = details.SelectMany(d => d.value.hwlwxxDtoList.Select((m, i) =>
            {
                var l = JObject.FromObject(m); l["fpdm"] = d.value.lzfpdm; l["fphm"] = d.value.lzfphm; l["xh"] = (i + 1).ToString(); return l;
            })).ToList();
            return save(qysh, out error, "dkxx_detail", heads) && save(qysh, out error, "dkxx_detail_mx", lines);
        }
    }
}
