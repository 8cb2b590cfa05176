namespace RenleDex
{
    internal class OuterSendBackModel
    {
        /// <summary>
        /// 帆软返回ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 企业税号
        /// </summary>
        public string qysh { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string qymc { get; set; }

        /// <summary>
        /// 接口处理标志
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        public string msg { get; set; }
    }
}
