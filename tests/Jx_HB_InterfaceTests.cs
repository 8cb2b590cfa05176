using System.Collections.Generic;
using Jx_HB_Interface.Jx_HB;
using JxPublicInterface.InterfaceModel;
using Newtonsoft.Json.Linq;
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

    // The deduction platform's not-deductible selection and its list, on the stand-in device and platform of QuaneTiaFunsTests.Deduction.
    [Collection("Deduction")]
    public class Jx_HB_InterfaceDeductionTests
    {
        [Fact]
        public void NotDeductibleSelectionOfTwoInvoicesIsListedBack()
        {
            const string Qysh = "91130100MA0TEST01X";
            using (var d = new QuaneTiaFunsTests.Deduction())
            {
                Assert.Equal(200, (int)d.Main("JXlogin", QuaneTiaFunsTests.Deduction.B64("{\"qysh\":\"" + Qysh + "\",\"Equip_Pwd\":\"12345678\"}"))["state"]["code"]);
                var two = new List<FPGXReqModel>
                {
                    new FPGXReqModel { fpdm = "1300204130", fphm = "20000001", kprq = "2026-10-12", gxzt = "1", yxse = "130.00" },
                    new FPGXReqModel { fpdm = "1300204130", fphm = "20000002", kprq = "2026-10-20", gxzt = "1", yxse = "65.00" },
                };
                string error;
                lock (JxPublicInterface.JxInterfaceChoose.lockState)
                {
                    Assert.True(Accounts.getUsers(Qysh, out error), error);
                    Assert.True(new Jx_HB_Interface.JxHBClass().BdkGx(two, out error), error);
                }
                string qy = "\"qysh\":\"" + Qysh + "\",\"EtaxCardId\":\"130100199001010011\",\"EtaxPwd\":\"Etax1234\",\"Equip_Pwd\":\"12345678\"";
                JObject counted = d.Main("PLFPTJCX", QuaneTiaFunsTests.Deduction.B64("{\"runmodel\":\"1\",\"qy\":[{" + qy + ",\"gxzt\":\"2\"}]}"));
                Assert.Equal(2, (int)counted["data"]["qy"][0]["bdkygx"]["fs"]);
                Assert.Equal("1500.00", counted["data"]["qy"][0]["bdkygx"]["je"].ToString());
            }
        }

        [Fact]
        public void PeriodStatisticsQueryGivesTheAppliedStatistics()
        {
            const string Qysh = "91130100MA0TEST01X";
            using (var d = new QuaneTiaFunsTests.Deduction())
            {
                Assert.Equal(200, (int)d.Main("JXlogin", QuaneTiaFunsTests.Deduction.B64("{\"qysh\":\"" + Qysh + "\",\"Equip_Pwd\":\"12345678\"}"))["state"]["code"]);
                var one = new List<FPGXReqModel> { new FPGXReqModel { fpdm = "1300204130", fphm = "20000001", kprq = "2026-10-12", gxzt = "1", yxse = "130.00" } };
                string error;
                lock (JxPublicInterface.JxInterfaceChoose.lockState)
                {
                    var hb = new Jx_HB_Interface.JxHBClass();
                    Assert.True(Accounts.getUsers(Qysh, out error), error);
                    Assert.True(hb.BdkGx(one, out error), error);
                    Assert.True(hb.FPSQTJ("1", out string sqtjsj, out string tjjg, out string qmtjjg, out error), error);
                    Assert.True(hb.LSDKDataQuery(System.DateTime.Today.AddMonths(-1).ToString("yyyyMM"), out string tjsj, out string lsjg, out error), error);
                    Assert.Equal(sqtjsj, tjsj);
                    Assert.Equal(tjjg, lsjg);
                    Assert.NotEqual("", lsjg);
                }
            }
        }
    }
}
