/*
 * Declares lookups for enterprise codes and for product and service codes. Each lookup is filtered
 * by a taxpayer number and a query string, and reports failure through an out error text.
 */
using System.Collections.Generic;
using PublicInterface.InterfaceModel;



namespace PublicInterface
{
    /// <summary>
    /// GetQyxxMx takes a Qyxx, the same element type GetQyxxList returns, so an entry from that
    /// list can be passed in to fetch its QyxxMx details.
    /// </summary>
    public interface QympZnbmInterface
    {
        
        /// <summary>
        /// 查询企业编码列表
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="cxtj"></param>
        /// <param name="qyxxs"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool GetQyxxList(string nsrsbh, string cxtj, out List<Qyxx> qyxxs, out string error);

        /// <summary>
        /// 查询编码详情
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="qyxx"></param>
        /// <param name="qyxxMx"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool GetQyxxMx(string nsrsbh, Qyxx qyxx, out QyxxMx qyxxMx, out string error);

        /// <summary>
        /// 查询商品服务简码列表
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="cxtj"></param>
        /// <param name="spbms"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool GetSpxxList(string nsrsbh, string cxtj, out List<Spbm> spbms, out string error);
        

    }
}
