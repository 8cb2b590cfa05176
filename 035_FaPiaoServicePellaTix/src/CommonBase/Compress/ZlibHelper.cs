/*
 * Wraps zlib.net streams to compress byte arrays into zlib data and inflate them back, either as
 * raw bytes or through Base64 text. Compression and one inflation path both write into a
 * ZOutputStream over a MemoryStream, and the constructor's level argument decides which one
 * happens. The other inflation path reads a ZInputStream into a buffer whose size the caller must
 * already know.
 */
using System;
using System.Linq;
using System.IO;
using zlib;

namespace FaPiaoService.PellaTix.CommonBase.Compress
{
    class ZlibHelper
    {
        /// <summary>
        /// 压缩byte类型的数组
        /// </summary>
        /// <param name="data"></param>
        /// <param name="outPutData"></param>
        public static void Compress(byte[] data, out byte[] outPutData)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Passing a level makes the stream deflate; disposing it before ToArray finishes
                // the zlib stream so its trailer is included.
                using (ZOutputStream inputStream = new ZOutputStream(ms, zlibConst.Z_DEFAULT_COMPRESSION))
                {
                    inputStream.Write(data, 0, data.Length);
                    inputStream.Flush();
                }
                outPutData = ms.ToArray();
            }
        }
        /// <summary>
        /// 压缩流数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="outPutString"></param>
        public static void Compress(byte[] data, out string outPutString)
        {
            byte[] outPutData;
            Compress(data, out outPutData);
            outPutString = Convert.ToBase64String(outPutData);
        }

        /// <summary>
        /// 解压byte类型的数组
        /// </summary>
        /// <param name="data"></param>
        /// <param name="outPutData"></param>
        public static void DeCompress(byte[] data, out byte[] outPutData)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Without a level the stream inflates whatever is written to it, so the output
                // grows to the data's expanded size.
                using (ZOutputStream outputStream = new ZOutputStream(ms))
                {
                    outputStream.Write(data, 0, data.Length);
                    outputStream.Flush();
                }
                outPutData = ms.ToArray();
            }
        }
        /// <summary>
        /// 解压byte类型的数组，用于解压.net类库用Compress压缩的字符流
        /// </summary>
        /// <param name="data"></param>
        /// <param name="outPutData"></param>
        public static void DeCompress(string data, out byte[] outPutData)
        {
            // Base64 text made by Compress(byte[], out string) comes back to bytes through here.
            byte[] bytes = Convert.FromBase64String(data);
            DeCompress(bytes, out outPutData);
        }
        /// <summary>
        /// 将压缩的byte[]数组解压带out数组中
        /// </summary>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <param name="outPutData"></param>
        public static void DeCompress(byte[] data, int size, out byte[] outPutData)
        {
            // The result is exactly size bytes long, so the decompressed length must be known
            // beforehand.
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (ZInputStream inputStream = new ZInputStream(ms))
                {
                    outPutData = new byte[size];
                    int offset = 0, count;
                    while (offset < outPutData.Length && (count = inputStream.read(outPutData, offset, outPutData.Length - offset)) > 0)
                    {
                        offset += count;
                    }
                }
            }
        }

        /// <summary>
        /// 解压流数据  用于解压java类库用压缩的字符流
        /// </summary>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <param name="outPutData"></param>
        public static void DeCompress(string data, int size, out byte[] outPutData)
        {
            byte[] bytes = Convert.FromBase64String(data);
            DeCompress(bytes, size, out outPutData);
        }
    }

}
