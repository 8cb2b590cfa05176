using InterfaceModel;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The conversions the parts call through InterfaceModel.ModelFunc: a bureau invoice list into the
    /// internal FPXX set, and the merge of two sets.
    /// </summary>
    public class InterfaceModelTests
    {
        [Fact]
        public void ChinaTaxInvoiceList_BecomesFPXX_ByInvoiceKind()
        {
            var list = new fplbxx();
            list.value.result.Add(new result { fpdm = "1300191130", fphm = "00000001", fpzlmc = "增值税专用发票", fpzt = "正常", kprq = "2020-01-02 10:11:12", je = "100.00", se = "13.00", xfmc = "卖方", gfmc = "买方" });
            list.value.result.Add(new result { fpdm = "1300191130", fphm = "00000002", fpzlmc = "增值税普通发票", fpzt = "作废", kprq = "2020-01-03", je = "50", se = "0" });
            list.value.result.Add(new result { fpdm = "130019", fphm = "00000003", fpzlmc = "机动车销售统一发票", fpzt = "正常", kprq = "2020-01-04", jshj = "1000" });
            list.value.result.Add(new result { fpdm = "130019", fphm = "00000004", fpzlmc = "货运发票", fpzt = "正常", kprq = "2020-01-05" });

            FPXX fp = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(list), "ChinaTaxless", "2"));

            Assert.Equal(2, fp.FPC.fpxx.Count);
            var zp = fp.FPC.fpxx[0];
            Assert.Equal("1", zp.fpzl);
            Assert.Equal("20200102101112", zp.kprq);
            Assert.Equal("2", zp.jxxbs);
            Assert.Equal("0", zp.kplx);
            Assert.Equal("113.00", zp.jshj);
            Assert.Equal("4", fp.FPC.fpxx[1].fpzl);
            Assert.Equal("3", fp.FPC.fpxx[1].kplx);
            Assert.Single(fp.JDCFPC.fpxx);
            Assert.Empty(fp.HYFPC.fpxx);
        }

        [Fact]
        public void MergeOfTwoSets_FillsGapsAndAddsNewInvoices()
        {
            var a = new FPXX();
            a.FPC.fpxx.Add(new fpxx { fpdm = "1", fphm = "1", xfmc = "卖方", gfmc = "", scbz = "0" });
            var b = new FPXX();
            b.FPC.fpxx.Add(new fpxx { fpdm = "1", fphm = "1", xfmc = "别名", gfmc = "买方", scbz = "1" });
            b.FPC.fpxx.Add(new fpxx { fpdm = "1", fphm = "2" });
            b.HYFPC.fpxx.Add(new hyfp { fpdm = "9", fphm = "9" });

            FPXX m = ModelFunc.add(a, b);

            Assert.Equal(2, m.FPC.fpxx.Count);
            Assert.Equal("卖方", m.FPC.fpxx[0].xfmc);
            Assert.Equal("买方", m.FPC.fpxx[0].gfmc);
            Assert.Equal("1", m.FPC.fpxx[0].scbz);
            Assert.Single(m.HYFPC.fpxx);
            Assert.Single(ModelFunc.find(m, "").FPC.fpxx.FindAll(t => t.fphm == "2"));
        }

        [Fact]
        public void SalesSummaryOfTwoMonths_SumsEachMonthOnItsOwn()
        {
            var fp = new FPXX();
            fp.FPC.fpxx.Add(new fpxx { fpdm = "1", fphm = "1", jxxbs = "2", xfsh = "91130100MA0000000X", fpzl = "4", kplx = "0", kprq = "20200115100000", hjje = "100.00", hjse = "13.00", jshj = "113.00" });
            fp.FPC.fpxx.Add(new fpxx { fpdm = "1", fphm = "2", jxxbs = "2", xfsh = "91130100MA0000000X", fpzl = "4", kplx = "0", kprq = "20200210100000", hjje = "50.00", hjse = "6.50", jshj = "56.50" });

            var rows = ModelFunc.HZxx(fp, "91130100MA0000000X", new System.Collections.Generic.List<string> { "2020-01", "2020-02" });

            Assert.Equal("113.00", rows.Find(t => t.ssyf == "2020-01").jshj);
            Assert.Equal("56.50", rows.Find(t => t.ssyf == "2020-02").jshj);
        }

        [Fact]
        public void YspgjDiskState_BecomesSBXX_WithItsInvoiceKinds()
        {
            string reply = "{\"skxx\":{\"nsrsbh\":\"91130100MA0000000X\",\"jspbh\":\"661234567890\",\"fjh\":\"0\",\"fxdqbh\":\"1301\",\"jssbdqrq\":\"20200131\",\"nsrxz\":\"1\",\"dyzlxfpkjsj\":\"20190101120000\",\"lxsx\":\"72\"},"
                + "\"qtxx\":{\"kpbb\":\"V2.0\"},\"jsfp\":{\"lxxe\":\"1000\",\"ssrq\":\"20200201\",\"dzkpxe\":\"100\",\"lxsyje\":\"900\",\"scbsrq\":\"20200115\",\"csqsrq\":\"20200101\"},\"zzsptfp\":{\"lxxe\":\"0\"}}";
            var disk = JsonConvert.DeserializeObject<InterfaceModel.YSPGJ.jsdisk>(reply);

            var sb = JsonConvert.DeserializeObject<System.Collections.Generic.List<SBXX>>(ModelFuncSB.changeToSBXX(JsonConvert.SerializeObject(disk), "YSPGJ"));

            Assert.Single(sb);
            Assert.Equal("91130100MA0000000X", sb[0].nsrsbh);
            Assert.Equal("661234567890", sb[0].sbbh);
            Assert.Equal("V2.0", sb[0].bbh);
            Assert.Equal("20190101", sb[0].qysj);
            var pz = Assert.Single(sb[0].pzsqxx);
            Assert.Equal("11", pz.fpzl_dm);
            Assert.Equal("91130100MA0000000X", pz.nsrsbh);
            Assert.Equal("1", pz.qkzt);
        }
    }
}
