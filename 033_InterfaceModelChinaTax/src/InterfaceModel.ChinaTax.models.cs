/*
 * Rows that the ChinaTax replies nest: a tax payment row (jkzt_value_result), a goods line
 * (hwlwxxDtoList) and the detail link of a pending invoice row (ckxq). Field names are the JSON keys.
 */
namespace InterfaceModel.ChinaTax
{
    public class jkzt_value_result
    {
        public string skssqQ = "";
        public string skssqZ = "";
        public string zsxmDm = "";
        public string zsxmMc = "";  // --税种
        public string zspmDm = "";  //--税目
        public string zspmMc = "";  // --税目
        public string skzlDm = "";
        public string skzlMc = "";
        public string sksxDm = "";
        public string sksxMc = "";
        public string skzt = "";  //纳税状态
        public string sjje = "";
        public string sk = "";  //税款
        public string sjrq1 = "";
        public string rkrq = "";
        public string pzzlDm = "";  //凭证种类
        public string pzzgDm = "";  //凭证字轨
        public string pzhm = ""; //凭证号码
        public string dzsphm = "";
        public string se = "";  //税额
    }

    public class hwlwxxDtoList
    {
        public string slv = "";
        public string hwlwmc = "";
        public string dwsldm = "";
        public string dwslmc = "";
        public string dwsldmText = "";
        public string hlsl = "";
        public string hldj = "";
        public string dj = "";
        public string je = "";
        public string xse = "";
        public string se = "";
        public string kce = "";
        public string ggxh = "";
        public string jldwmc = "";
        public string spbm = "";
        public string spmc = "";
        public string fpdm = "";
        public string fphm = "";
        public string pzBz = "";
    }

    /// <summary>
    /// 查看详情: the pending request a row opens, and its goods lines.
    /// </summary>
    public class ckxq
    {
        public string dksquuid = "";
        public hwmx_ hwmx = new hwmx_();
    }
}
