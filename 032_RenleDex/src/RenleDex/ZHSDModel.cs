namespace RenleDex
{
    internal class ZHSDModel
    {
        /// <summary>
        /// 所得项收入
        /// </summary>
        public string srxSr { get; set; }

        /// <summary>
        /// 所得项说明
        /// </summary>
        public string srxMs { get; set; }

        /// <summary>
        /// 养老保险费累计
        /// </summary>
        public string zxkcJbyalbx { get; set; }

        /// <summary>
        /// 医疗保险费累计
        /// </summary>
        public string zxkcJbyilbx { get; set; }

        /// <summary>
        /// 失业保险费累计
        /// </summary>
        public string zxkcSybx { get; set; }

        /// <summary>
        /// 住房公积金累计
        /// </summary>
        public string zxkcZfgjj { get; set; }

        /// <summary>
        /// 年金累计
        /// </summary>
        public string qtkcNj { get; set; }

        /// <summary>
        /// 商业健康险累计
        /// </summary>
        public string qtkcSyjkbx { get; set; }

        /// <summary>
        /// 商业养老险累计
        /// </summary>
        public string qtkcSyylbx { get; set; }

        /// <summary>
        /// 其他累计
        /// </summary>
        public string qtkcQt { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string bz { get; set; }

        /// <summary>
        /// 减除费用
        /// </summary>
        public string jcfy { get; set; }

        /// <summary>
        /// 累进税率
        /// </summary>
        public string skjsSlykl { get; set; }

        /// <summary>
        /// 速算扣除数
        /// </summary>
        public string skjsSskcs { get; set; }

        /// <summary>
        /// 累计收入额
        /// </summary>
        public string ljsre { get; set; }

        /// <summary>
        /// 累计专项扣除
        /// </summary>
        public string ljzxkc { get; set; }

        /// <summary>
        /// 累计其他扣除
        /// </summary>
        public string ljqtkc { get; set; }

        /// <summary>
        /// 减免税额
        /// </summary>
        public string skjsJmse { get; set; }

        /// <summary>
        /// 累计减除费用
        /// </summary>
        public string ljjcfy { get; set; }

        /// <summary>
        /// 弥补亏损额
        /// </summary>
        public string skjsYnssde { get; set; }

        /// <summary>
        /// 应纳税额
        /// </summary>
        public string skjsYnse { get; set; }

        /// <summary>
        /// 允许扣除的税收优惠
        /// </summary>
        public string ljzxfjZnjy { get; set; }

        /// <summary>
        /// 享受减免
        /// </summary>
        public string ljzxfjJxjy { get; set; }

        /// <summary>
        /// 政府减免
        /// </summary>
        public string ljzxfjZfzj { get; set; }

        /// <summary>
        /// 政府代垫
        /// </summary>
        public string ljzxfjZfdklx { get; set; }

        /// <summary>
        /// 延缓扣除金额
        /// </summary>
        public string ljzxfjSylr { get; set; }

        /// <summary>
        /// 应缓征额
        /// </summary>
        public string ljzxfjYyezh { get; set; }

        /// <summary>
        /// 已缴纳税额
        /// </summary>
        public string skjsYjne { get; set; }

        /// <summary>
        /// 应补退税额
        /// </summary>
        public string skjsYbtse { get; set; }

        /// <summary>
        /// 以前年度累计扣除情况
        /// </summary>
        public string zykcdjee { get; set; }

        /// <summary>
        /// 所属期起
        /// </summary>
        public string ssqq { get; set; }

        /// <summary>
        /// 所属期止
        /// </summary>
        public string ssqz { get; set; }

        public string zjhm { get; set; }

        public string sbyf { get; set; }

        public string sbrs { get; set; }

        public string sblx { get; set; }

        public string sbzt { get; set; }

        public string sbxh { get; set; }

        public string sblsh { get; set; }

        public string jkzt { get; set; }

        public string sbxm = "0101";
    }
}
