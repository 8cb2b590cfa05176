/*
 * ChinaTax replies: invoice detail (fpxxcx: head and goods lines), pending invoice requests (dkxx)
 * and one request's detail (dkxx_detail), tax payments (jkzt), invoice type approvals (pzhd) and
 * taxpayer information (nsrxx). Each wraps its payload in the etaxbase envelope; field names are the
 * JSON keys.
 */
using System.Collections.Generic;

namespace InterfaceModel.ChinaTax
{
    public class fpxxcx : etaxbase
    {
        public fpxxcx_value value = new fpxxcx_value();
    }

    public class fpxxcx_value
    {
        public fpxxcx_result result = new fpxxcx_result();
    }

    public class fpxxcx_result
    {
        public result fpzt = new result();
        public List<hwmx> hwmx = new List<hwmx>();
    }

    public class hwmx
    {
        public string hwmc = "";
        public string ggxh = "";
        public string dw = "";
        public string sl = "";
        public string dj = "";
        public string je = "";
        public string slv = "";
        public string se = "";
    }

    public class dkxx : etaxbase
    {
        public List<dkxx_value> value = new List<dkxx_value>();
    }

    public class dkxx_value
    {
        public string dksquuid = "";
        public string dkfplbmc = "";
        public string fpdm = "";
        public string fphm = "";
        public string xfsh = "";
        public string sqrxm = "";
        public string ghfnsrsbh = "";
        public string ghfnsrmc = "";
        public string kpje = "";
        public string ybsfe = "";
        public string sqrq = "";
        public string sqzt = "";
    }

    public class dkxx_detail : etaxbase
    {
        public dkxx_detail_value value = new dkxx_detail_value();
    }

    public class dkxx_detail_value
    {
        public string dksquuid = "";
        public string dkfplbmc = "";
        public string lzfpdm = "";
        public string lzfphm = "";
        public string kjrq = "";
        public string sqzt = "";
        public string xhfnsrsbh = "";
        public string xhfnsrmc = "";
        public string jehj = "";
        public string sehj = "";
        public string jshj = "";
        public string bz = "";
        public ghfxxDto ghfxxDto = new ghfxxDto();
        public List<hwlwxxDtoList> hwlwxxDtoList = new List<hwlwxxDtoList>();
    }

    public class ghfxxDto
    {
        public string ghfdjxh = "";
        public string xhfdjxh = "";
        public string ghfnsrsbh = "";
        public string ghfnsrmc = "";
        public string ghfyhzh = "";
        public string ghfkhyhDm = "";
        public string ghfkhyhMc = "";
        public string ghfdz = "";
        public string ghfyhyywdmc = "";
        public string ghflxdh = "";
        public string ghflx = "";
        public string ghfsfzjlxdm = "";
        public string ghfZgswjDm = "";
    }

    public class jkzt : etaxbase
    {
        public jkzt_value value = new jkzt_value();
    }

    public class jkzt_value
    {
        public List<jkzt_value_result> result = new List<jkzt_value_result>();
        public string total = "";
        public List<jkzt_value_result> value = new List<jkzt_value_result>();
    }

    public class pzhd : etaxbase
    {
        public List<pzhd_value> value = new List<pzhd_value>();
    }

    public class pzhd_value
    {
        public string fpzlmc = "";
        public string pzrq = "";
        public string dffpzgkpxe = "";
    }

    /// <summary>
    /// The taxpayer record is passed on as the bureau sends it.
    /// </summary>
    public class nsrxx : etaxbase
    {
        public object value;
    }
}
