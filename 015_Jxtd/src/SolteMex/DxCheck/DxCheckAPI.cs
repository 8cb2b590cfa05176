/*
 * Verifies a single invoice through a native DLL and caches the results in the JXFPMX table.
 * FPCY_New passes the scanned code to CheckFP_SINGLE_CIF. On result code "0001" it parses the
 * returned JSON, saves the raw text under the first invoice's code and number, and returns it; any
 * other code yields an empty string. CheckLocalInv reads a cached result back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using InterfaceModel;
using Newtonsoft.Json.Linq;
using System.Data;

namespace SolteMex.DxCheck
{
    class DxFpCheakAPI
    {
        //SINGLE模式：发票验真接口
        [DllImport("InvoiceCheckerDll.dll", EntryPoint = "CheckFP_SINGLE_CIF", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckFP_SINGLE_CIF(string pEWM, string pPwd, StringBuilder pResultCode, StringBuilder pResultTip , StringBuilder pInnerData);


        static public string FPCY_New(string pEWM) {

            string pPwd = "YOUR-CHECKER-PASSWORD";
            StringBuilder pResultCode = new StringBuilder(1024);
            StringBuilder pResultTip = new StringBuilder(1024);
            // The native call writes its JSON into this buffer, so the capacity must be large
            // enough for the result.
            StringBuilder pInnerData = new StringBuilder(1048576);
            CheckFP_SINGLE_CIF(pEWM, pPwd, pResultCode, pResultTip, pInnerData);
            if (pResultCode.ToString() == "0001")
            {
                pInnerData i_data = JsonConvert.DeserializeObject<pInnerData>(pInnerData.ToString());
                // Indexing [0] requires the response to list at least one invoice.
                SaveInvCheckInfo(i_data.invoiceList[0].invoiceInfo.invoiceCode, i_data.invoiceList[0].invoiceInfo.invoiceNo, pInnerData.ToString());
            }
            else
            {
                // An empty builder makes the method return "" for every other result code.
                pInnerData = new StringBuilder();
            }


            return pInnerData.ToString();
        
        }


        static public string CheckLocalInv(string fpdm, string fphm)
        {

            string sql = "select * from JXFPMX where fpdm='"+SqlText(fpdm)+"' and fphm='"+SqlText(fphm)+"'";

            DataTable dt = SQLiteOpt.ExecuteDataSet(sql);

            if (dt != null && dt.Rows.Count > 0)
            {

                // Only the first matching row is used; content holds the base64 of UTF-8 text
                // written by SaveInvCheckInfo.
                return base64.decode(dt.Rows[0]["content"].ToString());
            }
            else
                return "";
        
        }

        static public void SaveInvCheckInfo(string fpdm, string fphm, string content) {
            List<String> lis = new List<String>();
           // Content needs no quote escaping because base64 output never contains an apostrophe.
           string sql  =   "insert into JXFPMX(fpdm, fphm,content)values('"+SqlText(fpdm)+"','"+SqlText(fphm)+"','"+base64.encode(content)+"')";
           lis.Add(sql);

           SQLiteOpt.DoBatch(lis);
            
        
        }

        static string SqlText(string value)
        {
            // Null becomes empty, and apostrophes are doubled so the value stays inside its quoted
            // SQL literal.
            return (value ?? "").Replace("'", "''");
        }

        class base64//作为可以提供base64编码解码功能的类名   
        {

           /// <summary>
           /// 编码
           /// </summary>
            public static string encode(string text) //编码   
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));  //把文字通过UTF8编码转为base64编码           
            }

            /// <summary>
            /// 解码
            /// </summary>
            public static string decode(string text) //解码   
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text));   
            }

 
       }  
    }
    /// <summary>
    /// Maps only the invoiceList part of the checker's JSON; other fields are ignored on
    /// deserialization.
    /// </summary>
    public class pInnerData
    {


       public List<invoiceList> invoiceList = new List<invoiceList>();

    }

    public class invoiceList
    {

      public FPCY_Interface.InvoiceInfo invoiceInfo = new FPCY_Interface.InvoiceInfo();
    }
}
