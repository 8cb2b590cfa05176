/*
 * Exercises LogHelper's Log and Debug overloads from a background task, writing four entries per
 * round for ten rounds spaced one second apart.
 */
using FaPiaoService.PellaTix.CommonBase;
using System.Threading.Tasks;

namespace FaPiaoService.UnitTest
{
    public class LogHelperTest
    {
        public static bool StartTest()
        {
            if (!log())
                return false;



            return true;
        }

        public static bool log()
        {
            bool resoult = false;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                for (int i = 0; i < 10; i++)
                {
                    LogHelper.Log("Http", string.Format("sadasdasdas"));
                    LogHelper.Log<LogHelperTest>("Http",string.Format("ccccccccccc"));
                    LogHelper.Debug("Http", string.Format("aaaaaaaaaaaa"));
                    LogHelper.Debug<LogHelperTest>("Http", string.Format("sssssssssss"));
                    System.Threading.Thread.Sleep(1000);
                }
                resoult = true;
            });

            // Spins until the task sets resoult, so log returns true only after about ten seconds
            // of logging have finished.
            while (!resoult)
            { }
            return true;

        }
    }
}
