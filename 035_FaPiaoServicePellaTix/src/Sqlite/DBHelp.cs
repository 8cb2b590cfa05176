/*
 * Finds where the desktop invoicing client is installed and runs read queries against its
 * encrypted SQLite database through the native wxsqlite3 library. InstallLocation checks two
 * uninstall registry keys in turn and then falls back to a MuiCache search, unless a path was
 * assigned through its setter first. query opens the file, applies the key, fetches the whole
 * result with sqlite3_get_table and copies it into a DataTable. The two read overloads walk the
 * unmanaged result: one turns the pointer array into a list, the other decodes each UTF-8 cell.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using FaPiaoService.PellaTix.CommonBase;
using Microsoft.Win32;

namespace Sqlite
{
    class DBHelp
    {
        #region 数据库封装代码
        /// <summary>
        /// 获取安装根目录
        /// </summary>
        static string InstallLocation_ = "";
        /// <summary>
        /// A non-empty value set through the setter overrides every registry lookup.
        /// InstallLocation_ only holds the last registry result and is never returned on later
        /// reads, so each get without an override queries the registry again.
        /// </summary>
        static string InstallLocation_path = "";
        public static string InstallLocation
        {
            get
            {
                if (string.IsNullOrEmpty(InstallLocation_path))
                {
                    //先判断主程序的安装路径
                    string regpath = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\22660100010000_is1";
                    if (RegEditHelper.KeyExist(Registry.LocalMachine, regpath))
                    {
                        InstallLocation_ = RegEditHelper.ReadValue(Registry.LocalMachine, regpath, "InstallLocation");
                        return InstallLocation_;
                    }
                    else
                    {
                        //再判断主程序的安装路径
                        regpath = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\03210100020000_is1";
                        if (RegEditHelper.KeyExist(Registry.LocalMachine, regpath))
                        {
                            InstallLocation_ = RegEditHelper.ReadValue(Registry.LocalMachine, regpath, "InstallLocation");
                            return InstallLocation_;
                        }
                        else
                        {
                            //兼容客户状态
                            regpath = "Local Settings\\Software\\Microsoft\\Windows\\Shell\\MuiCache";
                            // The MuiCache fallback looks for an entry containing EPEvenue_SH and
                            // takes its text through the ref argument.
                            if (RegEditHelper.SearchKeyAndValue(Registry.ClassesRoot, regpath, ref InstallLocation_, "EPEvenue_SH"))
                            {
                                // Strips the executable name and value suffix to leave the folder,
                                // e.g. "C:\App\EPEvenue_SH.exe.FriendlyAppName" becomes "C:\App\".
                                InstallLocation_ = InstallLocation_.Replace("EPEvenue_SH.exe", "").Replace(".FriendlyAppName", "");
                                return InstallLocation_;
                            }
                            else
                            {
                                // When no source matches, the result is an empty string rather
                                // than null.
                                InstallLocation_ = "";
                                return "";
                            }
                        }
                    }
                }
                else
                    return InstallLocation_path;

            }
            set
            {
                InstallLocation_path = value;
            }
        }

        [DllImport("wxsqlite3.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "sqlite3_open")]
        private static extern int sqlite3_open(Byte[] dbpath, ref IntPtr db);

        [DllImport("wxsqlite3.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "sqlite3_close")]
        private static extern int sqlite3_close(IntPtr db);

        [DllImport("wxsqlite3.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "sqlite3_key")]
        private static extern int sqlite3_key(IntPtr db, string pwd, int len);

        [DllImport("wxsqlite3.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "sqlite3_get_table")]
        private static extern int sqlite3_get_table(IntPtr db, byte[] sql, ref IntPtr data, ref int nrow, ref int ncolumn, ref IntPtr errmsg);

        [DllImport("wxsqlite3.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "sqlite3_free_table")]
        private static extern int sqlite3_free_table(IntPtr data);

        [DllImport("wxsqlite3.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "sqlite3_free")]
        private static extern void sqlite3_free(IntPtr p);


        /// <summary>
        /// Copies count four-byte entries from the pointer array that sqlite3_get_table returns.
        /// Each entry is turned into an IntPtr through a 32-bit integer.
        /// </summary>
        private static List<IntPtr> read(IntPtr p, int count)
        {
            List<IntPtr> lstIntPtr = new List<IntPtr>();
            byte[] array = new byte[count * 4];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = Marshal.ReadByte(p, i);
                // The loop index moves through all four bytes of one entry here, and the for
                // increment then steps to the next entry.
                i++;
                array[i] = Marshal.ReadByte(p, i);
                i++;
                array[i] = Marshal.ReadByte(p, i);
                i++;
                array[i] = Marshal.ReadByte(p, i);

                // i now points at the last byte of the entry, so i - 3 is where it starts.
                lstIntPtr.Add((IntPtr)BitConverter.ToInt32(array, i - 3));
            }
            return lstIntPtr;
        }

        /// <summary>
        /// Returns null for a null cell pointer. Otherwise it reads bytes until the first zero
        /// terminator and decodes everything before it as UTF-8.
        /// </summary>
        private static string read(IntPtr p)
        {
            if (p == IntPtr.Zero)
                return null;
            byte[] array = new byte[400000];
            string str = "";
            for (int i = 0; i < int.MaxValue; i++)
            {
                if (i == array.Length)
                    Array.Resize(ref array, array.Length * 2);
                array[i] = Marshal.ReadByte(p, i);
                if (array[i] == 0)
                {
                    return Encoding.UTF8.GetString(array, 0, i);
                }
            }

            return str;
        }

        /// <summary>
        /// SQLite reports success as 0, so any positive code counts as failure.
        /// </summary>
        private static bool open(string dbpath, ref IntPtr db)
        {
            Byte[] destpath = Encoding.UTF8.GetBytes(dbpath);

            int flag = sqlite3_open(destpath, ref db);
            if (flag > 0)
            {
                sqlite3_close(db);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Returns true with dt filled, or false with errormsg describing the first failed step. dt
        /// is never null.
        /// </summary>
        public static bool query(string db_path, string pwd, string sql, out DataTable dt, out string errormsg)
        {
            dt = new DataTable();
            errormsg = "";
            IntPtr dbp = IntPtr.Zero;
            // Checks that the file exists first, because sqlite3_open would otherwise create a
            // new, empty database at that path.
            if (!System.IO.File.Exists(db_path))
            {
                errormsg = "数据库文件不存在";
                return false;
            }
            if (open(db_path, ref dbp))
            {
                int isKeyok = -1;
                // The key has to be applied right after opening and before any statement, because
                // the encrypted pages are unreadable without it.
                isKeyok = sqlite3_key(dbp, pwd, pwd.Length);
                if (isKeyok == 0)//密码正确
                {
                    IntPtr cellIntPtr = IntPtr.Zero;
                    int rows = 0;
                    int columns = 0;
                    IntPtr errPtr = IntPtr.Zero;
                    int flag = sqlite3_get_table(dbp, Encoding.UTF8.GetBytes(sql + "\0"), ref cellIntPtr, ref rows, ref columns, ref errPtr);
                    if (flag == 0)
                    {
                        // sqlite3_get_table returns the column names first, followed by the values
                        // row by row. With 2 columns and 3 rows that is 2 × (3 + 1) = 8 pointers:
                        // indices 0–1 are headers and 2–7 are cells.
                        try
                        {
                            List<IntPtr> _r = read(cellIntPtr, columns * (rows + 1));
                            int idx = 0;
                            for (; idx < columns; ++idx)
                            {
                                dt.Columns.Add(read(_r[idx]));
                            }

                            // idx carries on from the header loop, so the first data cell is read at
                            // index columns.
                            for (int i = 0; i < rows; i++)
                            {
                                DataRow dr = dt.NewRow();
                                for (int j = 0; j < columns; j++)
                                {
                                    dr[j] = read(_r[idx]);
                                    idx++;
                                }
                                dt.Rows.Add(dr);
                            }
                        }
                        finally
                        {
                            // The unmanaged table is freed only after every string has been copied
                            // into dt.
                            sqlite3_free_table(cellIntPtr);
                            sqlite3_close(dbp);
                        }
                        return true;
                    }
                    else
                    {
                        // On a failed query the engine's own error text is passed back to the
                        // caller.
                        errormsg = read(errPtr);
                        sqlite3_free(errPtr);
                        sqlite3_close(dbp);
                        return false;
                    }
                }
                else
                {
                    errormsg = "数据库密码错误";
                    sqlite3_close(dbp);
                    return false;
                }
            }
            else
            {
                errormsg = "连接数据库失败";
                return false;
            }

        }
        #endregion
    }
}
