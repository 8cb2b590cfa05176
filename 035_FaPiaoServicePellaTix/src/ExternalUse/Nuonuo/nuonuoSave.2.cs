namespace FaPiaoService.PellaTix.ExternalUse.Nuonuo
{
    class nuonuoSave
    {
    }
}
