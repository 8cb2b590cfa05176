using System.Drawing;
using System.Windows.Forms;

namespace AppUpgradeFrm.Tips
{
    /// <summary>
    /// 单行提示框：显示 seconds 秒后自行关闭
    /// </summary>
    public class SingleLineTip : BaseFrm
    {
        public static void ShwoMessage(string title, string message, int seconds)
        {
            Utils.LogHelper.WriteLine(title + "：" + message);
            using (SingleLineTip tip = new SingleLineTip())
            {
                tip.Text = title;
                tip.ShowInTaskbar = false;
                tip.TopMost = true;
                tip.StartPosition = FormStartPosition.CenterScreen;
                tip.ClientSize = new Size(354, 40);
                tip.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                Timer timer = new Timer { Interval = seconds * 1000 };
                timer.Tick += (s, e) => { timer.Stop(); tip.Close(); };
                tip.Shown += (s, e) => timer.Start();
                tip.ShowDialog();
                timer.Dispose();
            }
        }
    }
}
