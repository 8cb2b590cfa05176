/*
 * Runs a websocket-sharp server on loopback port 51618 that serves ProgressSocket sessions at the
 * root path.
 */
namespace WinService
{
    class WebSocketService
    {
        private static WebSocketSharp.Server.WebSocketServer ws;
        public static void StartWebSocketService()
        {
            ws = new WebSocketSharp.Server.WebSocketServer("ws://127.0.0.1:51618");
            // Each client connecting at the root path gets its own ProgressSocket instance.
            ws.AddWebSocketService<ProgressSocket>("/");
            ws.Start();
        }
    }
}
