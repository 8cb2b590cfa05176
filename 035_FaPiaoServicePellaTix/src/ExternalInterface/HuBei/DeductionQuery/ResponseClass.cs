/*
 * Turns the portal's replies into typed records. Statistics replies carry numbered keys (key1,
 * key2, and so on) whose strings pack records with ';' between them and '=' between fields,
 * sometimes with '≡' or '-' inside a field, and these are split by position. Invoice rows arrive
 * as string arrays whose length selects the layout: 9 columns for InvoiceQueryBase, 12 for
 * fpwdqcxFpxx and 16 for DeductionConfirmQueryBase, each override replacing its parent's parsing.
 * Static get_*_dm helpers turn display names into codes, and malformed input mostly raises an
 * Exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.DeductionQuery
{
    #region 面向调用方的响应实体类
    /// <summary>
    /// 响应父类，用于快速获取响应实体类通用属性。
    /// </summary>
    public class ResponseBase
    {
        /// <summary>
        /// A response counts as successful only when key1 is exactly "200". errCode always returns
        /// key1, even on success. errMsg is blanked on success so callers can show it
        /// unconditionally. A null key1 counts as failure, and errMsg then returns key2.
        /// </summary>
        public bool isSuccess { get { return this.key1 == "200"; } }
        public string errCode { get { return this.key1; } }
        public string errMsg { get { return this.isSuccess ? "" : this.key2; } }    
        public string key1;
        public string key2;
    }
    #endregion


    #region 抵扣勾选情况统计


    #region 首页信息统计(index_msg)
    /// <summary>
    /// 申请统计页面 响应
    /// </summary>
    public class get_index_msg_res
    {
        /// <summary>
        /// Both lists start empty and stay empty when key3 or key7 is an empty string.
        /// </summary>
        public List<dkxx> dkxxs = new List<dkxx>();
        public List<tsxx> tsxxs = new List<tsxx>();
        public string kgxfp_kprq;
        public string skssq;
        public string qrjzrq;
        public string dqyf;
        public string isqm;
        /// <summary>
        /// 抵扣信息
        /// </summary>
        public class dkxx {
            public string yf;
            public string fs;
            public string zje;
            public string zse;
            public string issb;
        }
        /// <summary>
        /// 统计信息
        /// </summary>
        public class tsxx{
            public string yf;
            public string fs;
            public string zje;
            public string zse;
        }
        /// <summary>
        /// The constructor parses the JSON once and reads key6, key5, key3, key7 and key9. All five
        /// must be present, because JObject's indexer yields null for a missing key and calling
        /// ToString on that throws.
        /// </summary>
        public get_index_msg_res(string data)
        {
            JObject json =  Newtonsoft.Json.Linq.JObject.Parse(data);
            this.kgxfp_kprq = json["key6"].ToString();
            // key5 must split on ';' into at least three parts, taken by position as skssq, qrjzrq
            // and dqyf; fewer parts throw IndexOutOfRangeException.
            string[] temp = json["key5"].ToString().Split(new char[] { ';' });
            this.skssq = temp[0];
            this.qrjzrq= temp[1];
            this.dqyf = temp[2];
            // Each ';' item of key3 needs at least five '=' fields: "p=3=100=13=1" gives yf "p",
            // fs "3", zje "100", zse "13" and issb "1", and a shorter item throws.
            if (!string.IsNullOrEmpty(json["key3"].ToString())){
                temp = json["key3"].ToString().Split(new char[] { ';' });
                foreach (var item in temp)
                {
                    var temp1 = item.Split(new char[] { '=' });
                    var dkxx = new dkxx();
                    dkxx.yf = temp1[0];
                    dkxx.fs = temp1[1];
                    dkxx.zje = temp1[2];
                    dkxx.zse = temp1[3];
                    dkxx.issb = temp1[4];
                    this.dkxxs.Add(dkxx);
                }
            }
            // key7 items use the same layout without the fifth field, so each needs at least four
            // '=' parts.
            if (!string.IsNullOrEmpty(json["key7"].ToString())){
                temp = json["key7"].ToString().Split(new char[] { ';' });
                foreach (var item in temp)
                {
                    var temp1 = item.Split(new char[] { '=' });
                    var tsxx = new tsxx();
                    tsxx.yf = temp1[0];
                    tsxx.fs = temp1[1];
                    tsxx.zje = temp1[2];
                    tsxx.zse = temp1[3];
                    this.tsxxs.Add(tsxx);
                }
            }
            this.isqm = json["key9"].ToString();
        }
    }
    #endregion

    #region 抵扣勾选申请统计操作(set_dkgxsqtj)
    public class dkgxtj_dq_cx
    {
        /// <summary>
        /// Parsing happens in the constructor through the virtual ParseData, so an override in a
        /// subclass runs before that subclass's constructor body.
        /// </summary>
        public dkgxtj_dq_cx(string ret_fpdkgxcxSs)
        {
            this.ParseData(ret_fpdkgxcxSs);
        }
        public string dqssq { get; set; }

        public string qmFlag { get; set; }

        public string qrqmsj { get; set; }

        public string qrqmtjjg { get; set; }

        public string qxFlag { get; set; }

        public string sqtjsj { get; set; }

        public string tjFlag { get; set; }

        public string tjjg { get; set; }

        public string tjwcsj { get; set; }

        public string workstate { get; set; }

        public virtual void ParseData(string ret_fpdkgxcxSs)
        {

            // Unlike get_index_msg_res, every key is read null-safely, so a missing key and an
            // empty value are treated the same.
            JObject json = Newtonsoft.Json.Linq.JObject.Parse(ret_fpdkgxcxSs);
            var key3 = json["key3"] == null ? "" : json["key3"].ToString();
            var key4 = json["key4"] == null ? "" : json["key4"].ToString();
            var key5 = json["key5"] == null ? "" : json["key5"].ToString();
            var key6 = json["key6"] == null ? "" : json["key6"].ToString();
            var key7 = json["key7"] == null ? "" : json["key7"].ToString();
            var key8 = json["key8"] == null ? "" : json["key8"].ToString();
            var key9 = json["key9"] == null ? "" : json["key9"].ToString();
            var key10 = json["key10"] == null ? "" : json["key10"].ToString();
            var key11 = json["key11"] == null ? "" : json["key11"].ToString();
            var key12 = json["key12"] == null ? "" : json["key12"].ToString();
            var key13 = json["key13"] == null ? "" : json["key13"].ToString();
            //工作状态处理
            if (key7 == "01")//申请统计完成
            {
                this.tjFlag = "00";
            }
            if (key3 == "21")//不存在申请统计信息
            {
                this.tjFlag = "01";
            }
            if (key3 == "20")//已申请统计
            {
                this.tjFlag = "04";
            }
            if (key7 == "")
            {
                this.tjFlag = "99";
            }
            // The confirmation, cancellation and period checks below run only for tjFlag "04";
            // otherwise qmFlag and qxFlag stay null.
            if (this.tjFlag == "04")
            {
                if (key7 == "02")//撤销申请统计中
                {
                    this.qmFlag = "00";
                }
                // A non-empty key12 overrides the "00" set from key7 "02", so qmFlag ends as "01"
                // whenever key12 has a value.
                if (!string.IsNullOrEmpty(key12))//已确认 确认时间
                {
                    this.qmFlag = "01";
                }
                if (key8 == "01")//撤销申请统计成功
                {
                    this.qxFlag = "01";
                }
                else
                {
                    this.qxFlag = "99";
                }
                // Compares the current month, as a yyyyMM integer, with key10. When key10 is the
                // current month or later, tjFlag becomes "06" and qmFlag "02", replacing the
                // values set above. key10 must then be an integer string, since Convert.ToInt32
                // throws FormatException on an empty or non-numeric value.
                if (Convert.ToInt32(DateTime.Now.ToString("yyyyMM")) <= Convert.ToInt32(key10))
                {
                    this.tjFlag = "06";
                    this.qmFlag = "02";
                }
            }
            // The raw key values are copied after the flag logic, and workstate is derived last
            // from three of them.
            this.dqssq = key10;
            this.sqtjsj = key11;
            this.tjwcsj = key5;
            this.qrqmsj = key12;
            this.tjjg = key4;
            this.qrqmtjjg = key9;
            this.workstate = this.workstate_(this.sqtjsj, this.tjwcsj, this.qrqmsj);
        }
        /// <summary>
        ///统计状态判断
        /// </summary>
        /// <param name="sqtjsj">申请统计时间</param>
        /// <param name="tjwcsj">统计完成时间</param>
        /// <param name="qrqmsj">确认签名时间</param>
        /// <returns></returns>
        private string workstate_(string sqtjsj, string tjwcsj, string qrqmsj)
        {
            // Checks run from the latest stage back to the earliest, so the most advanced time
            // present decides. With sqtjsj and tjwcsj set and qrqmsj empty the result is "2"; with
            // all three empty it is "1".
            if (!string.IsNullOrEmpty(qrqmsj)) 
                return "3";//已提交
            if (!string.IsNullOrEmpty(tjwcsj))
                return "2";//统计完成
            if (!string.IsNullOrEmpty(sqtjsj))
                return "4";//申请统计
            return "1";//申请统计前
        }
    }
    #endregion

    #region 抵扣勾选申请统计查询(get_fpdkgxqrcx)
    /// <summary>
    /// Fields are assigned from outside rather than parsed in a constructor. Every computed
    /// property re-parses its key on each access, so repeated reads repeat the work, and parse
    /// exceptions surface only when a property is read.
    /// </summary>
    public class qrgycxResponse:ResponseBase
    {
        public string key3;
        public string key4;
        public string key5;
        public string key6;
        public string key7;
        public string key8;
        public string key9;

        /// <summary>
        /// sbzq reads key2, the same field errMsg returns on failure.
        /// </summary>
        public string sbzq { get { return this.key2; } }
        public List<qrxx> qrxxList
        {
            get {
                var list1 = new List<qrxx>();
                // Each ';' item of key3 is split on '=', and the field count chooses the record
                // type: six fields give qrxxWq with QRBZ last, and seven give qrxxDq, whose
                // seventh field is split on '≡'. Any other count throws. A null, empty or
                // whitespace key3 gives an empty list.
                if (string.IsNullOrWhiteSpace(this.key3))
                    return list1;
                var temp = this.key3.Split(';');
                foreach (var item in temp)
                {
                    var temp1 = item.Split('=');
                    qrxx qrxx;
                    if (temp1.Length == 6)
                    {
                        qrxxWq qrxxwq = new qrxxWq() { skssq = temp1[0], DK_FS = temp1[1], DK_JE = temp1[2], DK_SE = temp1[3], SBZT = temp1[4],  QRBZ = temp1[5] };
                        qrxx = qrxxwq;
                    }
                    else if (temp1.Length == 7)
                    {
                        var temp2 = temp1[6].Split('≡');
                        // The seventh field must hold exactly four '≡' parts; the first three are
                        // copied into zxgxzt, clzt and qrqmYxzt.
                        if (temp2.Length != 4)
                            throw new Exception(temp1[6] + "，isZxgx数组解析的长度不为4！");
                        qrxxDq qrxxdq = new qrxxDq() { skssq = temp1[0], DK_FS = temp1[1], DK_JE = temp1[2], DK_SE = temp1[3], SBZT = temp1[4], isHtOK = temp1[5], zxgxzt = temp2[0], clzt=temp2[1], qrqmYxzt = temp2[2]  };
                        qrxx = qrxxdq;
                    } 
                    else {
                        throw new Exception(item + "，确认信息数组解析长度不为6或7！");
                    }
                    list1.Add(qrxx);
                }
                return list1;
            }
        }

        public string  token { get { return this.key4; } }
        /// <summary>
        /// 解析key5
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private string kxGxSj(int index)
        {
            var temp = this.key5.Split(';');
            if (temp.Length >= 3)
            {
                return temp[index];
            }
            return "";
        }
        public string skssq { get { return kxGxSj(0); } }
        public string skssqNext { get { return kxGxSj(1); } }
        public string currentMonth { get { return kxGxSj(2); } }
        /// <summary>
        /// Splits key6 on '-' and returns the part at index 0 or 1 when at least two parts exist,
        /// otherwise "". For example "a-b" gives gxrqq "a" and gxrqz "b".
        /// </summary>
        private string gxrqfw(int index)
        {
            var temp = this.key6.Split('-');
            if (temp.Length >= 2)
            {
                return temp[index];
            }
            return "";
        }
        public string gxrqq { get { return gxrqfw(0); } }
        public string gxrqz { get { return gxrqfw(1); } }

        /// <summary>
        /// Shared by tsqrxxList (key7) and dbtsqrxxList (key8). A null, empty or whitespace key
        /// gives an empty list. Otherwise every ';' item must have exactly four '=' fields, or the
        /// whole parse throws.
        /// </summary>
        private static List<qrgycxResponse.tsqrxx> ParseTsqrxx(string key)
        {
            List<qrgycxResponse.tsqrxx> list = new List<qrgycxResponse.tsqrxx>();
            if (!string.IsNullOrWhiteSpace(key))
            {
                var temp = key.Split(';');//";2019-10=3=369,00=55,19;2019-11=2=545,00=49,05;2019-12=1=1685,99=151,74";
                foreach (var item in temp)
                {
                    var temp1 = item.Split('=');
                    qrgycxResponse.tsqrxx tsqrxx;
                    if (temp1.Length == 4)
                    {
                        tsqrxx = new qrgycxResponse.tsqrxx() { skssq = temp1[0], HJ_FS = temp1[1], HJ_JE = temp1[2], HJ_SE = temp1[3] };
                    }
                    else {
                        throw new Exception(item + "，tsqrxx数组解析长度不为4！");
                    }
                    list.Add(tsqrxx);
                }
            }
            return list;
        }
        public List<qrgycxResponse.tsqrxx> tsqrxxList { get { return qrgycxResponse.ParseTsqrxx(this.key7); } }
        public List<qrgycxResponse.tsqrxx> dbtsqrxxList { get { return qrgycxResponse.ParseTsqrxx(this.key8); } }
        public string flag { get { return this.key9; } }

        #region 响应体类型
        /// <summary>
        /// qrxx holds the fields common to both key3 layouts; qrxxList exposes items as qrxx, so
        /// the concrete type shows which layout an item came from.
        /// </summary>
        public class qrxx
        {
            public string skssq;
            public string DK_FS;
            public string DK_JE;
            public string DK_SE;
            public string SBZT;
        }
        public class qrxxWq : qrxx
        {
            public string QRBZ;
        }
        public class qrxxDq : qrxx
        {
            public string isHtOK;
            public string zxgxzt;
            public string clzt;
            public string qrqmYxzt;
        }


        public class tsqrxx
        {
            public string skssq;
            public string HJ_FS;
            public string HJ_JE;
            public string HJ_SE;
        }
        #endregion
    }
    #endregion

    #endregion


    /// <summary>
    /// fpbdgz验证登录响应结果
    /// </summary>
    public class LoginResponse
    {
        public string token;
        public string cert;
        public string qymc;
    }



    #region 发票信息基类

    /// <summary>
    /// 发票信息基类
    /// </summary>
    public class fpxxBase
    {
        public fpxxBase()
        {

        }
    }
    public class InvoiceQueryBase
    {
        public string fpdm;
        public string fphm;
        public string kprq;
        public string xfmc;
        public string je;
        public string se;
        private string fpzt;
        public string fpzt_dm;
        private string fplx;
        public string fplx_dm;
        public string fpbb_dm;
        /// <summary>
        /// The base constructor calls the virtual ParseData, so in derived classes the override
        /// parses the row with its own column count before their constructor bodies run. A row of
        /// the wrong length throws from construction.
        /// </summary>
        public InvoiceQueryBase(string[] aaData)
        {
            this.ParseData(aaData);
        }
        /// <summary>
        /// Exact display names map directly. Anything else falls to substring tests in a fixed
        /// order, and if none match, the input text is returned unchanged. For example "已作废"
        /// contains "作废" and yields "2".
        /// </summary>
        public static string get_fpzt_dm(string fpzt)
        {
            switch (fpzt)
            {
                case "正常"://00正常  0
                    {
                        return "0";
                    }
                case "失控"://01失控  1
                    {
                        return "1";
                    }
                case "作废"://02作废  2
                    {
                        return "2";
                    }
                case "红冲"://03已红冲 3
                    {
                        return "3";
                    }
                case "异常"://6 异常  4
                    {
                        return "4";
                    }
                case "部分冲红"://07 全部作废 7
                    {
                        return "7";
                    }
                case "全额冲红"://08 全部冲红 8
                    {
                        return "8";
                    }
                default:
                    {
                        if (fpzt.Contains("正常")) return "0";//00正常  0
                        else if (fpzt.Contains("失控")) return "1";//01失控  1
                        else if (fpzt.Contains("作废")) return "2";//02作废  2
                        else if (fpzt.Contains("红冲")) return "3";//03已红冲 3
                        else if (fpzt.Contains("异常")) return "4";//6 异常  4
                        else if (fpzt.Contains("部分冲红")) return "7";//07 全部作废 7
                        else if (fpzt.Contains("全额冲红")) return "8";//08 全部冲红 8
                        return fpzt;
                    }
            }
        }
        public static string get_fplx_dm(string fplx)
        {

            switch (fplx)
            {
                case "增值税专用发票"://0 增值税专用发票啊  1
                    {
                        return "01";
                    }
                case "机动车发票"://1 机动车发票  3
                case "机动车销售统一发票"://一手车 03
                    {
                        return "03";
                    }
                case "增值税普通发票"://3 增值税普通发票 ss  4
                    {
                        return "04";
                    }
                case "增值税电子专用发票"://4 增值税电子专用发票啊 08
                case "增值税专用发票（电子）"://比较奇怪的数据 等同08
                    {
                        return "08";
                    }
                case "增值税普通发票（电子）"://比较奇怪的数据 等同10
                    {
                        return "10";
                    }
                case "增值税普通发票（卷式）":
                    {
                        return "11";
                    }
                case "道路通行费电子普通发票"://11增值税普通发票（电子）  10
                    {
                        return "14";
                    }
                case "二手车销售统一发票"://12 二手车发票% 15
                    {
                        return "15";
                    }
                case "电子发票（增值税专用发票）"://货运 31
                    {
                        return "31";
                    }
                case "电子发票（普通发票）"://32
                    {
                        return "32";
                    }
                case "电子发票（航空运输电子客票行程单）"://61
                    {
                        return "61";
                    }
                case "电子发票（铁路电子客票）"://83
                    {
                        return "83";
                    }

                case "纸质发票（增值税专用发票）":
                    {
                        return "008";
                    }
                case "纸质发票（普通发票）":
                    {
                        return "010";
                    }


                default:
                    {
                        // The fallback tests go from most to least specific, so the broad "电" and
                        // "专"/"普" tests only see names no earlier rule took. For example
                        // "增值税电子普通发票" has no exact match and lacks "电子发票" as a contiguous
                        // substring, so it reaches the "电" plus "普" rule and yields "10".
                        if (fplx.Contains("机动车")) return "03";
                        else if (fplx.Contains("二手车")) return "15";
                        else if (fplx.Contains("通行费")) return "14";
                        else if (fplx.Contains("货运")) return "02";
                        else if (fplx.Contains("通用机打")) return "11";
                        else if (fplx.Contains("电子发票") && fplx.Contains("专")) return "31";
                        else if (fplx.Contains("电子发票") && fplx.Contains("普")) return "32";
                        else if (fplx.Contains("纸质发票") && fplx.Contains("专")) return "008";
                        else if (fplx.Contains("纸质发票") && fplx.Contains("普")) return "010";
                        else if (fplx.Contains("电") && fplx.Contains("专")) return "08";
                        else if (fplx.Contains("电") && fplx.Contains("普")) return "10";
                        else if (fplx.Contains("专")) return "01";
                        else if (fplx.Contains("普")) return "04";
                        else return fplx;
                    }
            }
        }
        public static string get_glzt_dm(string glzt)
        {
            switch (glzt)
            {
                case "非正常":
                    {
                        return "1";
                    }
                case "正常":
                    {
                        return "0";
                    }
                case "疑点发票":
                    {
                        return "2";
                    }
                default:
                    {
                        // "非正常" is tested before "正常" because it contains "正常"; reversing the
                        // order would map it to "0".
                        if (glzt.Contains("非正常")) return "1";
                        else if (glzt.Contains("疑点")) return "2";
                        else if (glzt.Contains("正常")) return "0";
                        else return glzt;
                    }
            }
        }
        /// <summary>
        /// "hzdqr" is a special fpzt_dm value. HzdqrFlag turns it into "1" and FpztDmOrEmpty blanks
        /// the status code in that case. For any other status they give "" and the code itself.
        /// </summary>
        protected string HzdqrFlag
        {
            get
            {
                return this.fpzt_dm == "hzdqr" ? "1" : "";
            }
        }

        protected string FpztDmOrEmpty
        {
            get
            {
                return this.fpzt_dm == "hzdqr" ? "" : this.fpzt_dm;
            }
        }



        /// <summary>
        /// 推送查重的发票信息解析
        /// </summary>
        /// <param name="aaData">数组形式的数据</param>
        public virtual void ParseData(string[] aaData)
        {

            // In the 9-column layout, status and type arrive as display text in columns 6 and 7
            // and are converted to codes at the end.
            if (aaData.Length != 9)
            {
                throw new Exception("发票查询返回数组长度不正确");
            }
            this.fpdm = aaData[0];//发票代码
            this.fphm = aaData[1];//发票号码
            this.fpbb_dm = (this.fpdm == "全电发票" || this.fpdm == "数电票") ? "1" : "0";//发票版本代码 "0" 1:全电
            this.kprq = aaData[2];//开票日期
            this.xfmc = aaData[3];//销方名称
            this.je = aaData[4];//金额
            this.se = aaData[5];//税额
            this.fpzt = aaData[6];// 发票状态
            this.fplx = aaData[7];//发票类型
            this.fpbb_dm = aaData[8] == "--" ? "" : aaData[8];//发票版本代码
            this.fpzt_dm = get_fpzt_dm(this.fpzt);
            this.fplx_dm = get_fplx_dm(this.fplx);
        }
    }
    public class fpwdqcxFpxx : InvoiceQueryBase
    {
        public string glzt_dm;
        public string xfsbh;
        public fpwdqcxFpxx(string[] aaData) : base(aaData)
        {
        }
        public override void ParseData(string[] aaData)
        {
            // The 12-column layout starts one column later than the base. Type text still goes
            // through get_fplx_dm, but status and management status arrive as codes and are stored
            // as given.
            if (aaData.Length != 12)
            {
                throw new Exception("未到期发票查询返回数组长度不正确");
            }
            this.fpdm = aaData[1];//发票代码
            this.fphm = aaData[2];//发票号码

            // With no version column in this layout, fpbb_dm comes only from the fpdm text: "1"
            // when it equals one of the two labels compared here, otherwise "0".
            this.fpbb_dm = (this.fpdm == "全电发票" || this.fpdm== "数电票") ? "1" : "0";//发票版本代码 "0" 1:全电
            this.kprq = aaData[3];//开票日期
            this.xfmc = aaData[4];//销方名称
            this.je = aaData[5];//金额
            this.se = aaData[6];//税额
            this.fplx_dm = InvoiceQueryBase.get_fplx_dm(aaData[7]);//发票类型
            this.fpzt_dm = aaData[8];//发票状态
            this.glzt_dm = aaData[9];//管理状态，"" 正常 1非正常 2疑点
            this.xfsbh = aaData[10];//销方识别号
        }
    }

    public class DeductionConfirmQueryBase : fpwdqcxFpxx
    {
        public string se_yxdk;//本次抵扣税额
        public string gxzt_dm;//勾选状态，1已勾选；0未勾选
        public string kgxBz;
        public string bdkyy_dm;//不抵扣原因，1871或者1872:的为和勾选状态为未勾选的
        public string xxly_dm;//信息来源，1=其它 or 0=检查
        public string gxsj;//勾选时间
        public string ycfpbs;//有查验结果
        public string hxyt_dm;//核销用途，0 退税 1 抵扣
        public string color;
        public DeductionConfirmQueryBase(string[] aaData) : base(aaData)
        {
        }
        /// <summary>
        /// The cell is an HTML link whose cxFpmx(...) arguments are quoted and separated by "','".
        /// The text between the two marker strings is split on that separator, which Regex.Split
        /// treats literally since it has no special characters. With exactly eight arguments, code,
        /// number, date and type fill only fields still blank, and seller tax number and name also
        /// fill when they are "-"; fpbb_dm is always replaced by the eighth argument. color is
        /// taken from the font tag whatever the count.
        /// </summary>
        protected void ParseCxFpmx(string cxFpmx)
        {
            // 发票 勾选信息查询 获取发票明细信息
            string[] fpmxs = Regex.Split(cxFpmx.Substring("<a onclick=cxFpmx('", "'); href='javascript:void(0);'><font color="), "','");


            if(fpmxs.Length == 8){
                if (string.IsNullOrWhiteSpace(this.fpdm))
                    this.fpdm = fpmxs[0];//代码
                if (string.IsNullOrWhiteSpace(this.fphm))
                    this.fphm = fpmxs[1];//号码
                if (string.IsNullOrWhiteSpace(this.kprq))
                    this.kprq = fpmxs[2];//开票日期
                if (string.IsNullOrWhiteSpace(this.fplx_dm))
                    this.fplx_dm = fpmxs[3];//发票类型
                if (string.IsNullOrWhiteSpace(this.xfsbh) || (xfsbh == "-"))
                {
                    this.xfsbh = fpmxs[4];//销方识别号
                }
                if (string.IsNullOrWhiteSpace(this.xfmc) || (xfmc == "-"))
                {
                    this.xfmc = fpmxs[5];//销方名称
                }
                this.fpbb_dm = fpmxs[7];//发票版本
            }
            this.color = cxFpmx.Substring("'); href='javascript:void(0);'><font color=", ">查看明细信息</a>");//是否下载查看发票
        }
        public override void ParseData(string[] aaData)
        {
            // The selection status appears three times and the parse checks that the copies agree.
            // Column 0 is "status=flag", column 11 must equal that status, and column 12 must be
            // "status=time" with the same status; otherwise an Exception is thrown. For example
            // "1=x", "1" and "1=t" give gxzt_dm "1", kgxBz "x" and gxsj "t".
            if (aaData.Length != 16)
            {
                throw new Exception("发票不抵扣勾选查询返回数组长度不正确");
            }
            //aaData[0] = "1=已勾选";
            string[] gxzt_arry = aaData[0].Split('=');
            if (gxzt_arry.Length < 2)
            {
                throw new Exception("发票不抵扣勾选查询返回结果kgxBz长度不正确");
            }
            this.gxzt_dm = gxzt_arry[0];//勾选状态，1已勾选；0未勾选
            this.kgxBz = gxzt_arry[1];//勾选标志
            this.fpdm = aaData[1];//发票代码
            this.fphm = aaData[2];//发票号码
            this.kprq = aaData[3];//开票日期
            this.xfmc = aaData[4];//销方名称
            this.je = aaData[5]; //金额
            this.se_yxdk = aaData[6];//本次抵扣税额
            this.bdkyy_dm = aaData[7];//不抵扣原因，1871或者1872:的为和勾选状态为未勾选的
            this.fpzt_dm = aaData[8];//发票状态，00正常  01失控 02作废  01 03已红冲 07 全部作废 08 全部冲红
            this.fplx_dm = aaData[9];//发票类型 机动车134+进出口增值税缴款，01 增值税专用发票 04 增值税普通发票 11增值税普通发票（电子）10  14道路通行费电子普通发票  15二手车发票% 03机动车发票
            this.xxly_dm = aaData[10];//信息来源，1=其它 or 0=检查 
            if (gxzt_dm != aaData[11])//勾选状态，已勾选或未勾选
            {
                throw new Exception("勾选状态解析错误11，请联系管理员!");
            }
            string[] gxsj_arry = aaData[12].Split('=');//已选择发票,200781.78,31.12,2017-06-07
            if (gxsj_arry.Length < 2)
            {
                throw new Exception("勾选时间解析错误，请联系管理员!");
            }
            if (gxzt_dm != gxsj_arry[0])//勾选状态，已勾选或未勾选
            {
                throw new Exception("勾选状态解析错误12，请联系管理员!");
            }
            this.gxsj = gxsj_arry[1];//勾选时间
            this.glzt_dm = aaData[13];//管理状态，"" 正常 1非正常 2疑点
            this.ycfpbs = aaData[14];//有查验结果
            // This runs last, so the columns parsed above take priority and the link only fills
            // gaps, except for fpbb_dm and color.
            this.ParseCxFpmx(aaData[15]);//发票明细信息
        }
    }

    #endregion
}
