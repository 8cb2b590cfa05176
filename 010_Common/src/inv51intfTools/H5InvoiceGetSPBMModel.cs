/*
 * Describes one item of goods sent to the tax-code lookup; Json.NET serializes each property with
 * its own name as the JSON key.
 */
using System;

namespace inv51intfTools
{
    public class H5InvoiceGetSPBMModel
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        public String name { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public String dw { get; set; }
        /// <summary>
        ///  规格型号
        /// </summary>
        public String ggxh { get; set; }


    }
}
