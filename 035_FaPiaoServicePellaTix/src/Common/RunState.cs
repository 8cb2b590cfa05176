/*
 * Describes an update run: StartType picks when it starts, RunState numbers its stages, and each
 * bool-returning delegate is a hook for one stage.
 */
namespace FaPiaoService.PellaTix.Common
{
    public enum StartType
    {
        NoStart = 0x00,
        UpNow = 0x01,
        NextReplace = 0x02,
    }
    /// <summary>
    /// Values rise by one per stage, from NoBegin at 0 to OK at 0x0A, which is 10.
    /// </summary>
    public enum RunState
    {
        NoBegin = 0x00,
        NoUp = 0x01,
        BeforeStart = 0x02,
        download = 0x03,
        ZipMd5 = 0x04,
        UnZip = 0x05,
        MainFileMd5 = 0x06,
        KillExe = 0x07,
        replace = 0x08,
        AfterStart = 0x09,
        OK = 0x0A,

    }
    /// <summary>
    /// 升级前执行方法
    /// </summary>
    /// <returns></returns>
    public delegate bool BeforeStart();
    /// <summary>
    /// 下载md5
    /// </summary>
    /// <returns></returns>
    public delegate bool FileMd5();
    /// <summary>
    /// 杀掉进程
    /// </summary>
    /// <returns></returns>
    public delegate bool KillExe();
    /// <summary>
    /// 安装或替换文件
    /// </summary>
    /// <returns></returns>
    public delegate bool replace();
    /// <summary>
    /// 升级后执行方法
    /// </summary>
    /// <returns></returns>
    public delegate bool AfterStart();
}
