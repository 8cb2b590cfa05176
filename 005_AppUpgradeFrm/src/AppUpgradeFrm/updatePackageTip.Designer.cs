namespace AppUpgradeFrm
{
    partial class updatePackageTip
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(updatePackageTip));
            this.pBClose = new System.Windows.Forms.PictureBox();
            this.pBProgressBar = new System.Windows.Forms.PictureBox();
            this.lblUpgrading = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pBClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBProgressBar)).BeginInit();
            this.SuspendLayout();
            // 
            // pBClose
            // 
            this.pBClose.BackColor = System.Drawing.Color.Transparent;
            this.pBClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBClose.BackgroundImage")));
            this.pBClose.Location = new System.Drawing.Point(337, 3);
            this.pBClose.Name = "pBClose";
            this.pBClose.Size = new System.Drawing.Size(14, 14);
            this.pBClose.TabIndex = 0;
            this.pBClose.TabStop = false;
            this.pBClose.Click += new System.EventHandler(this.pBClose_Click);
            this.pBClose.MouseEnter += new System.EventHandler(this.pBClose_MouseEnter);
            this.pBClose.MouseLeave += new System.EventHandler(this.pBClose_MouseLeave);
            // 
            // pBProgressBar
            // 
            this.pBProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.pBProgressBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBProgressBar.BackgroundImage")));
            this.pBProgressBar.Location = new System.Drawing.Point(40, 59);
            this.pBProgressBar.Name = "pBProgressBar";
            this.pBProgressBar.Size = new System.Drawing.Size(281, 7);
            this.pBProgressBar.TabIndex = 1;
            this.pBProgressBar.TabStop = false;
            // 
            // lblUpgrading
            // 
            this.lblUpgrading.AutoSize = true;
            this.lblUpgrading.BackColor = System.Drawing.Color.Transparent;
            this.lblUpgrading.ForeColor = System.Drawing.Color.White;
            this.lblUpgrading.Location = new System.Drawing.Point(40, 23);
            this.lblUpgrading.Name = "lblUpgrading";
            this.lblUpgrading.Size = new System.Drawing.Size(113, 17);
            this.lblUpgrading.TabIndex = 2;
            this.lblUpgrading.Text = "正在升级，请稍后...";
            // 
            // updatePackageTip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(354, 84);
            this.Controls.Add(this.lblUpgrading);
            this.Controls.Add(this.pBProgressBar);
            this.Controls.Add(this.pBClose);
            this.Name = "updatePackageTip";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "updatePackageTip";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.updatePackageTip_FormClosing);
            this.Load += new System.EventHandler(this.updatePackageTip_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pBClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBProgressBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox pBClose;
        private System.Windows.Forms.PictureBox pBProgressBar;
        private System.Windows.Forms.Label lblUpgrading;
    }
}
