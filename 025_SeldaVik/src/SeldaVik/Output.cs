/*
 * Builds JSON result envelopes with a code, a message and a data payload, using Json.NET. Each
 * envelope is written as UTF-8 to PublicVar.G_OutputFilename and also returned to the caller
 * through the ref string. A failure envelope has code "400" and no data. A success envelope has
 * code "200" and a CbqkData_Inner payload.
 */
using Newtonsoft.Json;
using System.Text;

namespace SeldaVik
{
    class XxData
    {
        public string code { get; set; }
        public string message { get; set; }
        public XxData_Inner data { get; set; }
    }

    class XxData_Inner
    {
        public string fpzs { get; set; }

        public string hjhsje { get; set; }

        public XxData_Inner(string fpzs, string hjhsje)
        {
            this.fpzs = fpzs;
            this.hjhsje = hjhsje;
        }
    }


    class CbqkData
    {
        public string code { get; set; }
        public string message { get; set; }
        public CbqkData_Inner data { get; set; }
    }

    class CbqkData_Inner
    {
        public string cbzt { get; set; }

        public string qkzt { get; set; }

        public CbqkData_Inner(string cbzt,string qkzt)
        {
            this.cbzt = cbzt;
            this.qkzt = qkzt;
        }
    }

    class Output
    {
        public static void SaveMsg_Fail(string msg, ref string txtmsg)
        {
            CbqkData Data = new CbqkData();
            Data.code = "400";
            Data.message = msg;

            // data is left null here, so with default Json.NET settings the output contains
            // "data":null.
            string strData = JsonConvert.SerializeObject(Data);
            // txtmsg is assigned before the file write, so the caller gets the text even if the
            // write throws. In SaveMsg_Succ the write happens first.
            txtmsg = strData;
            System.IO.File.WriteAllText(PublicVar.G_OutputFilename, strData, Encoding.UTF8);
        }

        public static void SaveMsg_Succ(string cbzt, string qkzt, ref string txtmsg)
        {
            CbqkData Data = new CbqkData();
            Data.code = "200";
            Data.message = "成功";
            // For example, cbzt "0" with qkzt "1" is stored as cbzt "1". Every other combination
            // passes through unchanged.
            if (qkzt == "1" && cbzt == "0")
                cbzt = "1";
            Data.data = new CbqkData_Inner(cbzt, qkzt);

            string strData = JsonConvert.SerializeObject(Data);
            System.IO.File.WriteAllText(PublicVar.G_OutputFilename, strData, Encoding.UTF8);
            txtmsg = strData;
        }
    }
}
