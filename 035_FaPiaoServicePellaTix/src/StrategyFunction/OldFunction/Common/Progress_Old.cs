/*
 * Progress hooks for older tasks: addProgress and endProgress return false for every input and
 * touch no state.
 */
namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction.Common

{
    public class Progress_Old
    {
        public static bool addProgress(string filename, string qysh, int type, int step, string remark, int sum = 0, string error = "")
        {
            return false;



        }
        public static bool endProgress(string filename, string qysh, int type, string error = "", string remark = "结束")
        {
            return false;

        }
    }
}
