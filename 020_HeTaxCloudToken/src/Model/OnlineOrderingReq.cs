/*
 * Gathers the fields for an online ordering request: taxpayer id, company name, area code and item
 * code, each a plain string with no checks.
 */
namespace HeTaxCloudToken.Model
{
    public class OnlineOrderingReq
    {
        private string _taxpayerId;

        public string taxpayerId
        {
            get { return _taxpayerId; }
            set { _taxpayerId = value; }
        }
        private string _corpName;

        public string corpName
        {
            get { return _corpName; }
            set { _corpName = value; }
        }
        /// <summary>
        /// The area code is stored as given; no format or length is enforced.
        /// </summary>
        private string _areaCode;

        public string areaCode
        {
            get { return _areaCode; }
            set { _areaCode = value; }
        }
        private string _itemCode;

        public string itemCode
        {
            get { return _itemCode; }
            set { _itemCode = value; }
        }
    }
}
