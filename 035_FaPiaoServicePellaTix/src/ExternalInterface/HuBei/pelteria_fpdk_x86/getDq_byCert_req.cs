/*
 * Request carrying the certificate value used to look up a region.
 */
namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86
{
    public class getDq_byCert_req
    {
        public string Cert;
    }
}
