/*
 * Plain data holders for a taxpayer record: tax number, region code, three account and password
 * pairs, and a device list in which each device has a number, type, extension and password.
 */
using System.Collections.Generic;


namespace FaPiaoService.PellaTix.InternalInterface.QyxxAdmin
{
    public class TaxpayerRecord
    {
        public string TaxpayerNo = "";
        public string etax_acnt = "";
        public string etax_pwd = "";
        public string saas_acnt = "";
        public string saas_pwd = "";

		public string nn_acnt = "";
		public string nn_pwd = "";
		public List<device> devices = new List<device>();
        public string RegionCode = "";
	}

	public class device
    {
        public string sbbh = "";
        public string sblx = "";
        public string fjh = "";
        public string pwd = "";
    }
}
