/*
 * Describes the reply of the xfpxxselect request as a tree that Newtonsoft.Json fills by matching
 * JSON keys to property names exactly as written. The root carries the count fpzs and the list
 * fpxx. Each fpxx entry is one invoice header, which reaches its line items through mxs.mx and its
 * list items through qds.qd. Every member is an auto-property with no starting value, so a key the
 * reply omits or sends as null leaves that property null; this includes the nested mxs and qds
 * objects and their lists. Values are held as strings even when numeric, and all these types are
 * internal to the assembly.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using System.Data.SQLite;

namespace FaPiaoService.PellaTix.ExternalUse.YSPGJ
{
}
