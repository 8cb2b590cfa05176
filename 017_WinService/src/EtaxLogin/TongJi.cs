/*
 * Reads the current tax period and filing status from HubPath.TaxInvoiceGateway and turns its JSON
 * replies into shared HubPath.PublicVar fields or a TjQuery. BaseInfo must succeed first, because
 * ResumeSsqData parses G_Kpqsrq and G_Kpjzrq with the exact format yyyyMMdd and throws while they
 * are still empty. ResumeSsqData runs two gateway queries and, after each one, has SavefpDate2
 * total the matching gateway list. The totals from both lists are then added together. DaQuery and
 * DaTsgxQuery retry the same QydaInfo call and test different fields of its reply.
 */
using System;
using System.Linq;
using System.Web;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PublicInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using InvIntf_H5;
using SelteNia;

namespace EtaxLogin
{
    /// <summary>
    /// Holds one filing-status reply as strings. SqtjQuery fills each property from one fixed JSON
    /// key and does no parsing or validation.
    /// </summary>
    public class TjQuery
    {
        private string _tjFlag;
        private string _qmFlag;
        private string _qxFlag;
        private string _dqSsq;
        private string _TimeSqtj;
        private string _TimeTjwc;
        private string _TimeQrqm;
        private string _Tjjg;
        private string _Qmtjjg;
        public string tjFlag
        {
            get
            {
                return _tjFlag;
            }
            set
            {
                _tjFlag = value;
            }
        }
        public string qmFlag
        {
            get
            {
                return _qmFlag;
            }
            set
            {
                _qmFlag = value;
            }
        }
        public string qxFlag
        {
            get
            {
                return _qxFlag;
            }
            set
            {
                _qxFlag = value;
            }
        }
        public string dqSsq
        {
            get
            {
                return _dqSsq;
            }
            set
            {
                _dqSsq = value;
            }
        }
        public string TimeSqtj
        {
            get
            {
                return _TimeSqtj;
            }
            set
            {
                _TimeSqtj = value;
            }
        }
        public string TimeTjwc
        {
            get
            {
                return _TimeTjwc;
            }
            set
            {
                _TimeTjwc = value;
            }
        }
        public string TimeQrqm
        {
            get
            {
                return _TimeQrqm;
            }
            set
            {
                _TimeQrqm = value;
            }
        }
        public string Tjjg
        {
            get
            {
                return _Tjjg;
            }
            set
            {
                _Tjjg = value;
            }
        }
        public string Qmtjjg
        {
            get
            {
                return _Qmtjjg;
            }
            set
            {
                _Qmtjjg = value;
            }
        }

    }


    public class PelteriaFpdkDisplay
    {
        /// <summary>
        /// On success the gateway leaves JSON in errormsg rather than an error text. key5 is split
        /// on ';' into G_Skssq and G_Czjzrq, and key6 is split on '-' into G_Kpqsrq and G_Kpjzrq.
        /// For example, a key5 of X;Y sets G_Skssq to X and G_Czjzrq to Y. Empty parts are removed
        /// before indexing, so each key must give two non-empty parts or the indexing throws.
        /// </summary>
        public static bool BaseInfo(ref string errormsg)
        {
            bool bhaveSkssqAndCjzrq = HubPath.TaxInvoiceGateway.BaseInfo(ref errormsg);
            if (bhaveSkssqAndCjzrq)
            {
                JObject BaseInfoResultObj = JObject.Parse(errormsg);
                string[] strTitem4 = BaseInfoResultObj["key6"].ToString().Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

                string[] strSkssq = BaseInfoResultObj["key5"].ToString().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                HubPath.PublicVar.G_Skssq = strSkssq[0];
                HubPath.PublicVar.G_Czjzrq = strSkssq[1];

                HubPath.PublicVar.G_Kpqsrq = strTitem4[0];
                HubPath.PublicVar.G_Kpjzrq = strTitem4[1];
            }
            return bhaveSkssqAndCjzrq;
        }


        /// <summary>
        /// On failure qry stays null and errormsg keeps whatever the gateway wrote there. On
        /// success errormsg is parsed as JSON. A missing key makes ToString throw on the null
        /// token.
        /// </summary>
        public static bool SqtjQuery(out TjQuery qry, ref string errormsg)
        {
            qry = null;
            bool bFlag = HubPath.TaxInvoiceGateway.Dqtjcx(ref errormsg);
            if (bFlag)
            {
                JObject SqtjjgObj = JObject.Parse(errormsg);
                qry = new TjQuery();
                qry.tjFlag = SqtjjgObj["key3"].ToString();
                qry.qmFlag = SqtjjgObj["key7"].ToString();
                qry.qxFlag = SqtjjgObj["key8"].ToString();
                qry.TimeSqtj = SqtjjgObj["key11"].ToString();
                qry.TimeQrqm = SqtjjgObj["key12"].ToString();
                qry.TimeTjwc = SqtjjgObj["key5"].ToString();
                qry.dqSsq = SqtjjgObj["key10"].ToString();
                qry.Tjjg = SqtjjgObj["key4"].ToString();
                qry.Qmtjjg = SqtjjgObj["key9"].ToString();
            }
            return bFlag;
        }



        /// <summary>
        /// Totals count, amount and tax over two gateway queries, each running from G_Kpqsrq up to
        /// the current time. After FpdkGxcx, SavefpDate2 sums FpInfoDkList; after FpbdkGxcx, it
        /// sums FpInfoBdkList. If the first query fails, the out values stay zero. If the second
        /// fails, they keep the first list's totals, yet false is returned.
        /// </summary>
        public static bool ResumeSsqData(out int Count, out double Je, out double Se)
        {
            Count = 0;
            Je = 0;
            Se = 0;
            string RtnXml = "";

            DateTime KsTime = DateTime.ParseExact(HubPath.PublicVar.G_Kpqsrq, "yyyyMMdd", null);
            DateTime JsTime = DateTime.ParseExact(HubPath.PublicVar.G_Kpjzrq, "yyyyMMdd", null);
            int Count1 = 0;
            double Je1 = 0, Se1 = 0;
            if (!HubPath.TaxInvoiceGateway.FpdkGxcx(KsTime, DateTime.Now, "1", ref RtnXml))
                return false;
            else
            {
                SavefpDate2(out Count1, out Je1, out Se1,true);
                Count += Count1;
                Je += Je1;
                Se += Se1;
                if (!HubPath.TaxInvoiceGateway.FpbdkGxcx(KsTime, DateTime.Now, "1", ref RtnXml))
                    return false;
                SavefpDate2(out Count1, out Je1, out Se1,false);
                Count += Count1;
                Je += Je1;
                Se += Se1;
                return true;
            }
        }

        /// <summary>
        /// Totals the list chosen by dk, which is FpInfoDkList when true and FpInfoBdkList when
        /// false. The out values restart at zero on every call, so the caller must add them up
        /// itself.
        /// </summary>
        private static void SavefpDate2(out int cnt, out double je, out double se,bool dk=true)
        {
            List<string> FpInfoDkList = null;
            if(dk)
                FpInfoDkList= HubPath.TaxInvoiceGateway.FpInfoDkList;
            else
                FpInfoDkList = HubPath.TaxInvoiceGateway.FpInfoBdkList;
            cnt = 0;
            je = 0;
            se = 0;
            if (FpInfoDkList.Count > 0)
            {
                for(int i= 0;i < FpInfoDkList.Count;i ++)
                {
                    string[] ss = FpInfoDkList[i].ToString().Replace("\r\n","").Replace("\"","").Split(new string[] { "[", "]", ","}, StringSplitOptions.RemoveEmptyEntries);
                    if(ss.Length<15)
                        continue ;//此条发票无关联明细，忽略错误继续执行下一条
                    je = je + Convert.ToDouble(ss[5].Trim());
                    se = se + Convert.ToDouble(ss[6].Trim());
                    cnt = cnt + 1;
                }
            }
        }

        /// <summary>
        /// Calls QydaInfo up to four times in all, sleeping 200 ms before each retry and blocking
        /// the calling thread. Returns true only when key6 of the reply is exactly "1". Returns
        /// false when every call fails.
        /// </summary>
        public static bool DaQuery()
        {
            string RtnValue = "";
            int n = 0;
            bool bflag = HubPath.TaxInvoiceGateway.QydaInfo(ref RtnValue);
            while (!bflag && n < 3)
            {
                Thread.Sleep(200);
                bflag = HubPath.TaxInvoiceGateway.QydaInfo(ref RtnValue);
                n++;
            }
            if (bflag)
            {
                JObject QydaInfoObj = JObject.Parse(RtnValue);
                return QydaInfoObj["key6"].ToString() == "1";
            }
            return false;
        }

        /// <summary>
        /// Uses the same retry as DaQuery. Returns true when key2 contains any of the markers =WM=,
        /// =WZF= or =ZF=, and false when every call fails.
        /// </summary>
        public static bool DaTsgxQuery()
        {
            string RtnValue = "";

            int n = 0;
            bool bflag = HubPath.TaxInvoiceGateway.QydaInfo(ref RtnValue);
            while (!bflag && n < 3)
            {
                Thread.Sleep(200);
                bflag = HubPath.TaxInvoiceGateway.QydaInfo(ref RtnValue);
                n++;
            }
            if (bflag)
            {
                JObject QydaInfoObj = JObject.Parse(RtnValue);
                return ( QydaInfoObj["key2"].ToString().Contains("=WM=") ||  QydaInfoObj["key2"].ToString().Contains("=WZF=")
                    || QydaInfoObj["key2"].ToString().Contains("=ZF=") );
            }
            return false;
        }
    }



}
