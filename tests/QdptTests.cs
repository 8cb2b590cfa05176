using FaPiaoService;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 035's migration route (yqdz_norderex): the checks it makes before any platform is called.
    public partial class QdptTests
    {
        static JObject Route(string route, string data)
        {
            return JObject.Parse(analys.funcSelect_("/" + route, data, analys.not_need_token, "", false));
        }

        [Fact]
        public void YqdzRouteChecksTheRequestBeforeAnyLogin()
        {
            Assert.Equal("99", (string)Route("yqdz_norderex", "{\"body\":{\"productType\":\"yqdz\"}}")["code"]);
            Assert.Equal("99", (string)Route("yqdz_norderex", "{\"func\":\"nosuch\",\"body\":{\"productType\":\"yqdz\"}}")["code"]);
            Assert.Equal("49000", (string)Route("yqdz_norderex", "{\"func\":\"getQYList\",\"body\":{\"productType\":\"nosuch\"}}")["code"]);
            // no account: the login fails without a request
            JObject noAccount = Route("yqdz_norderex", "{\"func\":\"getQYList\",\"body\":{\"productType\":\"yzf\"}}");
            Assert.Equal("41000", (string)noAccount["code"]);
            Assert.Equal("账号或密码不能为空", (string)noAccount["msg"]);
        }
    }
}
