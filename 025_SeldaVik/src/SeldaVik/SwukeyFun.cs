/*
 * Sends one JSON request to UKEYC.dll and returns the reply. The request is encrypted and the
 * reply decrypted with AES in ECB mode with zero padding, carried as Base64. doFun is the only
 * member MyCbqkBuss calls. It reports through a bool plus a ref string that holds either the
 * decrypted reply or an error text.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SeldaVik
{
    public class SwukeyFun
    {
        [DllImport("UKEYC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int UK_OperateDisk(String data, ref IntPtr retdata);

        [DllImport("UKEYC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int UK_FreeMemory(ref IntPtr retdata);

        /// <summary>
        /// GB18030 text is zero-padded to whole 16-byte blocks; null or empty input returns null.
        /// </summary>
        public static string AesEncryptECB(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.GetEncoding("GB18030").GetBytes(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = System.Security.Cryptography.PaddingMode.Zeros
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        /// <summary>
        /// Trailing zero padding is not removed, so the decrypted text may end in '\0' characters.
        /// </summary>
        public static string AesDecryptECB(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.GetEncoding("GB18030").GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.Zeros
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.GetEncoding("GB18030").GetString(resultArray);
        }

        public static bool doFun(string req, ref string errormsg)
        {
            IntPtr ptr = IntPtr.Zero;
            // A positive result is the reply length in bytes; zero or a negative value is treated
            // as an error code.
            int dataLeng = UK_OperateDisk(AesEncryptECB(req, "AES_KEY_16_BYTES"), ref ptr);
            if (dataLeng > 0)
            {
                string strResult = Marshal.PtrToStringAnsi(ptr, dataLeng);
                // PtrToStringAnsi has already copied the reply into a managed string, so the
                // native buffer can be freed once that copy exists.
                errormsg = AesDecryptECB(strResult, "AES_KEY_16_BYTES");
                UK_FreeMemory(ref ptr);
                return true;
            }
            else
            {
                // On failure, errormsg carries this text instead of a reply, and callers log it as
                // it stands.
                errormsg = "调用失败，错误代码：" + dataLeng;
                return false;
            }
        }
    }

}
