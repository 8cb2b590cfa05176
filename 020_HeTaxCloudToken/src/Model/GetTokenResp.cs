/*
 * Holds a token service reply: a code and message, a token string, and a list of per-item results,
 * all as plain get/set properties with no checks.
 */
using System.Collections.Generic;

namespace HeTaxCloudToken.Model
{
    public class GetTokenResp
    {
        private string _msg;

        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        /// <summary>
        /// Stays null unless set, so callers must check before iterating.
        /// </summary>
        private List<ItemResultItem> _itemResult;

        public List<ItemResultItem> itemResult
        {
            get { return _itemResult; }
            set { _itemResult = value; }
        }
        private string _code;

        public string code
        {
            get { return _code; }
            set { _code = value; }
        }
        private string _token;

        public string token
        {
            get { return _token; }
            set { _token = value; }
        }
    }
}
