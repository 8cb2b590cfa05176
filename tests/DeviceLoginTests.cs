using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    // 004 DeviceLogin's certificate login against a portal served over TLS on 127.0.0.1 by the test,
    // with the stand-in device (stubs/Devices) plugged in through TAXDEVICE_FILE.
    [Collection("TAXDEVICE_FILE")]
    public class DeviceLoginTests : IDisposable
    {
        // a self-signed certificate for 127.0.0.1 (PKCS#12, empty password), made for these tests
        const string Pfx =
            "MIIJSQIBAzCCCQ8GCSqGSIb3DQEHAaCCCQAEggj8MIII+DCCA68GCSqGSIb3DQEHBqCCA6AwggOcAgEAMIIDlQYJKoZIhvcNAQcB" +
            "MBwGCiqGSIb3DQEMAQMwDgQIJgXf2rVgbTQCAggAgIIDaF3eyUaHcGDnM/ToToRiwgecYZZiP2tGmrPokHNclowuCXf1Y1gH8/gR" +
            "o2lyOqmVX+2nCE6hHBor21BPk4DRG+dZRyOfvHLPIIcB1ldV6SDSMcIfcDMXWV2YvGWf/U2qmwoNqvSgqFk670y1hpsavnNcQHSm" +
            "2dVDho4+RIlw7wPSh2A+48F/iVK5ngbu5032S9TFs3yWvORWzHi2qI+roT27lk4DyzbZZfSaRh6Qjks37uk/0k9TZmSSZo1fUTTW" +
            "zcC9MQHYMuP/P2OsJ9t96UbjRBHd5XZgoC5po7IyepMPtDPQ3xibjA0RxTDk2K0WiZREbpYz0C/X230OUADBpGa0EInXp9ejfVqI" +
            "vlVQySYC4S1g7LQsavr7M5Rcjiea6mLt0YpZsH1HA8nk6BInEqE6pMzEYyR/aRRhKPObHxGOOsG5qz4hZ36tddtnbT8pjE83krxr" +
            "erQaat/wWl5oe4vl0grh1S7ype0s7+nNEYjSXLVdFV43wL7co5TJ9mLH6sFy73CSZQiOd4LL37xs8LaaRazuSZJzItQy+OMRR3Ed" +
            "rwl2OUFXZaBcTR+M2CJwUHN8OAWjONmevjVl7bgoMDJz0RZ0TQEyRJQn5D69Pr31VvpeG2gDR04W8tWrLfnxAlo4G3BhXNYgS1Co" +
            "fEeXhVZjKztUbuBqnRUxsVbrGdFKIRn4WQv1Z/E9jaBh6qIHV0ykreAVLVWMtNWtuT9dnLEiA9jDD0d5gcPc7tkiCzNZ1S9ZPHkp" +
            "1fdA3jNEoXrDpMkY6rcSADJXLOawViC/kL7UqRa5Ey+U6x94wnm+phtDfM8iKNKTY/eNlk5SZ/wEnO/A4mCmQzOhWAIHmIz5YY2m" +
            "K6WpLzDjAU692B22HGOHuWFtp3ISWeW6wlXGAMN5oEf2Qgt6hSLdCFMdlWDBPnc8rZveaovlQPg4tsw+4G0bO6so/KgOoU1CQSNx" +
            "oVYHCCc+9fke2PIo/K9+DQqNhviVjjomBbD7LJmssKqvWpKR12x8bk+rv/qmM0C6tevtJZOazAChM4UyqtiAQ/8iRkO2CRlOOZkX" +
            "u0KgEuwAVgF85rwb2LwcKQZZVDkr2FdqISrwaN+kOJQqfL95KkhZyyys8AWe+AZmegL+CLFwI0NGDrnGnAaTm831Wf5J6Vg4waqr" +
            "g2FUiI1+MIIFQQYJKoZIhvcNAQcBoIIFMgSCBS4wggUqMIIFJgYLKoZIhvcNAQwKAQKgggTuMIIE6jAcBgoqhkiG9w0BDAEDMA4E" +
            "CGoY0xkOSm9TAgIIAASCBMgVEdelDMfzFiYWyZSamdlwOEYUVJfQWOQ9vThE/qQkJ9idC0Bcr17jTbcPKf0ZSHL7Iz27IT+wegig" +
            "asvcJ/617m2I0R1Aw8gGIcG3kjq/tInc4V2dTI8V5880mSoCHljtMUsbrokDCLFCIlB5iOAu3X0eMMiYmaAhJGEsKFh7k0+J1zDq" +
            "abOGV5V3zhqCbc7pkvVIKLYb2KDDNRC9SjSbnQN+nIJ4w+/EEGmdq5Fj28wvlTI/l0AgQ0qOwbchQcXvMkr+LkR2hSe5UHBQiR73" +
            "2n7P17Wg9RRP+rgvzQWqvplREN+bMyRvC0sotK0YmBccjK6OPgsaeU9JCWWIjjc64uTLYJ0Buws6ojSzlsSovzOrOxs7Etp/1skG" +
            "YwSJeRF4VFcV0L34cmep3vaicZ/mCix1SlZzq+pBxZSfBHyeBGg8uCe077HLvzfz4LfXLN0ydYxR1/Olr87JZiyOuVFD3ynTYfbt" +
            "gwaw1I5OzqlDmBc/cksueNJKdkhqba239neg2MIHUrY835mBvh832sEAYvG0veZMkPyD4f1fhuC5DgFA6FfwvAZaVAWhiieDrlHE" +
            "4lJxF7aYnGwXf4KHwO8le9R3NgH2Jcm5f0+pGnS65cRU/QH2RGfiI+MPCo7wa48nYwtYyGcO/UFdbDW+q6cBt74FVaTAPiGAsyLj" +
            "JLiis3gNQR73p5wXIYbwJjQmHyXC2eFq6ZQEAT1aPN6mW/wKlJtA7qZ8HpJldgoezTgzBNqwSt5n7lu4+EETkOPZnvKRgxx/V4iN" +
            "LFDeOMsK8Oi7hVLwgAOyZ6IlagoOWCfb2Ph011nasrlZynFQ86FZYncmR6+nm3+yJd4upj9qH58ZotL0ZZcPLxyFGLrLY8GQ4xSQ" +
            "6HXyZ9beDOE63A8fl1n32VWO4atok/xbC0CqSRO8TtGg660yBynHycANBb2w3vNmkaVwbzcSB+wH9zaH4ZzbqGMEKDWLtRr3qWfB" +
            "Ovl14+B9/FnjwMbcb4pZIGsPGFYS3IWDCXZ3gWkJnc9rhZGINWENmW4wVZ/0dOr3gCwqac0zvpmQKks2gsuAF1+rPpH/BexZg/RZ" +
            "+hHKb6PQkgMLnCfMouPQm1QE7zp+diRDDIXpWczkniAHfpEAqOcNsgumJiyqhVjIy8hyhZ9FuTBVlwBWtL+ExH0m7ZT5kAC/Ixl0" +
            "qo53sQ4tDvDOTVVl5ZjoALkZOrpalu8aKu8KSa/dUwyS0dI9qsrU46c+6sbgFwP9ROQtUFwv6EsvLji7PES4j9zZ3CGhqmWECEj+" +
            "fX2fDGiZpO4I7ihxDE3YWtabL1N/vZqhYWs1SZ2943Abiz/nCl5+eGpKy6IJ9ClWPRQTS8oy/m6lsXDaBhlTrjvaYPV6gMXDL9HR" +
            "g3a1k8KLHsGk0w+TpNBl3BV/6eHLnIydU0JbUUoqlrPFjtWHOgwxjgxDia0xiK+OFUs2OeQdFuEFTIWnfFdroRW52NAv7xS08QUi" +
            "Iqb4V+tr7NgFN0Odd+cGHGQ7umqfITPGV04VdRnWXkIWmJtwdWkt+i/qeJkuzP/G1YaeoRkGUGOEWzmTOs3nvzNb2tT3+k7cLUbX" +
            "2ioZ1Fvuc/vxe6PcX2U6dD5mvb2ACEMpUJ/mFOvBgaUdeg7Tyym17wExJTAjBgkqhkiG9w0BCRUxFgQUTszHqN8tPQ8qlLv/L5Ct" +
            "00tqNicwMTAhMAkGBSsOAwIaBQAEFG4NBRXssKUvxbC5yNgNfzifMTdvBAjN4+9/QsUBZgICCAA=";

        readonly string file = Path.GetTempFileName();
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly List<string> posts = new List<string>();
        bool refuse;

        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string path, int flags);

        public DeviceLoginTests()
        {
            dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtaxdevice.so"), 0x102);
            // the SM2 key's driver counts as installed, so none is fetched
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SWUKey_SafeToolkit").Close();
            Environment.SetEnvironmentVariable("TAXDEVICE_FILE", file);
            listener.Start();
            X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(Pfx), "");
            new Thread(() => Serve(cert)) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
            File.Delete(file);
        }

        void PlugIn(string kind)
        {
            string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxdevice.txt");
            File.WriteAllText(file, File.ReadAllText(sample).Replace("kind=SWUKEY", "kind=" + kind));
        }

        string Portal
        {
            get { return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        // the portal's three steps: page version, CLIENT-HELLO (a server packet), CLIENT-AUTH (the token)
        void Serve(X509Certificate2 cert)
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                using (client)
                using (SslStream ssl = new SslStream(client.GetStream()))
                {
                    ssl.AuthenticateAsServer(cert, false, SslProtocols.Tls12, false);
                    string head = "";
                    while (!head.EndsWith("\r\n\r\n")) head += (char)ssl.ReadByte();
                    Match length = Regex.Match(head, "Content-Length: *(\\d+)", RegexOptions.IgnoreCase);
                    byte[] data = new byte[length.Success ? int.Parse(length.Groups[1].Value) : 0];
                    for (int n = 0; n < data.Length; ) n += ssl.Read(data, n, data.Length - n);
                    string target = head.Split(' ')[1], body;
                    var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(data));
                    string callback = HttpUtility.ParseQueryString(new Uri("https://" + Portal + target).Query)["callback"];
                    lock (posts) posts.Add(Encoding.UTF8.GetString(data));
                    if (target.StartsWith("/NSbsqWW/test.do"))
                        body = "{\"key1\":\"02\",\"key2\":null,\"key3\":\"80.0000493.1\"}";
                    else if (form["type"] == "CLIENT-HELLO" && refuse)
                        body = callback + "({\"key1\":\"00\",\"key2\":\"证书已作废\"})";
                    else if (form["type"] == "CLIENT-HELLO" && form["ymbb"] == "80.0000493" && form["clientHello"] != "")
                        body = callback + "({\"key1\":\"01\",\"key2\":\"5345525645523031\",\"key3\":\"R" + form["clientHello"].Length + "\"})";
                    else if (form["type"] == "CLIENT-AUTH" && form["serverRandom"] != null)
                        body = callback + "({\"key1\":\"03\",\"key2\":\"" + form["cert"] + "~" + form["clientAuthCode"] + "\"})";
                    else
                        body = callback + "({\"key1\":\"00\",\"key2\":\"bad request\"})";
                    byte[] reply = Encoding.UTF8.GetBytes(body);
                    byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/javascript;charset=UTF-8\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n");
                    ssl.Write(header, 0, header.Length);
                    ssl.Write(reply, 0, reply.Length);
                }
            }
        }

        static string Hex(string text)
        {
            return BitConverter.ToString(Encoding.ASCII.GetBytes(text)).Replace("-", "");
        }

        [Fact]
        public void LogsInWithTheCertificateOfAnRsaDevice()
        {
            PlugIn("JSP");
            string error, token;
            Assert.True(DeviceLogin.DeviceLogin.deviceLogin(out error, out token, "88888888", Portal, "91130100ma0test01x"), error);
            // the device's answer to the server packet, under the certificate's tax number
            Assert.StartsWith("91130100MA0TEST01X~" + Hex("AUTH|539912345678|"), token);
            Assert.Contains("clientHello=" + Hex("HELLO|539912345678|"), posts[1]);
        }

        [Fact]
        public void ThePlatformPasswordReachesThePortalAsTyped()
        {
            PlugIn("JSP");
            string error, token;
            Assert.True(DeviceLogin.DeviceLogin.deviceLogin(out error, out token, "88888888", Portal, "", "pass+word&1"), error);
            Assert.Equal("pass+word&1", HttpUtility.ParseQueryString(posts[2])["password"]);
        }

        [Fact]
        public void TheDeductionPlatformLoginSendsThePasswordAsTyped()
        {
            // 035's device login at FpdkHost, the portal's certificate trusted as a machine trusts the real one's
            PlugIn("SWUKEY");
            string pem = Path.GetTempFileName();
            File.WriteAllText(pem, "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(new X509Certificate2(Convert.FromBase64String(Pfx), "").RawData, Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n");
            System.Diagnostics.Process.Start("cert-sync", "--user \"" + pem + "\"").WaitForExit();
            File.Delete(pem);
            InterfaceModel.JX.fpdkDomain.FpdkHost = Portal;
            try
            {
                string error, token;
                Assert.True(FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK.deviceLogin.Login(out error, out token, "88888888", "1100", "", FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.DeviceType.UNKNOW, "pass+word&1"), error);
                Assert.Equal("pass+word&1", HttpUtility.ParseQueryString(posts[posts.Count - 1])["password"]);
            }
            finally
            {
                InterfaceModel.JX.fpdkDomain.FpdkHost = "";
            }
        }

        [Fact]
        public void AnSm2KeyAnswersThePortalThatRefusesIt()
        {
            PlugIn("SWUKEY");
            refuse = true;
            string error, token;
            Assert.False(DeviceLogin.DeviceLogin.deviceLogin(out error, out token, "88888888", Portal));
            Assert.Equal("证书已作废", error);
            Assert.Contains("clientHello=" + Hex("HELLO|539912345678|"), posts[1]);
            Assert.Equal(2, posts.Count);
        }
    }
}
