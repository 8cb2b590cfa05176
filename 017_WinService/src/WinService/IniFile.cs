/*
 * The INI files of this program (ProDownload.INI, ...) are read and written by the suite's shared
 * INI class; this name is the one the program's files use.
 */
namespace WinService
{
    class IniFile : FaPiaoService.PellaTix.CommonBase.Config.IniFile
    {
        public IniFile(string fileName) : base(fileName)
        {
        }
    }
}
