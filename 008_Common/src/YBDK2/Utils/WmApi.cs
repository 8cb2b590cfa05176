/*
 * Declares Win32 entry points from user32 and shell32 with their constants. SetControlEnabled
 * reads a control's window style, sets or clears the WS_DISABLED bit, and writes the style back.
 * ShowCommands gives the nShowCmd values for ShellExecute.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace YBDK2.Utils
{
    /// <summary>
    /// 调用windows API函数集合
    /// </summary>
    internal class WmApi
    {
        /// <summary>
        /// These are the standard Win32 values for the non-client left-button-down message and the
        /// caption hit-test code.
        /// </summary>
        public const int VM_NCLBUTTONDOWN = 0XA1;
        public const int HTCAPTION = 0X02;
        /// <summary>
        /// 0x400 is the Win32 base value for application-defined window messages.
        /// </summary>
        public const int USER = 0X400;
        public const int GWL_STYLE = -16;
        public const int WS_DISABLED = 0x8000000;

        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(
            IntPtr hwnd,
            string lpOperation,
            string lpFile,
            string lpParameters,
            string lpDirectory,
            ShowCommands nShowCmd
            );
        [DllImport("User32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("User32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("User32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("User32.dll")]
        public static extern IntPtr SetActiveWindow(IntPtr hWnd);
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);
        [DllImport("user32.dll ")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int wndproc);
        [DllImport("user32.dll ")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Only the native style bit changes; WinForms' Control.Enabled property is not updated.
        /// Reading c.Handle creates the window handle if it does not exist yet.
        /// </summary>
        public static void SetControlEnabled(Control c, bool enabled)
        {
            if (enabled)
            {
                // Enabling clears bit 0x08000000, e.g. style 0x58000000 becomes 0x50000000;
                // disabling ORs the bit back in.
                SetWindowLong(c.Handle, GWL_STYLE, ~WS_DISABLED & GetWindowLong(c.Handle, GWL_STYLE));

            }
            else
            {
                SetWindowLong(c.Handle, GWL_STYLE, WS_DISABLED | GetWindowLong(c.Handle, GWL_STYLE));
            }

        }
        /// <summary>
        /// Several names share a value, e.g. SW_NORMAL and SW_SHOWNORMAL are both 1, and SW_MAX
        /// equals SW_FORCEMINIMIZE at 11.
        /// </summary>
        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11,
        }
    }
}
