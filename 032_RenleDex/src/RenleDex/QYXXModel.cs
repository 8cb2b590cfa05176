namespace RenleDex
{
    internal class QYXXModel
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string qysh { get; set; }

        /// <summary>
        /// 纳税人名称
        /// </summary>
        public string qyName { get; set; }

        /// <summary>
        /// 迁出方企业ID
        /// </summary>
        public string jcfwQyId { get; set; }

        /// <summary>
        /// 迁出方软件单位_社保ID
        /// </summary>
        public string jcfwCompanyId { get; set; }

        /// <summary>
        /// 社保网站 注册企业_单位编号ID
        /// </summary>
        public string sbId { get; set; }
        public string sbId_new="";

        /// <summary>
        /// 个税
        /// </summary>
        public string accountToken = "";

        public string customerId = "";
    }
}
