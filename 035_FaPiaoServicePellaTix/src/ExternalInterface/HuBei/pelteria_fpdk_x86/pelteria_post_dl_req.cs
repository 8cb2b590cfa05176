/*
 * Download request that also carries the region code through RequestFather.
 */
namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86
{
    public class pelteria_post_dl_req : RequestFather
    {
        public string dl_url;
        public string webforms;
        public string filepath;
    }

}
