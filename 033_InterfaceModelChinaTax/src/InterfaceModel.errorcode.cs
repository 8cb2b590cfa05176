namespace InterfaceModel
{
    public class errorcode
    {
        public string code;
        public string msg;
        public string type;
    }
}
