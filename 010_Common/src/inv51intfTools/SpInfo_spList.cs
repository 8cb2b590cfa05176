/*
 * Describes the tax-code lookup reply: one SpInfo_spList per item of goods, holding name, ggxh and
 * dw, with the matching classification codes in codeList. All values are kept as strings, so
 * callers must parse numbers such as slv themselves.
 */
using System;
using System.Collections.Generic;

namespace inv51intfTools
{
    public class SpInfo_spList
    {
        /// <summary>
        ///  商品名称
        /// </summary>
        public String name { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public String ggxh { get; set; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public String dw { get; set; }


        /// <summary>
        /// Null when the reply has no codeList key; otherwise the list may hold several candidate
        /// codes for one item.
        /// </summary>
        public List<SpInfo_spbmList> codeList { get; set; }


        /// <summary>
        /// Declared inside SpInfo_spList, so code outside it refers to this type as
        /// SpInfo_spList.SpInfo_spbmList.
        /// </summary>
        public class SpInfo_spbmList
        {
            /// <summary>
            ///  编码
            /// </summary>
            public String code { get; set; }
            /// <summary>
            /// 优惠政策标识
            /// </summary>
            public String percent { get; set; }
            /// <summary>
            /// 商品全称
            /// </summary>
            public String name { get; set; }
            /// <summary>
            /// 金盘税率
            /// </summary>
            public String slv { get; set; }

            /// <summary>
            /// 检索关键字
            /// </summary>
            public String gjz { get; set; }
            /// <summary>
            /// 商品类型说明
            /// </summary>
            public String sm { get; set; }
            /// <summary>
            /// 增值税特殊管理
            /// </summary>
            public String zzstsgl { get; set; }
            /// <summary>
            /// 分类简称
            /// </summary>
            public String flbmjc { get; set; }
            /// <summary>
            /// 货最新
            /// </summary>
            public String hzx { get; set; }
            /// <summary>
            /// 可用状态
            /// </summary>
            public String kyzt { get; set; }



        }

    }



}
