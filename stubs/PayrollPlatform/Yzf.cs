using System.Net;

namespace PayrollPlatform
{
    public partial class Platform
    {
        /// <summary>the yzf bookkeeping platform (035 YZFInterFace)</summary>
        Reply Yzf(HttpListenerRequest req, string path, byte[] body) { return null; }
    }
}
