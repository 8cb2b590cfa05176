/*
 * The selection / statistics / confirmation calls of this part: each sends its request through
 * TALSABEX_Invoice_Operation_Req and reads the named fields of the decrypted reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile;
using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel;
using JxPublicInterface.InterfaceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK
{
    class TALSABEX_Invoice_Operation
    {
        public static bool WorkTimeQuery(out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error)
        {
            ssq = "";
            dqjzrq = new DateTime();
            gxfwq = new DateTime();
            gxfwz = new DateTime();
            StringBuilder msg;
            JObject obj;
            if (!Reply(TALSABEX_Invoice_Operation_Req.WorkTimeQuery(out msg), msg, out obj, out error)) return false;
            ssq = Field(obj, "ssq");
            dqjzrq = ToDate(Field(obj, "dqjzrq"));
            gxfwq = ToDate(Field(obj, "gxfwq"));
            gxfwz = ToDate(Field(obj, "gxfwz"));
            QyxxInfo.Ssq = ssq;
            QyxxInfo.dqjzrq = dqjzrq;
            QyxxInfo.GxFpStart = gxfwq;
            QyxxInfo.GxFpEnd = gxfwz;
            return true;
        }

        public static bool WorkStateQuery(out WorkStateQuery fpState, out string error)
        {
            fpState = new WorkStateQuery();
            StringBuilder msg;
            JObject obj;
            if (!Reply(TALSABEX_Invoice_Operation_Req.WorkStateQuery(out msg), msg, out obj, out error)) return false;
            fpState = obj.ToObject<WorkStateQuery>();
            return true;
        }

        public static bool FPGX(List<FPGXReqModel> GxFp, out string error)
        {
            StringBuilder msg;
            JObject obj;
            DKFPGX model = new DKFPGX { typeOfService = "08", data = Items(GxFp) };
            return Reply(TALSABEX_Invoice_Operation_Req.DkFPGX(model, out msg), msg, out obj, out error);
        }

        public static bool BdkGx(List<FPGXReqModel> GxFp, out string error)
        {
            StringBuilder msg;
            JObject obj;
            BdkFPGX model = new BdkFPGX { typeOfService = "13", data = Items(GxFp) };
            return Reply(TALSABEX_Invoice_Operation_Req.BdkFPGx(model, out msg), msg, out obj, out error);
        }

        public static bool LSDKDataQuery(string tjyf, out string tjsj, out string tjjg, out string error)
        {
            tjsj = "";
            tjjg = "";
            StringBuilder msg;
            JObject obj;
            if (!Reply(TALSABEX_Invoice_Operation_Req.LSDKDataQuery(tjyf, out msg), msg, out obj, out error)) return false;
            tjsj = Field(obj, "tjsj");
            tjjg = Field(obj, "tjjg");
            return true;
        }

        public static bool FPSQTJ(string tjbz, out string sqtjsj, out string tjjg, out string qmtjjg, out string error)
        {
            sqtjsj = "";
            tjjg = "";
            qmtjjg = "";
            StringBuilder msg;
            JObject obj;
            if (!Reply(TALSABEX_Invoice_Operation_Req.FPSQTJ(QyxxInfo.Ssq, tjbz, out msg), msg, out obj, out error)) return false;
            sqtjsj = Field(obj, "sqtjsj");
            tjjg = Field(obj, "tjjg");
            qmtjjg = Field(obj, "qmtjjg");
            return true;
        }

        public static bool QRQM(string qmtjjg, string password, out string qrqmsj, out string error)
        {
            qrqmsj = "";
            StringBuilder msg;
            JObject obj;
            if (!Reply(TALSABEX_Invoice_Operation_Req.QRQM(QyxxInfo.Ssq, qmtjjg, password, out msg), msg, out obj, out error)) return false;
            qrqmsj = Field(obj, "qrqmsj");
            return true;
        }

        public static bool QRQMIsSet(out string qrmmbz, out string error)
        {
            qrmmbz = "";
            StringBuilder msg;
            JObject obj;
            if (!Reply(TALSABEX_Invoice_Operation_Req.QRQMIsSet(out msg), msg, out obj, out error)) return false;
            qrmmbz = Field(obj, "qrmmbz");
            return true;
        }

        public static bool ResetQRQMPwd(out string error)
        {
            StringBuilder msg;
            JObject obj;
            return Reply(TALSABEX_Invoice_Operation_Req.ResetQRQMPwd(out msg), msg, out obj, out error);
        }

        public static bool SetQRQMPwd(string qrmm, string question, string answer, out string error)
        {
            StringBuilder msg;
            JObject obj;
            return Reply(TALSABEX_Invoice_Operation_Req.SetQRQMPwd(qrmm, question, answer, out msg), msg, out obj, out error);
        }

        public static bool ModifyQRQMPwd(string oldqrmm, string newqrmm, string question, string answer, out string error)
        {
            StringBuilder msg;
            JObject obj;
            return Reply(TALSABEX_Invoice_Operation_Req.ModifyQRQMPwd(oldqrmm, newqrmm, question, answer, out msg), msg, out obj, out error);
        }

        static DKFPGXItem[] Items(List<FPGXReqModel> GxFp)
        {
            DKFPGXItem[] items = new DKFPGXItem[GxFp.Count];
            for (int i = 0; i < GxFp.Count; i++)
            {
                items[i] = new DKFPGXItem { fpdm = GxFp[i].fpdm, fphm = GxFp[i].fphm, kprq = GxFp[i].kprq, gxzt = GxFp[i].gxzt, yxse = GxFp[i].yxse };
            }
            return items;
        }

        /// <summary>
        /// 请求结果：失败时返回的信息即错误；成功时应答为JSON则解析之
        /// </summary>
        static bool Reply(bool ok, StringBuilder msg, out JObject obj, out string error)
        {
            obj = new JObject();
            error = "";
            string text = msg == null ? "" : msg.ToString();
            if (!ok)
            {
                error = text;
                return false;
            }
            try
            {
                if (text.TrimStart().StartsWith("{")) obj = JObject.Parse(text);
            }
            catch (JsonException)
            {
            }
            return true;
        }

        static string Field(JObject obj, string name)
        {
            JToken t = obj[name];
            return t == null || t.Type == JTokenType.Null ? "" : t.ToString();
        }

        static DateTime ToDate(string s)
        {
            DateTime dt;
            if (DateTime.TryParseExact(s, new[] { "yyyyMMdd", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt;
            return new DateTime();
        }
    }
}
