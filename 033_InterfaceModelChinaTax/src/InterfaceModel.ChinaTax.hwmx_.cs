/*
 * Holds amount and tax subtotals as text and a detail list that starts empty rather than null.
 */
using System.Collections.Generic;

namespace InterfaceModel.ChinaTax
{
    public class hwmx_
    {
        public string jexj = "";
        public string sexj = "";
        public List<hwlwxxDtoList> hwlwxxDtoList = new System.Collections.Generic.List<hwlwxxDtoList>();
    }
}
