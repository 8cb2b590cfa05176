/*
 * Turns a request string into a JSON body of the form {"data":"..."}: the text is URL-encoded,
 * Base64-encoded, then every n-th Base64 character is mirrored within its letter or digit range,
 * where n comes from five characters of a second string. getEncrypt drives the chain through
 * getBase64, replaceStr and getReversal.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK
{
    class EncryptUtilWw
    {
        /// <summary>
        /// 根据规则更改部分字符
        /// </summary>
        /// <param name="base64Str">base64加密字符串</param>
        /// <param name="yzmSj">验证码双精度字符串</param>
        /// <returns></returns>
        public static string replaceStr(string base64Str, string yzmSj)
        {
            int nums;
            if (yzmSj.Length > 13)
            {
                // These are char codes, not digit values, so the string needs at least 19
                // characters in this branch and at least 11 in the other. For digit characters the
                // sum mod 10 equals the digit sum mod 10: digits 1,2,3,4,5 give 240+15=255, so
                // nums is 5.
                nums = yzmSj[6] + yzmSj[9] + yzmSj[12] + yzmSj[15] + yzmSj[18];
            }
            else
            {
                nums = yzmSj[1] + yzmSj[4] + yzmSj[5] + yzmSj[8] + yzmSj[10];
            }
            nums = (nums % 10);
            // Maps remainders 0 to 4 onto 10 to 6, so nums always ends between 5 and 10 and the
            // modulo below never divides by zero.
            switch (nums)
            {
                case 0: nums = 10; break;
                case 1: nums = 9; break;
                case 2: nums = 8; break;
                case 3: nums = 7; break;
                case 4: nums = 6; break;
            }
            char[] sb = base64Str.ToCharArray(); ;
            StringBuilder newB = new StringBuilder();
            for (int i = 0; i < sb.Length; i++)
            {
                // Index 0 is always changed, then every nums-th index after it.
                if (i % nums == 0)
                {
                    newB.Append(getReversal(sb[i]));
                }
                else
                {
                    newB.Append(sb[i]);
                }
            }
            return newB.ToString();
        }

        /**
         * base64加密中获取字符的相反字符
         * @param c
         * @return
         */
        public static char getReversal(char c)
        {
            // The unbraced outer test guards the whole chain, so '+', '/' and '=' come back
            // unchanged. Each range mirrors onto itself ('A'↔'Z', 'a'↔'z', '0'↔'9'), so applying
            // it twice restores the character.
            if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9'))
            if (c >= 'A' && c <= 'Z')
            {
                c = (char)(155 - c);
            }
            else if (c >= 'a' && c <= 'z')
            {
                c = (char)(219 - c);
            }
            else
            {
                c = (char)(105 - c);
            }
            return c;
        }

        public static string getBase64(string str)
        {
            byte[] b = null;
            string s2 = null;
            try
            {
                b = Encoding.UTF8.GetBytes(str);
            }
            catch (Exception e)
            {
            }
            // A failed conversion, such as a null input, yields null instead of throwing.
            if (b != null)
            {
                s2 = Convert.ToBase64String(b);
            }

            return s2;
        }

        public static string getEncrypt(string result, string rtm)
        {
            string oldRequest = result;
            try
            {
                result = HttpUtility.UrlEncode(result, Encoding.UTF8);
                // UrlEncode writes spaces as '+', and a literal '+' is already escaped, so only
                // spaces are affected here.
                result = result.Replace("+", "%20");
                result = replaceStr(getBase64(result), rtm);
                result = "{\"data\":\"" + result + "\"}";
            }
            catch (Exception e)
            {
                // Any failure returns the original text unencoded and unwrapped.
                result = oldRequest;

            }
            return result;
        }
    }
}
