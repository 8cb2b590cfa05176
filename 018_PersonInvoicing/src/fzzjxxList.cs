/*
 * Pairs one ID type code with one ID number; a list of these fills PersonInfoItem.fzzjxxList.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class fzzjxxList
    {
        [JsonProperty("sfzjlxDm")]
        public string IdTypeCode = ""; // 身份证件类型代码
        [JsonProperty("sfzjhm")]
        public string IdNumber = ""; // 身份证件号码
    }
}
