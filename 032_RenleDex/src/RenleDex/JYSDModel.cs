/*
 * Holds one operating-income row as strings, returned by GetOperatingIncomeList and uploaded in
 * the jysd list of each monthly OuterSBXXModel. Newtonsoft writes the property names unchanged as
 * JSON keys, so renaming a property changes the uploaded format.
 */
namespace RenleDex
{
    internal class JYSDModel
    {
        public string srze { get; set; }

        public string cbfyje { get; set; }

        public string lrze { get; set; }

        public string mbyqndksje { get; set; }

        public string zxkcjbylbxf1 { get; set; }

        public string zxkcjbylbxf { get; set; }

        public string zxkcSybx { get; set; }

        public string zxkcZfgjj { get; set; }

        public string zykcdgrjzzc { get; set; }

        public string zjhm { get; set; }

        public string yfqddqtkcqt { get; set; }

        public string hhqyhhrfpbl { get; set; }

        public string tzzjcfy { get; set; }

        public string hxzgyjse { get; set; }

        public string ynssde { get; set; }

        public string zxkchj { get; set; }

        /// <summary>
        /// 应纳税所得率
        /// </summary>
        public string yssdl { get; set; }

        /// <summary>
        /// 速算扣除数
        /// </summary>
        public string sskcs { get; set; }

        /// <summary>
        /// 应补（退）税额
        /// </summary>
        public string ybtse { get; set; }

        /// <summary>
        /// 应纳税额
        /// </summary>
        public string ynse { get; set; }

        /// <summary>
        /// 减免税额
        /// </summary>
        public string jmse { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public string sl1 { get; set; }

        /// <summary>
        /// The fields sbyf through sblsh, and jkzt, also appear on ZHSDModel and LWBCModel.
        /// </summary>
        public string sbyf { get; set; }

        public string sbrs { get; set; }

        public string sblx { get; set; }

        public string sbzt { get; set; }

        public string sbxh { get; set; }

        public string sblsh { get; set; }

        /// <summary>
        /// wageId also appears on JYSDJMXZModel, the other list that the same call returns.
        /// </summary>
        public string wageId { get; set; }

        public string jkzt { get; set; }
    }
}
