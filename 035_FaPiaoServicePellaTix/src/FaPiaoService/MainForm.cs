/*
 * The window that hosts the service: Service.StartHttpService runs the WinForms loop on it. On load
 * it carries the start-up steps: progress output goes to the WebSocket clients, the progress
 * WebSocket listens on ws 9100..9102, and analys.SBXXinit copies the device files and starts the
 * network checks.
 */
using System;
using System.Windows.Forms;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;

namespace FaPiaoService
{
    public class MainForm : Form
    {
        private static MainForm ins;
        private static readonly object insLock = new object();

        public static MainForm Ins
        {
            get
            {
                lock (insLock)
                {
                    if (ins == null) ins = new MainForm();
                    return ins;
                }
            }
        }

        private MainForm()
        {
            Text = "FaPiaoService";
            Load += MainForm_Load;
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            progressAdmin.Send = QDProgress.SendAll;
            QDWebSocketService.StartQdWebSocket();
            analys.SBXXinit();
        }
    }
}
