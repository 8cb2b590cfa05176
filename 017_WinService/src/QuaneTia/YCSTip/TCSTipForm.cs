/*
 * Offers to download and install the full edition. Once the user agrees, it runs the download on a
 * background thread and shows its progress. lbl_down_Click reveals the progress controls and calls
 * download, which starts cq. cq starts YCSBrowserDown's download and polls its progress by guid
 * every 200 ms, sending every display change to the UI thread through Invoke. It then checks the
 * downloaded package and closes at 100%. Cancelling or closing aborts both the polling thread and
 * YCSBrowserDown.tDownLoad.
 */
using FaPiaoService.PellaTix.CommonBase;
using BaseFrm = AppUpgradeFrm.BaseFrm;
using QuaneTia.YCSTip;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace QuaneTia.YCSTip
{
    public class TCSTipForm : BaseFrm
    {
        /// <summary>
        /// Created by cq on the polling thread; picClose_Click reads its tDownLoad to abort the
        /// transfer.
        /// </summary>
        YCSBrowserDown YCSBrowserDown;
        /// <summary>
        /// Folder under the application base directory that holds the button images loaded on load
        /// and on hover.
        /// </summary>
        private static string ImgPath = AppDomain.CurrentDomain.BaseDirectory + "Res\\main2\\";
        /// <summary>
        /// Polling thread running cq; null until the user chooses to download, which is how
        /// picClose_Click knows whether anything needs aborting.
        /// </summary>
        Thread Tdownload;
        /// <summary>
        /// Pixels per percent, so a full bar is 100 * 2 = 200 px, the designer width of prog and
        /// picfall.
        /// </summary>
        private static int Size = 2;
        private static int height = 10;
        /// <summary>
        /// Hidden from the taskbar, so the popup can only be closed through its own buttons.
        /// </summary>
        public TCSTipForm()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
        }
        /// <summary>
        /// 窗体Load事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">传递的参数</param>
        private void TCSTipForm_Load(object sender, EventArgs e)
        {
            this.picClose.Image = Image.FromFile(ImgPath + "btn_guanbi_normal.png");
            // Puts the grey track prog directly under the fill bar picfall, which starts at zero
            // width and grows over it.
            this.prog.Location = this.picfall.Location;
            this.prog.Size = new System.Drawing.Size(100 * Size, height);//设置提示
            this.picfall.Size = new System.Drawing.Size(0, height);//设置提示
            this.lbl_cancle.Image = Image.FromFile(ImgPath + "lblcancle_normal.png");
            this.lbl_down.Image = Image.FromFile(ImgPath + "lblcancle_normal.png");
        }
        public void download()
        {
            // Runs on a separate thread so that the Sleep and polling in cq never block the
            // window.
            Tdownload = new Thread(cq);
            Tdownload.Start();
        }

        /// <summary>
        /// 下载进度计算
        /// </summary>
        private void cq()
        {
            // UI界面初始化
            this.Invoke((MethodInvoker)delegate
            {
                this.lblbfb.Text = "0.00%";
                this.picfall.Size = new System.Drawing.Size(0, height);
                Application.DoEvents();
            });
            this.YCSBrowserDown = new YCSBrowserDown();
            YCSBrowserDown.DownLoad(YCSBrowserDown.DOWNURL, YCSBrowserDown.downloadFile);
            float percentbak = 0;
            HttpLoads loadres = new HttpLoads();
            // Ends only when the reported progress is exactly 1. While guid is still empty, no
            // progress is queried and the last value is shown again.
            while (percentbak != 1)
            {
                System.Threading.Thread.Sleep(200);
                if (this.YCSBrowserDown.guid != "")
                {
                    Https.gerPrgs(this.YCSBrowserDown.guid, ref loadres);//每200毫秒查询进度情况
                    percentbak = (float)loadres.downloadprgs;
                }
                //UI更新下载进度数值
                this.Invoke((MethodInvoker)delegate
                {
                    float percent = percentbak;
                    // Holds the bar just short of complete until the package is checked. For
                    // example, 0.45678 shows "45.68%" with a width of 46 * 2 = 92 px. A clamped
                    // 0.9999 shows "99.99%", and its width rounds to 100 * 2 = 200 px.
                    if (percent >= 0.9999f)
                        percent = 0.9999f;
                    this.lblbfb.Text = (percent * 100).ToString("#0.00") + "%";
                    this.picfall.Size = new System.Drawing.Size(int.Parse((percent * 100).ToString("#0")) * Size, height);
                    Application.DoEvents();
                });
            }

            // An empty path shows the failure message but still falls through to 100% and closing.
            // A failed package check shows strMessage and returns early, leaving the form open.
            if (string.IsNullOrEmpty(loadres.filepath))
            {
                MessageBox.Show("下载365云财税安装包失败！");
            }
            else
            {
                string strMessage = "";
                if (!this.YCSBrowserDown.downCheck(loadres.filepath, ref strMessage))
                {
                    MessageBox.Show(strMessage);
                    return;
                }
            }

            //UI更新下载进度数值
            this.Invoke((MethodInvoker)delegate
            {
                this.lblbfb.Text = "100%";
                this.picfall.Size = new System.Drawing.Size(100 * Size, height);
                Application.DoEvents();
            });

            this.Invoke((MethodInvoker)delegate
            {
                this.Close();
            });
        }
        private void picClose_Click(object sender, EventArgs e)
        {
            // Aborts the transfer before the thread that polls it, then closes whether or not a
            // download was running.
            if (Tdownload != null)
            {
                if (this.YCSBrowserDown != null && this.YCSBrowserDown.tDownLoad != null)
                    this.YCSBrowserDown.tDownLoad.Abort();
                Tdownload.Abort();
            }
            this.Close();
        }

        private void picClose_MouseEnter(object sender, EventArgs e)
        {
            Image old = this.picClose.Image;
            this.picClose.Image = Image.FromFile(ImgPath + "btn_guanbi_down.png");
            if (old != null) old.Dispose();
        }

        private void picClose_MouseLeave(object sender, EventArgs e)
        {
            Image old = this.picClose.Image;
            this.picClose.Image = Image.FromFile(ImgPath + "btn_guanbi_normal.png");
            if (old != null) old.Dispose();
        }

        private void lbl_cancle_MouseEnter(object sender, EventArgs e)
        {
            Image old = this.lbl_cancle.Image;
            this.lbl_cancle.Image = Image.FromFile(ImgPath + "lblcancle_hover.png");
            if (old != null) old.Dispose();
        }

        private void lbl_cancle_MouseLeave(object sender, EventArgs e)
        {
            Image old = this.lbl_cancle.Image;
            this.lbl_cancle.Image = Image.FromFile(ImgPath + "lblcancle_normal.png");
            if (old != null) old.Dispose();
        }

        /// <summary>
        /// Cancel behaves exactly like the close picture.
        /// </summary>
        private void lbl_cancle_Click(object sender, EventArgs e)
        {
            this.picClose_Click(null, null);
        }

        private void lbl_down_MouseEnter(object sender, EventArgs e)
        {
            Image old = this.lbl_down.Image;
            this.lbl_down.Image = Image.FromFile(ImgPath + "lblcancle_hover.png");
            if (old != null) old.Dispose();
        }

        private void lbl_down_MouseLeave(object sender, EventArgs e)
        {
            Image old = this.lbl_down.Image;
            this.lbl_down.Image = Image.FromFile(ImgPath + "lblcancle_normal.png");
            if (old != null) old.Dispose();
        }

        /// <summary>
        /// Swaps the two choice buttons for the progress controls, which the designer hides, before
        /// starting the download.
        /// </summary>
        private void lbl_down_Click(object sender, EventArgs e)
        {
            this.lblMessage.Text = "正在下载升级到完整版，请稍等...";
            this.lbl_down.Visible = false;
            this.lbl_cancle.Visible = false;
            this.prog.Visible = true;
            this.picfall.Visible = true;
            this.lblbfb.Visible = true;
            download();
        }

        /// <summary>
        /// Sets the bar to empty and the label to 0.00%, the same reset cq performs.
        /// </summary>
        private void cr()
        {
            this.lblbfb.Text = "0.00%";//设置百分比
            this.picfall.Size = new System.Drawing.Size(0, height);//设置进度条
            Application.DoEvents();
        }

        /// <summary>
        /// Sets the display to complete: "100%" and a 200 px bar.
        /// </summary>
        private void cs()
        {
            //更新百分比
            this.lblbfb.Text = "100%";
            this.picfall.Size = new System.Drawing.Size(100 * Size, height);//设置滚动条
            Application.DoEvents();
        }

        private void ct()
        {
            Close();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. prog, picfall and lblbfb start hidden until lbl_down_Click shows them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TCSTipForm));
            this.picClose = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picback = new System.Windows.Forms.PictureBox();
            this.lbl_down = new System.Windows.Forms.Label();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.picfall = new System.Windows.Forms.PictureBox();
            this.lblbfb = new System.Windows.Forms.Label();
            this.lbl_cancle = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.prog = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picback)).BeginInit();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picfall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.prog)).BeginInit();
            this.SuspendLayout();
            // 
            // picClose
            // 
            this.picClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picClose.ErrorImage = null;
            this.picClose.InitialImage = null;
            this.picClose.Location = new System.Drawing.Point(360, 8);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(15, 15);
            this.picClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picClose.TabIndex = 9;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            this.picClose.MouseEnter += new System.EventHandler(this.picClose_MouseEnter);
            this.picClose.MouseLeave += new System.EventHandler(this.picClose_MouseLeave);
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.lblTitle.Font = new System.Drawing.Font("黑体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(383, 33);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = " 提示";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picback
            // 
            this.picback.BackColor = System.Drawing.Color.White;
            this.picback.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picback.BackgroundImage")));
            this.picback.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.picback.Location = new System.Drawing.Point(58, 49);
            this.picback.Name = "picback";
            this.picback.Size = new System.Drawing.Size(40, 34);
            this.picback.TabIndex = 13;
            this.picback.TabStop = false;
            // 
            // lbl_down
            // 
            this.lbl_down.ForeColor = System.Drawing.Color.Black;
            this.lbl_down.Location = new System.Drawing.Point(60, 97);
            this.lbl_down.Name = "lbl_down";
            this.lbl_down.Size = new System.Drawing.Size(108, 38);
            this.lbl_down.TabIndex = 18;
            this.lbl_down.Text = "下载安装";
            this.lbl_down.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_down.Click += new System.EventHandler(this.lbl_down_Click);
            this.lbl_down.MouseEnter += new System.EventHandler(this.lbl_down_MouseEnter);
            this.lbl_down.MouseLeave += new System.EventHandler(this.lbl_down_MouseLeave);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.White;
            this.pnlMain.Controls.Add(this.picfall);
            this.pnlMain.Controls.Add(this.lblbfb);
            this.pnlMain.Controls.Add(this.lbl_cancle);
            this.pnlMain.Controls.Add(this.lblMessage);
            this.pnlMain.Controls.Add(this.lbl_down);
            this.pnlMain.Controls.Add(this.picClose);
            this.pnlMain.Controls.Add(this.picback);
            this.pnlMain.Controls.Add(this.lblTitle);
            this.pnlMain.Controls.Add(this.prog);
            this.pnlMain.Location = new System.Drawing.Point(1, 1);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(383, 152);
            this.pnlMain.TabIndex = 20;
            // 
            // picfall
            // 
            this.picfall.BackColor = System.Drawing.Color.Transparent;
            this.picfall.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picfall.BackgroundImage")));
            this.picfall.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picfall.ErrorImage = ((System.Drawing.Image)(resources.GetObject("picfall.ErrorImage")));
            this.picfall.Image = ((System.Drawing.Image)(resources.GetObject("picfall.Image")));
            this.picfall.InitialImage = null;
            this.picfall.Location = new System.Drawing.Point(66, 107);
            this.picfall.Name = "picfall";
            this.picfall.Size = new System.Drawing.Size(200, 10);
            this.picfall.TabIndex = 12;
            this.picfall.TabStop = false;
            this.picfall.Visible = false;
            // 
            // lblbfb
            // 
            this.lblbfb.ForeColor = System.Drawing.Color.Black;
            this.lblbfb.Location = new System.Drawing.Point(272, 101);
            this.lblbfb.Name = "lblbfb";
            this.lblbfb.Size = new System.Drawing.Size(57, 21);
            this.lblbfb.TabIndex = 20;
            this.lblbfb.Text = "100.00%";
            this.lblbfb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblbfb.Visible = false;
            // 
            // lbl_cancle
            // 
            this.lbl_cancle.ForeColor = System.Drawing.Color.Black;
            this.lbl_cancle.Location = new System.Drawing.Point(204, 97);
            this.lbl_cancle.Name = "lbl_cancle";
            this.lbl_cancle.Size = new System.Drawing.Size(108, 38);
            this.lbl_cancle.TabIndex = 19;
            this.lbl_cancle.Text = "取消";
            this.lbl_cancle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_cancle.Click += new System.EventHandler(this.lbl_cancle_Click);
            this.lbl_cancle.MouseEnter += new System.EventHandler(this.lbl_cancle_MouseEnter);
            this.lbl_cancle.MouseLeave += new System.EventHandler(this.lbl_cancle_MouseLeave);
            // 
            // lblMessage
            // 
            this.lblMessage.Font = new System.Drawing.Font("微软雅黑", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblMessage.ForeColor = System.Drawing.Color.Black;
            this.lblMessage.Location = new System.Drawing.Point(97, 49);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(237, 34);
            this.lblMessage.TabIndex = 15;
            this.lblMessage.Text = "检测到未安装完整版，是否下载安装？";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // prog
            // 
            this.prog.BackColor = System.Drawing.Color.Silver;
            this.prog.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.prog.ErrorImage = null;
            this.prog.InitialImage = null;
            this.prog.Location = new System.Drawing.Point(66, 133);
            this.prog.Name = "prog";
            this.prog.Size = new System.Drawing.Size(200, 10);
            this.prog.TabIndex = 14;
            this.prog.TabStop = false;
            this.prog.Visible = false;
            // 
            // TCSTipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(385, 154);
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Name = "TCSTipForm";
            this.Text = "TipForm1";
            this.Load += new System.EventHandler(this.TCSTipForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picback)).EndInit();
            this.pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picfall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.prog)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picClose;
        private System.Windows.Forms.PictureBox picback;
        private System.Windows.Forms.Label lbl_down;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Label lbl_cancle;
        private System.Windows.Forms.PictureBox prog;
        private System.Windows.Forms.PictureBox picfall;
        private System.Windows.Forms.Label lblbfb;
    }
}
