using System;
using System.Text;

namespace AppUpgradeFrm.Utils
{
    public class Base64Helper
    {
        public static string Base64Decode(string str)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(str));
        }
    }
}
