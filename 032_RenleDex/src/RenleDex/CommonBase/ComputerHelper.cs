/*
 * The first IPv4 address of this machine.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace RenleDex.CommonBase
{
    class ComputerHelper
    {
        public static string IP_Address()
        {
            try
            {
                IPAddress ip = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return ip == null ? "127.0.0.1" : ip.ToString();
            }
            catch (SocketException)
            {
                return "127.0.0.1";
            }
        }
    }
}
