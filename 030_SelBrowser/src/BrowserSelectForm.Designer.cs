namespace SelBrowser
{
    partial class BrowserSelectForm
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.browserPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // browserPanel
            // 
            this.browserPanel.Location = new System.Drawing.Point(585, 12);
            this.browserPanel.Name = "browserPanel";
            this.browserPanel.Size = new System.Drawing.Size(200, 100);
            this.browserPanel.TabIndex = 0;
            // 
            // BrowserSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(259, 230);
            this.Controls.Add(this.browserPanel);
            this.Name = "BrowserSelectForm";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.BrowserSelectForm_Load);
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.FlowLayoutPanel browserPanel;
        #endregion
    }
}
