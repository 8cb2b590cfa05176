/*
 * Declares a login class that has no members.
 */
namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS.Login
{
    class LoginInterop
    {
    }
}
