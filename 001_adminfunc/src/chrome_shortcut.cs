/*
 * Creates, reads and updates Windows .lnk shortcut files through the shell's ShellLink COM object.
 * For every create path, ShellLinkHelper.CreateShortcut does the real work. It instantiates the
 * COM class and sets target, arguments, working directory, icon, description and show command
 * through IShellLink. It then writes the file through the same object's IPersistFile interface and
 * releases the object. The desktop, start menu, special folder, elevated and batch helpers only
 * build a path or adjust arguments before delegating to it. ReadShortcutInfo and UpdateShortcut
 * first Load an existing file into a fresh object; ShortcutInfo carries what was read, and
 * ShellLinkExample and Program make sample calls against fixed paths.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

// COM接口定义
[ComImport]
[Guid("00021401-0000-0000-C000-000000000046")]
[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FAggregatable)]
public class ShellLink
{
}

/// <summary>
/// COM calls these methods by vtable slot, so declarations must stay in this order; inserting or
/// reordering one would invoke the wrong native method. These signatures do not preserve HRESULTs,
/// so a failing call raises COMException.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("000214F9-0000-0000-C000-000000000046")]
public interface IShellLink
{
    void GetPath([Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder pszFile, int cchMaxPath, out IntPtr pfd, int fFlags);
    void GetIDList(out IntPtr ppidl);
    void SetIDList(IntPtr pidl);
    void GetDescription([Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder pszName, int cchMaxName);
    void SetDescription([MarshalAs(UnmanagedType.LPTStr)] string pszName);
    void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder pszDir, int cchMaxPath);
    void SetWorkingDirectory([MarshalAs(UnmanagedType.LPTStr)] string pszDir);
    void GetArguments([Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder pszArgs, int cchMaxPath);
    void SetArguments([MarshalAs(UnmanagedType.LPTStr)] string pszArgs);
    void GetHotkey(out short pwHotkey);
    void SetHotkey(short wHotkey);
    void GetShowCmd(out int piShowCmd);
    void SetShowCmd(int iShowCmd);
    void GetIconLocation([Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder pszIconPath, int cchIconPath,
                        out int piIcon);
    void SetIconLocation([MarshalAs(UnmanagedType.LPTStr)] string pszIconPath, int iIcon);
    void SetRelativePath([MarshalAs(UnmanagedType.LPTStr)] string pszPathRel, int dwReserved);
    void Resolve(IntPtr hwnd, int fFlags);
    void SetPath([MarshalAs(UnmanagedType.LPTStr)] string pszFile);
}

/// <summary>
/// Every method returns its raw HRESULT because of PreserveSig, so callers pass Load and Save
/// results to Marshal.ThrowExceptionForHR to turn failures into exceptions. The vtable order rule
/// applies here too.
/// </summary>
[ComImport]
[Guid("0000010B-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IPersistFile
{
    [PreserveSig]
    int GetClassID(out Guid pClassID);

    [PreserveSig]
    int IsDirty();

    [PreserveSig]
    int Load([In, MarshalAs(UnmanagedType.LPWStr)] string pszFileName, int dwMode);

    /// <summary>
    /// With fRemember set to true, the saved file becomes the object's current file.
    /// </summary>
    [PreserveSig]
    int Save([In, MarshalAs(UnmanagedType.LPWStr)] string pszFileName,
             [In, MarshalAs(UnmanagedType.Bool)] bool fRemember);

    [PreserveSig]
    int SaveCompleted([In, MarshalAs(UnmanagedType.LPWStr)] string pszFileName);

    [PreserveSig]
    int GetCurFile([In, Out, MarshalAs(UnmanagedType.LPWStr)] ref string ppszFileName);
}

// 主要功能类
public class ShellLinkHelper
{
    /// <summary>
    /// 创建Windows快捷方式
    /// </summary>
    /// <param name="exePath">目标程序路径</param>
    /// <param name="shortcutPath">快捷方式保存路径</param>
    /// <param name="arguments">启动参数（可选）</param>
    /// <param name="iconPath">图标路径（可选，默认使用exe图标）</param>
    /// <param name="description">描述信息（可选）</param>
    /// <param name="workingDirectory">工作目录（可选，默认为exe所在目录）</param>
    /// <param name="windowStyle">窗口样式（1=普通，3=最大化，7=最小化）</param>
    /// <returns>创建结果</returns>
    public static bool CreateShortcut(string exePath, string shortcutPath, string arguments = null,
                                     string iconPath = null, string description = null,
                                     string workingDirectory = null, int windowStyle = 1)
    {
        // These checks run before the try, so the ArgumentException reaches the caller instead of
        // becoming a false result.
        if (string.IsNullOrEmpty(exePath))
            throw new ArgumentException("EXE位置不能为空", nameof(exePath));

        if (string.IsNullOrEmpty(shortcutPath))
            throw new ArgumentException("快捷方式路径不能为空", nameof(shortcutPath));

        // 检查目标文件是否存在
        if (!File.Exists(exePath))
        {
            // A missing target only triggers a warning; the shortcut is still written and points
            // at the absent file.
            Console.WriteLine($"警告: 目标文件不存在: {exePath}");
        }

        // Declared outside the try so the finally block can release whatever was created before a
        // failure.
        IShellLink link = null;
        IPersistFile file = null;

        try
        {
            // 创建ShellLink对象
            link = new ShellLink() as IShellLink;
            // Both variables refer to the same COM object seen through two interfaces, so the
            // settings made through link are what file.Save writes.
            file = link as IPersistFile;

            // 设置目标路径
            link.SetPath(exePath);

            // 设置参数（如果有）
            if (!string.IsNullOrEmpty(arguments))
            {
                link.SetArguments(arguments);
            }

            // 设置工作目录
            if (!string.IsNullOrEmpty(workingDirectory))
            {
                link.SetWorkingDirectory(workingDirectory);
            }
            else
            {
                // 默认使用exe所在目录
                string exeDir = Path.GetDirectoryName(exePath);
                // A bare file name such as "app.exe" has no directory part, so the working
                // directory is left unset.
                if (!string.IsNullOrEmpty(exeDir))
                {
                    link.SetWorkingDirectory(exeDir);
                }
            }

            // 设置图标
            if (!string.IsNullOrEmpty(iconPath))
            {
                // Every existing icon file, whatever its extension, is set with index 0, the first
                // icon in that file.
                if (File.Exists(iconPath))
                {
                    // 检查是否是exe或dll文件
                    if (iconPath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ||
                        iconPath.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                    {
                        // 使用资源中的图标
                        link.SetIconLocation(iconPath, 0);
                    }
                    else if (iconPath.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                    {
                        link.SetIconLocation(iconPath, 0);
                    }
                    else
                    {
                        // 尝试直接使用
                        link.SetIconLocation(iconPath, 0);
                    }
                }
                else
                {
                    // 如果自定义图标不存在，使用exe的图标
                    Console.WriteLine($"警告: 图标文件不存在，将使用EXE自身图标: {iconPath}");
                    // A missing custom icon falls back to the first icon inside the target exe.
                    link.SetIconLocation(exePath, 0);
                }
            }
            else
            {
                // 默认使用exe的图标
                link.SetIconLocation(exePath, 0);
            }

            // 设置描述
            if (!string.IsNullOrEmpty(description))
            {
                link.SetDescription(description);
            }
            else
            {
                // 默认使用文件名作为描述
                string defaultDesc = Path.GetFileNameWithoutExtension(exePath);
                // Example: C:\MyApp\app.exe gives the description "app".
                link.SetDescription(defaultDesc);
            }

            // 设置窗口样式
            link.SetShowCmd(windowStyle);

            // 确保快捷方式目录存在
            string shortcutDir = Path.GetDirectoryName(shortcutPath);
            // Example: C:\Users\Public\Desktop\MyApp.lnk yields C:\Users\Public\Desktop, which is
            // created along with any missing parents. A bare file name yields an empty string,
            // which CreateDirectory rejects, so the call returns false through the generic catch.
            if (!Directory.Exists(shortcutDir))
            {
                Directory.CreateDirectory(shortcutDir);
            }

            // 保存快捷方式
            Marshal.ThrowExceptionForHR(file.Save(shortcutPath, true));

            // Reached only after Save's HRESULT reported success.
            Console.WriteLine($"快捷方式创建成功: {shortcutPath}");
            Console.WriteLine($"目标程序: {exePath}");
            if (!string.IsNullOrEmpty(arguments))
                Console.WriteLine($"启动参数: {arguments}");
            // Reports the requested icon path, or the exe when none was given.
            Console.WriteLine($"图标: {iconPath ?? exePath}");

            return true;
        }
        catch (COMException ex)
        {
            // ErrorCode carries the HRESULT, printed here in hexadecimal.
            Console.WriteLine($"COM错误: {ex.Message} (HRESULT: 0x{ex.ErrorCode:X})");
            return false;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"创建快捷方式失败: {ex.Message}");
            return false;
        }
        finally
        {
            // 释放COM对象
            if (file != null)
                Marshal.ReleaseComObject(file);
            // These releases run in the finally block, so the COM object is freed on success and
            // on every failure path alike.
            if (link != null)
                Marshal.ReleaseComObject(link);
        }
    }

    /// <summary>
    /// 快速创建桌面快捷方式
    /// </summary>
    public static bool CreateDesktopShortcut(string exePath, string shortcutName,
                                            string arguments = null, string iconPath = null,
                                            string description = null)
    {
        // Example: shortcutName "我的应用" gives <Desktop>\我的应用.lnk. Working directory and window
        // style are not forwarded, so CreateShortcut's defaults apply: the exe folder and style 1.
        string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        string shortcutPath = Path.Combine(desktopPath, $"{shortcutName}.lnk");

        return CreateShortcut(exePath, shortcutPath, arguments, iconPath, description);
    }

    /// <summary>
    /// 创建开始菜单快捷方式
    /// </summary>
    public static bool CreateStartMenuShortcut(string exePath, string shortcutName,
                                              string arguments = null, string iconPath = null,
                                              string description = null, bool allUsers = false)
    {
        string menuPath;
        // allUsers selects the Programs folder shared by all accounts instead of the current
        // user's own.
        if (allUsers)
        {
            menuPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu),
                                   "Programs");
        }
        else
        {
            menuPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu),
                                   "Programs");
        }

        string shortcutPath = Path.Combine(menuPath, $"{shortcutName}.lnk");

        return CreateShortcut(exePath, shortcutPath, arguments, iconPath, description);
    }

    /// <summary>
    /// 在特定文件夹创建快捷方式
    /// </summary>
    public static bool CreateShortcutInSpecialFolder(Environment.SpecialFolder folder,
                                                    string exePath, string shortcutName,
                                                    string arguments = null, string iconPath = null,
                                                    string description = null)
    {
        // Works with any Environment.SpecialFolder value; the name gets ".lnk" appended, and
        // CreateShortcut's defaults apply as in the desktop helper.
        string folderPath = Environment.GetFolderPath(folder);
        string shortcutPath = Path.Combine(folderPath, $"{shortcutName}.lnk");

        return CreateShortcut(exePath, shortcutPath, arguments, iconPath, description);
    }

    /// <summary>
    /// 读取快捷方式信息
    /// </summary>
    public static ShortcutInfo ReadShortcutInfo(string shortcutPath)
    {
        // Thrown before any COM object exists. There is no catch in this method, so load and
        // getter failures below also reach the caller as exceptions.
        if (!File.Exists(shortcutPath))
            throw new FileNotFoundException($"快捷方式不存在: {shortcutPath}");

        IShellLink link = null;
        IPersistFile file = null;

        try
        {
            link = new ShellLink() as IShellLink;
            // The next Load call uses mode 0, which is STGM_READ (read-only access). A failed load
            // throws through ThrowExceptionForHR, and the finally block still releases the object.
            file = link as IPersistFile;

            // 加载快捷方式
            Marshal.ThrowExceptionForHR(file.Load(shortcutPath, 0));

            ShortcutInfo info = new ShortcutInfo();
            info.ShortcutPath = shortcutPath;

            // 获取目标路径
            StringBuilder sb = new StringBuilder(260);
            IntPtr ptr;
            // The 260-character buffer matches MAX_PATH, and its capacity is passed as the buffer
            // size to each getter. The find-data pointer returned in ptr is not used.
            link.GetPath(sb, sb.Capacity, out ptr, 0);
            info.TargetPath = sb.ToString();

            // 获取参数
            sb.Clear();
            // The Clear just before resets the length, so each getter writes into the same buffer
            // from the start.
            link.GetArguments(sb, sb.Capacity);
            info.Arguments = sb.ToString();

            // 获取工作目录
            sb.Clear();
            link.GetWorkingDirectory(sb, sb.Capacity);
            info.WorkingDirectory = sb.ToString();

            // 获取图标
            sb.Clear();
            int iconIndex;
            link.GetIconLocation(sb, sb.Capacity, out iconIndex);
            info.IconPath = sb.ToString();
            info.IconIndex = iconIndex;

            // 获取描述
            sb.Clear();
            link.GetDescription(sb, sb.Capacity);
            info.Description = sb.ToString();

            // 获取窗口样式
            int showCmd;
            link.GetShowCmd(out showCmd);
            // Holds the raw show-command value, such as 1, 3 or 7 as written by CreateShortcut.
            info.WindowState = showCmd;

            return info;
        }
        finally
        {
            if (file != null)
                Marshal.ReleaseComObject(file);
            if (link != null)
                Marshal.ReleaseComObject(link);
        }
    }

    /// <summary>
    /// 更新快捷方式
    /// </summary>
    public static bool UpdateShortcut(string shortcutPath,
                                     string newExePath = null,
                                     string newArguments = null,
                                     string newIconPath = null,
                                     string newDescription = null,
                                     string newWorkingDirectory = null,
                                     int? newWindowStyle = null)
    {
        // A missing file throws before the try, unlike failures after this point, which return
        // false.
        if (!File.Exists(shortcutPath))
            throw new FileNotFoundException($"快捷方式不存在: {shortcutPath}");

        IShellLink link = null;
        IPersistFile file = null;

        try
        {
            // 先读取现有快捷方式
            link = new ShellLink() as IShellLink;
            file = link as IPersistFile;
            // The existing file is loaded first so that fields not being changed keep their stored
            // values when the file is saved back.
            Marshal.ThrowExceptionForHR(file.Load(shortcutPath, 0));

            // 更新参数
            if (!string.IsNullOrEmpty(newExePath))
            {
                // Only a non-empty target replaces the old one.
                link.SetPath(newExePath);
            }

            // The other parameters apply any non-null value, so passing "" writes an empty value
            // for arguments, working directory, icon or description.
            if (newArguments != null)
            {
                link.SetArguments(newArguments);
            }

            if (newWorkingDirectory != null)
            {
                link.SetWorkingDirectory(newWorkingDirectory);
            }

            if (newIconPath != null)
            {
                // The icon index is always reset to 0 here.
                link.SetIconLocation(newIconPath, 0);
            }

            if (newDescription != null)
            {
                link.SetDescription(newDescription);
            }

            if (newWindowStyle.HasValue)
            {
                link.SetShowCmd(newWindowStyle.Value);
            }

            // 保存更新
            Marshal.ThrowExceptionForHR(file.Save(shortcutPath, true));

            // The save above wrote the file back over the same path.
            Console.WriteLine($"快捷方式更新成功: {shortcutPath}");
            return true;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"更新快捷方式失败: {ex.Message}");
            return false;
        }
        finally
        {
            if (file != null)
                Marshal.ReleaseComObject(file);
            if (link != null)
                Marshal.ReleaseComObject(link);
        }
    }

    /// <summary>
    /// 创建带有UAC提升权限的快捷方式
    /// </summary>
    public static bool CreateElevatedShortcut(string exePath, string shortcutPath,
                                             string arguments = null, string iconPath = null,
                                             string description = null)
    {
        // 添加特定的控制参数
        string adminArgs = arguments;
        // Example: arguments "--x" become "--x /admin"; null or empty arguments become "/admin".
        if (!string.IsNullOrEmpty(arguments))
        {
            adminArgs = arguments + " /admin";
        }
        else
        {
            adminArgs = "/admin";
        }

        string desc = description;
        // Example: with no description, app.exe gives "app (管理员权限)"; a given description gets the
        // same suffix.
        if (string.IsNullOrEmpty(description))
        {
            desc = Path.GetFileNameWithoutExtension(exePath) + " (管理员权限)";
        }
        else
        {
            desc = description + " (管理员权限)";
        }

        // Apart from the extra argument and the description suffix, this is created like any other
        // shortcut, with CreateShortcut's default working directory and style.
        return CreateShortcut(exePath, shortcutPath, adminArgs, iconPath, desc);
    }

    /// <summary>
    /// 批量创建快捷方式
    /// </summary>
    public static bool CreateBatchShortcuts(string exePath, string[] shortcutPaths,
                                           string arguments = null, string iconPath = null,
                                           string description = null)
    {
        bool allSuccess = true;

        // The loop keeps going after a failed path, and the result is true only if every call
        // succeeded (true for an empty array). A null or empty entry throws ArgumentException from
        // CreateShortcut, which is not caught here and stops the loop.
        foreach (string path in shortcutPaths)
        {
            if (!CreateShortcut(exePath, path, arguments, iconPath, description))
            {
                allSuccess = false;
                Console.WriteLine($"创建失败: {path}");
            }
        }

        return allSuccess;
    }
}

// 快捷方式信息类
public class ShortcutInfo
{
    /// <summary>
    /// A plain snapshot filled by ReadShortcutInfo; changing it does not write anything back to the
    /// file.
    /// </summary>
    public string ShortcutPath { get; set; }
    public string TargetPath { get; set; }
    public string Arguments { get; set; }
    public string WorkingDirectory { get; set; }
    public string IconPath { get; set; }
    public int IconIndex { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// The raw show-command value returned by GetShowCmd.
    /// </summary>
    public int WindowState { get; set; }

    public override string ToString()
    {
        // One labelled field per line, with ShortcutPath reduced to its file name.
        return $"快捷方式: {Path.GetFileName(ShortcutPath)}\n" +
               $"目标: {TargetPath}\n" +
               $"参数: {Arguments}\n" +
               $"工作目录: {WorkingDirectory}\n" +
               $"图标: {IconPath} (索引:{IconIndex})\n" +
               $"描述: {Description}\n" +
               $"窗口状态: {WindowState}";
    }
}

// 使用示例类
public class ShellLinkExample
{
    /// <summary>
    /// Runs against fixed sample paths and ignores each helper's return value, so a failed step
    /// does not stop the next one.
    /// </summary>
    public static void RunExamples()
    {
        Console.WriteLine("=== ShellLink COM 对象创建快捷方式示例 ===\n");

        // 示例1: 创建桌面快捷方式
        string exePath = @"C:\Program Files\MyApp\MyApp.exe";
        string iconPath = @"C:\Program Files\MyApp\app.ico";

        Console.WriteLine("示例1: 在桌面创建快捷方式");
        ShellLinkHelper.CreateDesktopShortcut(
            exePath: exePath,
            shortcutName: "我的应用",
            arguments: null,
            iconPath: iconPath,
            description: "我的应用程序"
        );

        // 示例2: 创建带参数的快捷方式
        Console.WriteLine("\n示例2: 创建带启动参数的快捷方式");
        // Steps 5 and 6 reuse this shortcut.
        string shortcutPath = @"C:\Users\Public\Desktop\MyApp_Config.lnk";
        ShellLinkHelper.CreateShortcut(
            exePath: exePath,
            shortcutPath: shortcutPath,
            arguments: "--config --mode=advanced",
            iconPath: iconPath,
            description: "我的应用（高级配置模式）",
            workingDirectory: null,
            windowStyle: 3  // 最大化启动
        );

        // 示例3: 创建开始菜单快捷方式
        Console.WriteLine("\n示例3: 在开始菜单创建快捷方式");
        ShellLinkHelper.CreateStartMenuShortcut(
            exePath: exePath,
            shortcutName: "我的应用",
            arguments: null,
            iconPath: iconPath,
            description: "我的应用程序"
        );

        // 示例4: 批量创建快捷方式
        Console.WriteLine("\n示例4: 批量创建快捷方式");
        string[] paths = new string[]
        {
            @"C:\Users\Public\Desktop\MyApp1.lnk",
            @"C:\Users\Public\Desktop\MyApp2.lnk",
            Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\MyApp3.lnk"
        };

        ShellLinkHelper.CreateBatchShortcuts(
            exePath: exePath,
            shortcutPaths: paths,
            arguments: "--silent",
            iconPath: iconPath,
            description: "静默模式启动"
        );

        // 示例5: 读取快捷方式信息
        Console.WriteLine("\n示例5: 读取快捷方式信息");
        try
        {
            // If step 2 left no file, this throws and the catch below reports it.
            ShortcutInfo info = ShellLinkHelper.ReadShortcutInfo(shortcutPath);
            Console.WriteLine(info.ToString());
        }
        catch (Exception ex)
        {
            Console.WriteLine($"读取快捷方式信息失败: {ex.Message}");
        }

        // 示例6: 更新快捷方式
        Console.WriteLine("\n示例6: 更新快捷方式图标");
        // If step 2 left no file, this throws FileNotFoundException, which leaves RunExamples and
        // is reported by Main's catch.
        ShellLinkHelper.UpdateShortcut(
            shortcutPath: shortcutPath,
            newIconPath: @"C:\NewIcon.ico",
            newDescription: "更新后的描述"
        );

        Console.WriteLine("\n=== 示例执行完成 ===");
    }

    /// <summary>
    /// 创建常见应用程序的快捷方式
    /// </summary>
    public static void CreateCommonAppShortcuts()
    {
        Console.WriteLine("创建常见应用程序快捷方式...\n");

        // 创建Chrome快捷方式
        string chromePath = @"C:\Program Files\Google\Chrome\Application\chrome.exe";
        // Each app is linked only if its exe exists at this fixed location; the message after the
        // call prints whatever CreateDesktopShortcut returned.
        if (File.Exists(chromePath))
        {
            ShellLinkHelper.CreateDesktopShortcut(
                exePath: chromePath,
                shortcutName: "Google Chrome",
                arguments: "--new-window",
                iconPath: chromePath,
                description: "Google Chrome 浏览器"
            );
            Console.WriteLine("已创建 Chrome 快捷方式");
        }

        // 创建Notepad++快捷方式
        string notepadPlusPath = @"C:\Program Files\Notepad++\notepad++.exe";
        if (File.Exists(notepadPlusPath))
        {
            ShellLinkHelper.CreateDesktopShortcut(
                exePath: notepadPlusPath,
                shortcutName: "Notepad++",
                arguments: null,
                iconPath: notepadPlusPath,
                description: "Notepad++ 文本编辑器"
            );
            Console.WriteLine("已创建 Notepad++ 快捷方式");
        }

        // 创建VSCode快捷方式
        string vscodePath = @"C:\Users\%USERNAME%\AppData\Local\Programs\Microsoft VS Code\Code.exe";
        // Replaces %USERNAME% with the current account name to build the per-user install path.
        vscodePath = Environment.ExpandEnvironmentVariables(vscodePath);
        if (File.Exists(vscodePath))
        {
            ShellLinkHelper.CreateDesktopShortcut(
                exePath: vscodePath,
                shortcutName: "Visual Studio Code",
                arguments: null,
                iconPath: vscodePath,
                description: "Visual Studio Code 编辑器"
            );
            Console.WriteLine("已创建 VS Code 快捷方式");
        }
    }
}

// 主程序入口
class Program
{
    /// <summary>
    /// Runs all the examples, then creates one more shortcut that starts minimized (style 7). Any
    /// exception that escapes is printed with its stack trace, and the console waits for a key
    /// before closing.
    /// </summary>
    static void Main(string[] args)
    {
        try
        {
            // 运行示例
            ShellLinkExample.RunExamples();

            // 单个快捷方式创建示例（根据需求使用）
            string exePath = @"C:\MyApp\app.exe";
            string shortcutPath = @"C:\Users\Public\Desktop\MyApp.lnk";
            string iconPath = @"C:\MyApp\icon.ico";

            bool success = ShellLinkHelper.CreateShortcut(
                exePath: exePath,
                shortcutPath: shortcutPath,
                arguments: "--start --minimized",
                iconPath: iconPath,
                description: "我的应用程序",
                workingDirectory: null,
                windowStyle: 7  // 最小化启动
            );

            // On false, CreateShortcut has already printed the reason.
            if (success)
            {
                Console.WriteLine($"\n快捷方式创建成功！");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"错误: {ex.Message}");
            Console.WriteLine($"堆栈跟踪: {ex.StackTrace}");
        }

        Console.WriteLine("\n按任意键退出...");
        Console.ReadKey();
    }
}
