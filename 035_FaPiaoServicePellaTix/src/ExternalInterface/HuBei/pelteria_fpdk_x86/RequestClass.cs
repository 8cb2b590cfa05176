using System;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86
{
    public class RequestFather
    {
        [JsonProperty("dqbm")]
        public string RegionCode = "";

        public virtual bool Check(out string errMsg)
        {
            errMsg = "";
            bool flag = true;
            if (string.IsNullOrWhiteSpace(RegionCode))
            {
                errMsg = "地区编码不能为空！";
                flag = false;
            }
            return flag;
        }
    }

    public class RequestBase : RequestFather
    {

        public string Cert = "";

        public override bool Check(out string errMsg)
        {
            bool flag = base.Check(out errMsg);
            if (!flag)
            {
                return flag;
            }
            if (string.IsNullOrWhiteSpace(Cert))
            {
                errMsg = "企业税号不能为空！";
                flag = false;
            }
            return flag;
        }
    }

    public class RequestToken : RequestBase
    {
        public string Token = "";

        public override bool Check(out string errMsg)
        {
            bool flag = base.Check(out errMsg);
            if (!flag)
            {
                return flag;
            }
            if (string.IsNullOrWhiteSpace(Token))
            {
                errMsg = "身份令牌不能为空！";
                flag = false;
            }
            return flag;
        }
    }

    public class fpbdkgxcx_req : RequestToken
    {
        public string page = "0"; //当前页码（默认取1）
        public int pagNums = 100;//每页显示数量默认20
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string rq_q = "2017-01-01";//开票日期起如2016-07-27
        public string rq_z = "";//开票日期止如2016-07-27
        public string xfsbh = ""; //销方识别号查询可空
        public string rzzt = ""; //认证状态查询可空：默认-1全部    21已认证，20认证中
        public string fplx = "-1"; //发票类型查询 “01”专用发票，“10 ”卷票， “11”电子发票，但21版本引用fpLx，不用fplx=-1;
        public string glzt = "-1"; //管理状态（异常状态）查询可空 ：默认-1全部   1正常 0非正常 2疑点发票
        public string sjly = "-1"; //勾选方式查询可空：默认-1全部    0扫描认证，1系统推送，2历史税控扫描认证
        public string fply = "-1"; //发票来源（验旧读取方式）查询可空：默认-1全部    0发票采集，1税局发票
    }

    public class fpdkgxcx_req : fpbdkgxcx_req
    {
        public string fpzt = "-1"; //发票状态查询可空：默认-1全部    0正常，1失控，2作废，3红冲
    }

    public class wdgxrq_fpcx_req : RequestToken
    {
        public string page = "0"; //当前页码（默认取1）
        public int pagNums = 100;//每页显示数量默认20
        public string fpdm = ""; //发票代码查询
        public string fphm = ""; //发票号码查询
        public string kprq_q = ""; //开票日期起
        public string kprq_z = DateTime.Now.ToString("yyyy-MM-dd");//开票日期止
        public string fply = "-1"; //发票来源（验旧读取方式）查询可空：默认-1全部    0发票采集，1税局发票
    }

    public class dkgxtj_lssq_fpqd_cx_req : RequestToken
    {
        public string page = "0"; //当前页码（默认取1）
        public int pagNums = 100;//每页显示数量默认20
        public string tjyf = ""; //统计月份	如：201102
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string qrrzrq_q = ""; //确认日期起查询可空
        public string qrrzrq_z = ""; //确认日期止查询可空
        public string xfsbh = ""; //销方识别号查询可空
        public string fply = "0"; //发票来源（验旧读取方式）查询可空：默认0全部    0发票采集，1税局发票
        public string qt = "dq"; //发票类种查询可空：默认dq   dq当前发票，yc异常发票
        public string fplb = "01"; //发票类型
        public string fly = "-1"; //发票形态	查询可空	电子/非电子
    }

    public class fpdkgxtj_req : RequestToken
    {
        public string fpdm = ""; //发票代码
        public string fphm = ""; //发票号	可空
        public string kprq = ""; //开票日期	如：2011-07-31
        public string zt = ""; //勾选状态	可空	1勾选，非勾选状态向获取勾选信息方法获取
        public string yxse = "";  //有效税额
    }

    public class fppldkgxcx_req : RequestToken
    {
        public string kprq_q = ""; //开票日期起
        public string kprq_z = ""; //开票日期止
        public string hxrq_q = ""; //核销日期起
        public string hxrq_z = ""; //核销日期止
        public string xfsbh = ""; //销方识别号查询可空
        public string hxzt = ""; //核销状态查询可空
        public string gxrq_q = ""; //勾选日期起
        public string gxrq_z = "";
        public string fply = ""; //发票来源（验旧读取方式）查询必填：-1全部    0发票采集，1税局发票
    }

    public class fppldkgxxz_req : RequestToken
    {
        public string kprq_q = ""; //开票日期起
        public string kprq_z = ""; //开票日期止
        public string hxrq_q = ""; //核销日期起
        public string hxrq_z = ""; //核销日期止
        public string xfsbh = ""; //销方识别号查询可空
        public string hxzt = ""; //核销状态查询可空
        public string gxrq_q = ""; //勾选日期起
        public string gxrq_z = "";
        public string fply = ""; //发票来源（验旧读取方式）查询必填：-1全部    0发票采集，1税局发票
        public string dir = ""; //文件下载路径
    }

    public class fppldkgx_qbgx_req : RequestToken
    {
        public string kprq_q = ""; //开票日期起
        public string kprq_z = ""; //开票日期止
        public string hxrq_q = ""; //核销日期起
        public string hxrq_z = ""; //核销日期止
        public string xfsbh = ""; //销方识别号查询可空
        public string hxzt = ""; //核销状态查询可空
        public string gxrq_q = ""; //勾选日期起
        public string gxrq_z = "";
        public string fply = ""; //发票来源（验旧读取方式）查询必填：-1全部    0发票采集，1税局发票
    }

    public class fpbdkgxtj_req : RequestToken
    {
        public string fpdm = ""; //发票代码
        public string fphm = ""; //发票号	可空
        public string kprq = ""; //开票日期	如：2011-07-31
        public string zt = ""; //勾选状态	可空	1勾选，非勾选状态向获取勾选信息方法获取
        public string se = ""; //发票税额
        public string bdkyy = ""; //不抵扣原因（当勾选状态为不抵扣时必填,1、不抵扣（用于非应税项目），2、不抵扣（用于免税项目），3、不抵扣（用于集体福利或者个人消费），4、不抵扣（遭受非正常损失），5、不抵扣（其他），6、抵扣）
    }

    public class yqdksq_cx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string lrrq_q = ""; //录入日期起
        public string lrrq_z = ""; //录入日期止
        public string xfsbh = ""; //销方识别号查询可空
        public string sqzt = ""; //申请状态查询可空
        public string fplx = ""; //发票类型
    }

    public class yqdksq_sglr_req : RequestToken
    {
        public string fpdm = ""; //发票代码
        public string fphm = ""; //发票号
        public string kprq = ""; //开票日期	如：2011-07-31
        public string je = ""; //金额
        public string se = ""; //税额
        public string xfsh = ""; //销方识别号
    }

    public class yqdkgx_cx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string rqq = ""; //日期起
        public string rqz = ""; //日期止
        public string xfsbh = ""; //销方识别号查询可空
        public string gxzt = ""; //勾选状态查询可空
        public string fplx = ""; //发票类型
        public string glzt = ""; //管理状态查询可空
    }

    public class ckznx_dkgxcx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string rq_q = ""; //开票日期起
        public string rq_z = ""; //开票日期止
        public string xfsbh = ""; //销方识别号查询可空
        public string rzzt = ""; //认证状态查询可空
        public string znxbh = ""; //智能柜编号可空
        public string glzt = ""; //异常状态查询可空
        public string fpzt = ""; //发票状态查询可空
    }

    public class ckznx_bdkgxcx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string rq_q = ""; //开票日期起
        public string rq_z = ""; //开票日期止
        public string xfsbh = ""; //销方识别号查询可空
        public string rzzt = ""; //认证状态查询可空
        public string znxbh = ""; //智能柜编号可空
        public string glzt = ""; //异常状态查询可空
        public string fpzt = ""; //发票状态查询可空
    }

    public class szqrmm_req : RequestToken
    {
        public string ypassword = ""; //原密码
        public string xpassword = ""; //新密码
        public string qrpassword = ""; //确认密码
        public string confirpassword = "";
        public string question = ""; //找回密码问题
        public string answer = ""; //找回密码答案
    }

    public class dkgxtj_lssq_fpqd_yc_cx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public int pagNums = 100;//每页显示数量默认20
        public string tjyf = ""; //统计月份	如：201102
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string kprq_q = ""; //开票日期起，如:2019-01-01 
        public string kprq_z = ""; //开票日期止，如:2019-01-01
        public string qt = ""; //发票类种查询可空：默认dq   dq当前发票，yc异常发票
        public string fplb = ""; //发票类型
        public string fply = ""; //发票来源（验旧读取方式）查询可空：默认0全部    0发票采集，1税局发票
    }

    public class dpcx_req : RequestToken
    {
        public string fpdm = ""; //发票代码（个别省必填）
        public string fphm = ""; //发票号码
        public string fply = ""; //发票来源（验旧读取方式）查询可空：默认-1全部    0发票采集，1税局发票
    }

    public class ckznx_fpcx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public string znxbh = ""; //智能柜编号
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
    }

    public class fpxz_cx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public int pageNums = 100;//每页显示数量默认20
        public string sqrqq = ""; //开票日期起，如：2015-01-01
        public string sqrqz = ""; //开票日期止，如：2015-12-31
        public string fplx = ""; //发票种类
        public string sjlx = ""; //导出类型
    }

    public class fpxz_sq_req : RequestToken
    {
        public string sjlxs = ""; //发票种类
        public string fplxs = ""; //发票种类明细
        public string kprqq = ""; //开票日期起，如：2015-01-01
        public string kprqz = ""; //开票日期止，如：2015-12-31
        public string jymm = ""; //加密明文
    }

    public class fpxz_fpcx_req : RequestToken
    {
        public string fply = ""; //发票种类
        public string fpdm = ""; //发票代码
        public string fphm = ""; //发票号码
        public string kprq = ""; //开票日期
        public string sjlx = ""; //导出类型
        public string fplx = ""; //发票种类
    }

    public class fptsgxcx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public int pagNums = 100;//每页显示数量默认20
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string rq_q = ""; //开票日期起
        public string rq_z = ""; //开票日期止
        public string xfsbh = ""; //销方识别号查询可空
        public string gxzt = "-1"; //勾选状态默认-1全部  0否,1是
        public string fplx = "-1"; //发票类型默认-1全部   01专票,04普票,10卷式发票,11电子发票
        public string glzt = "-1"; //管理状态默认-1全部，0非正常,1正常,2疑点发票
        public string fpzt = "-1"; //发票状态默认-1全部，0正常,1失控,2作废,3红冲
        public string fply = "-1"; //发票来源默认-1全部，0发票采集,1税局发票
        public string xxly = "-1"; //发票来源默认-1全部，0扫描认证、1系统推送、2历史税控扫描认证、3异常凭证转入、4异常凭证转出
        public int isdb = 0;//是否代办		0否，1是；未传值时为所有纳税人集合，传0时为自己的集合
    }

    public class fptsgxtj_req : RequestToken
    {
        public string fpdm = ""; //发票代码
        public string fphm = ""; //发票号
        public string kprq = ""; //开票日期	如：2011-07-31
        public string zt = ""; //勾选状态	可空	1勾选，非勾选状态向获取勾选信息方法获取
    }

    public class tsqrgxcx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public int pagNums = 100;//每页显示数量默认20
        public string qrzt = ""; //确认状态
        public string fply = "-1";//发票来源
        public int isdb = 0;//是否代办		0否，1是；未传值时为所有纳税人集合，传0时为自己的集合
    }

    public class tsqrgxqr_req : RequestToken
    {
        public int isdb = 0;//是否代办		0否，1是；未传值时为所有纳税人集合，传0时为自己的集合
    }

    public class tsgxtj_fpqd_cx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public int pagNums = 100;//每页显示数量默认20
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string qrrzrq_q = ""; //确认日期起查询可空
        public string qrrzrq_z = ""; //确认日期止查询可空
        public string xfsbh = ""; //销方识别号查询可空
        public string tjyf = ""; //统计月份	如：201911
        public string fply = "-1"; //发票来源（验旧读取方式）查询可空：默认-1全部    0发票采集，1税局发票
        public int isdb = 0;//是否代办		0否，1是；未传值时为所有纳税人集合，传0时为自己的集合
    }

    public class tsgxtj_fpqd_cxxz_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public int pagNums = 100;//每页显示数量默认20
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string qrrzrq_q = ""; //确认日期起查询可空
        public string qrrzrq_z = ""; //确认日期止查询可空
        public string xfsbh = ""; //销方识别号查询可空
        public string tjyf = ""; //统计月份	如：201911
        public string dir = ""; //文件存储目录
        public string fply = "-1"; //发票来源（验旧读取方式）查询可空：默认-1全部    0发票采集，1税局发票
        public int isdb = 0;//是否代办		0否，1是；未传值时为所有纳税人集合，传0时为自己的集合
    }

    public class dkgxtj_cxmxxz_req : RequestToken
    {
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string qrrzrq_q = ""; //确认日期起查询可空
        public string qrrzrq_z = ""; //确认日期止查询可空
        public string xfsbh = ""; //销方识别号查询可空
        public string tjyf = ""; //统计月份		如：201102
        public string fply = ""; //发票来源（验旧读取方式）查询可空：默认0全部    0发票采集，1税局发票
        public string qt = ""; //发票类种查询可空：默认dq   dq当前发票，yc异常发票
        public string dir = ""; //文件下载路径
        public string fly = ""; //发票形态	查询可空	电子/非电子
    }

    public class swszzh_cx_req : RequestToken
    {
        public string page = ""; //当前页码（默认取1）
        public int pagNums = 100;//每页显示数量默认20
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string rq_q = ""; //开票日期起
        public string rq_z = ""; //开票日期止
        public string nsrsbhs = ""; //销方识别号查询可空
        public string zzhlx = ""; //新增账号类型
        public string fplxs = "";//发票种类
        public string fpzt = "";//发票状态
        public string fply = ""; //发票来源（验旧读取方式）查询可空：默认-1 全部    0发票采集，1税局发票
    }

    public class yqdksq_pldr_req : RequestToken
    {
        public string Nsrmc = ""; //纳税人名称
    }

    public class qrqm_no_ukey_req : RequestToken
    {
        public string Password = "";
    }

    public class fpmxcx_req : RequestToken
    {
        public string xfsh = ""; //销方识别号
    }

    public class dkgxtj_lssq_yc_tjcx_req : RequestToken
    {
        public string tjyf = ""; //统计月份	如：201102
    }

    public class tsgxtj_cx_req : RequestToken
    {
        public string tjyf = ""; //统计月份	如：201102
        public int isdb = 0;//非必填，是否代办		0否，1是；未传值时为所有纳税人集合，传0时为自己的集合
    }

    public class dkgxtj_lssq_tjcx_req : RequestToken
    {
        public string tjyf = ""; //统计月份	如：201102
    }

    public class dkgxtj_lssq_fpqd_cx_all_req : RequestToken
    {
        public string tjyf = ""; //统计月份	如：201102
        public string fpdm = ""; //发票代码查询可空
        public string fphm = ""; //发票号码查询可空
        public string qrrzrq_q = ""; //确认日期起查询可空
        public string qrrzrq_z = ""; //确认日期止查询可空
        public string xfsbh = ""; //销方识别号查询可空
        public string fply = ""; //发票来源（验旧读取方式：-1全部    0发票采集，1税局发票   必填）
        public string qt = ""; //发票类种（默认dq  dq当前发票，yc异常发票  必填）
    }
    
    
}
