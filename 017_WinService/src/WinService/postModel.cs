/*
 * Plain request and response models with no logic, only fields and simple properties with
 * defaults. Most response types derive from stateRtn, whose nested state starts as code 200 with
 * empty detail, so a newly built response reads as success until code is changed. Most string
 * fields start as "" and most lists and nested objects are created per instance; the exceptions
 * are the property backing fields in Models, AddRequest and addData, GetSpxxList.bmInfos and
 * Compute.PriceTax. Several models nest types from PublicInterface, JxPublicInterface,
 * InterfaceModel and FaPiaoService without adding behaviour.
 */
using System.Collections.Generic;

namespace WinService
{
    //post请求模型及响应模型
    public class postModel
    {
        public string func = "";
        /// <summary>
        /// data is a single string, so any structured payload travels inside it as text next to the
        /// func name.
        /// </summary>
        public string data = "";
    }
    public class Models
    {
        private string bz;
        /// <summary>
        /// Function only wraps bz with no checks; bz starts null, so Function reads null until
        /// assigned.
        /// </summary>
        public string Function
        {
            get { return bz; }
            set { bz = value; }
        }
    }
    /// <summary>
    /// 加法计算
    /// </summary>
    public class AddRequest : Models
    {
        private string ca;

        /// <summary>
        /// Key and Value wrap ca and cb the same way, both null until set; Function comes from
        /// Models.
        /// </summary>
        public string Key
        {
            get { return ca; }
            set { ca = value; }
        }

        private string cb;

        public string Value
        {
            get { return cb; }
            set { cb = value; }
        }
    }
    /// <summary>
    /// 响应模型
    /// </summary>
    public class state
    {
        /// <summary>
        /// 200 is the starting code for every type deriving from stateRtn unless a caller changes
        /// it.
        /// </summary>
        public int code = 200;
        public string detail = "";
    }
    /// <summary>
    /// 返回响应模型data为空
    /// </summary>
    public class stateRtn
    {
        /// <summary>
        /// Created per instance, so state is never null on a new response object.
        /// </summary>
        public state state = new state();
    }
    public class addRtn : stateRtn
    {
        /// <summary>
        /// addData.resout wraps cc, which stays null until set, unlike the "" defaults elsewhere.
        /// </summary>
        public addData data = new addData();
    }
    public class addData
    {
        private string cc;

        public string resout
        {
            get { return cc; }
            set { cc = value; }
        }
    }
    public class findDeviceRtn : stateRtn
    {
        /// <summary>
        /// Created with the response, so data and its nine "" fields exist even when nothing was
        /// found.
        /// </summary>
        public findDeviceData data = new findDeviceData();
    }
    public class findDeviceData//信息查询
    {
        public string qymc = "";
        public string qysh = "";
        public string fjh = "";
        public string sblx = "";
        public string dqbm = "";
        public string sbbh = "";
        public string swjg = "";
        public string swjgdm = "";
        public string ydsb = "";
    }

    /// <summary>
    /// 启动外部青求参数
    /// </summary>
    public class openrun
    {
        public string openkey = "";
        public string proname = "";
        /// <summary>
        /// Flags here are strings, so an empty default matches none of the commented values.
        /// </summary>
        public string runmodel = "";//运行模式，0为数据库；1为pz.json
        public string hide = "";//隐藏或，0显示0
        public string open = "";//是否打开，指企业下的设备都打开，或者关闭
        public string progress = "";


        //模式  0：本地  1：rpa2saas
        public string usingenuoyun = "";
    }
    public class ProDownload
    {
        public string exeplan = "";//下载方案
        public string name = "";//softname
        public string openkey = "";

        /// <summary>
        /// Here open and hide are bool with defaults false and true, while openrun's equivalent
        /// fields are strings defaulting to "".
        /// </summary>
        public bool open = false;//执行方案
        public bool hide = true;//执行方案
        public string progress = "";

        //模式  0：本地  1：rpa2saas
        public string usingenuoyun = "";
    }
    public class ProDownloadExd : ProDownload
    {
        /// <summary>
        /// Adds two extra string fields on top of every ProDownload field.
        /// </summary>
        public string sh = "";
        public string fjh = "";
    }
    /// <summary>
    /// 更新service
    /// </summary>
    public class UpdateService
    {
        public string AisSerVersion = "";
        public string serviceFilePath = "";
        public string address = "";
    }

    public class openresRtn : stateRtn
    {
        /// <summary>
        /// res and cookie sit directly on the response next to state instead of inside a data
        /// object.
        /// </summary>
        public string res = "";
        public string cookie = "";
    }

    public class close
    {
        public string runWatch = "";
    }

    public class pwdcheck
    {
        public string qysh = "";
        public string idcard = "";
        public string pwd = "";
    }

    public class tjjg
    {
        public string fplx = "";
        public string dkfpfs = "";//税源发票
        public string dkzje = "";
        public string dkzyxse = "";//税源发票
        public string bdkfpfs = "";//红字发票
        public string bdkzje = "";
        public string bdkzyxse = "";
    }
    public class SignatureStatistic
    {
        public string fplx = "";
        public string fpfs = "";
        public string zje = "";
        public string zyxse = "";
    }
    public class WorkStateQuerydata
    {
        public string tjFlag = "";
        public string qmFlag = "";
        public string sqtjsj = "";
        public string tjwcsj = "";
        public string qrqmsj = "";
        public string qxFlag = "";
        public string ssq = "";
        public string dqjzrq = "";
        public string kpqsrq = "";
        public string kpjzrq = "";
        /// <summary>
        /// The field has the same name as its element type tjjg; C# still resolves List&lt;tjjg&gt;
        /// to the type in type context.
        /// </summary>
        public List<tjjg> tjjg = new List<tjjg>();
        public List<SignatureStatistic> qrqmtjjg = new List<SignatureStatistic>();

        /// <summary>
        /// "" is the default and is none of the four listed states.
        /// </summary>
        public string workstate = "";//0申报前；1已统计；2已确认；3已申报
    }
    public class WorkStateQuery : stateRtn
    {
        public WorkStateQuerydata data = new WorkStateQuerydata();
    }

    /// <summary>
    /// 发票查询
    /// </summary>
    public class InvoiceRecord
    {
        public string fpdm = "";
        public string fphm = "";
        public string fpje = "";
        public string fplx = "";
        public string fpse = "";
        public string fpzt = "";
        public string glzt = "";
        public string gxsj = "";
        public string gxzt = "";
        public string kprq = "";
        public string nsrsbh = "";
        public string rzlx = "";
        public string rzzt = "";
        public string xfnsrmc = "";
        public string xfsbh = "";
        public string xxly = "";
        public string yxse = "";
    }

    public class FPGXCXdata
    {
        /// <summary>
        /// A separate int starting at 0; nothing here keeps it equal to fpxx.Count.
        /// </summary>
        public int TotalNumber = 0;
        public List<InvoiceRecord> fpxx = new List<InvoiceRecord>();
    }
    public class InvoiceQueryResponse : stateRtn
    {
        public FPGXCXdata data = new FPGXCXdata();
    }
    public class TJdata
    {
        public string sqtjsj = "";
        public List<tjjg> tjjg = new List<tjjg>();
        public List<SignatureStatistic> qrqmtjjg = new List<SignatureStatistic>();
    }
    public class StatisticsResponse : stateRtn
    {
        public TJdata data = new TJdata();
    }
    public class ConfirmDeductionRequest
    {
        public string qysh = "";
        /// <summary>
        /// Starts empty; each element is an external request model.
        /// </summary>
        public List<JxPublicInterface.InterfaceModel.FPGXReqModel> GxFp = new List<JxPublicInterface.InterfaceModel.FPGXReqModel>();
    }
    public class QRQM
    {
        public string password = "";
        public string qysh = "";
        public List<SignatureStatistic> qrqmtjjg = new List<SignatureStatistic>();
    }

    public class PeriodQueryResponse : stateRtn
    {
        public UPssqdata data = new UPssqdata();
    }
    public class UPssqdata
    {
        public string ssq = "";
        public string dqjzrq = "";
        public string gxfwq = "";
        public string gxfwz = "";
    }

    //批量发票统计查询
    public class DeductionBatchResponse : stateRtn
    {
        public PLFPTJCXdata data = new PLFPTJCXdata();
    }
    public class PLFPTJCXdata
    {
        /// <summary>
        /// Starts empty, so a response with no companies serialises an empty list rather than null.
        /// </summary>
        public List<CompanyDeductionResult> qy = new List<CompanyDeductionResult>();
    }
    /// <summary>
    /// Because this derives from stateRtn, each company entry carries its own state in addition to
    /// the outer response's state.
    /// </summary>
    public class CompanyDeductionResult : stateRtn
    {
        public string qysh = "";
        public string ssq = "";//税款所属期
        public string updatetime = "";
        /// <summary>
        /// Three separate tjxx objects are created per entry, so wgx, dkygx and bdkygx never share
        /// one instance.
        /// </summary>
        public tjxx wgx = new tjxx();
        public tjxx dkygx = new tjxx();
        public tjxx bdkygx = new tjxx();

        public string tjFlag = "";
        public string qmFlag = "";
        public string workstate = "";//0申报前；1已统计；2已确认；3已申报
        public string sqtjsj = "";
        public string tjwcsj = "";
        public string qrqmsj = "";
        public string qxFlag = "";
        public string qylx = "";

    }
    public class tjxx
    {
        /// <summary>
        /// fs is an int count starting at 0, while the amounts are text preset to "0.00" rather
        /// than numeric values.
        /// </summary>
        public int fs = 0;
        public string je = "0.00";
        public string se = "0.00";
        public string jshj = "0.00";
    }

    public class InvoiceResponse : stateRtn
    {
        /// <summary>
        /// The company list sits directly on the response, with no data wrapper, and each item
        /// again carries its own state.
        /// </summary>
        public List<EnterpriseInvoiceInfo> qy = new List<EnterpriseInvoiceInfo>();
    }
    public class EnterpriseInvoiceInfo : stateRtn
    {
        public string qysh = "";
        public xx Output = new xx();
        public InputSummary Input = new InputSummary();
    }
    public class xx
    {
        //销项统计
        public string zcsl = "";
        public string je = "";
        public string se = "";
        public string zf = "";
    }
    public class InputSummary
    {
        //已认证进项统计信息
        public string yrzsl = "";
        public string je = "";
        public string se = "";
        //未认证进项统计信息
        public string wrzsl = "";
    }
    public class openAlritecC51
    {
        public string qysh = "";
        public string fjh = "";
        public string userId = "";
        public string entId = "";
        public string Equip_Pwd = "";
        public string openkey = "";//识别规则编号
        /// <summary>
        /// Defaults to "0" rather than "".
        /// </summary>
        public string hide = "0";//是否托拉盘，1托盘
    }
    public class getpzxx_data
    {
        /// <summary>
        /// Defaults to "0", while openrun.runmodel defaults to "".
        /// </summary>
        public string runmodel = "0";
        public List<getpzxx_qy> qy = new List<getpzxx_qy>();
    }
    public class getpzxx_qy
    {
        public string progress = "";//1：执行，其他不执行
        public string qysh = "";
        public string qymc = "";//名称调用印签接口时获取
        public string userId = "";
        public string entId = "";
        public string nnacount = "";
        public string nnpwd = "";
        public string saasaccount = "";
        public string saaspwd = "";
        /// <summary>
        /// Each device entry derives from stateRtn, so per-device results carry their own code and
        /// detail.
        /// </summary>
        public List<SubmitBase> sksb = new List<SubmitBase>();
    }
    public class SubmitBase : stateRtn
    {
        public string sbbh = "";//设备编号
        public string fjh = "";//分机号
        public string sblx = "";
        /// <summary>
        /// The field shares its name with its element type fpzlxx, as with tjjg above.
        /// </summary>
        public List<fpzlxx> fpzlxx = new List<fpzlxx>();

        public string bykpje = "";//当月开票金额
        public string bnkpje = "";//本年开票金额
        public string cbzt = "";//抄报状态 0未抄报 1已抄报
        public string qkzt = "";//清卡状态 0未清卡 1已清卡
        public string updatetime = "";

        public string nnonline = "";
        public string saasonline = "";
    }
    public class fpzlxx
    {
        public string fpzldm = "";//发票种类代码
        public string fpzlmc = "";//发票种类
        public string fpxe = "";//发票限额
        public string kcsl = "";//还剩数量
        public string lxxe = "";//累计限额
    }

    public class getpzxx : stateRtn
    {
        public List<getpzxx_qy> qyxx = new List<getpzxx_qy>();
    }

    public class getprogress : stateRtn
    {
        public getprogressdata data = new getprogressdata();
    }
    public class getprogressdata
    {
        public string percent = "";
        public string remark = "";
        public string date = "";
        public string error = "";
        /// <summary>
        /// Starts as an empty list of InterfaceModel.errorcode alongside the single error string.
        /// </summary>
        public List<InterfaceModel.errorcode> errorcode = new List<InterfaceModel.errorcode>();
    }
    public class devicecheck
    {
        public string qysh = "";//企业税号
        public string pwd = "";//验证密码
        public string fjh = "";//分机号
        public string sblx = "";//设备类型
        public string sbbh = "";//设备编号
    }
    public class fpcy
    {
        public List<fpcy_fp> fps = new List<fpcy_fp>();//发票
    }
    public class fpcy_fp
    {
        public string fpzl = "";//发票种类
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string kprq = "";//开票日期
        public string qysh = "";//企业税号
        public string fpje = "";//金额
        public string jym = "";//校验码
        public string ssyf = "";//所属月份
        public string error = "";//错误
    }
    /// <summary>
    /// 读取发票:诺诺的发票spxx里存放的是XML报文
    /// </summary>
    public class fpcyRtn : stateRtn
    {
        public fpcy data = new fpcy();
    }
    /// <summary>
    /// 设备校验结果
    /// </summary>
    public class outcardcheck : InterfaceModel.state_base
    {
        /// <summary>
        /// Derives from InterfaceModel.state_base rather than stateRtn, so it does not get the
        /// state defined here with code 200.
        /// </summary>
        public InterfaceModel.out_base data = new InterfaceModel.out_base();
    }

    /// <summary>
    /// 电子发票：税控查询
    /// </summary>
    public class Tax_ControlInfo : stateRtn
    {
        public PublicInterface.InterfaceModel.TaxControlInfo TaxControlInfo = new PublicInterface.InterfaceModel.TaxControlInfo();
    }

    public class SurplusStockQuery : stateRtn
    {
        public List<PublicInterface.InterfaceModel.SurplusStockInvoiceInfo> SurplusStockInvoiceInfo = new List<PublicInterface.InterfaceModel.SurplusStockInvoiceInfo>();
    }
    public class FPKJ : stateRtn
    {
        public PublicInterface.InterfaceModel.FPKJXX data = new PublicInterface.InterfaceModel.FPKJXX();
    }
    public class OrderStatus_Query : stateRtn
    {
        public PublicInterface.InterfaceModel.FPKJXXBack FPKJXXBack = new PublicInterface.InterfaceModel.FPKJXXBack();
        /// <summary>
        /// Defaults to 1, not 0.
        /// </summary>
        public int counts = 1;
    }
    public class Compute : stateRtn///价税分离
    {
        /// <summary>
        /// default(...) creates no object: if PriceTax is a class this field is null, if a struct
        /// it holds zeroed fields.
        /// </summary>
        public FaPiaoService.PellaTix.StrategyFunction.OldFunction.PriceTax PriceTax = default(FaPiaoService.PellaTix.StrategyFunction.OldFunction.PriceTax);
    }
    public class GetQyxxList : stateRtn
    {
        public List<PublicInterface.Qyxx> qyxxs = new List<PublicInterface.Qyxx>();
    }
    public class GetQyxxMx : stateRtn
    {
        public PublicInterface.QyxxMx QyxxMx = new PublicInterface.QyxxMx();
    }
    public class GetSpxxList : stateRtn
    {
        /// <summary>
        /// Not initialised, so bmInfos is null until assigned.
        /// </summary>
        public PublicInterface.Spbm[] bmInfos;
    }


    


}
