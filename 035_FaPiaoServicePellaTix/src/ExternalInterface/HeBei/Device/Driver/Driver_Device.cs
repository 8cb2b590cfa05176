/*
 * Base of the device drivers: a subclass says how its driver is found and how it is installed,
 * and CheckAndSetupDriver installs it when it is missing. download_install fetches the zipped
 * installer, unpacks it into the folder of path and runs path silently.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver
{
    internal abstract class Driver_Device
    {
        public abstract bool CheckDriverExists();

        public abstract bool SetupDriverSilent();

        public void CheckAndSetupDriver()
        {
            if (!CheckDriverExists())
                SetupDriverSilent();
        }

        protected bool download_install(string path, string url)
        {
            try
            {
                if (!File.Exists(path))
                {
                    string dir = Path.GetDirectoryName(path);
                    string zip = Path.Combine(dir, Path.GetFileNameWithoutExtension(path) + ".zip");
                    Directory.CreateDirectory(dir);
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(url, url.EndsWith(".zip") ? zip : path);
                    }
                    if (url.EndsWith(".zip"))
                    {
                        using (ZipArchive archive = ZipFile.OpenRead(zip))
                        {
                            foreach (ZipArchiveEntry entry in archive.Entries)
                            {
                                if (entry.Name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                                    entry.ExtractToFile(path, true);
                            }
                        }
                    }
                }
                return File.Exists(path) && ProcessHelper.RunSync(path, "/S", true);
            }
            catch (Exception ex)
            {
                LogHelper.Log("Driver", ex.ToString());
                return false;
            }
        }
    }
}
