using System.Net;

namespace PayrollPlatform
{
    public partial class Platform
    {
        /// <summary>the nnydz accounting portal (032 NNYDZHttp at NnydzUrl)</summary>
        Reply Nnydz(HttpListenerRequest req, string path, byte[] body) { return null; }

        /// <summary>the migration platform the results are uploaded to (032 QYHttp at QyUploadUrl)</summary>
        Reply Upload(HttpListenerRequest req, string path, byte[] body) { return null; }
    }
}
