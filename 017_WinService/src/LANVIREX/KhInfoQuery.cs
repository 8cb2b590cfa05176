using PublicInterface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LANVIREX
{
    internal class KhInfoQuery
    {
        static int InitHeight = 30;
        static List<QyInfo> QyLst;

        public QyInfoFun FillQyInfo;
        public delegate void QyInfoFun(Qyxx qy);

        static Dictionary<string, QyInfo> KhLocal = new Dictionary<string, QyInfo>();

        public KhInfoQuery(QyInfoFun callBack = null)
        {
            FillQyInfo = callBack;
        }

        public static bool SearchWebKh(string khmc, out List<QyInfo> QyList)
        {
            
            QyIntf posts = CallInterface.QueryQyInfo(khmc);
            if (posts == null)
            {
                QyList = null;
                return false;
            }
            bool success = posts.data.dataMsg == "success";
            QyList = new List<QyInfo>(posts.data.content.data);
            return success;
        }

        public static void NoKhInfo(Panel pnlContenter)
        {
            Panel pnlselect = new Panel();
            pnlContenter.Controls.Add(pnlselect);
            pnlselect.Size = new Size(pnlContenter.Width, InitHeight);
            pnlselect.Location = new Point(0, 40);
            pnlselect.BackColor = Color.FromArgb(248, 248, 248);

            Label lblBDGSMC = new Label();
            pnlselect.Controls.Add(lblBDGSMC);
            lblBDGSMC.AutoSize = true;
            lblBDGSMC.Font = new Font("微软雅黑", 12, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            lblBDGSMC.Location = new Point(3, (pnlselect.Height - lblBDGSMC.Height) / 2);
            lblBDGSMC.Text = "未查询到匹配客户";

            pnlContenter.Height = 80 + InitHeight;
            pnlContenter.Visible = true;
        }

        private void lblBDGSMC_Click(object sender, EventArgs e)
        {
            if (FillQyInfo != null)
            {
                object tag = (sender is Panel ? (Control)sender : ((Control)sender).Parent).Tag;
                FillQyInfo(((Qyxx)tag));
            }
            else
                return;
        }

        private static void lblGSMC_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                Control lblGSMC = (Control)sender;
                if (lblGSMC.Text == "")
                    lblGSMC.BackColor = Color.FromArgb(244, 244, 244);
                else
                    lblGSMC.Parent.BackColor = Color.FromArgb(244, 244, 244);
            }
            catch
            {

            }
        }

        private static void lblGSMC_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                Control lblGSMC = (Control)sender;
                if (lblGSMC.Text == "")
                    lblGSMC.BackColor = Color.FromArgb(255, 255, 255);
                else
                    lblGSMC.Parent.BackColor = Color.FromArgb(255, 255, 255);
            }
            catch
            {
            }
        }
    }
}
