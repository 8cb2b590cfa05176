/*
 * Status codes NORDEREXClass answers with; 31000 is the code NNYDZClass.Login puts in errMsg when a
 * captcha is wanted, and 10000 the one its getQYXX reply carries for success.
 */
namespace RenleDex
{
    enum ReturnCode
    {
        成功 = 10000,
        提示验证码 = 31000,
        参数不存在 = 40000,
        未知异常 = 50000
    }
}
