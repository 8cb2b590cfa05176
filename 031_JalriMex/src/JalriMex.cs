/*
 * Exposes text compression to COM clients: Zip encodes a string as UTF-8, zlib-compresses it and
 * returns Base64, and UnZip undoes those steps in reverse order.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace JalriMex
{
    [Guid("5F6DE627-33CE-4516-B269-B037B95820C6")]
    public interface IZLibHelper {
        [DispIdAttribute(1)]
        string Zip(string value);
        [DispIdAttribute(2)]
        string UnZip(string value);
    }

    /// <summary>
    /// With ClassInterfaceType.None, COM callers reach these methods only through IZLibHelper and
    /// its DispIds.
    /// </summary>
    [Guid("560067C5-7E9A-4D20-88C8-A32AFB85BB43")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ZLibHelper : IZLibHelper
    {        
        public string Zip(string value)
        {
            // A null value throws ArgumentNullException here.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(value);
            byte[] compressData;

            using (MemoryStream ms = new MemoryStream())
            {
                using (zlib.ZOutputStream zip = new zlib.ZOutputStream(ms, zlib.zlibConst.Z_DEFAULT_COMPRESSION))
                {
                    zip.Write(data, 0, data.Length);
                    zip.Flush();
                }
                // Taken after the zlib stream is disposed so bytes it writes on closing are
                // included; ToArray still works on a closed MemoryStream.
                compressData = ms.ToArray();
            }
            return Convert.ToBase64String(compressData);
        }
        public string UnZip(string value)
        {
            // Input that is not valid Base64 throws FormatException.
            byte[] data = Convert.FromBase64String(value);
            byte[] decompressData;

            using (MemoryStream ms = new MemoryStream())
            {
                // Without a compression level this stream inflates the bytes written to it.
                using (zlib.ZOutputStream zip = new zlib.ZOutputStream(ms))
                {
                    zip.Write(data, 0, data.Length);
                    zip.Flush();
                }

                decompressData = ms.ToArray();
            }

            return System.Text.Encoding.UTF8.GetString(decompressData);
        }
    }
}
