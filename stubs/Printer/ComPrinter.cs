/*
 * Stand-in for Com.Alritec.Printer.dll, the library of the invoice printing tool that 017
 * LANVIREX.Printer.Print loads from the tool's folder (App Paths\发票打印 Path, then bin\). There is
 * no printer here: BusinessProcess takes the print request (the outer interface XML whose content is
 * the Base64 of the inner print parameters), writes the printer name and the invoice's print data
 * to printed.log beside itself, and answers in the same XML form with returnCode 0000, or 9999 when
 * the request holds no print data.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Alritec.Printer.Alritec.Com
{
    public class ComPrinter
    {
        public string Initialize()
        {
            return "0000";
        }

        public string BusinessProcess(string request)
        {
            var outer = new XmlDocument();
            outer.LoadXml(request);
            var inner = new XmlDocument();
            inner.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(outer.SelectSingleNode("//content").InnerText)));
            string data = inner.SelectSingleNode("//FPDYMW")?.InnerText ?? "";
            string printer = inner.SelectSingleNode("//DYJ")?.InnerText ?? "";
            if (data == "")
                return Reply("9999", "打印数据为空");
            File.AppendAllText(Path.Combine(Path.GetDirectoryName(typeof(ComPrinter).Assembly.Location), "printed.log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + printer + " " + data + Environment.NewLine);
            return Reply("0000", "打印成功");
        }

        private static string Reply(string code, string message)
        {
            return "<interface><returnStateInfo><returnCode>" + code + "</returnCode><returnMessage>"
                + Convert.ToBase64String(Encoding.UTF8.GetBytes(message)) + "</returnMessage></returnStateInfo></interface>";
        }
    }
}
