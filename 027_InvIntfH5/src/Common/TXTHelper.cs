/*
 * Thin static wrappers over System.IO.File for reading, overwriting and appending text files. The
 * two readers return null instead of throwing when the path is missing, while the writers pass
 * straight to File, which creates a missing file.
 */
using System;
using System.IO;
using System.Text;

namespace Common
{
    class TXTHelper
    {
        public static String[] ReadAllLines(String filename, Encoding encode)
        {
            // A missing file yields null rather than an exception, so callers must null-check;
            // other I/O errors still throw.
            if (!File.Exists(filename))
                return null;
            else
                return File.ReadAllLines(filename, encode);
        }

        public static String ReadAllText(String filename, Encoding encode)
        {
            if (!File.Exists(filename))
                return null;
            else
                return File.ReadAllText(filename, encode);
        }

        /// <summary>
        /// 写入TXT文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="text"></param>
        public static void OverWrite(String filename, String text)
        {
            // With no encoding argument, File writes UTF-8 without a byte order mark and replaces
            // any existing content.
            File.WriteAllText(filename, text);
        }

        /// <summary>
        /// 写入TXT文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="text"></param>
        public static void OverWriteLines(String filename, String[] text)
        {
            File.WriteAllLines(filename, text);
        }

        /// <summary>
        /// 写入TXT文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="text"></param>
        public static void AppendAllLines(String filename, String[] text)
        {
            File.AppendAllLines(filename, text);
        }

        /// <summary>
        /// 写入TXT文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="text"></param>
        public static void AppendAllText(String filename, String text)
        {
            File.AppendAllText(filename, text);
        }

        public static void AppendText(String filename, String text)
        {
            StreamWriter sw = File.AppendText(filename);
            // WriteLine adds a line terminator after the text, unlike AppendAllText, so each call
            // ends its own line.
            sw.WriteLine(text);
            // Close flushes the buffered writer and releases the file handle.
            sw.Close();
        }
    }
}
