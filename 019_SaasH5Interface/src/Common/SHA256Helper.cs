/*
 * Computes SHA-256 digests and HMAC-SHA256 signatures of UTF-8 text, returned as Base64 or as
 * uppercase hex. The public methods are independent, and the hex HMAC path hands its raw bytes to
 * a private formatter.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
	internal class SHA256Helper
	{
		public static string SHA256(string str)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			SHA256Managed sha256 = new SHA256Managed();
			byte[] hash = sha256.ComputeHash(bytes);
			// A 32-byte digest always encodes to 44 Base64 characters.
			return Convert.ToBase64String(hash);
		}
		public static string HmacSHA256(string secret, string signKey)
		{
			string signRet = string.Empty;
			// The second argument is the HMAC key and the first is the message, so swapping them
			// changes the signature.
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
			{
				byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(secret));
				signRet = Convert.ToBase64String(hash);
			}
			return signRet;
		}
		public static string HmacSHA256Hex(string secret, string signKey)
		{
			string signRet = string.Empty;
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
			{
				byte[] bytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(secret));
				signRet = ToHexString(bytes);
			}
			return signRet;
		}
		private static string ToHexString(byte[] bytes)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				// X2 writes each byte as two uppercase digits, so 0x0A becomes "0A" and a 32-byte
				// HMAC gives 64 characters.
				stringBuilder.AppendFormat("{0:X2}", b);
			}
			return stringBuilder.ToString();
		}
	}
}
