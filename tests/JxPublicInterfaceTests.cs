using JxPublicInterface.InterfaceModel;
using Xunit;

namespace Tests
{
    public class JxPublicInterfaceTests
    {
        [Fact]
        public void AccountsSwitchTheCurrentTaxpayer()
        {
            Accounts.QyxxInfoClear();
            QyxxInfo.Qysh = "91130100A";
            QyxxInfo.Account = "a1";
            QyxxInfo.DZSWJ_TGC = "tgc-a";
            Accounts.setUsers();
            Accounts.QyxxInfoClear();
            QyxxInfo.Qysh = "91130100B";
            QyxxInfo.Account = "b1";
            Accounts.setUsers();

            Assert.True(Accounts.getUsers("91130100A", out string error));
            Assert.Equal("a1", QyxxInfo.Account);
            Assert.Equal("tgc-a", QyxxInfo.DZSWJ_TGC);
            Assert.False(Accounts.getUsers("0000", out error));
            Assert.Equal("请先登录", error);
            // no JxConfig.ini here: the token address comes from the default
            QyxxInfo.urlToken = null;
            Assert.StartsWith("http://tokenhost.example/", QyxxInfo.UrlToken);
        }
    }
}
