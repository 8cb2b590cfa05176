/*
 * Staff-list upload payload: the company result fields plus the migration period and staff
 * records.
 */
using System.Collections.Generic;

namespace RenleDex
{
    internal class OuterRYXXModel : OuterSendBackModel
    {
        public string qyrqq { get; set; }

        public string qyrqz { get; set; }

        public List<RYXXModel> nsrjcxx;
    }
}
