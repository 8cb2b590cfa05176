/*
 * Settings of this part. The work folder is the one the service's own migration files use, which
 * NORDEREXClass clears of old files. The addresses are read from the host program's appSettings:
 * NnydzUrl (the nnydz accounting portal) and QyUploadUrl (the migration platform the results are
 * uploaded to); neither is rebuilt here, and a run here points them at this machine.
 */
using System;

namespace RenleDex.CommonBase
{
    class PublicVar
    {
        public static string filePath = AppDomain.CurrentDomain.BaseDirectory + "yqdzgeqy\\";

        public static string NnydzUrl = System.Configuration.ConfigurationManager.AppSettings["NnydzUrl"] ?? "";

        public static string QyUploadUrl = System.Configuration.ConfigurationManager.AppSettings["QyUploadUrl"] ?? "";
    }
}
