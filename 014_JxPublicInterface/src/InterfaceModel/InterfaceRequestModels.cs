/*
 * Plain data holders for the invoice interfaces. FPGXReqModel carries one invoice's status update,
 * FPReqQueryModel the filters of an invoice query, FPInfoQueryModel one row of a query result, and
 * WorkStateQuery the flags, times and results of a work-state query. Every value is a string
 * exposed through a get/set property over a private field named after it with a trailing 1.
 * Nothing here parses, validates or converts any value, and the four classes do not reference each
 * other.
 */
namespace JxPublicInterface.InterfaceModel
{
    /// <summary>
    /// 发票信息更新状态请求参数
    /// </summary>
    public class FPGXReqModel
    {
        /// <summary>
        /// These backing fields have no initializer, so each property reads null until it is set.
        /// The public fields se and fplx further down start as string.Empty instead, so code that
        /// tests for a missing value here must handle both null and empty.
        /// </summary>
        string fpdm1;

        /// <summary>
        /// Renaming a property changes its public name, which any name-based or reflection-based
        /// mapping of these models would see.
        /// </summary>
        public string fpdm
        {
            get { return fpdm1; }
            set { fpdm1 = value; }
        }
        string fphm1;

        public string fphm
        {
            get { return fphm1; }
            set { fphm1 = value; }
        }
        string kprq1;

        public string kprq
        {
            get { return kprq1; }
            set { kprq1 = value; }
        }
        string gxzt1;

        public string gxzt
        {
            get { return gxzt1; }
            set { gxzt1 = value; }
        }
        /// <summary>
        /// yxse is a property while se, the invoice tax per its own comment, is a public field.
        /// Both are plain strings, and nothing checks them against each other.
        /// </summary>
        string yxse1;

        public string yxse
        {
            get { return yxse1; }
            set { yxse1 = value; }
        }
        /// <summary>
        /// 发票税额
        /// </summary>
        public string se = string.Empty;

        /// <summary>
        /// 发票类型
        /// </summary>
        public string fplx = string.Empty;
    }

    /// <summary>
    /// 发票状态信息查询返回model
    /// </summary>
    public class WorkStateQuery
    {
        /// <summary>
        /// All nine backing fields are declared together and default to null. Each property below
        /// only passes its value through.
        /// </summary>
        string tjFlag1;
        string qmFlag1;
        string qxFlag1;
        string dqssq1;
        string sqtjsj1;
        string tjwcsj1;
        string qrqmsj1;
        string tjjg1;
        string qrqmtjjg1;

        /// <summary>
        /// 统计标志
        /// </summary>
        public string tjFlag
        {
            // Flags are strings, so whatever values the interface uses are kept as they are, and
            // any comparison against expected values is left to the caller.
            get { return tjFlag1; }
            set { tjFlag1 = value; }
        }
        /// <summary>
        /// 确认无票标志
        /// </summary>
        public string qmFlag
        {
            get { return qmFlag1; }
            set { qmFlag1 = value; }
        }
        /// <summary>
        /// 确认销项无票标志
        /// </summary>
        public string qxFlag
        {
            get { return qxFlag1; }
            set { qxFlag1 = value; }
        }
        /// <summary>
        /// 当前申报期
        /// </summary>
        public string dqssq
        {
            get { return dqssq1; }
            set { dqssq1 = value; }
        }
        /// <summary>
        /// 统计启动时间
        /// </summary>
        public string sqtjsj
        {
            // The start and completion times are kept as text. Comparing them or working out a
            // duration requires the caller to parse them.
            get { return sqtjsj1; }
            set { sqtjsj1 = value; }
        }
        /// <summary>
        /// 统计发票完成时间
        /// </summary>
        public string tjwcsj
        {
            get { return tjwcsj1; }
            set { tjwcsj1 = value; }
        }
        /// <summary>
        /// 确认无票时间
        /// </summary>
        public string qrqmsj
        {
            get { return qrqmsj1; }
            set { qrqmsj1 = value; }
        }
        /// <summary>
        /// 统计结果
        /// </summary>
        public string tjjg
        {
            get { return tjjg1; }
            set { tjjg1 = value; }
        }
        /// <summary>
        /// 确认无票结果
        /// </summary>
        public string qrqmtjjg
        {
            get { return qrqmtjjg1; }
            set { qrqmtjjg1 = value; }
        }
    }

    /// <summary>
    /// 发票查询接口请求参数
    /// </summary>
    public class FPReqQueryModel
    {
        /// <summary>
        /// Every filter defaults to null. Whether an unset filter is left out of a request is
        /// decided by the code that builds the request, not here.
        /// </summary>
        string fpdm1;

        public string fpdm
        {
            get { return fpdm1; }
            set { fpdm1 = value; }
        }
        string fphm1;

        public string fphm
        {
            get { return fphm1; }
            set { fphm1 = value; }
        }
        string kprqq1;

        /// <summary>
        /// kprqq and kprqz are independent strings, with no check that they form a valid or ordered
        /// pair.
        /// </summary>
        public string kprqq
        {
            get { return kprqq1; }
            set { kprqq1 = value; }
        }
        string kprqz1;

        public string kprqz
        {
            get { return kprqz1; }
            set { kprqz1 = value; }
        }
        /// <summary>
        /// 销方识别号
        /// </summary>
        string xfsbh1;

        /// <summary>
        /// The doc comment above sits on the private xfsbh1 field rather than on this property, so
        /// tools that show a property's documentation show none for xfsbh. The same holds for glzt,
        /// fpzt and fplx below.
        /// </summary>
        public string xfsbh
        {
            get { return xfsbh1; }
            set { xfsbh1 = value; }
        }
        string gxzt1;

        public string gxzt
        {
            get { return gxzt1; }
            set { gxzt1 = value; }
        }
        string rzzt1;

        public string rzzt
        {
            get { return rzzt1; }
            set { rzzt1 = value; }
        }
        /// <summary>
        /// 红冲状态
        /// </summary>
        string glzt1;

        public string glzt
        {
            get { return glzt1; }
            set { glzt1 = value; }
        }
        /// <summary>
        /// 发票状态
        /// </summary>
        string fpzt1;

        public string fpzt
        {
            get { return fpzt1; }
            set { fpzt1 = value; }
        }
        /// <summary>
        /// 发票类型
        /// </summary>
        string fplx1;

        public string fplx
        {
            get { return fplx1; }
            set { fplx1 = value; }
        }
    }

    /// <summary>
    /// 发票查询接口返回model
    /// </summary>
    public class FPInfoQueryModel
    {
        /// <summary>
        /// A result row has the same shape as the other models: string properties over
        /// null-initialised fields, so any property never assigned reads null.
        /// </summary>
        string fpdm1;

        public string fpdm
        {
            get { return fpdm1; }
            set { fpdm1 = value; }
        }

        string fphm1;

        public string fphm
        {
            get { return fphm1; }
            set { fphm1 = value; }
        }
        string fplx1;

        public string fplx
        {
            get { return fplx1; }
            set { fplx1 = value; }
        }
        string kprq1;

        public string kprq
        {
            get { return kprq1; }
            set { kprq1 = value; }
        }
        string nsrsbh1;

        public string nsrsbh
        {
            get { return nsrsbh1; }
            set { nsrsbh1 = value; }
        }
        string xfnsrmc1;

        public string xfnsrmc
        {
            get { return xfnsrmc1; }
            set { xfnsrmc1 = value; }
        }
        string xfsbh1;

        public string xfsbh
        {
            get { return xfsbh1; }
            set { xfsbh1 = value; }
        }
        /// <summary>
        /// fpje, fpse and yxse are strings. Summing or comparing them means parsing first, and
        /// nothing here guarantees they hold numbers.
        /// </summary>
        string fpje1;

        public string fpje
        {
            get { return fpje1; }
            set { fpje1 = value; }
        }
        string fpse1;

        public string fpse
        {
            get { return fpse1; }
            set { fpse1 = value; }
        }
        string yxse1;

        public string yxse
        {
            get { return yxse1; }
            set { yxse1 = value; }
        }
        string fpzt1;

        public string fpzt
        {
            get { return fpzt1; }
            set { fpzt1 = value; }
        }
        string gxzt1;

        public string gxzt
        {
            get { return gxzt1; }
            set { gxzt1 = value; }
        }
        string gxsj1;

        public string gxsj
        {
            get { return gxsj1; }
            set { gxsj1 = value; }
        }
        string rzzt1;

        public string rzzt
        {
            get { return rzzt1; }
            set { rzzt1 = value; }
        }
        string rzlx1;

        public string rzlx
        {
            get { return rzlx1; }
            set { rzlx1 = value; }
        }
        string xxly1;

        public string xxly
        {
            get { return xxly1; }
            set { xxly1 = value; }
        }
        /// <summary>
        /// glzt also appears in FPReqQueryModel, where its comment calls it the red-reversal
        /// status. The classes are not linked, so matching a filter value to a result value is left
        /// to callers.
        /// </summary>
        string glzt1;

        public string glzt
        {
            get { return glzt1; }
            set { glzt1 = value; }
        }
    }
}
