/*
 * Finds the executable of the default web browser and opens URLs through the shell.
 * GetDefaultBrowserPath asks the registry first. It tries the per-user http UserChoice ProgId,
 * then the generic http open command, and CleanBrowserPath cuts either command line down to the
 * part ending in ".exe". A registry result is used only if that file exists on disk; otherwise a
 * fixed list of install locations is probed. OpenWithDefaultBrowser does not use that path and
 * lets the shell choose the handler.
 */
using System;
using System.IO;
using Microsoft.Win32;

public static class BrowserHelper
{
    // 获取默认浏览器路径
    public static string GetDefaultBrowserPath()
    {
        // 1. 从注册表获取默认浏览器
        string browserPath = GetBrowserPathFromRegistry();
        // The registry helpers never check that the file exists, so this check is what rejects
        // stale or unparsed commands before the fallback list is tried.
        if (!string.IsNullOrEmpty(browserPath) && File.Exists(browserPath))
        {
            return browserPath;
        }

        // 2. 尝试常见浏览器路径
        return FindCommonBrowser();
    }

    // 从注册表获取默认浏览器
    private static string GetBrowserPathFromRegistry()
    {
        try
        {
            // 方法1: 从 UserChoice 获取
            string userChoice = GetProgIdFromUserChoice();
            if (!string.IsNullOrEmpty(userChoice))
            {
                // If the ProgId has no open command, control falls through to the generic http key
                // below.
                string path = GetBrowserPathByProgId(userChoice);
                if (!string.IsNullOrEmpty(path))
                    return CleanBrowserPath(path);
            }

            // 方法2: 从 HTTP 命令获取
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(
                @"http\shell\open\command"))

            {
                if (key != null)
                {
                    string command = key.GetValue(null)?.ToString();
                    // This is returned even when the key has no default value; CleanBrowserPath
                    // then yields null.
                    return CleanBrowserPath(command);
                }
            }
        }
        catch (Exception ex)
        {
            // Registry errors are only written to debug output, so the caller just sees null.
            System.Diagnostics.Debug.WriteLine("从注册表获取浏览器路径失败: " + ex.Message);
        }
        return null;
    }

    // 从 UserChoice 获取 ProgId
    private static string GetProgIdFromUserChoice()
    {
        try
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(
                @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
            {
                // Null when the UserChoice key or its ProgId value is missing.
                return key?.GetValue("ProgId")?.ToString();
            }
        }
        catch
        {
            return null;
        }
    }

    // 通过 ProgId 获取浏览器路径
    private static string GetBrowserPathByProgId(string progId)
    {
        try
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(
                progId + @"\shell\open\command"))

            {
                return key?.GetValue(null)?.ToString();
            }
        }
        catch
        {
            return null;
        }
    }

    // 清理浏览器路径（移除参数）
    private static string CleanBrowserPath(string rawPath)
    {
        // A null or empty command line yields null.
        if (string.IsNullOrEmpty(rawPath)) return null;

        // 移除引号
        rawPath = rawPath.Trim('"');

        // 找到 .exe 的位置
        int exeIndex = rawPath.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
        // Example: "C:\App\chrome.exe" -- "%1" loses its outer quotes, ".exe" is found at index
        // 13, and the substring of length 17 gives C:\App\chrome.exe. When there is no match, or
        // the match is at index 0, the trimmed text comes back unchanged.
        if (exeIndex > 0)
        {
            return rawPath.Substring(0, exeIndex + 4).Trim();
        }

        return rawPath;
    }

    // 查找常见浏览器
    private static string FindCommonBrowser()
    {
        // 常见浏览器路径列表
        string[] browserPaths = new[]
        {
            @"C:\Program Files\Google\Chrome\Application\chrome.exe",
            @"C:\Program Files (x86)\Google\Chrome\Application\chrome.exe",
            @"C:\Program Files\Mozilla Firefox\firefox.exe",
            @"C:\Program Files (x86)\Mozilla Firefox\firefox.exe",
            @"C:\Program Files\Microsoft\Edge\Application\msedge.exe",
            @"C:\Program Files (x86)\Microsoft\Edge\Application\msedge.exe",
        };

        // Checked in list order (Chrome, Firefox, Edge, each 64-bit folder before its x86 one), so
        // the first installed entry wins.
        foreach (string path in browserPaths)
        {
            if (File.Exists(path))
                return path;
        }

        // Null when none of the listed files exists; GetDefaultBrowserPath passes that null on to
        // its caller.
        return null;
    }

    // 使用默认浏览器打开URL
    public static void OpenWithDefaultBrowser(string url)
    {
        // UseShellExecute lets the shell open the URL with its registered handler; failures are
        // printed, not thrown.
        try
        {
            // 使用 ShellExecute
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine($"使用默认浏览器打开URL失败: {ex.Message}");
        }
    }
}
