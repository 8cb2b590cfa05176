/*
 * The personal-income-tax withholding commands (qyxxQuery, qyLogin, grLogin, RYBS, HQXXXD ...
 * JKJLCX), moved here from Funs.CustomersAndPrograms.cs: they call the withholding client (QuaneTia.EtaxGS) with the
 * ZrrKjd models, which are built once that client is joined.
 */
using System;
using Newtonsoft.Json;

namespace WinService
{
    partial class Funs
    {
        /// <summary>
        /// 全量信息查询
        /// </summary>
        public string qyxxQuery(string data)
        {
            qyxxQuery rtn = new qyxxQuery();
            try
            {
                LogHelper.WriteLine("qyxxQuery:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                QyxxQuerydata qyxxquery = JsonConvert.DeserializeObject<QyxxQuerydata>(data);

                if (!QuaneTia.EtaxGS.QyxxQuery(qyxxquery, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }


        /// <summary>
        /// 企业网厅登录
        /// </summary>
        public string qyLogin(string data)
        {
            qyLogin rtn = new qyLogin();
            try
            {
                LogHelper.WriteLine("qyLogin");
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                QyxxQuerydata qyxxquery = JsonConvert.DeserializeObject<QyxxQuerydata>(data);

                if (!QuaneTia.EtaxGS.QyLogin(qyxxquery, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 个人网厅登录
        /// </summary>
        public string grLogin(string data)
        {
            grLogin rtn = new grLogin();
            try
            {
                LogHelper.WriteLine("grLogin");
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                grLogindata qyxxquery = JsonConvert.DeserializeObject<grLogindata>(data);

                if (!QuaneTia.EtaxGS.GrLogin(qyxxquery, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 导入个人用户
        /// </summary>
        public string RYBS(string data)
        {
            RYBS rtn = new RYBS();
            try
            {
                LogHelper.WriteLine("RYBS:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                RYBSdata rybsdata = JsonConvert.DeserializeObject<RYBSdata>(data);
                if (!QuaneTia.EtaxGS.zrrAbCj(rybsdata.qysh, rybsdata.data, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 获取修订接口
        /// </summary>
        public string HQXXXD(string data)
        {
            HQXXXD rtn = new HQXXXD();
            try
            {
                LogHelper.WriteLine("HQXXXD:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                HQXXXDdata hqxxxd = JsonConvert.DeserializeObject<HQXXXDdata>(data);
                if (!QuaneTia.EtaxGS.synZhsdwqsbsjXz(hqxxxd.qysh, hqxxxd.data, ref rtn.data.yblsh, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 获取查询接口
        /// </summary>
        public string HQXXCX(string data)
        {
            HQXXCX rtn = new HQXXCX();
            try
            {
                LogHelper.WriteLine("HQXXCX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                HQXXCXdata hqxxcx = JsonConvert.DeserializeObject<HQXXCXdata>(data);
                string fyhtJson = "";
                if (!QuaneTia.EtaxGS.synZhsdwqsbsjXzFk(hqxxcx.qysh, hqxxcx.data, ref rtn.data, ref fyhtJson, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 获取原因说明
        /// </summary>
        public string cxyyssList(string data)
        {
            stateRtn rtn = new stateRtn();
            try
            {
                LogHelper.WriteLine("cxyyssList:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                SBZTCXdata sbztcx = JsonConvert.DeserializeObject<SBZTCXdata>(data);
                if (!QuaneTia.EtaxGS.cxyyssList(sbztcx.qysh, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }


        /// <summary>
        /// 申报状态查询
        /// </summary>
        public string SBZTCX(string data)
        {
            SBZTCX rtn = new SBZTCX();
            try
            {
                LogHelper.WriteLine("SBZTCX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                SBZTCXdata sbztcx = JsonConvert.DeserializeObject<SBZTCXdata>(data);
                if (!QuaneTia.EtaxGS.kjsbztCx(sbztcx.qysh, sbztcx.data, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 申报上传
        /// </summary>
        public string SBXD(string data)
        {
            SBXD rtn = new SBXD();
            try
            {
                LogHelper.WriteLine("SBXD:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                SBXDdata sbxd = JsonConvert.DeserializeObject<SBXDdata>(data);
                if (!QuaneTia.EtaxGS.kjsbbs(sbxd.qysh, sbxd.fileName, sbxd.zipName, sbxd.data, sbxd.rdxx, ref rtn.data.yblsh, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }
        /// <summary>
        /// 申报查询
        /// </summary>
        public string SBCX(string data)
        {
            SBCX rtn = new SBCX();
            try
            {
                LogHelper.WriteLine("SBCX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                SBCXdata sbcx = JsonConvert.DeserializeObject<SBCXdata>(data);
                if (!QuaneTia.EtaxGS.kjsbjgHq(sbcx.qysh, sbcx.data, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 作废申报
        /// </summary>
        public string SBZF(string data)
        {
            SBZF rtn = new SBZF();
            try
            {
                LogHelper.WriteLine("BaoSong:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                SBZFdata sbzf = JsonConvert.DeserializeObject<SBZFdata>(data);
                if (!QuaneTia.EtaxGS.zfsb(sbzf.qysh, sbzf.data, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 开票流水状态查询
        /// </summary>
        public string JKZTCX(string data)
        {
            JKZTCX rtn = new JKZTCX();
            try
            {
                LogHelper.WriteLine("JKZTCX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JKZTCXdata sbzf = JsonConvert.DeserializeObject<JKZTCXdata>(data);
                if (!QuaneTia.EtaxGS.cxSkmxzt(sbzf.qysh, sbzf.data, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 缴款金额查询
        /// </summary>
        public string JKJECX(string data)
        {
            JKJECX rtn = new JKJECX();
            try
            {
                LogHelper.WriteLine("JKJECX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JKJECXdata sbzf = JsonConvert.DeserializeObject<JKJECXdata>(data);
                if (!QuaneTia.EtaxGS.dsfzfCxQsxx(sbzf.qysh, sbzf.data, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 缴款申请
        /// </summary>
        public string JKXD(string data)
        {
            JKXD rtn = new JKXD();
            try
            {
                LogHelper.WriteLine("JKXD:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JKXDdata sbzf = JsonConvert.DeserializeObject<JKXDdata>(data);
                if (!QuaneTia.EtaxGS.dsfzfKpXd(sbzf.qysh, sbzf.data, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 企业申报记录查询
        /// </summary>
        public string QYSBJLCX(string data)
        {
            QYSBJLCX rtn = new QYSBJLCX();
            try
            {
                LogHelper.WriteLine("QYSBJLCX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                QYSBJLCXdata sbzf = JsonConvert.DeserializeObject<QYSBJLCXdata>(data);
                if (!QuaneTia.EtaxGS.queryQySbjl(sbzf.qysh, sbzf.data, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 缴款记录查询
        /// </summary>
        public string JKJLCX(string data)
        {
            JKJLCX rtn = new JKJLCX();
            try
            {
                LogHelper.WriteLine("JKJLCX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JKJLCXdata sbzf = JsonConvert.DeserializeObject<JKJLCXdata>(data);
                if (!QuaneTia.EtaxGS.jkjlcx(sbzf.qysh, sbzf.data, ref rtn.data, ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }
    }
}
