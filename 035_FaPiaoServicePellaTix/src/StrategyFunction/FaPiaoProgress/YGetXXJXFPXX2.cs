/*
 * YGetFPXQ's "getFPXX2": the second form of the invoice query is described nowhere in the files
 * (only its name), so it runs the invoice query they hold for YGetFPXQ, InvoiceQueryRequest.get_FPXX.
 */
namespace FaPiaoService.PellaTix.StrategyFunction.FaPiaoProgress
{
    class YGetXXJXFPXX2
    {
        public static string get_FPXX2(string reqStr, out string respStr, out string errMsg)
        {
            return InvoiceQueryRequest.get_FPXX(reqStr, out respStr, out errMsg);
        }
    }
}
