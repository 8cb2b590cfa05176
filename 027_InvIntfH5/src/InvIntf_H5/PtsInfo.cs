/*
 * Reads the platform code from _51CaToken.PlatformCode anew on each access; there is no setter or
 * cache.
 */
using Newtonsoft.Json;
using Common;
using PublicInterface;

namespace InvIntf_H5
{
    public class PtsInfo
    {
        public static string _51Ptsbm
        {
            get
            {
                return PublicInterface._51CaToken.PlatformCode;
            }
        }
    }
}
