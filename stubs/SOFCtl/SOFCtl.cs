/*
 * Stand-in for the CA security device COM control SOFCtl (interop assembly SOFAtl_proxy), with the
 * members CAEncrypt2 calls. It keeps the trust list and the PKCS#12 key file that were set, checks
 * that a certificate is issued by one of the trusts, and hands signing with enveloping and unpacking
 * on to the SOFC.dll stand-in (stubs/SOFC). A failing call leaves its reason for getLastError.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace SOFAtl_proxy
{
    public class SOFCtl
    {
        [DllImport("SOFC.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_signedAndEnvelopedMulti(string pB64Trusts, string pEncB64Cert
           , byte[] pSigPfx, int iSigPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pOutData, ref int pIOutDataLen);

        [DllImport("SOFC.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_unpackMulti(string pB64Trusts, byte[] pDecPfx, int iDecPfxLen, string pPasswd
           , byte[] pInData, int iInDataLen, byte[] pSigCert, ref int pISigCertLen, byte[] pOutData, ref int pIOutDataLen
           , byte[] pSubject, ref int pISubjectLen, byte[] pSerial, ref int pISerialLen);

        [DllImport("SOFC.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_getLastError();

        private string trusts;
        private List<X509Certificate2> trustCerts = new List<X509Certificate2>();
        private byte[] pfx;
        private string pwd;
        private object lastError = 0;

        public bool setTrusts(string text)
        {
            trustCerts = new List<X509Certificate2>();
            try
            {
                foreach (string b64 in SplitCerts(text))
                    trustCerts.Add(new X509Certificate2(Convert.FromBase64String(b64)));
            }
            catch (Exception e)
            {
                return Fail(e.Message);
            }
            if (trustCerts.Count == 0) return Fail("trust list is empty");
            trusts = text;
            return true;
        }

        public bool setSignedPfx(byte[] data, string password)
        {
            return SetPfx(data, password);
        }

        public bool setDecryptPfx(byte[] data, string password)
        {
            return SetPfx(data, password);
        }

        /// <summary>1: issued by one of the trusts and in its validity period; 0 otherwise</summary>
        public int validateCert(string certText)
        {
            try
            {
                List<string> b64 = SplitCerts(certText);
                X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(b64[0]));
                if (DateTime.Now < cert.NotBefore || DateTime.Now > cert.NotAfter) { Fail("certificate out of its validity period"); return 0; }
                foreach (X509Certificate2 t in trustCerts)
                    if (t.SubjectName.RawData.Length == cert.IssuerName.RawData.Length && t.Subject == cert.Issuer) return 1;
                Fail("certificate not issued by a trusted issuer");
                return 0;
            }
            catch (Exception e)
            {
                Fail(e.Message);
                return 0;
            }
        }

        public object signedAndEnveloped(string encCert, byte[] data)
        {
            int len = 0;
            if (alritec_PKCS7_signedAndEnvelopedMulti(trusts, encCert, pfx, pfx == null ? 0 : pfx.Length, pwd, data, data.Length, null, ref len) != 0)
                return NativeFail();
            byte[] outData = new byte[len];
            if (alritec_PKCS7_signedAndEnvelopedMulti(trusts, encCert, pfx, pfx == null ? 0 : pfx.Length, pwd, data, data.Length, outData, ref len) != 0)
                return NativeFail();
            return outData;
        }

        public object unpack(byte[] data, out string certFile, out string certFileBk, out string time)
        {
            certFile = ""; certFileBk = ""; time = "";
            byte[] sigCert = new byte[8192];
            byte[] outData = new byte[data.Length + 64];
            byte[] subject = new byte[1024], serial = new byte[256];
            int certLen = sigCert.Length, outLen = outData.Length, subjectLen = subject.Length, serialLen = serial.Length;
            if (alritec_PKCS7_unpackMulti(trusts, pfx, pfx == null ? 0 : pfx.Length, pwd, data, data.Length, sigCert, ref certLen,
                outData, ref outLen, subject, ref subjectLen, serial, ref serialLen) != 0)
                return NativeFail();
            string b64 = Convert.ToBase64String(sigCert, 0, certLen);
            StringBuilder pem = new StringBuilder("-----BEGIN CERTIFICATE-----\n");
            for (int i = 0; i < b64.Length; i += 64) pem.Append(b64.Substring(i, Math.Min(64, b64.Length - i))).Append('\n');
            certFile = pem.Append("-----END CERTIFICATE-----\n").ToString();
            certFileBk = b64;
            time = DateTime.Now.ToString("yyyyMMddHHmmss");
            byte[] plain = new byte[outLen];
            Array.Copy(outData, plain, outLen);
            return plain;
        }

        public object getLastError()
        {
            return lastError;
        }

        private bool SetPfx(byte[] data, string password)
        {
            try
            {
                new X509Certificate2(data, password);
            }
            catch (Exception e)
            {
                return Fail(e.Message);
            }
            pfx = data;
            pwd = password;
            return true;
        }

        private bool Fail(string msg)
        {
            lastError = msg;
            return false;
        }

        private object NativeFail()
        {
            lastError = alritec_PKCS7_getLastError();
            return null;
        }

        /// <summary>PEM blocks, or Base64 DER separated by commas</summary>
        private static List<string> SplitCerts(string text)
        {
            List<string> list = new List<string>();
            MatchCollection pems = Regex.Matches(text ?? "", "-----BEGIN CERTIFICATE-----(.*?)-----END CERTIFICATE-----", RegexOptions.Singleline);
            foreach (Match m in pems) list.Add(Regex.Replace(m.Groups[1].Value, "\\s", ""));
            if (list.Count == 0)
                foreach (string s in (text ?? "").Split(','))
                    if (s.Trim() != "") list.Add(Regex.Replace(s, "\\s", ""));
            return list;
        }
    }
}
