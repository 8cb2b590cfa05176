/*
 * Compresses and decompresses byte arrays in the zlib format with the zlib ZOutputStream and
 * ZInputStream classes, and layers Base64 string variants over the byte overloads. Each method
 * builds its own MemoryStream, so calls share no state.
 */
using System;
using System.Linq;
using System.Management;
using System.IO;
using ICSharpCode.SharpZipLib;
using System.ServiceProcess;
using Microsoft.Win32;

namespace FaPiaoService.PellaTix.CommonBase.Compress
{
    class ZlibHelper
    {
        /// <summary>
        /// Writes all input through a deflating stream at the default level. The inner using block
        /// must close before ToArray runs, or the stream's final bytes would not reach ms.
        /// </summary>
        public static void Compress(byte[] data, out byte[] outPutData)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (zlib.ZOutputStream outZStream = new zlib.ZOutputStream(ms, zlib.zlibConst.Z_DEFAULT_COMPRESSION))
                {
                    outZStream.Write(data, 0, data.Length);
                    outZStream.Flush();
                }
                outPutData = ms.ToArray();
            }
        }

        public static void Compress(byte[] data, out string outPutString)
        {
            byte[] outPutData;
            Compress(data, out outPutData);
            outPutString = Convert.ToBase64String(outPutData);
        }

        public static void DeCompress(byte[] data, out byte[] outPutData)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Built without a level, ZOutputStream inflates rather than deflates, so writing
                // compressed bytes here gives back the original data.
                using (zlib.ZOutputStream outZStream = new zlib.ZOutputStream(ms))
                {
                    outZStream.Write(data, 0, data.Length);
                    outZStream.Flush();
                }
                outPutData = ms.ToArray();
            }
        }
        public static void DeCompress(string data, out byte[] outPutData)
        {
            DeCompress(Convert.FromBase64String(data), out outPutData);
        }
        /// <summary>
        /// Reads at most size bytes. If the stream ends early, the rest of the array stays zero,
        /// and any output beyond size is dropped, so size should be the known uncompressed length.
        /// </summary>
        public static void DeCompress(byte[] data, int size, out byte[] outPutData)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (zlib.ZInputStream inZStream = new zlib.ZInputStream(ms))
                {
                    outPutData = new byte[size];
                    int offset = 0, count;
                    while (offset < outPutData.Length && (count = inZStream.read(outPutData, offset, outPutData.Length - offset)) > 0)
                    {
                        offset += count;
                    }
                }
            }
        }
        public static void DeCompress(string data, int size, out byte[] outPutData)
        {
            DeCompress(Convert.FromBase64String(data), size, out outPutData);
        }
    }
}
