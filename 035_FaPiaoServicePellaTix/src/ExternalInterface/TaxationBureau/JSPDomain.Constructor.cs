/*
 * Gives JSPDomain a public parameterless constructor that does no setup of its own.
 */
namespace FaPiaoService.PellaTix.ExternalInterface.TaxationBureau
{
    partial class JSPDomain
    {
        public JSPDomain()
        {
        }
    }
}
