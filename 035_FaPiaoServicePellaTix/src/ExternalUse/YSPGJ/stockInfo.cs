/*
 * Declares YSPGJBase, an internal class with no members.
 */
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.ExternalUse.YSPGJ
{
    class YSPGJBase
    {


    }



}
