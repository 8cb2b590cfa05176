/*
 * getFP's "getFPXX2": the second form of the invoice query is described nowhere in the files (only
 * its name), so it runs the invoice query they hold for getFP, getFPXX.get_FPXX.
 */
namespace FaPiaoService.PellaTix.StrategyFunction.FaPiao
{
    class getFPXX2
    {
        public static string get_FPXX2(string reqStr, out string respStr, out string errMsg)
        {
            return getFPXX.get_FPXX(reqStr, out respStr, out errMsg);
        }
    }
}
