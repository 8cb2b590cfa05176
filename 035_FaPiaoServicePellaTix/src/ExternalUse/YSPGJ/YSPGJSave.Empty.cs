namespace FaPiaoService.PellaTix.ExternalUse.YSPGJ
{
    partial class YSPGJSave
    {
    }
}
