/*
 * Wraps four red-invoice application calls to the remote service. Each call builds a JSON request
 * body and passes it, with a fixed method name, to RequestHttpData.HttpResponseData. It returns
 * that call's success flag and hands back its msg builder. Submit and download serialize a model
 * object with Newtonsoft.Json, while upload and cancel assemble the JSON text from four strings.
 * No state is kept between calls, so they can be made in any order.
 */
using Saas_H5_Interface.H5_Saas.SaaSJsonModel;
using System.Text;

namespace Saas_H5_Interface.H5_Saas.SaaSHttpFile
{
    class H5_Invoice_Red_Req
    {
        /// <summary>
        /// 红字信息表申请确认单接口 h5.redInvoiceApplication.submit
        /// </summary>
        /// <param name="redInvoice"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool RedInvoiceApplication_Submit(H5_RedInvoice_Submit redInvoice, out StringBuilder msg)
        {
            msg = new StringBuilder();

            // The request body is whatever Newtonsoft.Json produces for the model with default
            // settings; nothing else is added.
            string PostData = Newtonsoft.Json.JsonConvert.SerializeObject(redInvoice);

            return RequestHttpData.HttpResponseData("h5.redInvoiceApplication.submit", PostData, out msg, true);
        }

        /// <summary>
        /// 红字信息表申请单上传接口 h5.redInvoiceApplication.upload
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="xxblsh"></param>
        /// <param name="czlx"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool RedInvoiceApplication_Upload(string nsrsbh, string fjh, string xxblsh, string czlx, out StringBuilder msg)
        {
            msg = new StringBuilder();

            // Each value is placed between quotes exactly as given. For example, nsrsbh "A1", fjh
            // "0", xxblsh "X" and czlx "1" give {"nsrsbh":"A1","fjh":"0","xxblsh":"X","czlx":"1"}.
            string PostData = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"xxblsh\":\"" + xxblsh + "\",\"czlx\":\"" + czlx + "\"}";


            return RequestHttpData.HttpResponseData("h5.redInvoiceApplication.upload", PostData, out msg, true);
        }

        /// <summary>
        /// 红字信息表申请单作废接口 h5.redInvoiceApplication.cancel
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="xxblsh"></param>
        /// <param name="xxbbh"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool RedInvoiceApplication_Cancel(string nsrsbh, string fjh, string xxblsh, string xxbbh, out StringBuilder msg)
        {
            msg = new StringBuilder();

            // Same shape as the upload body, but the fourth key is xxbbh instead of czlx.
            string PostData = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"xxblsh\":\"" + xxblsh + "\",\"xxbbh\":\"" + xxbbh + "\"}";


            return RequestHttpData.HttpResponseData("h5.redInvoiceApplication.cancel", PostData, out msg, true);
        }

        /// <summary>
        /// 已开发票下载申请接口 h5.redInvoiceApplication.download
        /// </summary>
        /// <param name="redInvoice"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool RedInvoiceApplication_Download(H5_RedInvoice_Download redInvoice, out StringBuilder msg)
        {
            msg = new StringBuilder();

            // Same pattern as submit: the download model is sent whole, and only the method name
            // differs.
            string PostData = Newtonsoft.Json.JsonConvert.SerializeObject(redInvoice);

            return RequestHttpData.HttpResponseData("h5.redInvoiceApplication.download", PostData, out msg, true);
        }
    }
}
