/*
 * Holds the platform's base addresses as mutable static fields, which the API classes read each
 * time they build a request URL. The login and invoice addresses are settings of the host
 * program's appSettings (NuonuoPlantUrl, NuonuoUrl), with the platform's own as the defaults.
 */
namespace nuonuo.Model
{
    public class url
    {
        public url() { }
        public static string plant_url = System.Configuration.ConfigurationManager.AppSettings["NuonuoPlantUrl"] ?? "https://u.jss.com.cn";
        public static string nuonuo_url = System.Configuration.ConfigurationManager.AppSettings["NuonuoUrl"] ?? "https://fp.jss.com.cn";
        public static string nuonuoCom_url = "https://fp.nuonuo.com";
        public static string nuonuoCom_Host = "fp.nuonuo.com";
        public static string pic_url = "http://www.enuoyun.com/post";
    }
}
