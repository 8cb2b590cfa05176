/*
 * Part of the portal stand-in (EtaxPortal.cs): the e-tax's bulk migration of payroll-tax data, where
 * 035 YQDZGSSJQY (PTaxSvrIntf) sends a getQYXX run's results at config.ini [dqbm] urlbase_cookie:
 *   POST /v1.0/geshui/yqdzBulkMigration/upload  multipart: upfiles (a company's zip) and paramsStr
 *        ({"uuid","productType"}); kept in Uploads (and, with SaveTo set, written to
 *        <SaveTo>/<uuid>/<file name>), answers the file's entries
 *   POST /v1.0/geshui/yqdzBulkMigration/finish  the run's report ({"uuid","start","end","success",
 *        "fail","absent"}); kept in Finished, answers how many files the run's uuid uploaded
 * Without a uuid (or, on upload, a file) the call is refused with code 400.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace EtaxPortal
{
    public partial class Portal
    {
        public const string MigrationPath = "/v1.0/geshui/yqdzBulkMigration/";

        /// <summary>an uploaded company file of a migration run</summary>
        public class Upload
        {
            public string Uuid, ProductType, FileName;
            public byte[] Zip;
            public List<string> Entries;
        }

        public readonly List<Upload> Uploads = new List<Upload>();
        public readonly List<JObject> Finished = new List<JObject>();
        public string SaveTo;

        private string Migration(string path, string contentType, byte[] raw)
        {
            if (path == MigrationPath + "finish")
            {
                JObject report = JObject.Parse(Encoding.UTF8.GetString(raw));
                string run = (string)report["uuid"];
                if (string.IsNullOrEmpty(run)) return Refuse("uuid不能为空");
                Finished.Add(report);
                Console.WriteLine("finish " + report.ToString(Newtonsoft.Json.Formatting.None));
                return new JObject { { "code", "200" }, { "msg", "迁移完成" }, { "data", new JObject { { "uuid", run }, { "files", Uploads.Count(u => u.Uuid == run) } } } }.ToString();
            }
            if (path != MigrationPath + "upload") return null;
            Dictionary<string, KeyValuePair<string, byte[]>> parts = Multipart(contentType, raw);
            JObject param = parts.ContainsKey("paramsStr") ? JObject.Parse(Encoding.UTF8.GetString(parts["paramsStr"].Value)) : new JObject();
            if (string.IsNullOrEmpty((string)param["uuid"]) || !parts.ContainsKey("upfiles")) return Refuse("uuid或文件为空");
            Upload upload = new Upload { Uuid = (string)param["uuid"], ProductType = (string)param["productType"], FileName = parts["upfiles"].Key, Zip = parts["upfiles"].Value };
            using (ZipArchive zip = new ZipArchive(new MemoryStream(upload.Zip)))
                upload.Entries = zip.Entries.Select(e => e.FullName).ToList();
            Uploads.Add(upload);
            Console.WriteLine("upload " + upload.Uuid + " " + upload.ProductType + " " + upload.FileName + ": " + string.Join(", ", upload.Entries));
            if (SaveTo != null)
            {
                Directory.CreateDirectory(Path.Combine(SaveTo, upload.Uuid));
                File.WriteAllBytes(Path.Combine(SaveTo, upload.Uuid, Path.GetFileName(upload.FileName)), upload.Zip);
            }
            return new JObject { { "code", "200" }, { "msg", "上传成功" }, { "data", new JArray(upload.Entries) } }.ToString();
        }

        private static string Refuse(string msg)
        {
            return new JObject { { "code", "400" }, { "msg", msg } }.ToString();
        }

        /// <summary>
        /// The parts of a multipart/form-data body by name: the file name (or "") and the bytes.
        /// </summary>
        private static Dictionary<string, KeyValuePair<string, byte[]>> Multipart(string contentType, byte[] raw)
        {
            Dictionary<string, KeyValuePair<string, byte[]>> parts = new Dictionary<string, KeyValuePair<string, byte[]>>();
            int b = (contentType ?? "").IndexOf("boundary=");
            if (b < 0) return parts;
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");   // a char per byte
            string text = latin1.GetString(raw), boundary = "--" + contentType.Substring(b + 9).Trim('"');
            foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int head = part.IndexOf("\r\n\r\n");
                if (head < 0) continue;
                string headers = part.Substring(0, head);
                string name = Attribute(headers, "name"), value = part.Substring(head + 4);
                if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
                if (name != null) parts[name] = new KeyValuePair<string, byte[]>(Attribute(headers, "filename") ?? "", latin1.GetBytes(value));
            }
            return parts;
        }

        private static string Attribute(string headers, string key)
        {
            int i = headers.IndexOf("; " + key + "=\"");
            if (i < 0) return null;
            i += key.Length + 4;
            return headers.Substring(i, headers.IndexOf('"', i) - i);
        }
    }
}
