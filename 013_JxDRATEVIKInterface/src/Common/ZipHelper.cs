/*
 * Converts strings to and from Base64 text that holds zlib-compressed UTF-8, and decompresses GZip
 * byte arrays. Zip and UnZip form an inverse pair built on the zlib ZOutputStream, whose
 * constructor sets the direction: given a compression level it deflates, and without one it
 * inflates whatever is written into it. GZipDecompressString Base64-decodes its input and sends it
 * through deCompressBytes, deCompressStream and CopyStream, which push the bytes through an
 * inflating ZOutputStream and read the result back. Decompress alone uses the framework
 * GZipStream.
 */
using System;
using System.Linq;
using System.Text;
using zlib;
using System.IO;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.GZip;

namespace Common
{
    class ZipHelper
    {
        public static string Zip(string value)
        {
            // UTF-8 here has to match the Encoding.UTF8 decode in UnZip, or a round trip would not
            // give back the same text.
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            byte[] buffer;
            using (MemoryStream ms = new MemoryStream())
            {
                // Passing a level makes this stream deflate, and Z_DEFAULT_COMPRESSION leaves the
                // choice of level to zlib.
                using (ZOutputStream outZStream = new ZOutputStream(ms, zlibConst.Z_DEFAULT_COMPRESSION))
                {
                    outZStream.Write(bytes, 0, bytes.Length);
                    outZStream.Flush();
                }
                // The buffer is taken only after the inner using block ends, so any output the
                // zlib stream writes when it is closed is part of the result.
                buffer = ms.ToArray();
            }
            // Base64 lets the binary result travel as text, and UnZip undoes this step first.
            return Convert.ToBase64String(buffer);
        }

        /// <summary>
               /// 解压
               /// </summary>
               /// <param name="value"></param>
               /// <returns></returns>
        public static string UnZip(string value)
        {
            byte[] bytes = Convert.FromBase64String(value);
            byte[] buffer;
            using (MemoryStream ms = new MemoryStream())
            {
                // There is no level argument, so this ZOutputStream inflates: compressed bytes
                // written into it come out decompressed in ms.
                using (ZOutputStream outZStream = new ZOutputStream(ms))
                {
                    outZStream.Write(bytes, 0, bytes.Length);
                    outZStream.Flush();
                }
                buffer = ms.ToArray();
                return Encoding.UTF8.GetString(buffer); //发送方采用UTF-8编码时使用
            }
        }

        /// <summary>
        /// 二进制数组解压缩
        /// </summary>
        /// <param name="zippedString"></param>
        /// <returns></returns>
        public static byte[] GZipDecompressString(string zippedString)
        {
            if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)
            {
                //如果为空，则返回一个空数组
                byte[] ba_key = Encoding.UTF8.GetBytes("");
                return ba_key;
            }

            //将字符串切割为字节数组
            byte[] zippedData = Convert.FromBase64String(zippedString);
            // The decoded bytes are inflated through deCompressBytes rather than Decompress, so a
            // Zip result passed here returns the UTF-8 bytes of the original text.
            return deCompressBytes(zippedData);
        }

        /// <summary>
        /// 解压字符数组
        /// </summary>
        /// <param name="zippedData"></param>
        /// <returns></returns>
        public static byte[] Decompress(byte[] zippedData)
        {

            MemoryStream ms = new MemoryStream(zippedData);
            GZipStream compressedzipStream = new GZipStream(ms, System.IO.Compression.CompressionMode.Decompress);
            MemoryStream outBuffer = new MemoryStream();
            // Output is gathered in 1024-byte reads until Read returns 0, so the decompressed size
            // does not need to be known in advance.
            byte[] block = new byte[1024];
            while (true)
            {
                int bytesRead = compressedzipStream.Read(block, 0, block.Length);
                if (bytesRead <= 0)
                    break;
                else
                    outBuffer.Write(block, 0, bytesRead);
            }
            compressedzipStream.Close();
            ms.Dispose();
            outBuffer.Dispose();
            // MemoryStream.ToArray still returns the contents after Dispose, so taking the array
            // last still yields the decompressed bytes.
            return outBuffer.ToArray();
        }

        private static byte[] deCompressBytes(byte[] sourceByte)
        {
            MemoryStream input = new MemoryStream(sourceByte);
            Stream resultStream = deCompressStream(input);
            // The array is sized to the whole inflated output, because deCompressStream returns
            // the stream it wrote into.
            byte[] decompressedBytes = new byte[resultStream.Length];
            // Writing left the position at the end, so it is reset before reading.
            resultStream.Position = 0;
            resultStream.Read(decompressedBytes, 0, decompressedBytes.Length);
            resultStream.Close();
            input.Close();
            return decompressedBytes;
        }

        private static Stream deCompressStream(Stream sourceStream)
        {
            MemoryStream memoryStream = new MemoryStream();
            ZOutputStream gZipStream = new ZOutputStream(memoryStream);
            CopyStream(sourceStream, gZipStream);
            // finish() writes out whatever the inflater still holds, and the returned memoryStream
            // is left positioned at its end.
            gZipStream.finish();

            return memoryStream;
        }

        public static void CopyStream(Stream input, Stream output)
        {
            // The data is copied in 500-byte chunks until Read returns 0, and the target is
            // flushed once at the end.
            byte[] b = new byte[500];
            int r;
            while ((r = input.Read(b, 0, b.Length)) > 0)
                output.Write(b, 0, r);
            output.Flush();
        }
    }
}
