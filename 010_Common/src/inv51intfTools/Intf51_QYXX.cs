/*
 * Defines the reply shapes Json.NET fills for the company prefix search and the company detail
 * lookup, so property names must match the service's JSON keys exactly.
 */
using System;

namespace inv51intfTools
{
    ///	<summary>
    /// 51企业信息模糊查询返回值
    ///	</summary>
    /// 
    public class Intf51_QYXX_MCDM
    {
        /// <summary>
        ///  企业名称
        /// </summary>
        public String qymc { get; set; }
        /// <summary>
        ///  企业代码
        /// </summary>
        public String qydm { get; set; }
    }

    /// <summary>
    /// 企业明细查询返回值
    /// </summary>
    public class QyInfo_MX
    {
        public String qymc { get; set; }
        public String dzdh { get; set; }
        public String qysh { get; set; }
        public String yhzh { get; set; }
    }
}
