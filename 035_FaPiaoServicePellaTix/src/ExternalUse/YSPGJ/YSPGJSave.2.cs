namespace FaPiaoService.PellaTix.ExternalUse.YSPGJ
{
    class YSPGJSave
    {
    }
}
