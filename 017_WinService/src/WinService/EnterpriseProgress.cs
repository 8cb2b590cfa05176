namespace WinService
{
    class EnterpriseProgress
    {
        public string TaxId = "";
        public string progress = "";
    }
}
