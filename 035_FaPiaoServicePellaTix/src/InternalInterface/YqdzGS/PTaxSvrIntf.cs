/*
 * Handles the tax service side of a bulk migration. UploadQyuuid sends a zip file together with a
 * uuid and product type as a multipart form. UploadResult posts a JSON summary of succeeded,
 * failed and absent items for a date range. DeleteDirectoryFile removes a file or directory tree.
 * Both uploads go through YQDZQYHttp with relative paths and report failures through outMsg or a
 * return value rather than by throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS
{
    class PTaxSvrIntf
    {
        /// <summary>
        /// Returns true only when YQDZQYHttp.UploadZip succeeds and leaves a non-empty response in
        /// outMsg. Any exception, such as File.OpenRead failing on a missing zip, returns false
        /// with its message.
        /// </summary>
        public static bool UploadQyuuid(string uuid, string zipPath,out string outMsg, string productType = "yqdz")
        {
            try
            {
                outMsg = "";
                string uploadUrl = "/v1.0/geshui/yqdzBulkMigration/upload";
                // Example: uuid "abc" with the default product type gives
                // {"uuid":"abc","productType":"yqdz"}.
                string uploadTojson = "{\"uuid\":\"" + uuid
                    + "\",\"productType\":\"" + productType + "\"}";
                // Builds two form fields: the archive as a file part under "upfiles" and the JSON
                // text under "paramsStr".
                List<FormItemModel> pictureItem = new List<FormItemModel>();
                pictureItem.Add(new FormItemModel
                {
                    Key = "upfiles",
                    Value = "",
                    FileName = Path.GetFileName(zipPath),
                    FileContent = File.OpenRead(zipPath)
                });
                pictureItem.Add(new FormItemModel
                {
                    Key = "paramsStr",
                    Value = uploadTojson
                });

                CookieCollection cookies = new CookieCollection();
                if (YQDZQYHttp.UploadZip(uploadUrl, pictureItem, out outMsg, _url))
                {
                    if (string.IsNullOrEmpty(outMsg))
                    {
                        outMsg = "网络发送数据失败";
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                outMsg = e.Message ;
                return false;
            }
        }
        static string _url = "";
        /// <summary>
        /// Returns the raw response text on success and "500" otherwise. outMsg is set only for an
        /// empty response or an exception, so it stays empty when the post itself reports failure.
        /// </summary>
        public static string UploadResult(string uuid, JArray succList, JArray failList, JArray absentList, out string outMsg, string qyrqq,string qyrqz)
        {
            try
            {
                outMsg = "";
                string uploadUrl = "/v1.0/geshui/yqdzBulkMigration/finish";
                // Counts are sent as strings and each list is embedded as serialized JSON; for
                // example, two successes give "success":{"count":"2","List":[...]}. qyrqq and
                // qyrqz go into start and end unchanged, and a null list throws here and ends in
                // the catch.
                string uploadTojson = "{\"uuid\":\"" + uuid + "\",\"start\":\"" + qyrqq + "\",\"end\":\"" + qyrqz + "\",\"success\":{\"count\":\"" + succList.Count.ToString()
                    + "\",\"List\":" + JsonConvert.SerializeObject(succList) + "},\"fail\":{\"count\":\"" 
                    + failList.Count.ToString() + "\",\"List\":" + JsonConvert.SerializeObject(failList) + "},\"absent\":{\"count\":\""
                    + absentList.Count.ToString() + "\",\"List\":" + JsonConvert.SerializeObject(absentList) + "}}";
                string jsonRet;
                if(YQDZQYHttp.SB_HttpPost(out jsonRet, uploadUrl, uploadTojson, _url))
                {
                    if (string.IsNullOrEmpty(jsonRet))
                    {
                        outMsg = "网络发送数据失败";
                        return "500";
                    }
                    return jsonRet;
                }
                return "500";
            }
            catch(Exception e)
            {
                outMsg = e.Message;
                return "500";
            }
        }
        /// <summary>
        /// 删除所有文件
        /// </summary>
        /// <param name="path">必须是绝对路径</param>
        public static void DeleteDirectoryFile(string path)
        {
            // Accepts either a file or a directory, and a path that is neither does nothing. Every
            // exception is swallowed, so a failure part-way through leaves the remaining entries
            // in place and the caller is not told.
            try
            {
                if(File.Exists(path))
                {
                    FileInfo file = new FileInfo(path);
                    // File.Delete fails on a read-only file, so the flag is cleared first; the XOR
                    // removes it only because the check above shows it is set.
                    if ((file.Attributes & FileAttributes.ReadOnly) > 0)
                        file.Attributes ^= FileAttributes.ReadOnly;
                    File.Delete(path);
                }
                else if(Directory.Exists(path))
                {
                    DeleteDirectory(path);
                } 
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Works depth-first, emptying each subdirectory before deleting it, because
        /// Directory.Delete without the recursive flag requires an empty directory. Its exceptions
        /// pass up to DeleteDirectoryFile.
        /// </summary>
        static void DeleteDirectory(string directoryPath)
        {
            //删除文件夹中所有文件
            var fileSystemInfos = Directory.GetFileSystemEntries(directoryPath);
            foreach (var item in fileSystemInfos)
            {
                if (File.Exists(item))
                {
                    FileInfo file = new FileInfo(item);
                    if ((file.Attributes & FileAttributes.ReadOnly) > 0)
                        file.Attributes ^= FileAttributes.ReadOnly;
                    File.Delete(item);
                }
                else
                {
                    DeleteDirectory(item);
                }
            }
            Directory.Delete(directoryPath);
        }
    }
}
