/*
 * Finds another process's main window by process name and pins it above other windows with user32
 * SetForegroundWindow and SetWindowPos, using the topmost insert marker; it can also unpin a
 * window. setTopCustomBar takes the first match at once. setTopCustomBar_IntPtr polls for up to
 * ten seconds and records each handle it pins in a shared static list, so later calls pick a
 * different window under the same process name. cancle_TopCustomBar takes a handle returned
 * earlier and does not remove it from that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;

namespace FaPiaoService.PellaTix.CommonBase
{
    class TopMostTool
    {

        private static string LogFileName = "TopMostTool";
        private static int SW_SHOW = 5;
        private static int SW_NORMAL = 1;
        private static int SW_MAX = 3;
        private static int SW_HIDE = 0;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOSIZE = 0x0001;  //不改变窗口大小
        private const uint SWP_NOZORDER = 0x0004; //不改变Z轴序列
        private const uint SWP_FRAMECHANGED = 0x0020; //强制发送WM_NCCALCSIZE消息  
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);//置顶窗口  
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);//取消置顶窗口	
        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow); //设置窗口 显示模式
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);//将窗口提到作用，获得焦点

        private bool isFirst = true;

        /// <summary>
        /// Handles pinned by setTopCustomBar_IntPtr. Entries are only ever added, and the plain
        /// List is shared by all callers without locking.
        /// </summary>
        private static List<IntPtr> IntPtrs = new List<IntPtr>();

        /// <summary>
        /// 置顶指定窗口
        /// </summary>
        /// <param name="name"></param>
        public static bool setTopCustomBar(string name)
        {
            LogHelper.Log(LogFileName, name);
            // Stays zero when no process matches; a matching process that has no main window also
            // leaves it zero.
            IntPtr Customtsm = IntPtr.Zero;
            //遍历当前所有转载的进程名称
            Process[] p = Process.GetProcesses();
            foreach (Process ps in p)
            {
                // Exact, case-sensitive comparison against ProcessName, which carries no ".exe"
                // extension. The first match in enumeration order wins.
                if (ps.ProcessName == name)
                {

                    Customtsm = ps.MainWindowHandle;
                    break;
                }
            }
            LogHelper.Log(LogFileName, Customtsm.ToInt32().ToString());
            if (Customtsm != IntPtr.Zero)
            {
                SetForegroundWindow(Customtsm);
                // SWP_NOMOVE and SWP_NOSIZE make the zero position and size arguments ignored, so
                // only the Z order changes.
                SetWindowPos(Customtsm, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 置顶指定窗口
        /// </summary>
        /// <param name="name"></param>
        public static IntPtr setTopCustomBar_IntPtr(string name)
        {
            LogHelper.Log(LogFileName, name);
            IntPtr Customtsm = IntPtr.Zero;
            // Up to 10 passes, each followed by a one-second sleep when nothing was found, so a
            // missing window costs about ten seconds before IntPtr.Zero is returned.
            for (int i = 0; i < 10; i++)
            {
                //遍历当前所有转载的进程名称
                Process[] p = Process.GetProcesses();
                foreach (Process ps in p)
                {
                    //排除已经置顶的指针
                    if (!IntPtrs.Contains(ps.MainWindowHandle))
                    {
                        if (ps.ProcessName == name)
                        {
                            Customtsm = ps.MainWindowHandle;
                            break;
                        }
                    }
                }

                if (Customtsm != IntPtr.Zero)
                {
                    break;
                }
                System.Threading.Thread.Sleep(1000);
            }
            
            LogHelper.Log(LogFileName, "找到指针" + Customtsm.ToInt32().ToString());
            if (Customtsm != IntPtr.Zero)
            {
                SetForegroundWindow(Customtsm);
                SetWindowPos(Customtsm, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
                // Recorded so the next call skips this window; for example, two instances with the
                // same name are pinned one per call.
                IntPtrs.Add(Customtsm);
                return Customtsm;
            }
            else
                return IntPtr.Zero;
        }

        /// <summary>
        /// 取消置顶
        /// </summary>
        /// <param name="CustomBar"></param>
        public static bool cancle_TopCustomBar(IntPtr CustomBar)
        {
            // -2 is the same not-topmost marker as HWND_NOTOPMOST.
            IntPtr hwnd2 = new IntPtr(-2);
            if (CustomBar != IntPtr.Zero)
            {
                SetForegroundWindow(CustomBar);
                // Returns true whenever the handle is non-zero, because the results of the user32
                // calls are not checked.
                SetWindowPos(CustomBar, hwnd2, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_FRAMECHANGED);
                return true;
            }
            else
                return false;
        }
    }
}
