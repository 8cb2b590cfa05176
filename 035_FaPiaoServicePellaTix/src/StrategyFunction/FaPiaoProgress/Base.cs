/*
 * The answer codes of the FaPiaoProgress handlers: T + the code the 61617 route answers.
 */
namespace FaPiaoService.PellaTix.StrategyFunction.FaPiaoProgress
{
    class Base
    {
        public class Result
        {
            public const string T10000 = "10000";
            public const string T99 = "99";
            public const string T515001 = "515001";
            public const string T515002 = "515002";
            public const string T515003 = "515003";
        }
    }
}
