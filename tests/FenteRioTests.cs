using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using FenteRio;
using FenteRio.UI;
using Xunit;

namespace Tests
{
    [Collection("TaxCloudCfg.ini")]
    public class FenteRioTests
    {
        [Fact]
        public void RegisterWindowOrdersTheItemsAndOpensThemOnlyOncePaid()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new TaxCloudServer.Server();
            server.Start(port);
            try
            {
                File.WriteAllText(PublicVar.AppPath + "TaxCloudCfg.ini", "[taxcloud]\r\nurl=" + server.Url + "\r\n");
                Directory.CreateDirectory(PublicVar.LogPath);
                PublicVar.ReadHeTaxCloudCfg();
                PublicVar.QYMC = "测试企业";
                PublicVar.QYSH = "91130000REG" + port;
                PublicVar.FJH = "0";
                PublicVar.DQBM = "1300";
                PublicVar.CPMC = "FPGJ";
                PublicVar.CPXMBM = PublicVar.CPXMBM_XX;
                string code = "", msg = "";
                Assert.False(HebTaxColudXmMgrFun.DDCX(ref code, ref msg));

                var form = new RegisterForm();
                form.txtLxr.Text = "张三";
                form.txtLxdh.Text = "13800000000";
                form.btnRegister_Click(null, EventArgs.Empty);
                Assert.Contains("订单未支付", form.lblMsg.Text);
                Assert.False(PublicVar.ReadQYCpAuth());

                TaxCloudServer.Server.Paid = true;
                form.btnRegister_Click(null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.True(PublicVar.ReadQYCpAuth());
                Assert.True(HebTaxColudXmMgrFun.DDCX(ref code, ref msg));
            }
            finally
            {
                TaxCloudServer.Server.Paid = false;
                server.Stop();
            }
        }
    }
}
