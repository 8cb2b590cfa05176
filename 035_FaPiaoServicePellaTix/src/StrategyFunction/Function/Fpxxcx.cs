/*
 * Request and response shapes for invoice and invoice-item queries, plus the methods that answer
 * them. Each public method parses its input with Json.NET into the matching request type and
 * returns a freshly built response, so every answer carries empty lists and zeroed paging and
 * totals. The invoice queries (ptfpcx, jdcfpcx, escfpcx, fpcx) expect a JSON array of request
 * objects, while the item queries (ptspcx, spcx) expect one object. Input of the wrong form throws
 * from DeserializeObject, and nothing here catches it.
 */
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    /// <summary>
    /// Holds no fields of its own, so calls share no state between them.
    /// </summary>
    internal class Fpxxcx
    {
        /// <summary>
        /// Filters shared by invoice and item queries. Json.NET sets only the keys present in the
        /// input, so absent numeric filters keep -99 or 0 and absent arrays stay empty instead of
        /// null.
        /// </summary>
        class cx_req_base
        {
            public string qysh;//是 String(20)"测试公司";企业识别号
            public string rqq;//    否   String"2018-08-09";开票或认证日期起计算 【格式:yyyy-MM-dd】
            public string rqz;//否 String "2018-09-09";开票或认证日期止计算 【格式:yyyy-MM-dd】
            public int jxbs = -99;//否 Number=-99
            /*是否解析发票原始数据       --默认：-99
              -99：全部
              0：不包含（响应值包含fpxx节点但为空）
              1：包含*/
            public int[] kplx = new int[0];//开票类型【数组】
            /*0 ：正常开票
              1 ：退票
              2 ：作废*/
            public int rzzt = -99;//是否已认证	-99
            /*-99：全部
              0：否
              1：是*/
            public int dqrz = 0;//	否	Number	0
            /*取当前认证状态可能值：【“14”- 非发票抵扣，“13”- 撤销认证成功，“5” - 认证异常，“11” - 待比对，“9” - 已认证，“4” - 已勾选】 是否取当前认证状态：
              0：不取
              1：取*/
            public int gxzt = -99;//	否	Number	-99:全部 1：已更新7：未更新
            public int[] fpzt = new int[0];//是否正常票：【数组】
            /*1：正常票发票状态正常且更新状态不为7*/
            public List<orderby> orderby;//排序依据
        }
        /// <summary>
        /// One sort entry. Paging sits on each entry, and current and size stay -99 when the input
        /// leaves them out.
        /// </summary>
        class orderby
        {
            public string pxfs;//排序字段
            public int desc = 0;//降序升序
            public int current = -99;//第几页
            public int size = -99;//页面大小
            public int onlytjxx = 0;//只告知汇总信息，状态为待发送 2024-10-22 默认值为0
        }
        /// <summary>
        /// Paging block carried by every query reply; all four counts start at 0.
        /// </summary>
        class cx_res_base
        {
            public int total = 0;//总条数
            public int size = 0;//当前要求返回的数量
            public int current = 0;//当前页
            public int pages = 0;//总页数
        }

        /// <summary>
        /// Amount totals kept as strings, empty until filled.
        /// </summary>
        class tjxx_base
        {
            public string je = "";
            public string se = "";
            public string jshj = "";
        }

        /// <summary>
        /// Adds invoice-level filters to the shared base. The string filters stay null when absent,
        /// and dkbz, rzlx and glzt default to 0 and empty arrays.
        /// </summary>
        class fpcx_req_base : cx_req_base
        {

            public string gfmc;//否	String	"测试公司"	购方名称
            public string fpdm;//发票代码	否	String	'123456789'	发票代码
            public string fphm;//发票号码	否	String	'12345678'	发票号码
            public string zhsl;//对方账号此处为数字是全匹配 否 Stri ng丨丨1234567
            public string fjh;//税控设备号	否	String	'499095662794'	税控设备号
            public string fpid;//发票id	否	String	'2518127494ef4e179d2534271h13e2c6'	发票id
            public string xfmc;//销方名称	否	String	“测试企业” 发票销方名称，非本方企业所有可查
            //开始结束时间规则1、存在开票日期，就以开票日期为准，开票日期必须存在（重要）
            //2、企业发票表新增发票所属月份；发票所属月份=开票日期==类型为退票的发票发票所属月份=原发票开票日是下月1日或者上月底的，发票所属月份为系统当前月份 ==类型为作废的发票发票所属月份=认证时间或者发票认证时间为空的，发票所属月份为开票日期，否则为认证时间。 （重要）
            public string gxsjq;//否  String  更新时间开始【格式：yyyy-MM-dd】
            public string gxsjz;//    否  String 更新时间结束【格式: yyyy-MM-dd】
            public int dkbz = 0;//	否	Number	0	抵扣标志 【认证类型为3的查待认证勾选张数和金额 	分页字段没有用到待梳理】
            public int[] rzlx = new int[0];//	认证类型【数组】	1发票勾选 2发票选择确认 (预认证)	3待认证-发票勾选 4已认证-发票勾选 5不予抵扣-发票勾选 6不抵扣-发票选择确认 (预认证)
            public int[] glzt = new int[0];//	勾选状态【数组】	1已勾选 2抵扣异常 3异常恢复 4作废转让 5取消勾选 6已抵扣 7拒收 8发票退回
        }
        /// <summary>
        /// Per-enterprise reply block: the paging from cx_res_base plus the taxpayer number and a
        /// summary, which starts as a new tjxx rather than null.
        /// </summary>
        class fpcx_res_base : cx_res_base
        {
            public string qysh = "";
            public tjxx tjxx = new tjxx();
        }
        /// <summary>
        /// Summary with separate zc and zf counts and amounts, plus fs, yxse and gxsj. je, se and
        /// jshj are declared again here, so these fields hide the base fields of the same names.
        /// </summary>
        class tjxx : tjxx_base
        {
            public int zcfs = 0;
            public int zffs = 0;
            public string zcje = "";
            public string zcse = "";
            public string zcjshj = "";
            public string zfje = "";
            public string zfse = "";
            public string zfjshj = "";
            public int fs = 0;
            public string je = "";
            public string se = "";
            public string yxse = "";
            public string jshj = "";
            public string gxsj = "";
        }

        /// <summary>
        /// One invoice row of the combined query. Fields initialised to "" serialise as empty
        /// strings. Those with no initialiser (fpzl, kplx, mxzt, zsxmxf, jsfs, jzjt, fpzt, rzlx,
        /// rzzt, glzt, gxzt) serialise as null under Json.NET's default settings.
        /// </summary>
        class fpxx
        {
            public string fpid = "";//	String	"02f028f5f47b411d937c4ecec8bcaa78"	发票id
            public string xfsh = "";//	String	"S100000007666"	销方识别号
            public string gfsh = "";//	String	"1234"	购方识别号
            public string fpdm = "";//	String	"1234567888"	发票代码
            public string fphm = "";//	String	"12345677"	发票号码
            public string fpzl;//	String	"p"	查询通用，具体根据企业操作的模块控制【发票种类:01-增值税专用发票 04-增值税普通发票 10-电子普通发票 05-机动车发票 06-二手车发票 11-电子专用发票 15-过路费发票 20-电子发票(增值税专用发票) 21-电子发票(普通发票) 25-电子发票(铁路电子客票) 26-电子发票(航空运输电子客票行程单) e采—电子普通发票(归档号:420131030137) e采—电子专用发票(归档号:320031193737)】
            public string kplx;//	String	"1"	开票类型（查询通用）【租售标识（1：销售发票。2：出租发票。3：出售发票。4：购买发票）】
            public string hjje = "";//	String	"10.00"	合计金额
            public string hjse = "";//	String	"1.30"	合计税额
            public string jshj = "";//	String	"11.30"	价税合计金额
            public string zhsl = "";//	String	"1234567890"	对方账号，此处为数字是全匹配
            public string gfmc = "";//	String	"企业测试"	购方名称
            public string kpxm = "";//	String	"劳务费"	开票项目名称（查询通用，但未展示固定字段）
            public string kprq = "";//	String	"2020-12-12 00:00:00"	开票日期（查询通用，业务按钮处理的条件)【格式:yyyy-MM-dd HH:mm:ss】
            public string pzh = "";//	String	"2419125494ef4e179d2534271h13e2c6"	凭证号
            public string jym = "";//	String	"asdasdasdasdasdadadasd"	校验码
            public string mxzt;//	String	"正常"	明细状态                                     
            public string zsxmxf;//	否	Number	减免税明细中的减免性质代码
            public string jsfs;//	否	Number	差额扣除发票的计税方式
            public string jzjt;//	是否成品油专用发票【查询通用，业务按钮处理的条件1：成品油专用2：非成品油专用】
                               // {"jzjt", "成品油专用1" },                { "jzjt" , "成品油非专用2" },
            public string xfmc = "";//（查询通用，同步中心和勾选的数据）	String	企业测试	销方名称
            public string xfdzdh = "";//	String	销方地址、电话
            public string xfyhzh = "";//	String	销方银行账户，空表示没有填写
            public string fpzt;//	XXXXXXXX	正常票
            public string yxse = "";//	String	0	认证有效税额
            public string rzlx;//	XXXXXXXX	2发票选择确认 (预认证)
            public string rzsj = "";//	String	2020-12-13	认证时间  国税开，勾选后，认证时间取这个字段【2023-11-24】
            public string rzzt;//	int类型	11
            public string glzt;//			未勾选，待比对
            public string gxzt;//	1已更新、 7未更新、汇总(总数或筛选后的件数)	1
            public string ssyf = "";//	否	所属月份【yyyy-mm】新增字段
        }
        /// <summary>
        /// Item-level filters. fphmq and fphmz bound a range of invoice numbers, and the zsxmxf and
        /// jsfs arrays default to empty.
        /// </summary>
        class spcx_req_base : cx_req_base
        {
            public string xmmc;//	Stri ng	liucaseprintinviocemx8数测试，传测试用例，此处为模糊匹配	1 ， 否		项目名称
            public string ggxh;//	String	orig_format_specification_model
                               //	否	规格型号
            public string fphmq;//	String	2
                                //	否	发票号码起，范围查询，fphmq≤fphm≤fphmz
            public string fphmz;//	String	5
                                //	否	发票号码止
            public string sl;//	String	0.01，此处为数字是全匹配
                             //	否	发票税率
            public int[] zsxmxf = new int[0];
            public int[] jsfs = new int[0];//	String	计税方式【数组】
                                           //0 '一般计税方法', '1 '简易计税方法',   '2 '免税',   '3 '不征'
        }
        /// <summary>
        /// Item reply block: paging plus the base summary, which has only je, se and jshj.
        /// </summary>
        class spcx_res_base : cx_res_base
        {
            public tjxx_base tjxx = new tjxx_base();
        }

        /// <summary>
        /// Each record extends InvoiceItemBase and carries its parent invoice in fpxx, which is
        /// created up front, so a new record never holds null there.
        /// </summary>
        class ptsp : InvoiceItemBase//折扣行作为商品行返回，并且没有关系 统一InvoiceItemBase结构
        {
            public PlainInvoice fpxx = new PlainInvoice();

        }
        /// <summary>
        /// Item row shape with no field initialised, so every field serialises as null until set.
        /// </summary>
        class spxx
        {
            public string fpzl;//	String	p
                                    //	查询通用，具体根据企业操作的模块控制【发票种类:01-增值税专用发票 04-增值税普通发票 10-电子普通发票 05-机动车发票 06-二手车发票 11-电子专用发票 15-过路费发票 20-电子发票(增值税专用发票) 21-电子发票(普通发票) 25-电子发票(铁路电子客票) 26-电子发票(航空运输电子客票行程单） e采—电子普通发票( 归档号:420131030137) e采—电子专用发票( 归档号:320031193737)】
            public string se;//	宀 String	0.01_	#	税额
            public string fpid;//	String	02f028f5f47b411d937c4ecec8bcaa78	发票id
            public string kprq;//	String	2021-08-26
                                    //	开票日期（查询通用，该字段只展示日期，但是排序是具体时分秒）
            public string sl;//	String	0.03，此处为数字是全匹配	发票税率
            public string fpdm;//	String	3600061130	发票代码
            public string bhsdj;//	String	35.000000	不含税单价
            public string yhzcbs;//	否	优惠政策标识新增和输全电接口保持一致
            public string zzstsgl;//	String	（查询通用，而且查询时会调用用字典翻译）
            public string zsxmxf;//否	Number	商品行减免税明细
            public string jsfs;//	否	Number	商品行开票时的计算方式
            public string jzjt;//	是否成品油专用发票【查询通用，业务按钮处理的条件1：成品油专用2：非成品油专用】
                                    // {"jzjt", "成品油专用1" },                { "jzjt" , "成品油非专用2" },
            public string xh;//	String	1	商品明细序号
            public string xmsl;//	String	20
                                    //	商品行数量，X 字为浮点类型，需要特殊处理，非浮点型，直接赋值 ，可以为负数
            public string xfsh;//	否	销方识别号
            public string bhsje;//	String	700.00	发票行不含税金额
            public string fphm;//	String	56430073
                                    // 发票号码

            public string gxsj;//	String	2021-08-26
                                    //	更新时间【格式:yyyy-MM-dd】
            public string gxzt;//	String	1	更新状态（查询通用，该字段是红字处理的状态：1更新7未更新）
            public string ssyf;//	否	所属月份【yyyy -mm】新增字段
            public string bz;//	否	备注
            public string dkbz;//	String	0	抵扣标志
            //	0：不抵扣 1：未开票转销项 2：未开票转销项冲红4 ：认证相符 3：认证抵扣 5：允许抵扣代码
            public string zsxm;//	String	0.000006200000
            public string hsje;//	String	735.000000
        }

        /// <summary>
        /// Filter for ordinary invoices: it adds fpzl as an int array, defaulting to empty, and
        /// mxzt, defaulting to -99.
        /// </summary>
        class ptfpcx_req : fpcx_req_base
        {
            public int[] fpzl = new int[0];
            public int mxzt = -99;//明细状态
                                  // 发票状态状态
                                  // 发票种类（ - 99： 全部）
                                  //1 正常
                                  // 发票种类:01-增值税专用发票 04-增值税普通发票 10-电子
                                  //普通发票 05-机动车发票 06-二手车发票 11-电子专
                                  //用发票 15-过路费发票 20-电子发票(增值税专用发票)
                                  //21-电子发票(普通发票) 25-电子发票(铁路电子客票)
                                  //26-电子发票(航空运输电子客票行程单） 41-1缴款书
                                  //21-1税收完税证明

            //rule="9位数字: “00000+系统代码+业务代码”， 普通发票、专用发票、机动车发票、二手车发票、电子发票均写入这里， XXXXX为空或不填=821 ：开票管理系统(新开票), -99全部
            //	否 Number -99 发票状态
        }
        /// <summary>
        /// ptfpcx reply: a list of per-enterprise blocks, each holding PlainInvoice rows in fpxx.
        /// </summary>
        class ptfpcx_res : ModelBase
        {
            public List<ptfpcx_data> data = new List<ptfpcx_data>();
        }
        class ptfpcx_data : fpcx_res_base
        {
            public List<PlainInvoice> fpxx = new List<PlainInvoice>();
        }
        /// <summary>
        /// The motor-vehicle and used-car requests add nothing to fpcx_req_base; their replies
        /// differ only in the row type held in fpxx.
        /// </summary>
        class jdcfpcx_req : fpcx_req_base
        {

        }
        class jdcfpcx_res : ModelBase
        {
            public List<jdcfpcx_data> data = new List<jdcfpcx_data>();
        }
        class jdcfpcx_data : fpcx_res_base
        {
            public List<MotorVehicleInvoice> fpxx = new List<MotorVehicleInvoice>();
        }
        class escfpcx_req : fpcx_req_base
        {

        }
        class escfpcx_res : ModelBase
        {
            public List<escfpcx_data> data = new List<escfpcx_data>();
        }
        class escfpcx_data : fpcx_res_base
        {
            public List<UsedCarInvoice> fpxx = new List<UsedCarInvoice>();
        }

        /// <summary>
        /// 综合查询发票请求
        /// </summary>
        class fpcx_req : fpcx_req_base
        {

        }

        /// <summary>
        /// 综合查询发票返回
        /// </summary>
        class fpcx_res : ModelBase
        {
            /// <summary>
            /// Combined-query reply: a list of per-enterprise blocks.
            /// </summary>
            public List<fpcx_data> data = new List<fpcx_data>();
        }

        /// <summary>
        /// 综合查询发票data
        /// </summary>
        class fpcx_data : fpcx_res_base
        {
            /// <summary>
            /// Rows use the local fpxx class, not one of the typed invoice models.
            /// </summary>
            public List<fpxx> fpxx = new List<fpxx>();
        }

        /// <summary>
        /// 票商品明细综合查询总体请求
        /// </summary>
        class ptspcx_req : spcx_req_base
        {

        }

        /// <summary>
        /// 票明细综合查询总体请求
        /// </summary>
        class ptspcx_res : ModelBase
        {

            /// <summary>
            /// Item replies hold a single data object rather than a list, matching the
            /// single-object request.
            /// </summary>
            public ptspcx_data data = new ptspcx_data();
        }

        class ptspcx_data : spcx_res_base
        {
            public List<ptsp> records = new List<ptsp>();
        }

        /// <summary>
        /// 商品综合查询总体请求
        /// </summary>
        class spcx_req : spcx_req_base
        {

        }

        /// <summary>
        /// 商品综合查询用总体返回
        /// </summary>
        class spcx_res : ModelBase
        {
            public spcx_data data = new spcx_data();
        }

        class spcx_data : spcx_res_base
        {
            public List<spxx> records = new List<spxx>() { };
        }

        /// <summary>
        /// 普票综合查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string ptfpcx(string data)
        {
            // The default reply serialises with "data":[] plus any members inherited from
            // ModelBase.
            ptfpcx_res res = new ptfpcx_res();
            // The input must be a JSON array; a lone object or malformed text throws here, and the
            // exception reaches the caller.
            var req_data = JsonConvert.DeserializeObject<List<ptfpcx_req>>(data);
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// 机动车综合查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string jdcfpcx(string data)
        {
            jdcfpcx_res res = new jdcfpcx_res();
            // Same array requirement as ptfpcx, with elements read as jdcfpcx_req.
            var req_data = JsonConvert.DeserializeObject<List<jdcfpcx_req>>(data);

            return JsonConvert.SerializeObject(res);

        }

        /// <summary>
        /// 二手车综合查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string escfpcx(string data)
        {
            escfpcx_res res = new escfpcx_res();
            // Same array requirement, with elements read as escfpcx_req.
            var req_data = JsonConvert.DeserializeObject<List<escfpcx_req>>(data);


            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// 综合查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string fpcx(string data)
        {
            fpcx_res res = new fpcx_res();
            // Elements are read as fpcx_req, which adds no filters to fpcx_req_base.
            var req_data = JsonConvert.DeserializeObject<List<fpcx_req>>(data);
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// 票明细综合查询总体
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string ptspcx(string data)
        {
            // Worked reply: data serialises as an object with total, size, current and pages at 0,
            // tjxx with je, se and jshj empty, and records as [].
            ptspcx_res res = new ptspcx_res();
            // Expects one JSON object, not an array; an array throws here.
            var req_data = JsonConvert.DeserializeObject<ptspcx_req>(data);

            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// 商品综合查询总体
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string spcx(string data)
        {
            spcx_res res = new spcx_res();
            // Also expects a single object; an array throws here.
            var req_data = JsonConvert.DeserializeObject<spcx_req>(data);
            return JsonConvert.SerializeObject(res);
        }
    }
}
