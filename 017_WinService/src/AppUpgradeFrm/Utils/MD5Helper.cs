using System;
using System.IO;
using System.Security.Cryptography;

namespace AppUpgradeFrm.Utils
{
    /// <summary>
    /// MD5工具类
    /// </summary>
    public class MD5Helper
    {
        /// <summary>
        /// 返回文件的md5
        /// </summary>
        /// <param name="fileName">文件</param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open);
                byte[] retVal;
                using (System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider())
                    retVal = md5.ComputeHash(file);
                file.Close();

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
    }
}
