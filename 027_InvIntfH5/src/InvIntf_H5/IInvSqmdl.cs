using System;
using System.Runtime.InteropServices;

namespace InvIntf_H5
{
    /// <summary>
    /// ICOM接口规范
    /// </summary>
    [Guid("89EFCFE0-67F5-4009-96DE-716EA611D66A")]
    public interface IInvSqmdl
    {
        /// <summary>
        /// 免登地址
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="ym">应用编码</param>
        [DispId(1)]
        string UrlSqmdl(string token,string ym);
    }
}
