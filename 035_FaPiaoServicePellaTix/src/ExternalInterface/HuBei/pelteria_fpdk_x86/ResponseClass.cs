/*
 * Maps the interface's JSON responses, whose fields are named key1 to key9, onto readable
 * properties. ResponseBase turns the shared status and message into a success flag and an error
 * text. qrgycxResponse keeps further fields as raw delimited strings and exposes properties that
 * split them on every read into typed items or single parts, throwing when an entry has an
 * unexpected number of fields. Nothing parsed is cached, so each property access repeats the
 * split.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86
{
    /// <summary>
    /// Base for responses that carry a status code in key1 and a message in key2; the other
    /// properties only reinterpret these two fields.
    /// </summary>
    public class ResponseBase
    {
        [JsonProperty("key1")]
        public string StatusCode;
        [JsonProperty("key2")]
        public string ErrorMessage;
        /// <summary>
        /// Success needs the status text to be exactly "200"; any other value, including null or "
        /// 200", counts as failure.
        /// </summary>
        public bool isSuccess
        {
            get
            {
                return StatusCode == "200";
            }
        }
        public string errCode
        {
            get
            {
                return StatusCode;
            }
        }
        /// <summary>
        /// Returns an empty string on success, so the key2 text only reaches callers as an error
        /// when the status is not "200".
        /// </summary>
        public string errMsg
        {
            get
            {
                return isSuccess ? "" : ErrorMessage;
            }
        }
    }
    /// <summary>
    /// Adds confirmation data (key3), a session token (key4), period and date-range strings (key5,
    /// key6) and push-confirmation lists (key7, key8) to the base status fields.
    /// </summary>
    public class qrgycxResponse : ResponseBase
    {
        public class ConfirmItem
        {
            public string skssq;
            public string DK_FS;
            public string DK_JE;
            public string DK_SE;
            public string SBZT;
        }
        /// <summary>
        /// Produced when a confirmation entry has six fields; the sixth becomes QRBZ.
        /// </summary>
        public class ConfirmItemWithFlag : ConfirmItem
        {
            public string QRBZ;
        }

        /// <summary>
        /// Produced when a confirmation entry has seven fields; the seventh is itself split into
        /// four parts.
        /// </summary>
        public class ConfirmItemDetailed : ConfirmItem
        {
            public string isHtOK;
            public string zxgxzt;
            public string clzt;
            public string qrqmYxzt;
        }
        [JsonProperty("key3")]
        public string ConfirmInfo;
        /// <summary>
        /// Items come back typed as ConfirmItem, so callers cast to ConfirmItemWithFlag or
        /// ConfirmItemDetailed to reach the extra fields.
        /// </summary>
        public List<ConfirmItem> qrxxList
        {
            get
            {
                List<ConfirmItem> wqWxXx_list = new List<ConfirmItem>();
                if (string.IsNullOrWhiteSpace(this.ConfirmInfo))
                {
                    return wqWxXx_list;
                }
                // Entries are separated by ';' and fields by '='; an empty segment, such as one
                // left by a trailing ';', splits into a single field and throws.
                string[] ss = this.ConfirmInfo.Split(new char[] { ';' });
                foreach (string wqWxXx in ss)
                {
                    string[] a = wqWxXx.Split(new char[] { '=' });
                    ConfirmItem r;
                    // Example: "a=b=c=d=e=f" gives six fields and a ConfirmItemWithFlag with QRBZ
                    // "f".
                    if (a.Length == 6)
                    {
                        r = new ConfirmItemWithFlag
                        {
                            skssq = a[0],
                            DK_FS = a[1],
                            DK_JE = a[2],
                            DK_SE = a[3],
                            SBZT = a[4],
                            QRBZ = a[5],
                        };
                    }
                    else if (a.Length == 7)
                    {
                        // The seventh field must split on '≡' into exactly four parts, and the
                        // first three fill zxgxzt, clzt and qrqmYxzt in that order.
                        string[] bb = a[6].Split(new char[] { '≡' });
                        if (bb.Length != 4)
                        {
                            throw new Exception(a[6] + "，isZxgx数组解析的长度不为4！");
                        }
                        r = new ConfirmItemDetailed
                        {
                            skssq = a[0],
                            DK_FS = a[1],
                            DK_JE = a[2],
                            DK_SE = a[3],
                            SBZT = a[4],
                            isHtOK = a[5],
                            zxgxzt = bb[0],
                            clzt = bb[1],
                            qrqmYxzt = bb[2],
                        };
                    }
                    else
                    {
                        // Any count other than six or seven aborts the whole list, so one bad
                        // entry means no items are returned.
                        throw new Exception(wqWxXx + "，确认信息数组解析长度不为6或7！");
                    }
                    wqWxXx_list.Add(r);
                }
                return wqWxXx_list;
            }
        }
        [JsonProperty("key4")]
        public string SessionToken;
        public string token
        {
            get
            {
                return this.SessionToken;
            }
        }
        [JsonProperty("key5")]
        public string SkssqList;
        /// <summary>
        /// key5 holds at least three ';'-separated parts read by position: 0 for skssq, 1 for
        /// skssqNext, 2 for currentMonth. With fewer than three parts every position returns "".
        /// </summary>
        private string kxGxSj(int index)
        {
            string[] a = this.SkssqList.Split(new char[] { ';' });
            if (a.Length >= 3)
            {
                return a[index];
            }
            return "";
        }
        public string skssq
        {
            get
            {
                return kxGxSj(0);
            }
        }
        public string skssqNext
        {
            get
            {
                return kxGxSj(1);
            }
        }
        public string currentMonth
        {
            get
            {
                return kxGxSj(2);
            }
        }
        [JsonProperty("key6")]
        public string GxrqRange;
        /// <summary>
        /// key6 is read as a range "start-end" split on '-'; index 0 gives gxrqq and index 1 gives
        /// gxrqz, and fewer than two parts gives "".
        /// </summary>
        private string gxrqfw(int index)
        {
            string[] a = this.GxrqRange.Split(new char[] { '-' });
            if (a.Length >= 2)
            {
                return a[index];
            }
            return "";
        }
        public string gxrqq
        {
            get
            {
                return gxrqfw(0);
            }
        }
        public string gxrqz
        {
            get
            {
                return gxrqfw(1);
            }
        }
        [JsonProperty("key7")]
        public string TsqrxxText;
        [JsonProperty("key8")]
        public string DbTsqrxxText;
        [JsonProperty("key9")]
        public string FlagText;
        /// <summary>
        /// Reads the key2 field, the same one the base class reports as ErrorMessage.
        /// </summary>
        public string ReportingPeriod
        {
            get
            {
                return this.ErrorMessage;
            }
        }
        public class TsConfirmItem
        {
            public string skssq;
            public string HJ_FS;
            public string HJ_JE;
            public string HJ_SE;
        }
        /// <summary>
        /// Shared by tsqrxxList and dbtsqrxxList: a null or blank string gives an empty list, and
        /// each ';' entry must have exactly four '=' fields (skssq, HJ_FS, HJ_JE, HJ_SE), otherwise
        /// it throws.
        /// </summary>
        private static List<TsConfirmItem> ParseTsqrxx(string key)
        {
            List<TsConfirmItem> list = new List<TsConfirmItem>();
            if (!string.IsNullOrWhiteSpace(key))
            {
                string[] ss = key.Split(new char[] { ';' });
                foreach (string tz in ss)
                {
                    string[] a = tz.Split(new char[] { '=' });
                    TsConfirmItem r;
                    if (a.Length == 4)
                    {
                        r = new TsConfirmItem
                        {
                            skssq = a[0],
                            HJ_FS = a[1],
                            HJ_JE = a[2],
                            HJ_SE = a[3],
                        };
                    }
                    else
                    {
                        throw new Exception(tz + "，tsqrxx数组解析长度不为4！");
                    }
                    list.Add(r);
                }
            }
            return list;
        }
        /// <summary>
        /// Re-parsed on every access; the key7 text feeds this list and the key8 text feeds
        /// dbtsqrxxList.
        /// </summary>
        public List<TsConfirmItem> tsqrxxList
        {
            get
            {
                return ParseTsqrxx(this.TsqrxxText);
            }
        }
        public List<TsConfirmItem> dbtsqrxxList
        {
            get
            {
                return ParseTsqrxx(this.DbTsqrxxText);
            }
        }
        public string flag
        {
            get
            {
                return this.FlagText;
            }
        }
    }
}
