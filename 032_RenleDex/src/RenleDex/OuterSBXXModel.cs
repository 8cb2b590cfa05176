/*
 * Monthly upload payload built by GSYW: the company result fields, the flags and that month's
 * income lists, serialized as JSON using these member names.
 */
using System.Collections.Generic;

namespace RenleDex
{
    internal class OuterSBXXModel : OuterSendBackModel
    {
        public string nsqxdm { get; set; }

        public string jysdBz { get; set; }

        public string isFinsh { get; set; }

        public string zhsdBz { get; set; }

        public List<ZHSDModel> zhsd;

        public List<LWBCModel> lwbcxxxx;

        public List<JYSDModel> jysd;

        public List<JYSDJMXZModel> jmxz;
    }
}
