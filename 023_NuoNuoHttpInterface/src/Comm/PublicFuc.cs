/*
 * Converts an invoice-kind code between its letter form and its numeric form, with one static
 * method for each direction over the same five pairs. Each method rewrites its ref argument in
 * place and returns whether the value was recognised, so callers should test the result before
 * trusting the string. An unrecognised value stays as it was and yields false, and any converted
 * value converts back to its starting value.
 */
namespace NuoNuo_Http_Interface.Comm
{
    public class PublicFuc
    {
        /// <summary>
        /// 将字母发票转为数字
        /// </summary>
        /// <param name="fpzl"></param>
        /// <returns></returns>
        public static bool ChangeFPZLDM(ref string fpzl)
        {
            bool result = true;
            // Matching is exact and case-sensitive, so "S" is rejected, and null also falls
            // through to default.
            switch (fpzl)
            {
                case "s":
                    fpzl = "0";
                    break;
                case "c":
                    fpzl = "2";
                    break;
                case "r":
                    fpzl = "41";
                    break;
                case "p":
                    fpzl = "51";
                    break;
                case "b":
                    fpzl = "52";
                    break;
                default:
                    {
                        result = false;
                    }
                    break;
            }
            return result;
        }
        /// <summary>
        /// 将数字发票转化为字母
        /// </summary>
        /// <param name="fpzl"></param>
        /// <returns></returns>
        public static bool ChangeFPZLLetter(ref string fpzl)
        {
            bool result = true;
            // For example, "41" becomes "r", and ChangeFPZLDM turns that back into "41".
            switch (fpzl)
            {
                case "0":
                    fpzl = "s";
                    break;
                case "2":
                    fpzl = "c";
                    break;
                case "41":
                    fpzl = "r";
                    break;
                case "51":
                    fpzl = "p";
                    break;
                case "52":
                    fpzl = "b";
                    break;
                default:
                    {
                        result = false;
                    }
                    break;
            }
            return result;
        }

    }
}
