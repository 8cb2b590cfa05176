using System;
using System.IO;
using System.Reflection;
using Jxtd;
using Xunit;

namespace Tests
{
    public class SolteMexTests
    {
        [Fact]
        public void CheckedInvoiceDetailIsKeptAndFoundAgainLocally()
        {
            var pv = new PublicVar();
            pv.AppPath = Path.Combine(Path.GetTempPath(), "soltemex" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Type.GetType("SolteMex.DxCheck.SQLiteOpt, SolteMex", true).GetMethod("init").Invoke(null, new object[] { pv });
            Type api = Type.GetType("SolteMex.DxCheck.DxFpCheakAPI, SolteMex", true);
            MethodInfo find = api.GetMethod("CheckLocalInv");

            Assert.Equal("", find.Invoke(null, new object[] { "044001", "0001" }));
            api.GetMethod("SaveInvCheckInfo").Invoke(null, new object[] { "044001", "0001", "{\"k\":\"发票'1\"}" });
            Assert.Equal("{\"k\":\"发票'1\"}", find.Invoke(null, new object[] { "044001", "0001" }));
            Assert.Equal("", find.Invoke(null, new object[] { "044001", "x' or '1'='1" }));
        }
    }
}
