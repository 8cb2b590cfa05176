/*
 * Three-way record of tax device insertion, with Unkown as default.
 */
namespace FaPiaoService.PellaTix.InternalInterface
{
    internal enum TaxDeviceInserted
    {
        Unkown,
        Inserted,
        NotInserted
    }
}
