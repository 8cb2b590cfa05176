/*
 * Builds a sign-in URL by serializing a Sqmdl that carries the application code, Base64-encoding
 * the UTF-8 JSON, and appending it and the token to PublicVar.MDLUrl.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace InvIntf_H5
{
    /// <summary>
    /// ClassInterfaceType.None means COM sees only the members of IInvSqmdl.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("0C84EA70-0518-4ED2-8F9E-A77EDCB13149")]
    public class InvSqmdl : IInvSqmdl
    {
        /// <summary>
        /// 授权免登
        /// </summary>
        public string UrlSqmdl(string token,string ym)
        {
            Sqmdl sqoj = new Sqmdl();
            sqoj.YM = ym;
            string jsonstr = JsonConvert.SerializeObject(sqoj);
            jsonstr = Common.Base64.EncodeBase64(Encoding.UTF8, jsonstr);
            // Base64 output can contain +, / and =, so it is URL-encoded before it goes into the
            // query string.
            string val = PublicVar.MDLUrl + "/login.htm?para=" + Common.UrlEncode.urlEncode(jsonstr) + "&access_token=" + token;
            return val;
        }
    }
}
