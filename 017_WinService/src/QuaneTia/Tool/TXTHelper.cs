using System;
using System.IO;
using System.Text;

namespace QuaneTia.Tool
{
    /// <summary>
    /// 文本文件操作类
    /// </summary>
    class TXTHelper
    {
        /// <summary>
        /// 读取text,每行是一个String
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="encode"></param>
        /// <returns></returns>
        public static String[] ReadAllLines(string filename, System.Text.Encoding encode)
        {
            if (!File.Exists(filename))
                return null;
            return File.ReadAllLines(filename, encode);
        }

        /// <summary>
        /// 读取text,读成一个String
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="encode"></param>
        /// <returns></returns>
        public static string ReadAllText(string filename, System.Text.Encoding encode)
        {
            if (!File.Exists(filename))
                return null;
            return File.ReadAllText(filename, encode);
        }



        /// <summary>
        /// 打开text,重新写(会覆盖原来的内容)
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="text"></param>
        public static void OverWrite(string filename, string text)
        {
            File.WriteAllText(filename, text);
        }




        /// <summary>
        /// 打开text,重新写(会覆盖原来的内容)
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="text"></param>
        public static void OverWriteLines(string filename, string[] text)
        {
            File.WriteAllLines(filename, text);
        }


        /// <summary>
        /// 在集尾添加内容
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="text"></param>
        public static void AppendAllLines(string filename, string[] text)
        {
            File.AppendAllLines(filename, text);
        }


        /// <summary>
        /// 在集尾写东西(内容为字符串)
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="text"></param>
        public static void AppendAllText(string filename, string text)
        {
            File.AppendAllText(filename, text);
        }

        /// <summary>
        /// 追加内容
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="text"></param>
        public static void AppendText(string filename, string text)
        {
            StreamWriter sw = File.AppendText(filename);
            sw.WriteLine(text);
            sw.Close();
        }
    }

}
