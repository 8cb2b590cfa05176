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
			SHA256Managed sHA256Managed = new SHA256Managed();
			byte[] inArray = sHA256Managed.ComputeHash(bytes);
			return Convert.ToBase64String(inArray);
		}
		public static string HmacSHA256(string secret, string signKey)
		{
			string text = string.Empty;
			using (HMACSHA256 hMACSHA = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
			{
				byte[] inArray = hMACSHA.ComputeHash(Encoding.UTF8.GetBytes(secret));
				text = Convert.ToBase64String(inArray);
			}
			return text;
		}
		public static string HmacSHA256Hex(string secret, string signKey)
		{
			string text = string.Empty;
			using (HMACSHA256 hMACSHA = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
			{
				byte[] bytes = hMACSHA.ComputeHash(Encoding.UTF8.GetBytes(secret));
				text = ToHexString(bytes);
			}
			return text;
		}
		private static string ToHexString(byte[] bytes)
		{
			StringBuilder stringBuilder = new StringBuilder();
			byte[] array = bytes;
			for (int i = 0; i < array.Length; i++)
			{
				byte b = array[i];
				stringBuilder.AppendFormat("{0:X2}", b);
			}
			return stringBuilder.ToString();
		}
	}
}
