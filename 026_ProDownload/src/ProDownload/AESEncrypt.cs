/*
 * Turns strings into Base64 ciphertext and back with symmetric ciphers: AES in CBC mode with PKCS7
 * padding, and Triple DES in a caller-chosen mode with zero padding added by hand. Key and IV
 * strings are turned into raw bytes through a text encoding, so their encoded byte counts must fit
 * the cipher's key and block sizes. Each call builds its own cipher object and transform and
 * shares no state with other calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace ProDownload
{
    public static class AESEncrypt
    {
        /// <summary>
        /// Used as an AES key, a string must encode to 16, 24 or 32 UTF-8 bytes.
        /// </summary>
        public static string pubkey = "YOUR_16_CHAR_KEY";

        /// <summary>
        /// Null or empty input gives null rather than ciphertext. The key must encode to 16, 24 or
        /// 32 UTF-8 bytes and the IV to exactly 16. Otherwise setting them throws, and nothing here
        /// catches that.
        /// </summary>
        public static string AesEncrypt(string str, string  key,string iv )
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(iv)
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            // PKCS7 always adds 1 to 16 bytes, so a 5-byte input gives one 16-byte block and a
            // 16-byte input gives two blocks.
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Reverses AesEncrypt when given the same key and IV. Bad Base64 or a padding mismatch
        /// throws straight to the caller, since there is no catch here.
        /// </summary>
        public static string AesDecrypt(string str, string key, string iv)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(iv)
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// 3DES解密
        /// </summary>
        /// <param name="aStrString"></param>
        /// <param name="aStrKey"></param>
        /// <returns></returns>
        public static string Decrypt3Des(Encoding encode, string aStrString, string aStrKey,CipherMode mode=CipherMode.ECB,string iv= "12345678")
        {
			// The key bytes come from the caller's encoding and must come to 16 or 24 bytes. The
			// IV is set only in CBC mode, where it must be 8 bytes. Any exception, such as a bad
			// key or bad Base64, ends in an empty string.
			try
			{
				//DES加密算法  密钥长度：64×3=192bit，分组长度：64bit，工作模式：ECB
				var objTripleDES = new TripleDESCryptoServiceProvider();
				
				objTripleDES.Key = encode.GetBytes(aStrKey);  //设置密钥
				objTripleDES.Mode = mode;
				objTripleDES.Padding = PaddingMode.Zeros;
				if (mode == CipherMode.CBC)
				{
					objTripleDES.IV = encode.GetBytes(iv);
				}
				
				ICryptoTransform objTransform = objTripleDES.CreateDecryptor();

				//将待转换字符串转换为byte数组
				byte[] inputByteArray = Convert.FromBase64String(aStrString);
				if (objTripleDES.Padding == System.Security.Cryptography.PaddingMode.Zeros)
				{
					//自已实现填充模式
					int res = 8 - inputByteArray.Length % 8;
					// Zero-pads the ciphertext up to the next 8-byte block. A 20-byte input gives
					// res = 4 and grows to 24 bytes, while an exact multiple gives res = 8 and is
					// left unchanged.
					if (res != 8)
					{
						inputByteArray = Enumerable.ToArray(Enumerable.Concat(inputByteArray, new byte[res]));
					}
				}
				
				byte[] outputByteArray = objTransform.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);

                string str = string.Empty;
				// Trailing NUL characters left by zero padding are trimmed. This also strips any
				// NULs that ended the original text.
				str = encode.GetString(outputByteArray).TrimEnd('\0');
                return str;

            }
            catch (Exception e)
            {
				return string.Empty;
            }
        }

		/// <summary>
		/// Same setup as Decrypt3Des, but key, IV and text are always UTF-8, and any exception
		/// gives an empty string.
		/// </summary>
		public static string Encrypt3Des(string aStrString, string aStrKey, CipherMode mode = CipherMode.ECB,string iv = "12345678")
		{
			try
			{
				//DES加密算法  密钥长度：64×3=192bit，分组长度：64bit，工作模式：ECB
				var objTripleDES = new TripleDESCryptoServiceProvider();
				
				objTripleDES.Key = Encoding.UTF8.GetBytes(aStrKey);  //设置密钥
				objTripleDES.Mode = mode;
				objTripleDES.Padding = PaddingMode.Zeros;
				if (mode == CipherMode.CBC)
				{
					objTripleDES.IV = Encoding.UTF8.GetBytes(iv);
				}
				ICryptoTransform objTransform = objTripleDES.CreateEncryptor();

				//将待转换字符串转换为byte数组
				byte[] inputByteArray = Encoding.UTF8.GetBytes(aStrString);

				if (objTripleDES.Padding == System.Security.Cryptography.PaddingMode.Zeros)
				{
					//自已实现填充模式
					int res = 16 - inputByteArray.Length % 16;
					// Pads the plaintext with zeros to a multiple of 16 bytes, which is two 8-byte
					// blocks. 10 bytes gives res = 6 and becomes 16; 32 bytes gives res = 16 and
					// is unchanged.
					if (res != 16)
					{
						inputByteArray = Enumerable.ToArray(Enumerable.Concat(inputByteArray, new byte[res]));
					}
				}
				
				
					return Convert.ToBase64String(objTransform.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length));
            
			
            }
            catch (Exception e)
            {
				return string.Empty;
            }
        }
    }
}
