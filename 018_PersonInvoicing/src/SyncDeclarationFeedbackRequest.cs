/*
 * Asks for sync feedback by a single serial number, sent under the JSON key "yblsh" because the
 * field has no attribute.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class SyncDeclarationFeedbackRequest
    {
        public string yblsh = ""; // 申报流水号
    }
}
