/*
 * The local invoice-assistant client (51FPZS): DownIntall51FPZS starts it from the program folder
 * with the login to run (type, tax number, extension, password), and ReceiveBroadcast waits for the
 * result it broadcasts to this machine as one UDP datagram "flag|message" (flag -1 = failed).
 * The port is the appSettings key FPZSPort (default 51618).
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PublicInterface.Environment
{
    public class RegComs
    {
        private static String startError;

        private static Int32 Port
        {
            get { return Int32.Parse(System.Configuration.ConfigurationManager.AppSettings["FPZSPort"] ?? "51618"); }
        }

        /// <summary>
        /// 启动发票助手，登录税号分机
        /// </summary>
        public static void DownIntall51FPZS(String type, String nsrsbh, String fjh, String pwd)
        {
            startError = null;
            String exe = AppDomain.CurrentDomain.BaseDirectory + "51FPZS" + Path.DirectorySeparatorChar + "51FPZS.exe";
            try
            {
                if (!File.Exists(exe))
                {
                    startError = "发票助手未安装:" + exe;
                    return;
                }
                Process.Start(new ProcessStartInfo(exe, String.Join(" ", type, nsrsbh, fjh, pwd, Port.ToString())) { UseShellExecute = true });
            }
            catch (Exception err)
            {
                startError = err.Message;
            }
        }

        /// <summary>
        /// 接收发票助手广播的结果
        /// </summary>
        public static void ReceiveBroadcast(Action<Int32, String> action, Int32 timeout = 30000)
        {
            if (startError != null)
            {
                action(-1, startError);
                return;
            }
            try
            {
                using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port)))
                {
                    udp.Client.ReceiveTimeout = timeout;
                    IPEndPoint from = null;
                    String[] msg = Encoding.UTF8.GetString(udp.Receive(ref from)).Split(new[] { '|' }, 2);
                    action(Int32.Parse(msg[0]), msg.Length > 1 ? msg[1] : "");
                }
            }
            catch (Exception err)
            {
                action(-1, err.Message);
            }
        }
    }
}
