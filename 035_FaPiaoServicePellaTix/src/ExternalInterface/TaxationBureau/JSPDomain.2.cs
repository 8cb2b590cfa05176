namespace FaPiaoService.PellaTix.ExternalInterface.TaxationBureau
{
    class JSPDomain
    {
        public JSPDomain()
        {
        }
    }
}
