/*
 * Numbers the kinds of tax device, with UNKNOW as the zero default.
 */
using FaPiaoService.PellaTix.Common;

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
