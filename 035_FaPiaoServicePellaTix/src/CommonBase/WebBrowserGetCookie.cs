/*
 * Loads a URL in a MyWebBrowser and returns the cookie read once that page completes, or null
 * after the timeout. GetCookie serializes callers on one static lock and busy-waits in 1 ms
 * sleeps. The cookie field changes only in the DocumentCompleted handler, so that handler has to
 * run while this thread waits.
 */
using System;
using System.Windows.Forms;

namespace FaPiaoService.PellaTix.CommonBase
{
    class WebBrowserGetCookie
    {
        public static readonly object _lock = new object();
        public static string GetCookie(string url,int timeOut = 300000)
        {
            lock (_lock)
            {
                WebBrowserGetCookie tWebBrowserGetCookie = new WebBrowserGetCookie(url);
                DateTime startTime = System.DateTime.Now;
                // The default timeout of 300000 ms is five minutes.
                while (tWebBrowserGetCookie.cookie == null && (System.DateTime.Now - startTime).TotalMilliseconds < timeOut)
                {
                    System.Threading.Thread.Sleep(1);
                }
                string result = tWebBrowserGetCookie.cookie;
                tWebBrowserGetCookie.ReleaseBrowser();
                return result;
            }
        }

        string cookie = null;
        string ulr;
        MyWebBrowser browser;
        private void ReleaseBrowser()
        {
            browser.DocumentCompleted -= WebBrowserDocumentCompleted;
            if (browser.InvokeRequired)
                browser.Invoke(new Action(browser.Dispose));
            else
                browser.Dispose();
        }
        private WebBrowserGetCookie(string Ulr)
        {
            ulr = Ulr;
            MyWebBrowser WebBrowser = MyWebBrowser.CreateWebBrowser(true);
            browser = WebBrowser;
            WebBrowser.ScriptErrorsSuppressed = true;

            WebBrowser.DocumentCompleted += WebBrowserDocumentCompleted;
            WebBrowser.Navigate(ulr);
        }
        private void WebBrowserDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            MyWebBrowser webBrowser = sender as MyWebBrowser;
            // 如果URL不是指定的URL，那么退出  
            if (e.Url != webBrowser.Url ||
                !(webBrowser.ReadyState == WebBrowserReadyState.Complete))
                return;

            cookie = MyWebBrowser.GetCookie(ulr);
            return;
        }
    }
}
