/*
 * Declares an internal class in the invoice-fetching namespace that has no fields or methods.
 */
using FaPiaoService.PellaTix.ExternalUse;
using FaPiaoService.PellaTix.InternalInterface.OutApi;
using static FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progressAdmin;
namespace FaPiaoService.PellaTix.InternalInterface.GetFpxxAdmin
{
    class getXXfp
    {

    }
}
