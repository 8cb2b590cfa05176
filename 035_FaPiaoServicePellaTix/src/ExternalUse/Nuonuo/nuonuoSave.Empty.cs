namespace FaPiaoService.PellaTix.ExternalUse.Nuonuo
{
    partial class nuonuoSave
    {
    }
}
