/*
 * Listens on UDP port 7007 for assistant messages and turns their replies into a shared State
 * code. Start binds the one static socket and begins an asynchronous receive. Each datagram lands
 * in ReceiveFromCallback, which re-arms the receive before parsing. Messages prefixed
 * AssistUDPCheck~ carry six underscore-separated fields. The callback then waits for a file,
 * decrypts its Base64 content with Triple DES keyed from the first two fields, deserializes a
 * Response and maps its id and code to State. GetStartCmd builds a command string of the form
 * StartCmdCheck~ followed by JSON.
 */
using System;
using System.Linq;
using System.Text;
using System.ServiceProcess;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.ExternalInterface.BeiJing._quanoVan.AlritecC51
{
    class C51InvoiceAssist
    {
        /// <summary>
        /// Shared by Start and the callback for the whole process, so the IsBound check in Start
        /// lets it be bound only once.
        /// </summary>
        private static Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        /// <summary>
        /// Each EndReceiveFrom and BeginReceiveFrom overwrites this with the sender's address;
        /// IPAddress.Any with port 0 is only its starting value.
        /// </summary>
        private static EndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
        /// <summary>
        /// One receive buffer is reused for every datagram, and the callback decodes only the first
        /// len bytes of it.
        /// </summary>
        private static byte[] buffer = new byte[1024];

        private static string path = null;
        private static string Path
        {
            get
            {
                return path;
            }
        }

        public static bool IsSetup()
        {
            // True only when Path holds text other than whitespace.
            return !string.IsNullOrWhiteSpace(Path);
        }

        private static bool IsRun()
        {
            return false;
        }

        private static bool Kill()
        {
            return false;
        }

        /// <summary>
        /// Serialized to JSON as the body of the start command; GetStartCmd sets only zskl and
        /// sbkl, and the numeric fields keep these defaults.
        /// </summary>
        private class StartCmd
        {
            public string zskl = "";
            public string sbkl = "";
            public int cbqkflag = 1;
            public int checkkprj = 0;
            public int kpms = 1;
            public int gbztxxflag = 1;
            public int autoupdateflag = 0;
            public int rebootflag = 0;
        }
        /// <summary>
        /// Reply read from the decrypted file; in ReceiveFromCallback, id selects the operation and
        /// code gives its result.
        /// </summary>
        public class Response
        {
            public string id;
            public string code;
            public string mess;
        }
        /// <summary>
        /// Pads qysh with '0' to 24 characters and uses it as the Triple DES key for zskl (GB18030,
        /// ECB, zero padding, Base64). For example, an 18-character qysh gains six '0's, while
        /// PadRight leaves a qysh longer than 24 untouched.
        /// </summary>
        private static string GetStartCmd(string qysh, string zskl, string sbkl = "")
        {
            qysh = qysh.PadRight(24, '0');
            zskl = TripleDESHelper.EncryptWithBase64(zskl, qysh, "", "GB18030", System.Security.Cryptography.CipherMode.ECB, System.Security.Cryptography.PaddingMode.Zeros);
            StartCmd startCmd = new StartCmd
            {
                zskl = zskl,
                sbkl = sbkl
            };
            return (string.Format("StartCmdCheck~{0}", JsonConvert.SerializeObject(startCmd)));
        }

        /// <summary>
        /// Last Response that parsed, written on the receive callback thread.
        /// </summary>
        public static Response lastResponse;

        /// <summary>
        /// 0 means not started, and Start returns early whenever State is not 0.
        /// </summary>
        public static int State = 0;

        private static void ReceiveFromCallback(IAsyncResult ar)
        {
            // Completes the pending receive and fills endPoint with the sender's address.
            int len = socket.EndReceiveFrom(ar, ref endPoint);
            string msg = Encoding.UTF8.GetString(buffer, 0, len);
            // Re-arms the receive before any parsing, so the early returns below do not stop
            // listening.
            socket.BeginReceiveFrom(buffer, 0, buffer.Length, SocketFlags.None, ref endPoint,
            new AsyncCallback(ReceiveFromCallback), socket);
            if (msg.StartsWith("AssistUDPCheck~"))
            {
                // 15 is the length of the AssistUDPCheck~ prefix.
                msg = msg.Substring(15, msg.Length - 15);
                // qysh+"_"+zskl+"_"+versionNum+"_"+fpkzpath+"_"+authpath+"_"+"start"
                string[] args = msg.Split('_');
                // Any count other than six drops the message, and an underscore inside a field
                // also changes the count.
                if (args.Length != 6)
                {
                    return;
                }
                string qysh = args[0];
                string zskl = args[1];
                string text = "";
                const int maxTryCount = 100;
                // Polls up to 100 times at 100 ms, so it waits about ten seconds for the file to
                // appear.
                for (int tryCount = 0; tryCount < maxTryCount; tryCount++)
                {
                    if (File.Exists(text))
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }
                if (!File.Exists(text))
                {
                    return;
                }
                using (StreamReader sr = new StreamReader(text, Encoding.UTF8))
                {
                    text = sr.ReadToEnd();
                }
                // The key is qysh+zskl padded with '0' and cut to exactly 24 characters; for
                // example, a 15-character qysh and a 6-character zskl give 21 characters plus
                // three '0's. An empty qysh uses the fixed key instead.
                string pwd = string.IsNullOrWhiteSpace(qysh) ? "PLACEHOLDER_KEY_24CHARS_" : (qysh + zskl).PadRight(24, '0').Substring(0, 24);
                text = TripleDESHelper.DecryptWithBase64(text, pwd, "", "GB18030", System.Security.Cryptography.CipherMode.ECB, System.Security.Cryptography.PaddingMode.Zeros);
                // Zero padding can leave bytes after the JSON, so text is cut after the first '}'.
                // With no '}', IndexOf gives -1, Substring(0, 0) gives an empty string, and the
                // deserialized result is null.
                text = text.Substring(0, text.IndexOf("}") + 1);
                Response response = JsonConvert.DeserializeObject<Response>(text);
                if (response == null)
                {
                    return;
                }
                lastResponse = response;
                // For ids 0001 and 0002, code 0000 gives 4 and other codes give -4. For id 0003,
                // 0000 gives 5 and 0001 gives 4. For id 0004, 0001 gives 4 and 0002, 0003 or 9999
                // give -4. Other codes under 0004, and unknown ids, leave State unchanged.
                switch (lastResponse.id)
                {
                    case "0001":
                        switch (lastResponse.code)
                        {
                            case "0000":
                                State = 4;
                                break;
                            default:
                                State = -4;
                                break;
                        }
                        break;
                    case "0002":
                        switch (lastResponse.code)
                        {
                            case "0000":
                                State = 4;
                                break;
                            case "0001":
                                State = -4;
                                break;
                            default:
                                State = -4;
                                break;
                        }
                        break;
                    case "0003":
                        switch (lastResponse.code)
                        {
                            case "0000":
                                State = 5;
                                break;
                            case "0001":
                                State = 4;
                                break;
                            default:
                                State = -4;
                                break;
                        }
                        break;
                    case "0004":
                        switch (lastResponse.code)
                        {
                            case "0001":
                                State = 4;
                                break;
                            case "0002":
                                State = -4;
                                break;
                            case "0003":
                                State = -4;
                                break;
                            case "9999":
                                State = -4;
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// With kill true, State is reset to 0 first. Otherwise a nonzero State or an already bound
        /// socket makes the call do nothing, so repeated calls bind port 7007 only once. Bind
        /// throws if another socket already holds the port.
        /// </summary>
        public static void Start(string qysh, string zskl, string sbkl = "", bool kill = false)
        {
            if (kill)
            {
                Kill();
                State = 0;
            }
            if (State != 0)
            {
                return;
            }
            if (socket.IsBound)
            {
                return;
            }
            socket.Bind(new IPEndPoint(IPAddress.Any, 7007));
            socket.BeginReceiveFrom(buffer, 0, buffer.Length, SocketFlags.None, ref endPoint,
                new AsyncCallback(ReceiveFromCallback), socket);
            return;
        }
    }
}
