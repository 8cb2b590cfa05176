/*
 * Stand-in for the local invoice-assistant client (51FPZS.exe) that RegComs.DownIntall51FPZS starts
 * with "type nsrsbh fjh pwd port". It has no device behind it: it answers the login it was given
 * by broadcasting one UDP datagram "flag|message" to 127.0.0.1:port, flag 1 when a tax number and a
 * password were given, -1 otherwise. Copy its output to <program folder>/51FPZS/.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FPZS
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 5) return 1;
            bool ok = !string.IsNullOrEmpty(args[1]) && !string.IsNullOrEmpty(args[3]);
            byte[] msg = Encoding.UTF8.GetBytes(ok ? "1|登录成功:" + args[0] + " " + args[1] + " " + args[2] : "-1|税号或密码为空");
            // the caller starts listening just after starting this client
            Thread.Sleep(500);
            using (var udp = new UdpClient())
                udp.Send(msg, msg.Length, "127.0.0.1", int.Parse(args[4]));
            return ok ? 0 : 2;
        }
    }
}
