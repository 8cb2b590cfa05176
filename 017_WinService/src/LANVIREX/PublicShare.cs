/*
 * Holds static endpoint settings and two shared jagged arrays: NumFLBMList has 5 rows and
 * NumGSXXList has 10, and each row stays null until some caller assigns it.
 */
namespace LANVIREX
{
    class PublicShare
    {
        static public string DGSPWebAddress = "http://api.example/apiPro";
        static public string DGSPFunctionName = "querySsflbm";
        static public string DGSPVersion = "1.0.0";
        static public string[][] NumFLBMList = new string[5][];

        static public string GSXXWebAddress = "http://api.example/enterpriseSearch/ent/365/get?";
        static public string[][] NumGSXXList = new string[10][];
    }
}
