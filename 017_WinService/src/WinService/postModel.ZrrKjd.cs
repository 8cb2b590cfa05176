/*
 * The request and reply models of the personal-income-tax withholding commands (qyxxQuery, qyLogin,
 * grLogin, RYBS, HQXXXD ... JKJLCX), moved here from postModel.cs: they stand on the ZrrKjd models,
 * which are built once the withholding client is joined.
 */
using System.Collections.Generic;

namespace WinService
{
    public class QyxxQuerydata//企业信息查询
    {
        public string nsrsbh = "";//纳税人识别号
        public string xzqhDm = "130000";//行政区划代码   纳税人所属行政区划代码
        public List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.Qyxx> qyxxList = new List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.Qyxx>();
        public string sbmm = "";//申报密码
    }
    public class qyxxQuery : stateRtn
    {
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.QyxxQueryResponse data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.QyxxQueryResponse();
    }
    public class qyLogin : stateRtn
    {
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.QyLoginResponse data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.QyLoginResponse();
    }
    public class grLogindata
    {
        public string xzqhDm = "130000";//行政区划代码   纳税人所属行政区划代码
        public string dlbz = "";//注册账号 
        public string mm = "";//密码 
    }
    public class grLogin : stateRtn
    {
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.GrLoginResponse data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.GrLoginResponse();
    }
    public class RYBSdata//认应标识查询
    {
        public string qysh = "";//纳税人识别号

        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.zrrAbCj_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.zrrAbCj_req();
    }
    public class RYBS : stateRtn
    {
        public List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.zrrAbCj_res> data = new List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.zrrAbCj_res>();
    }

    public class HQXXXDdata
    {
        public string qysh = "";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.synZhsdwqsbsjXz_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.synZhsdwqsbsjXz_req();
    }
    public class HQXXXD_data
    {

        public string yblsh = "";//业表流水号
    }
    public class HQXXXD : stateRtn
    {
        public HQXXXD_data data = new HQXXXD_data();
    }
    public class HQXXCXdata
    {
        public string qysh = "";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.synZhsdwqsbsjXzFk_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.synZhsdwqsbsjXzFk_req();
    }
    public class HQXXCX : stateRtn
    {
        public string data = "";
    }
    public class SBZTCXdata
    {
        public string qysh = "";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbztCx_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbztCx_req();
    }
    public class SBZTCX : stateRtn
    {
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbztCx_res data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbztCx_res();
    }

    public class SBXDdata
    {
        public string qysh = "";
        public string fileName = "TaxMLBd_A061005019.xml";
        public string zipName = "from_the-x.zip";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbbs_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbbs_req();
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.rdxxRequest rdxx = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.rdxxRequest();
    }
    public class SBXD_data
    {

        public string yblsh = "";//业表流水号
    }
    public class SBXD : stateRtn
    {
        public SBXD_data data = new SBXD_data();
    }
    public class SBCXdata
    {
        public string qysh = "";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbjgHq_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbjgHq_req();
    }
    public class SBCX : stateRtn
    {
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbjgHq_res data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.kjsbjgHq_res();
    }

    public class SBZFdata
    {
        public string qysh = "";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.zfsb_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.zfsb_req();
    }
    public class SBZF : stateRtn
    {
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.zfsb_res data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.zfsb_res();
    }

    public class JKZTCXdata
    {
        public string qysh = "";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.cxSkmxzt_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.cxSkmxzt_req();
    }
    public class JKZTCX : stateRtn
    {
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.cxSkmxzt_res data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.cxSkmxzt_res();
    }
    public class JKJECXdata
    {
        public string qysh = "";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.dsfzfCxQsxx_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.dsfzfCxQsxx_req();
    }
    public class JKJECX : stateRtn
    {
        public List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.dsfzfCxQsxx_res> data = new List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.dsfzfCxQsxx_res>();
    }

    public class JKXDdata
    {
        public string qysh = "";
        public List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.dsfzfKpXd_req> data = new List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.dsfzfKpXd_req>();
    }
    public class JKXD : stateRtn
    {
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.dsfzfKpXd_res data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.dsfzfKpXd_res();
    }

    public class QYSBJLCXdata
    {
        public string qysh = "";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.queryQySbjl_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.queryQySbjl_req();
    }
    public class QYSBJLCX : stateRtn
    {
        public List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.queryQySbjl_res> data = new List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.queryQySbjl_res>();
    }
    public class JKJLCXdata
    {
        public string qysh = "";
        public FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.jkjlcx_req data = new FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.jkjlcx_req();
    }
    public class JKJLCX : stateRtn
    {
        public List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.jkjlcx_res> data = new List<FaPiaoService.PellaTix.ExternalInterface.HeBei.ZrrKjd.jkjlcx_res>();
    }
}
