using System.Collections.Generic;
using System.Text;
using LANVIREX;
using PublicInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The buyer look-up of the invoice screen (QuaneTia LANVIREX, model 3): names from the
    /// enterprise search served on 127.0.0.1, details from what the search cached per seller.
    /// </summary>
    public class LanvirexTests
    {
        private const string Reply = "{\"data\":{\"code\":\"0000\",\"dataMsg\":\"success\",\"content\":{\"data\":["
            + "{\"qymc\":\"甲公司\",\"qysh\":\"911301000000000001\",\"dzdh\":\"石家庄 0311-1\",\"yhzh\":\"工行 6222\"}]}}}";

        [Fact]
        public void BuyerDetailsComeFromTheSellersCachedSearch()
        {
            using (var server = new LocalServer(new Dictionary<string, byte[]> { { "/get", Encoding.UTF8.GetBytes(Reply) } }))
            {
                PublicShare.GSXXWebAddress = server.Url + "get?";
                var query = new CachedTaxpayerQuery();
                List<Qyxx> qyxxs;
                string error;
                Assert.True(query.GetQyxxList("SELLER1", "甲公司", out qyxxs, out error));
                Assert.Equal("911301000000000001", Assert.Single(qyxxs).qysh);
                Assert.False(qyxxs[0].local);

                QyxxMx mx;
                Assert.True(query.GetQyxxMx("SELLER1", qyxxs[0], out mx, out error));
                Assert.Equal("工行 6222", mx.yhzh);
                Assert.Equal("石家庄 0311-1", mx.dzdh);

                Assert.False(query.GetQyxxMx("SELLER2", qyxxs[0], out mx, out error));
                Assert.Contains("SELLER2", error);
                Assert.False(query.GetQyxxMx("SELLER1", new Qyxx { qysh = "OTHER" }, out mx, out error));
                Assert.Contains("OTHER", error);
            }
        }
    }
}
