/*
 * Round-trips strings through GZip and Base64 in memory. CompressString turns UTF-8 bytes into a
 * gzip stream and then Base64, and DecompressString reverses both steps. The private helpers
 * rethrow any failure as a plain Exception carrying only the message, so callers lose the original
 * exception type and stack.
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
        /// <summary>
        /// 压缩后再转换成base64编码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string CompressString(string str)
        {
            // Looking up the UTF-8 code page gives the same encoding as Encoding.UTF8; a null str
            // throws.
            byte[] bytes = Encoding.GetEncoding(Encoding.UTF8.CodePage).GetBytes(str);
            var compressBytes = Compress(bytes);
            var base64str = Convert.ToBase64String(compressBytes);
            return base64str;
        }

        /// <summary>
        /// 转换成字节流后再解压
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string DecompressString(string str)
        {
            byte[] bytes = Convert.FromBase64String(str);
            var compressBytes = Decompress(bytes);
            var data = Encoding.GetEncoding(Encoding.UTF8.CodePage).GetString(compressBytes);
            return data;
        }


        private static byte[] Compress(byte[] data)
        {
            try
            {
                var compressStream = new MemoryStream();
                // leaveOpen is true so that compressStream stays usable after zipStream.Close.
                // That Close must come first, because GZip writes its final block and footer only
                // on close.
                var zipStream = new GZipStream(compressStream, CompressionMode.Compress, true);
                zipStream.Write(data, 0, data.Length);
                zipStream.Close();
                // The buffer is sized from the finished stream and filled from position 0 in one
                // Read call, which a MemoryStream fully satisfies.
                var buffer = new byte[compressStream.Length];
                compressStream.Position = 0;
                compressStream.Read(buffer, 0, buffer.Length);
                compressStream.Close();
                return buffer;

            }
            catch (System.Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }


        private static byte[] Decompress(byte[] data)
        {
            try
            {
                var compressStream = new MemoryStream(data);
                var zipStream = new GZipStream(compressStream, CompressionMode.Decompress, true);
                var resultStream = new MemoryStream();
                var buffer = new byte[4096];
                while (true)
                {
                    // Read returns 0 only at the end of the decompressed data; 4096-byte chunks
                    // are appended until then, with no cap on the output size.
                    int size = zipStream.Read(buffer, 0, buffer.Length);
                    if (size > 0)
                        resultStream.Write(buffer, 0, size);
                    else
                        break;
                }
                zipStream.Close();
                compressStream.Close();
                resultStream.Position = 0;
                buffer = resultStream.ToArray();
                resultStream.Close();
                return buffer;

            }
            catch (System.Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

    }
}
