/*
 * Holds the JSON shape of a tax-disk status record. jsdisk groups one InvoiceTypeInfo per invoice
 * kind with an OtherInfo and a TaxInfo section. Newtonsoft.Json fills each member from the key
 * named in its JsonProperty attribute, or from the member's own name where no attribute is given.
 * Every string starts as "" and every nested object is created up front, so a reply that leaves
 * out a key or a whole section gives empty strings rather than null. Only an explicit JSON null
 * replaces these starting values.
 */
using Newtonsoft.Json;

using System.Data.SQLite;

namespace FaPiaoService.PellaTix.ExternalUse.YSPGJ
{
    partial class YSPGJSave
    {

    }




}
