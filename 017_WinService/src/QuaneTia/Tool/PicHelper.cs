/*
 * Posts a Base64 image inside a JSON body with dq set to ZIRANREN to a fixed address. It returns
 * HttpHelper.HttpPost's response text unchanged and does no parsing.
 */
using System.Windows.Forms;

using WinService;

namespace QuaneTia.Tool
{
    public class PicHelper
    {
        public static string read_pic(string Base64Pic)
        {
            //写好你要调用的文件的URL
            string url = "http://www.picreader.example/post";
            //需要提交的JSON数据
            string param = "{\"dq\": \"ZIRANREN\", \"img_str\":\"" + Base64Pic + "\"}";
            //接收响应数据
            string html = "";
            //调用 HttpHelper工具类的方法
            html = HttpHelper.HttpPost(url, param);
            return html;
        }
    }
}
