/*
 * Writes plain and generic Log and Debug entries under "Http" ten times, a second apart, on a
 * background task. Meanwhile log() spins on a flag that the task sets at the end, so the test
 * returns true after about ten seconds.
 */
using FaPiaoService.PellaTix.CommonBase;
using System.Threading;
using System.Threading.Tasks;

namespace FaPiaoService.UnitTest
{
    public class LogHelperTest
    {
        public static bool StartTest()
        {
            if (!log()) return false;
            return true;
        }
        public static bool log()
        {
            bool resoult = false;
            Task.Factory.StartNew(() =>
            {
                for (int i = 0; i < 10; i++)
                {
                    LogHelper.Log("Http", "sadasdasdas");
                    LogHelper.Log<LogHelperTest>("Http", "ccccccccccc");
                    LogHelper.Debug("Http", "aaaaaaaaaaaa");
                    LogHelper.Debug<LogHelperTest>("Http", "sssssssssss");
                    Thread.Sleep(1000);
                }
                resoult = true;
            });
            while (!resoult)
            { 
            
            }
            return true;
        }
    }
}
