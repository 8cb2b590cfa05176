using System;
using System.Windows.Forms;

namespace FenteRio.UI
{
    /// <summary>
    /// 企业开通税务云产品的注册窗口
    /// </summary>
    class RegisterForm : Form
    {
        internal TextBox txtLxr = new TextBox();
        internal TextBox txtLxdh = new TextBox();
        internal TextBox txtSwjgdm = new TextBox();
        internal Label lblMsg = new Label();
        internal Button btnRegister = new Button();

        public RegisterForm()
        {
            Text = "开通服务";
            Width = 420;
            Height = 300;
            StartPosition = FormStartPosition.CenterScreen;
            AddRow("企业名称", new Label { Text = PublicVar.QYMC }, 0);
            AddRow("税号", new Label { Text = PublicVar.QYSH }, 1);
            AddRow("联系人", txtLxr, 2);
            AddRow("联系电话", txtLxdh, 3);
            AddRow("税务机关代码", txtSwjgdm, 4);
            txtSwjgdm.Text = PublicVar.SWJGDM;
            btnRegister.Text = "注册";
            btnRegister.SetBounds(150, 190, 100, 28);
            btnRegister.Click += btnRegister_Click;
            lblMsg.SetBounds(10, 225, 390, 40);
            Controls.Add(btnRegister);
            Controls.Add(lblMsg);
        }

        void AddRow(string caption, Control c, int row)
        {
            Label l = new Label { Text = caption };
            l.SetBounds(10, 10 + row * 35, 110, 24);
            c.SetBounds(125, 10 + row * 35, 270, 24);
            Controls.Add(l);
            Controls.Add(c);
        }

        internal void btnRegister_Click(object sender, EventArgs e)
        {
            PublicVar.LXR = txtLxr.Text.Trim();
            PublicVar.LXDH = txtLxdh.Text.Trim();
            PublicVar.SWJGDM = txtSwjgdm.Text.Trim();
            string errormsg = "";
            if (HebTaxColudXmMgrFun.ZC(ref errormsg))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
                lblMsg.Text = "开通失败：" + errormsg;
        }
    }
}
