/*
 * Declares the field-and-property models that are serialized to and from JSON for the service's
 * calls: request bodies, statistics, invoice lists, launch settings and progress reports. Most
 * reply types derive from stateRtn, which gives them a state whose integer code starts at 200 with
 * an empty detail, so a reply reports success unless a handler overwrites it. List item types such
 * as qyjxtj, SkSb and EnterpriseInvoiceInfo also derive from stateRtn, so each item carries its
 * own code and detail beside the outer reply's. Most fields start as empty strings or new lists,
 * so a fresh object serializes with empty values rather than nulls.
 */
using System.Collections.Generic;
using InterfaceModel;
using PublicInterface;
using PublicInterface.InterfaceModel;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
    public class postModel
    {
        /// <summary>
        /// Both members are plain strings, so a call's payload travels as text in data and this
        /// type does not parse it.
        /// </summary>
        public string data = "";
        public string func = "";
    }

    public class Models
    {
        /// <summary>
        /// An auto-property with no initializer, so FunctionName is null until it is assigned,
        /// unlike the field-based models that default to empty strings.
        /// </summary>
        public string FunctionName { get; set; }
    }

    public class AddRequest : Models
    {
        public string FirstValue { get; set; }
        public string SecondValue { get; set; }
    }

    public class state
    {
        /// <summary>
        /// An integer code, whereas out_base keeps its code as the string "200"; the serializer
        /// writes a number here and a quoted string there.
        /// </summary>
        public int code = 200;
        public string detail = "";
    }

    public class stateRtn
    {
        /// <summary>
        /// Created eagerly so derived replies can set state.code or state.detail without a null
        /// check.
        /// </summary>
        public state state = new state();
    }

    public class addData
    {
        public string resout { get; set; }

    }

    public class findDeviceData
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

    public class openrun
    {
        /// <summary>
        /// Every launch setting here is a string, including hide and open, whereas ProDownload
        /// carries open and hide as booleans, so the two models expect different JSON value types
        /// for settings with the same names.
        /// </summary>
        public string openkey = "";
        public string proname = "";
        public string runmodel = "";
        public string hide = "";
        public string open = "";//暂不使用，软件在普通状态下打开
        public string progress = "";
        public string usingixratra = "";//false为旧方式，true为普通税控端方式启动
    }

    public class ProDownload
    {
        public string exeplan = "";
        public string name = "";
        public string openkey = "";
        public bool open = false;//软件在普通状态下打开or最小化打开
        /// <summary>
        /// Defaults to true, so deserializing a request that omits hide leaves it true.
        /// </summary>
        public bool hide = true;
        public string progress = "";
        public string usingixratra = "";//false为旧方式，true为普通税控端方式启动
    }

    public class ProDownloadExd : ProDownload//扩展
    {
        public string sh = "";
        public string fjh = "";
    }

    public class UpdateService
    {
        public string AisSerVersion = "";
        public string serviceFilePath = "";
        public string address = "";
    }

    public class openresRtn : stateRtn
    {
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
        public string dkfpfs = "";
        public string dkzje = "";
        public string dkzyxse = "";
        public string bdkfpfs = "";
        public string bdkzje = "";
        public string bdkzyxse = "";
    }

    public class qrqmtjjg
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
        public List<tjjg> tjjg = new List<tjjg>();
        public List<qrqmtjjg> qrqmtjjg = new List<qrqmtjjg>();
        public string workstate = "";
    }

    public class JX_fpxx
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
        /// An independent counter: nothing here keeps it equal to fpxx.Count.
        /// </summary>
        public int TotalNumber = 0;
        public List<JX_fpxx> fpxx = new List<JX_fpxx>();
    }

    public class TJdata
    {
        public string sqtjsj = "";
        public List<tjjg> tjjg = new List<tjjg>();
        public List<qrqmtjjg> qrqmtjjg = new List<qrqmtjjg>();
    }

    public class FPGXReqModel
    {
        public string fpdm { get; set; }
        public string fphm { get; set; }
        public string gxzt { get; set; }
        public string kprq { get; set; }
        /// <summary>
        /// fplx and se are public fields while their neighbours are properties. Json.NET serializes
        /// both kinds by default, and because no member here has an initializer, every one starts
        /// null.
        /// </summary>
        public string fplx;
        public string se;
        public string yxse { get; set; }
    }

    public class InvoiceAuthConfirm
    {
        public List<FPGXReqModel> GxFp = new List<FPGXReqModel>();
        public string qysh = "";
    }

    public class QRQM
    {
        public string password = "";
        public string qysh = "";
        public List<qrqmtjjg> qrqmtjjg = new List<qrqmtjjg>();
    }

    public class UPssqdata
    {
        public string ssq = "";
        public string dqjzrq = "";
        public string gxfwq = "";
        public string gxfwz = "";
    }

    public class PLFPTJCXdata
    {
        public List<qyjxtj> qy = new List<qyjxtj>();
    }

    public class qyjxtj : stateRtn
    {
        public string qysh = "";
        public string ssq= "";
        public string updatetime= "";
        /// <summary>
        /// The three tjxx totals start as separate zero instances, so an entry with no data still
        /// serializes complete zero blocks.
        /// </summary>
        public tjxx wgx = new tjxx();
        public tjxx dkygx = new tjxx();
        public tjxx bdkygx = new tjxx();
        public string tjFlag = "";
        public string qmFlag = "";
        public string workstate = "";
        public string sqtjsj = "";
        public string tjwcsj = "";
        public string qrqmsj = "";
        public string qxFlag = "";
        public string qylx = "";
    }

    public class tjxx
    {
        public int fs = 0;
        /// <summary>
        /// Amounts are kept as formatted text starting at "0.00", while the count fs is an integer
        /// starting at 0.
        /// </summary>
        public string je = "0.00";
        public string se = "0.00";
        public string jshj = "0.00";
    }
    
    public class getfpxx :stateRtn
    {
        public List<EnterpriseInvoiceInfo> qy = new List<EnterpriseInvoiceInfo>();
    }

    public class EnterpriseInvoiceInfo : stateRtn
    {
        public string qysh = "";
        public InvoiceAmountInfo InvoiceAmounts = new InvoiceAmountInfo();
        public InvoiceStatusInfo InvoiceStatus = new InvoiceStatusInfo();
    }

    public class InvoiceAmountInfo
    {
        public string zcsl = "";
        public string je = "";
        public string se = "";
        public string zf = "";
    }

    public class InvoiceStatusInfo
    {
        public string yrzsl = "";
        public string je = "";
        public string se = "";
        public string wrzsl = "";
    }
  
    public class openAlritecC51
    {
        public string qysh = "";
        public string fjh = "";
        public string userId = "";
        public string entId = "";
        public string Equip_Pwd = "";
        public string openkey = "";
        /// <summary>
        /// hide is the string "0" by default here, whereas ProDownload uses a boolean that defaults
        /// to true.
        /// </summary>
        public string hide = "0";
    }

    public class getpzxx_data
    {
        public string runmodel = "0"; 
        public List<getpzxx_qy> qy = new List<getpzxx_qy>();
    }

    public class getpzxx_qy
    {
        public string progress = "";
        public string qysh = "";
        public string qymc = "";
        public string userId = "";
        public string entId = "";
        public string nnacount = "";
        public string nnpwd = "";
        public string saasaccount = "";
        public string saaspwd = "";
        /// <summary>
        /// Each getpzxx_qy owns its own SkSb list, and each SkSb owns its own fpzlxx list, so the
        /// reply nests three levels, each starting empty.
        /// </summary>
        public List<SkSb> sksb = new List<SkSb>();
    }

    public class SkSb : stateRtn
    {
        public string sbbh = "";
        public string fjh = "";
        public string sblx = "";
        public List<fpzlxx> fpzlxx = new List<fpzlxx>();
        public string bykpje = "";
        public string bnkpje = "";
        public string cbzt = "";
        public string qkzt = "";
        public string updatetime = "";
        public string nnonline = "";
        public string saasonline = "";
    }

    public class fpzlxx
    {
        public string fpzldm = "";
        public string fpzlmc = "";
        public string fpxe = "";
        public string kcsl = "";
        public string lxxe = "";
    }

    public class getpzxx : stateRtn
    {
        public List<getpzxx_qy> qyxx = new List<getpzxx_qy>();
    }

    public class getprogressdata
    {
        public string percent = "";
        public string remark = "";
        public string date = "";
        public string error = "";
        /// <summary>
        /// errorcode has no initializers, so code, msg and type stay null unless the JSON supplies
        /// them.
        /// </summary>
        public List<errorcode> errorcode = new List<errorcode>();
    }

    public class devicecheck
    {
        public string qysh = "";
        public string pwd = "";
        public string fjh = "";
        public string sblx = "";
        public string sbbh = "";
    }

    public class fpcy
    {
        public List<fpcy_fp> fps = new List<fpcy_fp>();
    }

    public class fpcy_fp
    {
        public string fpzl = "";
        public string fpdm = "";
        public string fphm = "";
        public string kprq = "";
        public string qysh = "";
        public string fpje = "";
        public string jym = "";
        public string ssyf = "";
        public string error = "";
    }

    public class Tax_ControlInfo : stateRtn
    {
        /// <summary>
        /// Fully qualified because the type lives in another namespace. It is created eagerly, so
        /// the reply is not serialized with a null TaxControlInfo unless the field is reassigned.
        /// </summary>
        public TaxControlInfo TaxControlInfo = new TaxControlInfo();
    }

    public class SurplusStockQuery : stateRtn
    {
        public List<SurplusStockInvoiceInfo> SurplusStockInvoiceInfo = new List<SurplusStockInvoiceInfo>();

    }

    public class OrderStatus_Query : stateRtn
    {
        public FPKJXXBack FPKJXXBack = new FPKJXXBack();
        /// <summary>
        /// counts starts at 1, not 0, so a reply built without setting it reports one.
        /// </summary>
        public int counts = 1;

    }

    public class Compute : stateRtn
    {
        public PriceTax PriceTax = new PriceTax();
    }

    public class GetQyxxList : stateRtn
    {
        public List<Qyxx> qyxxs = new List<Qyxx>();
    }

    public class GetQyxxMx : stateRtn
    {
        /// <summary>
        /// Created eagerly, so GetQyxxMx serializes an object with null strings rather than a null
        /// QyxxMx when nothing has been filled in.
        /// </summary>
        public QyxxMx QyxxMx = new QyxxMx();
    }

    public class GetSpxxList : stateRtn
    {
        /// <summary>
        /// An array with no initializer, so it stays null rather than empty until it is assigned.
        /// </summary>
        public Spbm[] bmInfos;
    }

    public class PLFPGX_qysh
    {
        public string qysh = "";
        public string progress = "";
    }
    /// <summary>
    /// Declared without an access modifier, so it is internal to the assembly, unlike the public
    /// models around it.
    /// </summary>
    class progress_list
    {
        public string name = "";
        public float progress = 0f;//0～1之间的小数，表示进度
        public string downloadstate = "";
    }

}
