/*
 * Startup needs two arguments after the exe path: a product name and a mode naming the source of
 * the company data, either the TJ_QYXX.INI file or base64 JSON in a further argument. It loads the
 * service config, chooses the product's item codes, and checks the cached per-item flags. If they
 * are not all set, it asks the remote side through DDCX and caches a success. It then fetches a
 * token, returns silently when authorised, and otherwise shows RegisterForm.
 */
using System;
using System.Windows.Forms;
using System.IO;
using FenteRio.UI;
using Newtonsoft;
using HeTaxCloudToken;

namespace FenteRio
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string[] args = System.Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the exe path at [0], so fewer than 3 entries means fewer
            // than two user arguments.
            if (args.Length < 3) return;
            PublicVar.CPMC = args[1];
            if (args[2] != PublicVar.READQYFROM_TJFILE && args[2] != PublicVar.READQYFROM_ARGS) { return; };

            if (!Directory.Exists(PublicVar.LogPath))
                Directory.CreateDirectory(PublicVar.LogPath);
            PublicVar.ReadHeTaxCloudCfg();

            if (args[2] == PublicVar.READQYFROM_TJFILE)
            {
                // CPPath is found by three GetParent calls up from AppPath, and YBDK goes up one
                // more level.
                PublicVar.CPPath = Directory.GetParent(Directory.GetParent(Directory.GetParent(PublicVar.AppPath).FullName).FullName).FullName;
                if (PublicVar.CPMC == "YBDK")
                    PublicVar.CPPath = Directory.GetParent(PublicVar.CPPath).FullName;
                string tjfilename = PublicVar.CPPath + "\\TJ_QYXX.ini";
                PublicVar.ReadTJ_QYXX(tjfilename);
            }
            else if (args[2] == PublicVar.READQYFROM_ARGS)
            {
                if (!PublicVar.ReadArgs())
                    return;
            }

            // In ARGS mode, CPXMBM already holds ReadArgs' xmbm list, and this switch overwrites
            // it for YBDK, FPGJ and SB. For QITA or an unknown name in file mode, CPXMBM stays
            // null when ReadQYCpAuth iterates it.
            switch (PublicVar.CPMC)
            {
                case "YBDK":
                PublicVar.CPXMBM = PublicVar.CPXMBM_JX;
                break;
                case "FPGJ":
                PublicVar.CPXMBM = PublicVar.CPXMBM_XX;
                break;
                case "SB":
                PublicVar.CPXMBM = PublicVar.CPXMBM_SB;
                break;
                case "QITA":
                break;
            }
            string code = "";
            string emsg = "";
            bool bAuth = PublicVar.ReadQYCpAuth();
            if (!bAuth)
            {
                // The result is saved only on success, so a failed check is asked again on the
                // next start.
                bAuth = HebTaxColudXmMgrFun.DDCX(ref code, ref emsg);
                if (bAuth)
                    PublicVar.SaveQYCpAuth(bAuth);
            }
            string token = "";
            // The token is fetched before the authorisation branch, so it happens on both paths.
            bool authtoken = TokenMgr.GetAccessToken(ref PublicVar.AccessToken, ref token, PublicVar.QYSH);
            if (bAuth)
            {
                //已开通权限						
                return;
            }
            Application.Run(new RegisterForm());
        }
    }
}
