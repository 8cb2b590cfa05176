/*
 * RunSate.dll (the run-state INI) is written through the suite's shared INI class; this name is the one this part's files use.
 */
namespace Common
{
    class IniFile : FaPiaoService.PellaTix.CommonBase.Config.IniFile
    {
        public IniFile(string fileName) : base(fileName)
        {
        }
    }
}
