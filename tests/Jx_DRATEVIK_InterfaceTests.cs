using System;
using System.Reflection;
using System.Text;
using Xunit;

namespace Tests
{
    public class Jx_DRATEVIK_InterfaceTests
    {
        private static readonly MethodInfo ParseResponse = Type.GetType("Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile.RequestHttpData, Jx_DRATEVIK_Interface", true)
            .GetMethod("ParseResponse", BindingFlags.Public | BindingFlags.Static);

        private static bool Parse(string reply, bool again, out string msg)
        {
            object[] args = { reply, null, again };
            bool ok = (bool)ParseResponse.Invoke(null, args);
            msg = args[1].ToString();
            return ok;
        }

        [Fact]
        public void ServiceReplyIsReadAndAnExpiredSessionAsksForLoginAgain()
        {
            Assert.True(Parse("{\"code\":\"000000\",\"msg\":\"ok\",\"datagram\":null,\"zipCode\":\"0\"}", true, out string msg));
            Assert.Equal("ok", msg);
            Assert.False(Parse("{\"code\":\"403002\",\"msg\":\"token expired\"}", true, out msg));
            Assert.Equal("重新登录", msg);
            Assert.False(Parse("{\"code\":\"403002\",\"msg\":\"token expired\"}", false, out msg));
            Assert.Equal("token expired", msg);
            Assert.False(Parse("", true, out msg));
            Assert.Equal("网络连接失败，数据获取为空", msg);
        }
    }
}
