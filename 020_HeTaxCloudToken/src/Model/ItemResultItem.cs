/*
 * Describes one item's result within a token reply, with each field kept as an unparsed string.
 */
namespace HeTaxCloudToken.Model
{
    public class ItemResultItem
    {
        private string _itemCode;

        public string itemCode
        {
            get { return _itemCode; }
            set { _itemCode = value; }
        }
        /// <summary>
        /// The end time stays a raw string; no date parsing or format check happens here.
        /// </summary>
        private string _itemEndTime;

        public string itemEndTime
        {
            get { return _itemEndTime; }
            set { _itemEndTime = value; }
        }
        private string _itemResCode;

        public string itemResCode
        {
            get { return _itemResCode; }
            set { _itemResCode = value; }
        }
        private string _itemMsg;

        public string itemMsg
        {
            get { return _itemMsg; }
            set { _itemMsg = value; }
        }
    }
}
