/*
 * Carries a taxpayer id and item code for an online renewal request, both unchecked strings and a
 * subset of the ordering request's fields.
 */
namespace HeTaxCloudToken.Model
{
    public class OnlineRenewalReq
    {
        private string _taxpayerId;

        public string taxpayerId
        {
            get { return _taxpayerId; }
            set { _taxpayerId = value; }
        }
        private string _itemCode;

        public string itemCode
        {
            get { return _itemCode; }
            set { _itemCode = value; }
        }
    }
}
