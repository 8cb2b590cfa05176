using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AppUpgradeFrm
{
    /// <summary>
    /// 无边框窗体基类：按住拖动，带 ShellExecute
    /// </summary>
    public class BaseFrm : Form
    {
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        public enum ShowCommands
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3
        }

        private Point mouseOff;
        private bool leftFlag;

        public BaseFrm()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) { mouseOff = new Point(-e.X, -e.Y); leftFlag = true; } };
            this.MouseMove += (s, e) => { if (leftFlag) { Point p = Control.MousePosition; p.Offset(mouseOff.X, mouseOff.Y); Location = p; } };
            this.MouseUp += (s, e) => { leftFlag = false; };
        }
    }
}
