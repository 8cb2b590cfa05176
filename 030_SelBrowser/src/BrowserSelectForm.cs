/*
 * Opens a URL or path given on the command line in one of several preferred browsers, and falls
 * back to the system's default handler if none of them starts. On load the form reads a
 * comma-separated list of browser codes and the target. SelBrowser then calls SearchBrowser, which
 * walks uninstall and browser-registration keys in the machine and user registry hives. That scan
 * collects every display name into a shared list and records the Chrome, Firefox and 360
 * executable paths from their DisplayIcon values. SelBrowser tries each code in the given order,
 * starts the first browser that is found and launches without an exception, and closes the form.
 * If none succeeds, the target goes to the shell, or to xdg-open on Unix.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SelBrowser
{
    public partial class BrowserSelectForm : Form
    {
        /// <summary>
        /// Every value read from every scanned registry subkey, with "Nothing" for subkeys that
        /// lack the value. Duplicates are kept, and SelBrowser only asks whether an exact name is
        /// present.
        /// </summary>
        private ArrayList list = new ArrayList();
        /// <summary>
        /// Browser codes from the first command-line argument, comma-separated in order of
        /// preference, e.g. "GG,360".
        /// </summary>
        private string BrowserName = string.Empty;
        /// <summary>
        /// The second command-line argument. It is passed as the argument string to the chosen
        /// browser and used on its own as the fallback target.
        /// </summary>
        private string searchPath = string.Empty;
        /// <summary>
        /// Executable paths for the 360, Firefox and Chrome entries, in field order, taken from the
        /// DisplayIcon value of the matching registry subkey with any comma suffix cut off. Each
        /// stays null until a matching subkey is read.
        /// </summary>
        private string str360 = null;
        private string strHH = null;
        private string strGG = null;
        public BrowserSelectForm()
        {
            InitializeComponent();
        }


        private void BrowserSelectForm_Load(object sender, EventArgs e)
        {
            string croLine = Environment.CommandLine;
            // GetCommandLineArgs puts the program path at index 0, so the count checks guard the
            // two optional arguments. With none given, both fields stay empty.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Count() >= 2)
            {
                BrowserName = args[1];
            }
            if (args.Count() >= 3)
            {
                searchPath = args[2];
            }
            SelBrowser();
        }
        public void SelBrowser()
        {
            string strName = this.BrowserName;
            // With no first argument, splitting the empty name gives one empty item, which matches
            // no case and so leads straight to the fallback.
            string[] browserArray = strName.Split(',');
            // Must run before the loop, because the list and path fields it fills are what the
            // cases below test and launch.
            SearchBrowser();
            // For "GG,360", Chrome is tried first; if Chrome is not listed or its launch throws,
            // the loop moves on to 360. Codes that match no case are skipped, since the switch has
            // no default.
            foreach (string item in browserArray)
            {
                switch (item)
                {
                    #region 360
                    case "360":
                        // The test is an exact, case-sensitive match on a whole display name
                        // collected by SearchBrowser.
                        if (list.Contains("360安全浏览器"))
                        {
                            try
                            {
                                // On success the form closes and the method returns, so later
                                // codes are not tried. An exception from the launch is logged and
                                // the loop goes on to the next code.
                                Process.Start(str360, this.searchPath);
                                this.Close();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLine("Login.log", "浏览器查找错误" + ex.Message);
                                continue;
                            }
                            return;
                        }
                        else
                        {
                            continue;
                        }
                    #endregion
                    #region HH
                    case "HH":
                        if (list.Contains("Mozilla Firefox"))
                        {
                            try
                            {
                                Process.Start("Firefox.exe", this.searchPath);
                                this.Close();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLine("Login.log", "浏览器查找错误" + ex.Message);
                                continue;
                            }
                            return;
                        }
                        else
                        {
                            continue;
                        }
                    #endregion
                    #region GG
                    case "GG":
                        if (list.Contains("Google Chrome"))
                        {
                            try
                            {
                                Process.Start(strGG, this.searchPath);
                                this.Close();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLine("Login.log", "浏览器查找错误" + ex.Message);
                                continue;
                            }
                            return;
                        }
                        else
                        {
                            continue;
                        }
                    #endregion
                    #region Edge
                    case "Edge":
                        if (System.IO.File.Exists(@"C:\Windows\SystemApps\Microsoft.MicrosoftEdge_8wekyb3d8bbwe\MicrosoftEdge.exe"))
                        {
                            try
                            {
                                Process.Start(String.Format("microsoft-edge:{0}", this.searchPath));
                                this.Close();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLine("Login.log", "浏览器查找错误" + ex.Message);
                                continue;
                            }
                            return;
                        }
                        else
                        {
                            continue;
                        }
                        #endregion
                }
            }
            // Reached only when no requested code led to a launch that returned without an
            // exception.
            try
            {
                // Mono's shell execute finds xdg-open but does not start it: hand the URL to it directly there.
                Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? new ProcessStartInfo("xdg-open", "\"" + this.searchPath + "\"") : new ProcessStartInfo(this.searchPath));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("Login.log", "浏览器查找错误" + ex.Message);
            }
            // The form closes whether or not the fallback launch succeeded; failures are only
            // written to the log.
            this.Close();
        }
        /// <summary>
        /// Scans three registry paths, each first under the local-machine hive and then under the
        /// current user. The readers keep the first Chrome and 360 paths they find, so this order
        /// decides which entry wins when several exist.
        /// </summary>
        public void SearchBrowser()
        {
            string[] pathArray = { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", @"SOFTWARE\Clients\StartMenuInternet" };
            string[] strArray = { "本地", "当前用户" };
            foreach (string pathItem in pathArray)
            {
                if (pathItem == @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall")
                {
                    foreach (string strItem in strArray)
                    {
                        if (strItem == "本地")
                        {
                            SearchLocalMachineBrowser(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", @"DisplayName");
                        }
                        if (strItem == "当前用户")
                        {
                            SearchCurrentUserBrowser(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", @"DisplayName");
                        }
                    }
                }
                if (pathItem == @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall")
                {
                    foreach (string strItem in strArray)
                    {
                        if (strItem == "本地")
                        {
                            SearchLocalMachineBrowser(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", @"DisplayName");
                        }
                        if (strItem == "当前用户")
                        {
                            SearchCurrentUserBrowser(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", @"DisplayName");
                        }
                    }
                }
                if (pathItem == @"SOFTWARE\Clients\StartMenuInternet")
                {
                    foreach (string strItem in strArray)
                    {
                        if (strItem == "本地")
                        {
                            // An empty value name reads each subkey's default (unnamed) value
                            // instead of DisplayName.
                            SearchLocalMachineBrowser(@"SOFTWARE\Clients\StartMenuInternet", "");
                        }
                        if (strItem == "当前用户")
                        {
                            SearchCurrentUserBrowser(@"SOFTWARE\Clients\StartMenuInternet", "");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads one key under the local-machine hive, adds each subkey's value named nameStr to
        /// list, and captures browser executable paths along the way.
        /// </summary>
        private void SearchLocalMachineBrowser(string pathStr, string nameStr)
        {
            RegistryKey keyApps = Registry.LocalMachine.OpenSubKey(pathStr);
            // OpenSubKey returns null for a missing key, and Convert.ToString turns null into an
            // empty string, so absent paths are skipped without error.
            if (Convert.ToString(keyApps) != "")
            {
                string[] keyPath = keyApps.GetSubKeyNames();
                for (int index = 0; index < keyPath.Length; index++)
                {
                    string item = keyPath[index];
                    RegistryKey keyApp = keyApps.OpenSubKey(item);
                    // Subkeys without the requested value add the string "Nothing" to the list.
                    string everyKeyDisplayName = keyApp.GetValue(nameStr, "Nothing").ToString();
                    list.Add(everyKeyDisplayName);
                    // Only the first Chrome entry is kept; a later one replaces it only while the
                    // stored path is the "Nothing" default.
                    if (everyKeyDisplayName == "Google Chrome" && (strGG == null || strGG == "Nothing"))
                    {
                        strGG = keyApp.GetValue("DisplayIcon", "Nothing").ToString();
                        if (strGG.Contains(","))
                        {
                            // DisplayIcon may carry an icon index after a comma, so
                            // "C:\app\x.exe,0" becomes "C:\app\x.exe".
                            strGG = strGG.Substring(0, strGG.IndexOf(","));
                        }
                    }
                    if (everyKeyDisplayName == "Mozilla Firefox" && (strHH == null || strHH == "nothing"))
                    {
                        strHH = keyApp.GetValue("DisplayIcon", "Nothing").ToString();
                        if (strHH.Contains(","))
                        {
                            strHH = strHH.Substring(0, strHH.IndexOf(","));
                        }
                    }
                    if (everyKeyDisplayName == "360安全浏览器" && (str360 == null || str360 == "Nothing"))
                    {
                        str360 = keyApp.GetValue("DisplayIcon", "Nothing").ToString();
                        if (str360.Contains(","))
                        {
                            str360 = str360.Substring(0, str360.IndexOf(","));
                        }
                    }
                    // Wraps the display name for the prefix check in SearchLocalMachineBrowser1.
                    ListViewItem item1 = new ListViewItem(everyKeyDisplayName);
                    SearchLocalMachineBrowser1(item1);
                    // Each subkey handle is closed once its values are read; the parent key is
                    // closed after the loop.
                    keyApp.Close();
                }
                keyApps.Close();
            }
        }

        /// <summary>
        /// Same reading as SearchLocalMachineBrowser, but for the current-user hive. It appends to
        /// the same list and fills the same path fields, so a Chrome or 360 path already found in
        /// an earlier scan is kept.
        /// </summary>
        private void SearchCurrentUserBrowser(string pathStr, string nameStr)
        {
            RegistryKey keyApps = Registry.CurrentUser.OpenSubKey(pathStr);
            if (Convert.ToString(keyApps) != "")
            {
                string[] keyPath = keyApps.GetSubKeyNames();
                for (int index = 0; index < keyPath.Length; index++)
                {
                    string item = keyPath[index];
                    RegistryKey keyApp = keyApps.OpenSubKey(item);
                    string everyKeyDisplayName = keyApp.GetValue(nameStr, "Nothing").ToString();
                    list.Add(everyKeyDisplayName);
                    if (everyKeyDisplayName == "Google Chrome" && (strGG == null || strGG == "Nothing"))
                    {
                        strGG = keyApp.GetValue("DisplayIcon", "Nothing").ToString();
                        if (strGG.Contains(","))
                        {
                            strGG = strGG.Substring(0, strGG.IndexOf(","));
                        }
                    }
                    if (everyKeyDisplayName == "Mozilla Firefox" && (strHH == null || strHH == "nothing"))
                    {
                        strHH = keyApp.GetValue("DisplayIcon", "Nothing").ToString();
                        if (strHH.Contains(","))
                        {
                            strHH = strHH.Substring(0, strHH.IndexOf(","));
                        }
                    }
                    if (everyKeyDisplayName == "360安全浏览器" && (str360 == null || str360 == "Nothing"))
                    {
                        str360 = keyApp.GetValue("DisplayIcon", "Nothing").ToString();
                        if (str360.Contains(","))
                        {
                            str360 = str360.Substring(0, str360.IndexOf(","));
                        }
                    }
                    ListViewItem item1 = new ListViewItem(everyKeyDisplayName);
                    SearchCurrentUserBrowser1(item1);
                    keyApp.Close();
                }
                keyApps.Close();
            }
        }
        /// <summary>
        /// Compares the item's text by prefix with a fixed list of browser names. On a match, it
        /// looks through browserPanel's controls for one whose Tag converts to that name, and
        /// returns at the first such control.
        /// </summary>
        private void SearchLocalMachineBrowser1(ListViewItem item)
        {
            string[] macBrowser = { "360安全浏览器", "Mozilla Firefox", "Internet Explorer", "Google Chrome", "猎豹安全浏览器", "百度浏览器", "QQ浏览器", "搜狗高速浏览器" };
            foreach (string i in macBrowser)
            {
                if (item.Text.StartsWith(i))
                {
                    foreach (Control j in browserPanel.Controls)
                    {
                        if (Convert.ToString(j.Tag) == i)
                        {
                            return;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Same prefix and Tag check as SearchLocalMachineBrowser1, called for entries read from
        /// the current-user hive.
        /// </summary>
        private void SearchCurrentUserBrowser1(ListViewItem item)
        {
            string[] macBrowser = { "360安全浏览器", "Mozilla Firefox", "Internet Explorer", "Google Chrome", "猎豹安全浏览器", "百度浏览器", "QQ浏览器", "搜狗高速浏览器" };
            foreach (string i in macBrowser)
            {
                if (item.Text.StartsWith(i))
                {
                    foreach (Control j in browserPanel.Controls)
                    {
                        if (Convert.ToString(j.Tag) == i)
                        {
                            return;
                        }
                    }
                }
            }

        }
    }
}
