/*
 * Wraps a single enterprise tax number as a string property with no validation or formatting.
 */
namespace HeTaxCloudToken.Model
{
   public class AccessTokenBeforeModel
    {
       /// <summary>
       /// 企业税号 统一信用代码
       /// </summary>
       private string _qysh;
       public string qysh
       {
           get { return _qysh; }
           set { _qysh = value; }
       }
    }
}
