using System.Net;

namespace PayrollPlatform
{
    public partial class Platform
    {
        /// <summary>the yqdz platform (035 YQDZInterface on Host3w17dz)</summary>
        Reply Yqdz(HttpListenerRequest req, string path, byte[] body) { return null; }

        /// <summary>the yqzs platform: its login centre (uc) and its site (yqcs), 035 LoginHttp and YQDZInterface</summary>
        Reply Yqzs(HttpListenerRequest req, string host, string path, byte[] body) { return null; }
    }
}
