/*
 * Declares a two-step certificate handshake: ClientHello first, then ClientAuth answering the
 * server's packet; both return an int status.
 */
namespace DeviceLogin
{
    interface CtlInterface
    {
        int ClientHello(string certPwd, out string nsrsbh, out string clientHello, out string errMsg);
        int ClientAuth(string certPwd, string serverPacket, out string clientAuthCode, out string errMsg);
    }

}
