/*
 * Request bodies of the deduction (jx/client/cert/select) and non-deduction (jx/client/cert/NDselect)
 * selection calls, in the shape of TSFPGX: a service number and the selected invoices.
 */
namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel
{
    class DKFPGX
    {
        public string typeOfService { get; set; }
        public DKFPGXItem[] data { get; set; }
    }

    class DKFPGXItem
    {
        public string fpdm { get; set; }
        public string fphm { get; set; }
        public string kprq { get; set; }
        public string gxzt { get; set; }
        public string yxse { get; set; }
    }

    class BdkFPGX
    {
        public string typeOfService { get; set; }
        public DKFPGXItem[] data { get; set; }
    }
}
