namespace WinService
{
    class progress_list
    {
        public string name="";
        public float progress=0;
        public string downloadstate ="";
    }
}
