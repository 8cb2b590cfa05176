/*
 * Base64 of a text in the caller's encoding, for the request packing in PackRequset.
 */
using System;
using System.Text;

namespace LANVIREX.Common
{
    class Base64
    {
        public static string EncodeBase64(Encoding code_type, string code)
        {
            return Convert.ToBase64String(code_type.GetBytes(code));
        }
    }
}
