/*
 * Converts text to and from GZip-compressed Base64. CompressString encodes the text as UTF-8,
 * compresses it and Base64-encodes the result, and DecompressString undoes those steps in reverse
 * order. _51InvPubIntf uses CompressString on already encrypted request data when the request is
 * over its size threshold.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Common
{
    class ZipHelper2
    {
        public static string CompressString(string str)
        {
            byte[] datas = Encoding.GetEncoding("UTF-8").GetBytes(str);
            byte[] zipData = Compress(datas);
            string strBase64 = Convert.ToBase64String(zipData);
            return strBase64;

        }
        public static string DecompressString(string str)
        {
            // Text that is not valid Base64 throws here, before Decompress and its exception
            // wrapping are reached.
            byte[] datas2 = Convert.FromBase64String(str);
            byte[] zipData = Decompress(datas2);
            string orgString = Encoding.GetEncoding("UTF-8").GetString(zipData);
            return orgString;
        }


        /// <summary>
        /// 压缩
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static byte[] Compress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // leaveOpen is true, so closing the GZip stream writes its final block and trailer
                // and still leaves ms readable; reading ms before that Close would give truncated
                // data.
                GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Compress, true);
                compressedzipStream.Write(data, 0, data.Length);
                compressedzipStream.Close();
                // The whole stream is copied after rewinding to zero, giving exactly ms.Length
                // bytes.
                byte[] buffer = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(buffer, 0, buffer.Length);
                ms.Close();
                return buffer;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying only the message, so the
                // original exception type and stack trace do not reach the caller.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 解压缩
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static byte[] Decompress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream(data);
                GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Decompress, true);
                MemoryStream outBuffer = new MemoryStream();
                byte[] block = new byte[1024 * 4];
                while (true)
                {
                    // Reads in 4 KB blocks until Read returns 0, so output of any size is
                    // collected without knowing its length in advance.
                    int bytesRead = compressedzipStream.Read(block, 0, block.Length);
                    if (bytesRead <= 0)
                        break;
                    else
                        outBuffer.Write(block, 0, bytesRead);
                }
                compressedzipStream.Close();
                ms.Close();
                outBuffer.Position = 0;
                block = outBuffer.ToArray();

                outBuffer.Close();
                return block;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
