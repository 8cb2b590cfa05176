/*
 * Abstract AppManager whose downloadType getter reports DownloadType.SingleFile, leaving the rest
 * of the manager behaviour to AppManager and its subclasses.
 */
namespace FaPiaoService.PellaTix.Common
{
    /// <summary>
    /// 单文件控件管理抽象(*.dll)
    /// </summary>
    abstract class SingleFileManager : AppManager
    {
        #region 属性
        public override DownloadType downloadType
        {
            get { return DownloadType.SingleFile; }
        }
        #endregion
    }
}
