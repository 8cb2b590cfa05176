/*
 * Defines the shape of an invoice record to be saved. saveInvoice holds one invoice's header
 * values as strings and owns a list of invoiceDetails, one element per goods or card line. No
 * member has a JsonProperty attribute, so Newtonsoft.Json writes each key exactly as the field
 * name, keeping its lower camel case. Every string starts as "" and the list starts empty, so an
 * instance serializes with all keys present even before it is filled.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using System.Data.SQLite;

namespace FaPiaoService.PellaTix.ExternalUse.IXTADOR
{
    /// <summary>
    /// Has no members; the record types below do not depend on it.
    /// </summary>
    partial class IXTADORSave
    {
    }


}
