/*
 * Holds process-wide static settings: values set at run time through properties, and folder paths
 * derived once from the application base directory.
 */
namespace Saas_H5_Interface
{
    class PublicVar
    {
        /// <summary>
        /// 企业识别号
        /// </summary>
        private static string _Qysh;
        /// <summary>
        /// One shared static value for the whole process; any later set replaces it for every
        /// reader.
        /// </summary>
        public static string Qysh
        {
            get { return PublicVar._Qysh; }
            set { PublicVar._Qysh = value; }
        }

        
        /// <summary>
        /// 类型：ra或者ca
        /// </summary>
        private static string m_type;
        public static string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// 税务ca登录后的地区编码
        /// </summary>
        private static string _dqbm;
        public static string Dqbm
        {
            get { return _dqbm; }
            set { _dqbm = value; }
        }

        /// <summary>
        /// 程序路径
        /// </summary>
        public static string AppPath = System.AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// 日志路径
        /// </summary>
        public static string LogPath = AppPath + @"Log\";
        /// <summary>
        /// 数据路径
        /// </summary>
        public static string DataPath = AppPath + @"Data\";
        /// <summary>
        /// 工具路径
        /// </summary>
        public static string ToolsPath = AppPath + @"Tools\";
        /// <summary>
        /// 证书路径,ra无须证书
        /// </summary>
        public static string CAPath = AppPath + @"ca\";
    }
}
