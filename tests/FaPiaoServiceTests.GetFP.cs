using System;
using System.Linq;
using System.Threading;
using FaPiaoService;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public partial class FaPiaoServiceTests
    {
        // The 61617 routes getFP and get_fp_xq: their invoice queries log in through the e-tax jump and ask the
        // deduction platform stand-in through the native client, as the FPDK routes do.
        public partial class Fpdk
        {
            static string Query(string qysh, string month, bool details)
            {
                return "{\"func\":\"getFPXX\",\"params\":{\"qysh\":\"" + qysh + "\",\"acnt\":\"130100199001010011\",\"pwd\":\"Etax1234\",\"dqbm\":\"1300\",\"rq_q\":\"" + month
                    + "\",\"rq_z\":\"2026-11-01\",\"zzhlx\":\"0\",\"fplxs\":[\"01\"],\"fpzt\":\"-1\",\"fply\":\"-1\",\"fpmx\":" + (details ? "true" : "false") + ",\"real\":\"1\"}}";
            }

            // Starts the query on the route, then asks the route for its progress until the run is over.
            static JObject Run(string route, string query)
            {
                JObject start = Route(route, query);
                Assert.True((string)start["code"] == "10000", start.ToString());
                string ask = "{\"func\":\"getProgress\",\"params\":{\"progress_id\":\"" + (string)JObject.Parse((string)start["data"])["progress_id"] + "\"}}";
                JObject p = null;
                for (int i = 0; i < 120 && (p == null || (int)p["proNow"] < (int)p["proSum"]); i++, Thread.Sleep(250))
                {
                    // a poll that meets the tree while the job is adding to it answers 40000 with no data: poll again
                    string data = (string)Route(route, ask)["data"];
                    if (data != "") p = JObject.Parse(data);
                }
                return p;
            }

            static JToken Node(JObject progress, string id)
            {
                return progress.SelectToken("$..pros[?(@.proId=='" + id + "')]");
            }

            [Fact]
            public void GetFPListsTheTaxpayersInvoicesAndRefusesAWrongTaxNumber()
            {
                JObject run = Run("getFP", Query(Qysh, "2026-10-01", false));
                Assert.False((bool)run["error"], run.ToString());
                Assert.Equal(new[] { "20000001", "20000002", "20000003" }, Node(run, "5.1")["data"].Select(r => (string)r["fphm"]).OrderBy(h => h));
                Assert.Equal("增值税专用发票", (string)Node(run, "5.1")["data"][0]["fplx"]);

                JObject wrong = Run("getFP", Query("91130100MA0WRONG0X", "2026-10-01", false));
                Assert.True((bool)wrong["error"]);
                Assert.Equal("40002", (string)Node(wrong, "3")["errorcode"]);
            }

            [Theory]
            [InlineData("getFP")]
            [InlineData("get_fp_xq")]
            public void GetFPReadsFromItsCacheTheInvoicesOfTheAskedStatusOnly(string route)
            {
                // the months fetched for every status, then for 失控 (1), which has none: each read again from the
                // local cache gives what the platform gave
                string all = Query(Qysh, "2026-10-01", false), lost = all.Replace("\"fpzt\":\"-1\"", "\"fpzt\":\"1\"");
                Assert.False((bool)Run(route, all)["error"]);
                Assert.False((bool)Run(route, lost)["error"]);
                JObject cachedLost = Run(route, lost.Replace("\"real\":\"1\"", "\"real\":\"0\""));
                Assert.False((bool)cachedLost["error"], cachedLost.ToString());
                Assert.Empty(Node(cachedLost, "5.1")["data"]);
                JObject cachedAll = Run(route, all.Replace("\"real\":\"1\"", "\"real\":\"0\""));
                Assert.Equal(new[] { "20000001", "20000002", "20000003" }, Node(cachedAll, "5.1")["data"].Select(r => (string)r["fphm"]).OrderBy(h => h));
            }

            [Fact]
            public void GetFpXqGivesTheDetailOfTheInvoice()
            {
                // details kept by an earlier run are not asked again
                FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase.SQLAdmin.Invoke("{\"qysh\":\"" + Qysh + "\",\"sql\":\"delete from fpxz_fpcx\"}", out string data, out string msg);
                JObject run = Run("get_fp_xq", Query(Qysh, "2026-11-01", true));
                Assert.False((bool)run["error"], run.ToString());
                JToken main = Assert.Single(Node(run, "5.2")["data"]["fp"]["main"]);
                Assert.Equal("20000003", (string)main["fphm"]);
                Assert.Equal("Supplier Two Co.", (string)main["xfmc"]);
                Assert.Equal("2260.00", (string)main["jshj"]);
                Assert.Equal("1", (string)main["jxxbs"]);
            }
        }
    }
}
