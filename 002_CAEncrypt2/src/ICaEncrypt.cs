/*
 * Fixes the COM identity: callers bind late to CAEncrytp and CADecrytp through the interface GUID
 * and DispIds 1 and 2, so changing any of these breaks existing callers.
 */
using System.Text;

namespace CAEncrypt2
{
    [System.Runtime.InteropServices.GuidAttribute("2AAC81BA-C4D3-48F7-A2E0-3D08649C165D")]
    public interface ICaEncrypt
    {

        [System.Runtime.InteropServices.DispId(1)]
        bool CAEncrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText);

        [System.Runtime.InteropServices.DispId(2)]
        bool CADecrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText, bool UnZip = false, bool Check = false);
    }
}
