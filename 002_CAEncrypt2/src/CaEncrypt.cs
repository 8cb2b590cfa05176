/*
 * Exposes COM-callable signing with enveloping, and unpacking, through the toolkit's SOFCtl
 * objects. Each call loads the trust list first, then the PKCS#12 key file with its password, then
 * validates the given public certificate, and only after that processes the text. Any step that
 * fails ends the call with false and puts the toolkit's last error in rltText. Encryption returns
 * Base64, and decryption returns UTF-8 text.
 */
using SOFAtl_proxy;
using System;
using System.Text;


namespace CAEncrypt2
{
    [System.Runtime.InteropServices.Guid("60CC2A00-EB82-4684-A49A-514666E5E1B9"),
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CaEncrypt : ICaEncrypt
    {
        /// <summary>
        /// These fields are static, so every instance and every COM caller shares both toolkit
        /// objects, and trusts and keys set by one call stay loaded until a later call replaces
        /// them.
        /// </summary>
        private static SOFCtl m_sig = new SOFCtl();
        private static SOFCtl m_dec = new SOFCtl();

        public bool CAEncrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText)
        {
            lock (m_sig)
            {
            

            // The trust file is decoded with the system's default ANSI code page, while the public
            // certificate below is read as UTF-8.
            byte[] trustfileData = FileHelper.szReadFile(TrustFile);
            bool retval = m_sig.setTrusts(System.Text.Encoding.Default.GetString(trustfileData));
            if (!retval)
            {
                rltText = new StringBuilder(m_sig.getLastError().ToString());
                return false;
            }

            byte[] pfx = FileHelper.szReadFile(PrivateFile);
            retval = m_sig.setSignedPfx(pfx, PrivatePwd);
            if (!retval)
            {
                rltText = new StringBuilder(m_sig.getLastError().ToString());
                return false;
            }

            byte[] cert = FileHelper.szReadFile(PublicFile);
            string origStr = System.Text.Encoding.UTF8.GetString(cert);
            // Only a return value of 1 counts as a valid certificate; any other number takes the
            // failure branch.
            retval = 1 == m_sig.validateCert(System.Text.Encoding.UTF8.GetString(cert));
            if (!retval)
            {
                rltText = new StringBuilder(m_sig.getLastError().ToString());
                return false;
            }

            byte[] text = System.Text.Encoding.UTF8.GetBytes(textSrc);
            byte[] cipher = (byte[])m_sig.signedAndEnveloped(origStr, text);
            // Null is the only failure signal for the envelope; on success the cipher bytes are
            // returned as Base64 so they fit in a string.
            if (cipher == null)
            {
                rltText = new StringBuilder(m_sig.getLastError().ToString());
                return false;
            }
            rltText = new StringBuilder(System.Convert.ToBase64String(cipher));
            return true;
            }
        }

        public bool CADecrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText, bool UnZip = false, bool Check = false)
        {
            lock (m_dec)
            {
            
            byte[] trustfileData = FileHelper.szReadFile(TrustFile);
            bool retval = m_dec.setTrusts(System.Text.Encoding.Default.GetString(trustfileData));

            if (!retval)
            {
                rltText = new StringBuilder(m_dec.getLastError().ToString());
                return false;
            }

            byte[] pfx = FileHelper.szReadFile(PrivateFile);
            retval = m_dec.setDecryptPfx(pfx, PrivatePwd);

            if (!retval)
            {
                rltText = new StringBuilder(m_dec.getLastError().ToString());
                return false;
            }

            byte[] cert = FileHelper.szReadFile(PublicFile);
            // In this path the certificate text is decoded with the default ANSI code page rather
            // than UTF-8.
            string origStr = System.Text.Encoding.Default.GetString(cert);
            retval = 1 == m_dec.validateCert(System.Text.Encoding.Default.GetString(cert));
            if (!retval)
            {
                rltText = new StringBuilder(m_dec.getLastError().ToString());
                return false;
            }
            
            byte[] text;
            // With UnZip, textSrc is Base64 of GZip data, and an empty string yields an empty
            // package; without it, textSrc must be plain Base64 of the package.
            if (UnZip)
            {
                text = ZipHelper.GZipDecompressString(textSrc);
            }
            else
            {
                text = System.Convert.FromBase64String(textSrc);
            }
            string certFile;
            string certFileBk;
            string time;
            byte[] plain = (byte[])m_dec.unpack(text, out certFile, out certFileBk, out time);
            if (plain == null)
            {
                rltText = new StringBuilder("" + m_dec.getLastError());
                return false;
            }
            // Carriage returns are removed from the expected certificate before the comparison, so
            // a file saved with CRLF line endings still matches certificate text that uses "\n"
            // only; any other difference fails with a fixed mismatch message.
            if (Check && certFile.CompareTo(origStr.Replace("\r", "")) != 0)
            {
                rltText = new StringBuilder("签名验签失败，公钥证书错误");
                return false;
            }
            rltText = new StringBuilder(System.Text.Encoding.UTF8.GetString(plain));
            return true;
            }
        }
    }
}
