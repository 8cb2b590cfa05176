/*
 * Bundles one invoice request: the hddz string, one FpkjxxFptxx_Dp header and an array of
 * FpkjxxXmxxs line items, each behind a plain get/set property with no checks.
 */
using System;
using System.Xml.Serialization;

namespace InvIntf_H5
{
    public class FpkjxxParam_Dp
    {
        #region 成员变量
        private String _hddz;
        private FpkjxxFptxx_Dp _fpkjxx_fptxx;
        /// <summary>
        /// The line-item array is held by reference and is null until assigned, and an empty array
        /// is accepted as well.
        /// </summary>
        private FpkjxxXmxxs[] _fpkjxx_xmxxs;
        #endregion
        #region 属性

        public String hddz
        {
            get { return _hddz; }
            set { _hddz = value; }
        }
        /// <summary>
        /// 发票信息
        /// </summary>
        public FpkjxxFptxx_Dp fpkjxx_fptxx
        {
            get { return _fpkjxx_fptxx; }
            set { _fpkjxx_fptxx = value; }
        }
		
        /// <summary>
        /// 发票详细信息
        /// </summary>
        public FpkjxxXmxxs[] fpkjxx_xmxxs
        {
            get { return _fpkjxx_xmxxs; }
            set { _fpkjxx_xmxxs = value; }
        }
        #endregion
    }
}
