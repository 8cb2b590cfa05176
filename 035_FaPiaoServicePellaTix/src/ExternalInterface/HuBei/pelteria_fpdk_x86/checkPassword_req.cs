/*
 * Request carrying a password value for a password check.
 */
namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86
{
    public class checkPassword_req
    {
        public string passwrod;
    }
}
