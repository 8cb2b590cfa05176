/*
 * Carries the outcome of a device copy-report and card-clear run for one invoice type code, with a
 * flag and a message for each of the two steps. It is the element type of the list returned by
 * TaxSummaryDeviceClear_Submit.
 */
namespace PublicInterface.InterfaceModel
{
    /// <summary>
    /// 发票账簿信息
    /// </summary>
    public class CBQKInfo
    {
        /// <summary>
        /// 发票种类代码
        /// </summary>
        private string _fpzldm;
        /// <summary>
        /// 发票种类代码
        /// </summary>
        public string fpzldm
        {
            get { return _fpzldm; }
            set
            {
                _fpzldm = value;
            }
        }
        /// <summary>
        /// 抄报标识
        /// </summary>
        private bool _cbbz;
        /// <summary>
        /// 抄报标识
        /// </summary>
        public bool cbbz
        {
            get { return _cbbz; }
            set
            {
                _cbbz = value;
            }
        }
        /// <summary>
        /// 清卡标识
        /// </summary>
        private bool _qkbz;
        /// <summary>
        /// 清卡标识
        /// </summary>
        public bool qkbz
        {
            get { return _qkbz; }
            set
            {
                _qkbz = value;
            }
        }
        /// <summary>
        /// 报抄信息
        /// </summary>
        private string _cbMsg;
        /// <summary>
        /// 报抄信息
        /// </summary>
        public string cbMsg
        {
            get { return _cbMsg; }
            set
            {
                _cbMsg = value;
            }
        }
        /// <summary>
        /// 清卡信息
        /// </summary>
        private string _qkMsg;
        /// <summary>
        /// 清卡信息
        /// </summary>
        public string qkMsg
        {
            get { return _qkMsg; }
            set
            {
                _qkMsg = value;
            }
        }
    }
}
