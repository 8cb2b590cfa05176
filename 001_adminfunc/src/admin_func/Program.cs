using System;
using System.Linq;
using System.IO;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using FaPiaoService.PellaTix.CommonBase;

namespace admin_func
{
    public class Program
    {
        static void Main(string[] args)
        {
            run(args);
        }

        public static void run(string[] args)
        {          
            
            if (args.Length == 0)
            {
                //非管理权限跑
                check_jcfw_open();
                if (ProcessHelper.AppCount("proSerMain") == 0 && ProcessHelper.AppCount("proSerKeep") == 0)
                {
                    string fw_dir = System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\')).FullName + @"\proSerMain";
                    if (File.Exists(fw_dir + @"\proSerMain.exe"))
                    {
                        ProcessHelper.RunAsync(fw_dir + @"\proSerMain.exe", "", false);
                    }
                }
            }
            else
            {              
                if(!ProcessHelper.IsAdministrator())
                {
                    LogHelper.Log("需管理员权限启动");
                    ProcessHelper.RunWithAdministrator(AppDomain.CurrentDomain.BaseDirectory + "cyrinor.exe", string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")));
                    Environment.Exit(0);
                }

                if (args.Length != 0)
                {
                    string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                    string file = baseDir + args[0];
                    if (IsInBaseDirectory(baseDir, file) && File.Exists(file))
                    {
                        string cmd = File.ReadAllText(file);
                        File.Delete(file);
                        func(cmd);
                    }
                }
                LogHelper.deleteLogFile(7);
            }
        }

        private static bool IsInBaseDirectory(string baseDir, string path)
        {
            try
            {
                string root = Path.GetFullPath(baseDir);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void check_jcfw_open()
        {
            if (ProcessHelper.AppCount("QuaneTia") == 0 && ProcessHelper.AppCount("365YCStool") == 0)
            {
                
                string fw_dir = System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\')).FullName + @"\filecheck";
                if (File.Exists(fw_dir + @"\365YCStool.exe"))
                {
                    ProcessHelper.RunAsync(fw_dir + @"\365YCStool.exe", "", false);
                }
            }
        }
        private static void func(string cmd)
        {
            try
            {
                JObject j_cmd = JObject.Parse(cmd);
                string s_func = j_cmd["func"].ToString();
                switch (s_func)
                {
                    case "google_llq":
                        llq.llq_open(j_cmd["cmd"].ToString());
                        break;
                    case "desk_url_lnk":
                        string exe_path = llq.FindBrowsers();
                        if(exe_path == "")
                        {
                            LogHelper.Log("获取浏览器路径失败");
                            break;
                        }
                        lnk.CreateProgramShortcut(exe_path , j_cmd["url"].ToString(), j_cmd["name"].ToString(), AppDomain.CurrentDomain.BaseDirectory + j_cmd["ico"].ToString(), "");
                        break;
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(e.ToString());
            }
        }        
    }
}

namespace IWshRuntimeLibrary
{
    [ComImport, Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"),
        TypeIdentifier]
    [System.Reflection.DefaultMember("FullName")]
    public interface IWshShortcut
    {
        [DispId(0)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(1000)]
        string Arguments { [MethodImpl(MethodImplOptions.InternalCall), DispId(1000)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1000)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(1001)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall), DispId(1001)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1001)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(1003)]
        string IconLocation { [MethodImpl(MethodImplOptions.InternalCall), DispId(1003)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1003)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(1005)]
        string TargetPath { [MethodImpl(MethodImplOptions.InternalCall), DispId(1005)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1005)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(1007)]
        string WorkingDirectory { [MethodImpl(MethodImplOptions.InternalCall), DispId(1007)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1007)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2001)]
        void Save();
    }
}
