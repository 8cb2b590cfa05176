/*
 * Describes a single item line of the notice using strings only, with each property passing
 * straight through to its private field without parsing. Quantity, unit price, amount, tax rate
 * and tax are not computed from one another, so a caller that changes one must update the related
 * values itself.
 */
namespace PublicInterface.InterfaceModel
{
    public class FPRedXXItemMx
    {
        /// <summary>
        /// All fields start null and nothing here supplies defaults, so an unset number-like value
        /// stays null rather than zero.
        /// </summary>
        private string fphxz1;
        private string xmmc1;
        private string jldw1;
        private string ggxh1;
        private string xmdj1;
        private string xmje1;
        private string xmsl1;
        private string kce1;
        private string sl1;
        private string se1;
        private string spbm1;
        private string qyzxbm1;
        /// <summary>
        /// The preferential policy flag and its content text are independent strings, so nothing
        /// here requires yhzcnr to be set when sfyhzc is, or clears it when sfyhzc is not.
        /// </summary>
        private string sfyhzc1;
        private string yhzcnr1;
        /// <summary>
        /// lslbs is likewise stored unchecked and is never compared with the sl rate.
        /// </summary>
        private string lslbs1;
        /// <summary>
        /// 发票行性质
        /// </summary>
        public string fphxz { get => fphxz1; set => fphxz1 = value; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string xmmc { get => xmmc1; set => xmmc1 = value; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string jldw { get => jldw1; set => jldw1 = value; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ggxh { get => ggxh1; set => ggxh1 = value; }
        /// <summary>
        /// 项目单价
        /// </summary>
        public string xmdj { get => xmdj1; set => xmdj1 = value; }
        /// <summary>
        /// 项目金额
        /// </summary>
        public string xmje { get => xmje1; set => xmje1 = value; }
        /// <summary>
        /// 项目数量
        /// </summary>
        public string xmsl { get => xmsl1; set => xmsl1 = value; }
        /// <summary>
        /// 扣除额
        /// </summary>
        public string kce { get => kce1; set => kce1 = value; }
        /// <summary>
        /// 税率
        /// </summary>
        public string sl { get => sl1; set => sl1 = value; }
        /// <summary>
        /// 税额
        /// </summary>
        public string se { get => se1; set => se1 = value; }
        /// <summary>
        /// 商品编码
        /// </summary>
        public string spbm { get => spbm1; set => spbm1 = value; }
        /// <summary>
        /// 企业自行编码
        /// </summary>
        public string qyzxbm { get => qyzxbm1; set => qyzxbm1 = value; }
        /// <summary>
        /// 商品和服务是否享受优惠政策
        /// </summary>
        public string sfyhzc { get => sfyhzc1; set => sfyhzc1 = value; }
        /// <summary>
        /// 优惠政策内容
        /// </summary>
        public string yhzcnr { get => yhzcnr1; set => yhzcnr1 = value; }
        /// <summary>
        /// 零税率标识
        /// </summary>
        public string lslbs { get => lslbs1; set => lslbs1 = value; }
    }
}
