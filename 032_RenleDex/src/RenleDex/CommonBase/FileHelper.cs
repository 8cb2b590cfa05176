/*
 * Removes a file, or a folder with all it holds.
 */
using System.IO;

namespace RenleDex.CommonBase
{
    class FileHelper
    {
        public static void DeleteDirectoryFile(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            else if (File.Exists(path))
                File.Delete(path);
        }
    }
}
