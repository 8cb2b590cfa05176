/*
 * Declares an empty class with no members.
 */
using Common;
using Newtonsoft.Json.Linq;

namespace FPCY_Interface.FPCheck.CheckHttpFile
{
    class Hb_Invoice_Check
    {
    }
}
