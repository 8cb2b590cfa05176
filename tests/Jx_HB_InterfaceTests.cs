using Jx_HB_Interface.Jx_HB;
using Xunit;

namespace Tests
{
    public class Jx_HB_InterfaceTests
    {
        [Fact]
        public void DeviceLoginReplyGivesTokenOrReadableError()
        {
            Assert.True(HB_Login.LoginResult("{\"token\":\"T1\",\"cert\":\"C1\",\"qymc\":\"Q1\"}", out string token, out string qymc, out string error));
            Assert.Equal("T1", token);
            Assert.Equal("Q1", qymc);
            Assert.False(HB_Login.LoginResult("103", out token, out qymc, out error));
            Assert.Equal("密码错误,还剩3次重试机会", error);
            Assert.False(HB_Login.LoginResult("-5", out token, out qymc, out error));
            Assert.Equal("未插入设备", error);
            Assert.False(HB_Login.LoginResult("{\"cert\":\"C1\"}", out token, out qymc, out error));
            Assert.Equal("", token);
        }
    }
}
