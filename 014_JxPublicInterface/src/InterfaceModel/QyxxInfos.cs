/*
 * Defines the login record in two forms: QyxxInfos, one instance per taxpayer that Accounts
 * caches, and QyxxInfo, a static class holding the single current login. Both expose the REST
 * token, its expiration time stamp and the token URL through properties. When the raw field is
 * null or empty, these properties read JxConfig.ini from the JxFile folder under the application
 * base directory and keep what they read. The token and time stamp keys end in Qysh, so Qysh must
 * be set before those properties are first read.
 */
using System;
using JxPublicInterface.Tool;
namespace JxPublicInterface.InterfaceModel
{
    /// <summary>
    /// 企业信息（登录信息）
    /// </summary>
    public class QyxxInfos
    {
        public string DZSWJ_TGC = "";
        public string Qysh = "";
        public string Qymc = "";
        public string Pwd = "";
        public string Account = "";
        /// <summary>
        /// new DateTime() is DateTime.MinValue, which is what an unset date holds until a caller
        /// assigns one.
        /// </summary>
        public DateTime GxFpStart = new DateTime();
        public DateTime GxFpEnd = new DateTime();
        public DateTime dqjzrq = new DateTime();
        public string Ssq = "";
        
        /// <summary>
        /// dlfs and Dqbm start from the same defaults as the static fields in QyxxInfo.
        /// </summary>
        public string dlfs = "HuBei";
        
        public string Dqbm = "1300";
        public string Token = "";
        /// <summary>
        /// Rest api接口 用到TOKEN
        /// </summary>
        public string accessToken = "";
        /// <summary>
        /// Rest api接口 用到过期时间戳
        /// </summary>
        public string expirationtime = "";
        /// <summary>
        /// Rest api接口 用到获取TOKEN的URL
        /// </summary>
        public string urlToken = "";
        /// <summary>
        /// The INI is consulted only while accessToken is null or empty. If the read yields empty,
        /// the file is read again on every access until a value is found or set. The key is "Token"
        /// plus Qysh; for example, Qysh "X1" looks up TokenX1 in the JxYsToken section. This getter
        /// opens a new IniFile on each such read.
        /// </summary>
        public string AccessToken
        {
            get
            {
                if (string.IsNullOrEmpty(accessToken))
                {
                    //获取AppPath
                    string AppPath = AppDomain.CurrentDomain.BaseDirectory + "JxFile\\";
                    //获取配置文件
                    IniFile Ini = new IniFile(AppPath + "JxConfig.ini");
                    accessToken = Ini.ReadString("JxYsToken", "Token" + Qysh, "");
                }
                return accessToken;  
            }
            set { accessToken = value; }
        }

        /// <summary>
        /// Same lazy read, keyed by "TimeStamp" plus Qysh. The value stays a string and is not
        /// compared with the clock here.
        /// </summary>
        public string Expirationtime {
            get
            {
                if (string.IsNullOrEmpty(expirationtime))
                {
                    //获取AppPath
                    string AppPath = AppDomain.CurrentDomain.BaseDirectory + "JxFile\\";
                    //获取配置文件
                    IniFile Ini = new IniFile(AppPath + "JxConfig.ini");
                    expirationtime = Ini.ReadString("JxYsToken", "TimeStamp"+Qysh, "");
                }
                return expirationtime;
            }
            set { expirationtime = value; }
        }
        /// <summary>
        /// Unlike the other two keys, TokenUrl is not per taxpayer, so all records share one
        /// configured value. The fallback passed to ReadString contains a {0} placeholder that this
        /// property leaves for the caller to fill.
        /// </summary>
        public string UrlToken
        {
            get
            {
                if (string.IsNullOrEmpty(urlToken))
                {
                    //获取AppPath
                    string AppPath = AppDomain.CurrentDomain.BaseDirectory + "JxFile\\";
                    //获取配置文件
                    IniFile Ini = new IniFile(AppPath + "JxConfig.ini");
                    urlToken = Ini.ReadString("JxYsToken", "TokenUrl", "http://tokenhost.example/CloudTaxCenter/v1.0/token/get?khid={0}");
                }
                return urlToken;
            }
            set { urlToken = value; }
        }
    }

    /// <summary>
    /// 公共类 使用时 先判断要填充的值是否为空 如果静态类值不为空则 使用现有的值
    /// </summary>
    public class QyxxInfo
    {
        /// <summary>
        /// Every member of QyxxInfo is static, so there is exactly one current login per
        /// application domain, shared by every caller.
        /// </summary>
        public static string DZSWJ_TGC = "";
        public static string dlfs = "HuBei";
        public static string Dqbm = "1300";
        /// <summary>
        /// 登录成功获取的TOKEN 因登录用多进程 所以此处用不到
        /// </summary>
        public static string Token = "1~0~0~~1~0~0~0~0~0~1~00000000-0000-0000-0000-000000000000@@000000000000000000@@00";
        /// <summary>
        /// 检索接口的TOKEN
        /// </summary>
        public static string accessToken;
        /// <summary>
        /// 检索接口的 过期时间戳
        /// </summary>
        public static string expirationtime;
        /// <summary>
        /// 访问检索接口的TOKENURL
        /// </summary>
        public static string urlToken;
        /// <summary>
        /// Each property wraps a private static field in the region at the bottom. Names do not
        /// always match (dqjzrq maps to jzrq, GxFpStart to gxfpstart), so a change must touch both
        /// the property and its field.
        /// </summary>
        public static string Qysh
        {
            get { return QyxxInfo.qysh; }
            set { QyxxInfo.qysh = value; }
        }
        public static string Qymc
        {
            get { return QyxxInfo.qymc; }
            set { QyxxInfo.qymc = value; }
        }
        public static string Pwd
        {
            get { return QyxxInfo.pwd; }
            set { QyxxInfo.pwd = value; }
        }
        public static string Account
        {
            get { return QyxxInfo.account; }
            set { QyxxInfo.account = value; }
        }
        public static DateTime GxFpStart
        {
            get { return QyxxInfo.gxfpstart; }
            set { QyxxInfo.gxfpstart = value; }
        }
        public static DateTime GxFpEnd
        {
            get { return QyxxInfo.gxfpend; }
            set { QyxxInfo.gxfpend = value; }
        }
        public static DateTime dqjzrq
        {
            get { return QyxxInfo.jzrq; }
            set { QyxxInfo.jzrq = value; }
        }
        public static string Ssq
        {
            get { return QyxxInfo.ssq; }
            set { QyxxInfo.ssq = value; }
        }

        public static string AccessToken
        {
            get
            {
                // Unlike QyxxInfos, this reuses the single static Ini created during type
                // initialization. Ini's initializer sits after AppPath, and static initializers
                // run in textual order, so that order must be kept or Ini would be built from a
                // null AppPath.
                if (string.IsNullOrEmpty(accessToken)){ accessToken = Ini.ReadString("JxYsToken", "Token" + Qysh, ""); }
                return accessToken;
            }
            set { accessToken = value; }
        }

        public static string Expirationtime
        {
            get
            {
                if (string.IsNullOrEmpty(expirationtime)) { expirationtime = Ini.ReadString("JxYsToken", "TimeStamp" + Qysh, ""); }
                return expirationtime;
            }
            set { expirationtime = value; }
        }
        public static string UrlToken
        {
            get
            {
                // The URL key is shared across taxpayers, as in QyxxInfos.UrlToken.
                if (string.IsNullOrEmpty(urlToken)) {urlToken = Ini.ReadString("JxYsToken", "TokenUrl", "http://tokenhost.example/CloudTaxCenter/v1.0/token/get?khid={0}");}
                return urlToken;
            }
            set { urlToken = value; }
        }


        /// <summary>
        /// 获取AppPath
        /// </summary>
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory + "JxFile\\";
        /// <summary>
        /// 获取配置文件
        /// </summary>
        private static IniFile Ini = new IniFile(AppPath + "JxConfig.ini");

        #region 定义

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        private static string qysh;
        /// <summary>
        /// 密码
        /// </summary>
        private static string pwd;
        /// <summary>
        /// 登录账号
        /// </summary>
		private static string account;
        /// <summary>
        /// 公共查询发票开始时间
        /// </summary>
		private static DateTime gxfpstart;
        /// <summary>
        /// 公共查询发票结束时间
        /// </summary>
		private static DateTime gxfpend;
        /// <summary>
        /// 当前截止日期
        /// </summary>
		private static DateTime jzrq;
        /// <summary>
        /// 所属期
        /// </summary>
		private static string ssq;
        /// <summary>
        /// 企业名称
        /// </summary>
        private static string qymc;

        #endregion

    }
}
