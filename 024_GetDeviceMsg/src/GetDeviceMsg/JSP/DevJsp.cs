/*
 * Reads identity data from a JSP device in two stages. First, a native call through
 * InterfaceCall.GetKpNo fills the machine number. Then RunApp.exe is launched, and the text file
 * it writes is parsed by label for the remaining values. The public getJspInfo drives both stages,
 * returns results through ref parameters, and reports failure as false. Exceptions from the native
 * call are swallowed.
 */
using Common;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace GetDeviceMsg.JSP
{
    class DevJsp
    {
        #region 获取jsp信息
        /// <summary>
        /// Only fjh is written; qysh and dqbm pass through untouched. Any exception is swallowed,
        /// which leaves fjh as it was.
        /// </summary>
        public static void getNewTaxCodeAndMachinNo(ref string qysh, ref string fjh, ref string dqbm)
        {
            try
            {
                LogHelper.WriteLine("getNewTaxCodeAndMachinNo");
                string DLL_path = Program.getDllPath() + "\\JSDiskDLL.dll";
                // The native call fills this five-byte buffer, and unused bytes stay zero.
                byte[] machineNumber = new byte[5];
                InterfaceCall.GetKpNo(machineNumber, Encoding.GetEncoding("GB18030").GetBytes(DLL_path));
                // new char[1] holds a single '\0', so Trim strips the zero bytes left in the
                // buffer: bytes '0','1',0,0,0 become "01".
                fjh = Encoding.GetEncoding("GB18030").GetString(machineNumber).Trim(new char[1]);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Works like the overload above, but without logging and without the unused qysh and dqbm
        /// parameters.
        /// </summary>
        public static void getNewTaxCodeAndMachinNo(ref string fjh)
        {
            try
            {
                string DLL_path = Program.getDllPath() + "\\JSDiskDLL.dll";
                byte[] machineNumber = new byte[5];
                InterfaceCall.GetKpNo(machineNumber, Encoding.GetEncoding("GB18030").GetBytes(DLL_path));
                fjh = Encoding.GetEncoding("GB18030").GetString(machineNumber).Trim(new char[1]);
            }
            catch (Exception)
            {
            }
        }

        #endregion
        /// <summary>
        /// Order matters. The DLL call sets fjh first, and parsing the RunApp file overwrites fjh
        /// only when the sub-machine count is zero or absent. qysh, qymc, dqbm and swjgdm come from
        /// the file alone. Returns false when the file could not be produced or read.
        /// </summary>
        public static bool getJspInfo(ref string qysh, ref string qymc, ref string fjh, ref string dqbm, ref string swjgdm)
        {
            //1.设备在线与读取信息 必须插在系统USB口
            getNewTaxCodeAndMachinNo(ref qysh, ref fjh, ref dqbm);
            LogHelper.WriteLine("JSDiskDLL " + string.Format("qysh:{0},fjh:{1},dqbm:{2}", qysh, fjh, dqbm));
            LogHelper.WriteLine("start RunApp");
            bool read = RunApp(ref qysh, ref qymc, ref fjh, ref dqbm, ref swjgdm);
            LogHelper.WriteLine("end RunApp");

            return read;
        }

        #region 执行外部程序

        /// <summary>
        /// Any earlier output file is deleted first, so a stale file is never parsed as this run's
        /// result. Returns false if the executable is missing.
        /// </summary>
        private static bool RunApp(ref string qysh, ref string qymc, ref string fjh, ref string dqbm, ref string swjgdm)
        {
            string exe = Program.getDllPath() + "RunApp.exe";
            string txt = Program.getDllPath() + "RunApp_GetJSPXX.txt";
            if (File.Exists(exe))
            {
                //删除历史文件=============================
                if (File.Exists(txt))
                    File.Delete(txt);
                ProcHelper.RunSync(exe, "");
                // A tick is 100 ns, so 20,000,000 ticks give a 2-second deadline, polled every 500
                // ms. If the file is still absent after that, the method returns false.
                DateTime now = DateTime.Now.AddTicks(20000000);
                while (!File.Exists(txt) && DateTime.Now < now) { Thread.Sleep(500); }

                if (File.Exists(txt))
                    return getJspInfo(txt, ref qysh, ref qymc, ref fjh, ref dqbm, ref swjgdm);
            }
            return false;
        }
        #endregion

        #region 读取文件内容
        /// <summary>
        /// Each field except fjh is cleared first, so a missing label leaves "" rather than an
        /// earlier value. Each search takes the first line containing the label and keeps
        /// everything after the label's length. This assumes the label starts the line: "纳税人税号：123"
        /// gives "123".
        /// </summary>
        private static bool getJspInfo(string filename, ref string qysh, ref string qymc, ref string fjh, ref string dqbm, ref string swjgdm)
        {
            try
            {
                qysh = "";
                qymc = "";
                dqbm = "";
                swjgdm = "";
                // The file is read as GB2312. A missing or unreadable file throws into the catch,
                // which returns false.
                string[] filelist = File.ReadAllLines(filename, Encoding.GetEncoding("gb2312"));

                var str = "纳税人税号：";
                foreach (var item in filelist)
                {
                    if (item.Contains(str))
                    {
                        qysh = item.Substring(str.Length);
                        break;
                    }
                }
                str = "纳税人名称：";
                foreach (var item in filelist)
                {
                    if (item.Contains(str))
                    {
                        qymc = item.Substring(str.Length);
                        break;
                    }
                }
                str = "发行地区码：";
                foreach (var item in filelist)
                {
                    if (item.Contains(str))
                    {
                        dqbm = item.Substring(str.Length);
                        break;
                    }
                }
                str = "税务机关代码：";
                foreach (var item in filelist)
                {
                    if (item.Contains(str))
                    {
                        swjgdm = item.Substring(str.Length);
                        break;
                    }
                }

                // flag ends true only when the count line exists and is not exactly the label
                // followed by "0". A missing count line leaves flag false, so the main machine
                // number is read as well.
                bool flag = false;
                str = "分开票机数：";
                foreach (var item in filelist)
                {
                    if (item.Contains(str))
                    {
                        flag = !(item == str + "0");
                        break;
                    }
                }
                if (!flag)
                {
                    str = "主开票机号：";
                    foreach (var item in filelist)
                    {
                        if (item.Contains(str))
                        {
                            fjh = item.Substring(str.Length);
                            break;
                        }
                    }
                }

                return true;

            }
            catch
            {

                return false;

            }

        }
        #endregion
    }
}
