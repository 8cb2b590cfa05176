/*
 * Holds the four text values of an invoice selection request, which by their comments are the
 * invoice code, the invoice number, the issue date and the Y/N selection status. Each value sits
 * in a private field behind a get/set property that performs no checks.
 */
namespace JxPublicInterface.InterfaceModel
{
    public class TSFPGXReqModel
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        private string u;
        public string fpdm
        {
            get { return u; }
            set { u = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        private string v;
        public string fphm
        {
            get { return v; }
            set { v = value; }
        }

        /// <summary>
        /// 开票日期（YYYYMMDD）
        /// </summary>
        private string w;
        /// <summary>
        /// The date is kept as plain text, so nothing enforces the YYYYMMDD form or rejects null.
        /// </summary>
        public string kprq
        {
            get { return w; }
            set { w = value; }
        }

        /// <summary>
        /// 勾选状态（Y/N）
        /// </summary>
        private string x;
        /// <summary>
        /// Any string is accepted here, not just Y or N.
        /// </summary>
        public string gxzt
        {
            get { return x; }
            set { x = value; }
        }
    }
}
