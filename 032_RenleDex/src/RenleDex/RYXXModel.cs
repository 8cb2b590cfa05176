namespace RenleDex
{
    internal class RYXXModel
    {
        /// <summary>
        /// 行号
        /// </summary>
        public string gh { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string xm { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public string zjlx { get; set; }

        /// <summary>
        /// 证件号
        /// </summary>
        public string zjhm { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string sjhm { get; set; }

        /// <summary>
        /// 任职受雇从业日期
        /// </summary>
        public string rzsgcyrq { get; set; }

        /// <summary>
        /// 离职日期
        /// </summary>
        public string lzrq { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string xb { get; set; }

        /// <summary>
        /// 出生日期
        /// </summary>
        public string csrq { get; set; }

        /// <summary>
        /// 人员状态
        /// </summary>
        public string ryzt { get; set; }

        /// <summary>
        /// 任职受雇从业类型
        /// </summary>
        public string rzsgcylx { get; set; }

        /// <summary>
        /// 本市任职受雇从业类型
        /// </summary>
        public string bszt { get; set; }

        /// <summary>
        /// 身份证
        /// </summary>
        public string sfyzzt { get; set; }

        /// <summary>
        /// 学历
        /// </summary>
        public string xl { get; set; }

        /// <summary>
        /// 国籍
        /// </summary>
        public string gj { get; set; }

        /// <summary>
        /// 人员类型
        /// </summary>
        public string rylx { get; set; }

        /// <summary>
        /// 残疾人员证
        /// </summary>
        public string sfkccjcfy { get; set; }

        /// <summary>
        /// 专业技术人员资格证
        /// </summary>
        public string zrrdah { get; set; }

        /// <summary>
        /// 投资者
        /// </summary>
        public string sftzz { get; set; }
    }
}
