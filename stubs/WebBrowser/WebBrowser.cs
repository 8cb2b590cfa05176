/*
 * Stand-in for the plug-in browsers (365WebBrowserQT.exe in plugQT\365WebBrowserQT, 365WebBrowser.exe
 * in plug\365WebBrowser), the embedded web browser engines that 035's BrowserQT and Browser
 * download, install and start; a browser is not rebuilt here. It takes the request the service
 * starts it with (base64 JSON, read by the framework's own serializer, so it needs no library
 * beside it) and writes the address it was asked to open into opened.log beside itself; it stays
 * open for half a minute, as a browser window does, then ends. Pack it with a Version.txt (and a libcef.dll file, which the service checks
 * for) into the browser packages that stubs/UpgradeServer serves (see README).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web.Script.Serialization;

namespace WebBrowser
{
    static class Program
    {
        static void Main(string[] args)
        {
            var request = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(Convert.FromBase64String(args[0])));
            // its own folder, also where it was started by a Windows path
            string self = Assembly.GetEntryAssembly().Location;
            File.AppendAllText(self.Substring(0, self.LastIndexOfAny(new[] { '/', '\\' })) + "/opened.log", request["url"] + Environment.NewLine);
            System.Threading.Thread.Sleep(30000);
        }
    }
}
