/*
 * Recovery invoice request that reuses the invoice data request unchanged.
 */
using Newtonsoft.Json;   

namespace InvIntf_H5
{
    public class LanvirexRecoveryInvoiceDataQueryPostModel:LanvirexInvoiceDataQueryPostModel
    {
    }
}
