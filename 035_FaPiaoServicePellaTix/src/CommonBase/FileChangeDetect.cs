/*
 * Turns debug logging on and off while the program runs: LogHelper starts it on its log folder
 * with the name "Debug", and creating that subfolder turns SimpleLogger's debug output on,
 * deleting or renaming it turns it off again.
 */
using System;
using System.IO;

namespace FaPiaoService.PellaTix.CommonBase
{
    public static class FileChangeDetect
    {
        private static FileSystemWatcher watcher;

        public static void Start(string path, string name)
        {
            try
            {
                Directory.CreateDirectory(path);
                watcher = new FileSystemWatcher(path, name);
                watcher.Created += (s, e) => SimpleLogger.Logger.DebugOn();
                watcher.Deleted += (s, e) => SimpleLogger.Logger.DebugOff();
                watcher.Renamed += (s, e) =>
                {
                    if (Directory.Exists(Path.Combine(path, name))) SimpleLogger.Logger.DebugOn();
                    else SimpleLogger.Logger.DebugOff();
                };
                watcher.EnableRaisingEvents = true;
            }
            catch (Exception) { }
        }
    }
}
