/*
 * Undoes a scrambling of portal response text that is keyed by a second string. decode derives a
 * stride from that key, mirrors every stride-th character of the Base64 text with getReversal,
 * decodes the Base64 as UTF-8, and then URL-decodes the result.
 */
using System;
using System.Linq;
using System.Text;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK
{
    class DecodeUtilWw
    {
        public static string decode(string base64Str, string yzmSj)

        {
            // yzmSj must have at least 19 characters when it is longer than 13, and at least 11
            // otherwise, or the index reads throw. The character codes are summed and taken mod
            // 10. Remainders 0 to 4 become 10 to 6 and 5 to 9 stay, so nw is between 5 and 10 and
            // never 0. For example, a remainder of 3 gives nw 7, which mirrors indexes 0, 7, 14
            // and so on.
            int nw;
            if (yzmSj.Length > 13) {

                nw = yzmSj[6] + yzmSj[9] + yzmSj[12] + yzmSj[15] + yzmSj[18];
            } else {

                nw = yzmSj[1] + yzmSj[4] + yzmSj[5] + yzmSj[8] + yzmSj[10];
            }

            nw = nw % 10;

            switch (nw)
            {
                case 0:
                    nw = 10;
                    break;
                case 1:
                    nw = 9;
                    break;
                case 2:
                    nw = 8;
                    break;
                case 3:
                    nw = 7;
                    break;
                case 4:
                    nw = 6;
                    break;

            }

            char[] charArray = base64Str.ToCharArray();

            var stringBuilder = new StringBuilder();
            for (int i = 0; i < charArray.Length; i++)

            {
                if (i % nw == 0)
                {
                    stringBuilder.Append(getReversal(charArray[i]));

                }

                else
                {
                    stringBuilder.Append(charArray[i]);
                }
            }

            string s = stringBuilder.ToString();
            s = getFromBase64(s);
            s = System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8);
            return s;


        }

        /// <summary>
        /// Returns null instead of throwing when the input is null or is not valid Base64.
        /// </summary>
        private static string getFromBase64(string s)
        {
            byte[] b = null;
            String result = null;
            if (s != null)
            {
                try
                {
                    s = s.TrimEnter();
                    b = Convert.FromBase64String(s);
                    result = Encoding.UTF8.GetString(b);
                }
                catch (Exception)
                {


                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors a letter or digit within its own range and leaves other characters unchanged.
        /// 0x9b − 'A' (0x41) is 0x5a, 'Z'; 'b' becomes 'y' and '3' becomes '6'. Applying it twice
        /// gives back the input.
        /// </summary>
        private static char getReversal(char c)
        {
            if (c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || (c >= '0' && c <= '9'))
            {
                if (c >= 'A' && c <= 'Z')
                    c = (char)(0x9b - c);
                else if (c >= 'a' && c <= 'z')
                    c = (char)(0xdb - c);
                else
                    c = (char)(0x69 - c);
            }
            return c;


        }
    }

}
