/*
 * The browser control the service opens pages in. Father is the hosting window (MainForm): new
 * browsers are made on its thread and sit in it, hidden unless asked otherwise. GetCookie reads the
 * cookies the browser session holds for a URL.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace FaPiaoService.PellaTix.CommonBase
{
    public class MyWebBrowser : WebBrowser
    {
        public static Form Father = null;

        public static MyWebBrowser CreateWebBrowser(bool hide)
        {
            Func<MyWebBrowser> create = () =>
            {
                MyWebBrowser browser = new MyWebBrowser();
                browser.Visible = !hide;
                if (Father != null) Father.Controls.Add(browser);
                return browser;
            };
            if (Father != null && Father.InvokeRequired) return (MyWebBrowser)Father.Invoke(create);
            return create();
        }

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, int flags, IntPtr reserved);

        public static string GetCookie(string url)
        {
            const int INTERNET_COOKIE_HTTPONLY = 0x2000;
            int size = 0;
            if (!InternetGetCookieEx(url, null, null, ref size, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero) || size <= 0)
                return "";
            StringBuilder cookie = new StringBuilder(size);
            if (!InternetGetCookieEx(url, null, cookie, ref size, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
                return "";
            return cookie.ToString();
        }
    }
}
