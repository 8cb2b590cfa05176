/*
 * Stand-in for the plug-in browsers (365WebBrowserQT.exe in plugQT\365WebBrowserQT, 365WebBrowser.exe
 * in plug\365WebBrowser), the embedded web browser engines that 035's BrowserQT and Browser
 * download, install and start; a browser is not rebuilt here. It takes the request the service
 * starts it with (base64 JSON) and writes the address it was asked to open into opened.log beside
 * itself, then ends. Pack it with a Version.txt (and a libcef.dll file, which the service checks
 * for) into the browser packages that stubs/UpgradeServer serves (see README).
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace WebBrowser
{
    static class Program
    {
        static void Main(string[] args)
        {
            JObject request = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(args[0])));
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "opened.log"), request["url"] + Environment.NewLine);
        }
    }
}
