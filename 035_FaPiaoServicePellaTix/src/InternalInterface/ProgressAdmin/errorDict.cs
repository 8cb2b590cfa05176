/*
 * Builds an error code string from a category in type ("1" to "6") and a detail in func. The
 * category appends a four-character prefix, and any unknown category appends "E999". A func of ""
 * then appends nothing, while any other func appends another "E999". The result is therefore four
 * or eight characters long, and the detail part only tells whether func was empty, never which
 * detail it was.
 */
namespace FaPiaoService.PellaTix.InternalInterface.ProgressAdmin
{
    /// <summary>
    /// 错误代码对照表
    /// E001录制
    /// E002Excel相关
    /// E003文件相关
    /// E004浏览器相关
    /// E005请求
    /// E006token相关
    /// </summary>
    public static class errorDict
    {
        /// <summary>
        /// Examples: ("3", "") gives "E003"; ("3", "x") gives "E003E999"; ("9", "") gives "E999";
        /// ("9", "x") gives "E999E999". A null type or func goes to the default branch of its
        /// switch, because a switch on a null string matches no case label.
        /// </summary>
        public static string getErroeCode(string type, string func)
        {
            // Starts empty so that each switch level appends its part in order, category first.
            string code = "";
            switch (type)
            {
                //录制
                case "1":
                    code += "E001";
                    // Only the empty string has its own case here, so every non-empty func,
                    // whatever its text, falls to default.
                    switch (func)
                    {
                        //找不到元素
                        case "":
                            code += "";
                            break;
                        default:
                            code += "E999";
                            break;
                    }
                    break;
                //Excel相关
                case "2":
                    code += "E002";
                    switch (func)
                    {
                        //找不到元素
                        case "":
                            code += "";
                            break;
                        default:
                            code += "E999";
                            break;
                    }
                    break;
                //文件相关
                case "3":
                    code += "E003";
                    switch (func)
                    {
                        //无权限
                        case "":
                            code += "";
                            break;
                        default:
                            code += "E999";
                            break;
                    }
                    break;
                //浏览器相关
                case "4":
                    code += "E004";
                    switch (func)
                    {
                        //未找到
                        case "":
                            code += "";
                            break;
                        default:
                            code += "E999";
                            break;
                    }
                    break;
                //请求
                case "5":
                    code += "E005";
                    switch (func)
                    {
                        //超时
                        case "":
                            code += "";
                            break;
                        default:
                            code += "E999";
                            break;
                    }
                    break;
                //token相关
                case "6":
                    code += "E006";
                    switch (func)
                    {
                        //失效
                        case "":
                            code += "";
                            break;
                        default:
                            code += "E999";
                            break;
                    }
                    break;
                // Unknown categories still run the detail switch, so the result still depends on
                // whether func is empty.
                default:
                    code += "E999";
                    switch (func)
                    {
                        //失效
                        case "":
                            code += "";
                            break;
                        default:
                            code += "E999";
                            break;
                    }
                    break;


            }
            return code;
        }
    }
}
