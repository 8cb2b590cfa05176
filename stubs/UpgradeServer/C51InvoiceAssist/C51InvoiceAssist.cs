/*
 * Stand-in for the C51 invoice assistant (C51InvoiceAssist.exe), a host program that is not rebuilt: 017's
 * openAlritecC51 has ProDownload fetch it as the package ProDownload.INI [AlritecC51] Web_url names (the
 * upgrade server's stand-in serves it from its root), unpack it into FUNCTION\AlritecC51 and start it with
 * the request's openkey. It writes that key into opened.log beside itself and ends.
 */
using System;
using System.IO;

namespace C51InvoiceAssist
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "opened.log"), string.Join(" ", args) + Environment.NewLine);
        }
    }
}
