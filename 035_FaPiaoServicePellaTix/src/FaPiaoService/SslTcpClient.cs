/*
 * The process-reminder client: star() connects over TLS to the reminder server named in config.ini
 * ([ssl] server=host:port) and logs each line the server sends, reconnecting after a minute when
 * the link drops. With no server set it does nothing.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService
{
    public static class SslTcpClient
    {
        private static string LogFileName = "SslTcpClient";

        public static void star()
        {
            string server = otherPro.ini("ssl", "server", "");
            if (string.IsNullOrEmpty(server) || !server.Contains(":")) return;
            string host = server.Split(':')[0];
            int port = int.Parse(server.Split(':')[1]);
            Thread th = new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        using (TcpClient client = new TcpClient(host, port))
                        using (SslStream ssl = new SslStream(client.GetStream(), false))
                        {
                            ssl.AuthenticateAsClient(host);
                            StreamReader reader = new StreamReader(ssl);
                            string line;
                            while ((line = reader.ReadLine()) != null)
                                LogHelper.Log(LogFileName, line);
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.Log(LogFileName, e.Message);
                    }
                    Thread.Sleep(60 * 1000);
                }
            });
            th.IsBackground = true;
            th.Start();
        }
    }
}
