namespace InvIntf_H5
{
    /// <summary>
    /// 合作方发票申请单上传
    /// </summary>
    public class H5RedInvoiceApplicationUploadPostModel
    {/// <summary>
     /// 纳税人识别号(当纳税人为总机构时传入，如不传，则默认使用authtoken对应的纳税人识别号)
     /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号(当纳税人为总机构时传入，如不传，则默认使用authtoken对应的纳税人识别号)
        /// </summary>
        public string nsrsbh
        {
            get => this._nsrsbh;
            set => this._nsrsbh = value;
        }

        /// <summary>
        /// 机器编号
        /// </summary>
        private string _fjh;
        /// <summary>
        /// 机器编号
        /// </summary>
        public string fjh
        {
            get => this._fjh;
            set => this._fjh = value;
        }

        /// <summary>
        /// 信息表编号
        /// </summary>
        private string _xxblsh;
        /// <summary>
        /// 信息表编号
        /// </summary>
        public string xxblsh
        {
            get => this._xxblsh;
            set => this._xxblsh = value;
        }

        /// <summary>
        /// 操作类型01：负数发票  02：正数发票
        /// </summary>
        private string _czlx;
        /// <summary>
        /// 操作类型01：负数发票  02：正数发票
        /// </summary>
        public string czlx
        {
            get => this._czlx;
            set => this._czlx = value;
        }
    }

    /// <summary>
    /// 申请单作废
    /// </summary>
    public class H5RedInvoiceApplicationCanclePostModel
    {
        /// <summary>
        /// 纳税人识别号(当纳税人为总机构时传入，如不传，则默认使用authtoken对应的纳税人识别号)
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 纳税人识别号(当纳税人为总机构时传入，如不传，则默认使用authtoken对应的纳税人识别号)
        /// </summary>
        public string nsrsbh
        {
            get => this._nsrsbh;
            set => this._nsrsbh = value;
        }

        /// <summary>
        /// 机器编号
        /// </summary>
        private string _fjh;
        /// <summary>
        /// 机器编号
        /// </summary>
        public string fjh
        {
            get => this._fjh;
            set => this._fjh = value;
        }

        /// <summary>
        /// 信息表编号
        /// </summary>
        private string _xxblsh;
        /// <summary>
        /// 信息表编号
        /// </summary>
        public string xxblsh
        {
            get => this._xxblsh;
            set => this._xxblsh = value;
        }

        /// <summary>
        /// 信息表编号
        /// </summary>
        private string _xxbbh;
        /// <summary>
        /// 信息表编号
        /// </summary>
        public string xxbbh
        {
            get => this._xxbbh;
            set => this._xxbbh = value;
        }
    }
}
