/*
 * Device kinds with fixed codes; UNKNOW is zero, the default.
 */
namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    public enum DeviceType
    {
        UNKNOW = 0,
        JSP = 1,
        SKP = 2,
        SWUKEY = 3,
        UKEY = 4
    }
}
