/*
 * Plain container that pairs code and message strings with a JxData_Inner payload, each exposed
 * through a get/set property over a private backing field.
 */
namespace SeldaVik
{
    class JxData
    {
        private string _code;
        public string code
        {
            get { return this._code; }
            set { this._code = value; }
        }
        private string _message;
        public string message
        {
            get { return this._message; }
            set { this._message = value; }
        }
        private JxData_Inner _data;
        public JxData_Inner data
        {
            get { return this._data; }
            set { this._data = value; }
        }

    }
}
