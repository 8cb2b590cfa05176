namespace WinService
{
    class EnterpriseProgress
    {
        public string qysh = "";
        public string progress = "";
    }
}
