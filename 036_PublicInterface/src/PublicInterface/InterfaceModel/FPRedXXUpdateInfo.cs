/*
 * Holds six string values: request and response numbers, YDBS, DKBDBS, and a status code with its
 * name. Each is kept in a private field with no validation or default.
 */
namespace PublicInterface.InterfaceModel
{
    public class FPRedXXUpdateInfo
    {
        /// <summary>
        /// 原请求单号与REQBILLNO相同
        /// </summary>
        private string _REQBILLNO;

        /// <summary>
        /// Nothing here checks REQBILLNO or RESBILLNO against any earlier value; they are stored
        /// exactly as given.
        /// </summary>
        public string REQBILLNO
        {
            get { return _REQBILLNO; }
            set { _REQBILLNO = value; }
        }
        /// <summary>
        /// 原响应单号与RESBILLNO想同
        /// </summary>
        private string _RESBILLNO;

        public string RESBILLNO
        {
            get { return _RESBILLNO; }
            set { _RESBILLNO = value; }
        }

        /// <summary>
        /// 原业务标识
        /// </summary>
        private string _YDBS;

        public string YDBS
        {
            get { return _YDBS; }
            set { _YDBS = value; }
        }

        /// <summary>
        /// 打印标识
        /// </summary>
        private string _DKBDBS;

        public string DKBDBS
        {
            get { return _DKBDBS; }
            set { _DKBDBS = value; }
        }

        /// <summary>
        /// 0未开票
        ///1已开票
        ///2开票中
        ///3确认开票失败：开具异常红字发票表的明细未全绑定蓝字发票
        ///4红字发票待冲红
        ///5开票失败
        /// </summary>
        private string _STATUSDM;

        /// <summary>
        /// STATUSDM uses the same text codes as FPRedXXDownLoadInfoBack, but neither class checks
        /// that a value is one of them.
        /// </summary>
        public string STATUSDM
        {
            get { return _STATUSDM; }
            set { _STATUSDM = value; }
        }

        /// <summary>
        /// 开票状态名称
        /// </summary>
        private string _STATUSMC;

        public string STATUSMC
        {
            get { return _STATUSMC; }
            set { _STATUSMC = value; }
        }

    }
}
