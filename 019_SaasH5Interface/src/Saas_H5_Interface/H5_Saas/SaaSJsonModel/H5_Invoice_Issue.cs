/*
 * Holds one invoice request for the SaaS H5 interface: the string hddz, one H5_Invoice_IssueItem
 * header and a list of H5_Invoice_GoodsList lines, each exposed through a property that plainly
 * reads and writes its private field.
 */
using System.Collections.Generic;

namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    class H5_Invoice_Issue
    {
        private string callbackAddress;

        private  H5_Invoice_IssueItem invoiceHeader;

        /// <summary>
        /// Stays null until fpkjxx_xmxxs is assigned, because nothing in this class creates the
        /// list.
        /// </summary>
        private List<H5_Invoice_GoodsList> goodsList;

        public string hddz
        {
            get => callbackAddress;
            set => callbackAddress = value;
        }

        public H5_Invoice_IssueItem fpkjxx_fptxx
        {
            get => invoiceHeader;
            set => invoiceHeader = value;
        }

        public List<H5_Invoice_GoodsList> fpkjxx_xmxxs
        {
            get => goodsList;
            set => goodsList = value;
        }
    }
}
