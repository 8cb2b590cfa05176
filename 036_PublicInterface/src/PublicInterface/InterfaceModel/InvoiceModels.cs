/*
 * Models that the invoicing interfaces pass: stock rolls (StockInvoiceInfo),
 * offline and signature-failed invoices, a void request (FPZFXX) and the background state polling
 * of requests still waiting for a result (BackStateInput, BackStateInfo, BackStateTaxOutput).
 */
using System;
using System.Collections.Generic;

namespace PublicInterface.InterfaceModel
{
    public class StockInvoiceInfo
    {
        public string fpzl_dm { get; set; }
        public string fpjsxh { get; set; }
        public string fpdm { get; set; }
        public string qshm { get; set; }
        public string fpfs { get; set; }
        public string syfs { get; set; }
        public string gmrq { get; set; }
        public string gxsj { get; set; }
        public string dqjbz { get; set; }
    }

    public class OffLineInvoiceInfo
    {
        public string FPDM { get; set; }
        public string FPHM { get; set; }
        public string KPRQ { get; set; }
    }

    public class FailInvoiceInfo
    {
        public string FPDM { get; set; }
        public string FPHM { get; set; }
        public string FPZL_DM { get; set; }
        public string GFMC { get; set; }
        public string GFSH { get; set; }
        public string HJSE { get; set; }
        public string KPHJJE { get; set; }
        public string KPLX { get; set; }
        public string KPRQ { get; set; }
    }

    public class FPZFXX
    {
        public string fpqqlsh { get; set; }
        public string ddh { get; set; }
        public string nsrsbh { get; set; }
        public string nsrmc { get; set; }
        public string fjh { get; set; }
        public string bmb_bbh { get; set; }
        public string xhf_nsrsbh { get; set; }
        public string xhfmc { get; set; }
        public string xhf_dzdh { get; set; }
        public string xhf_yhzh { get; set; }
        public string kpy { get; set; }
        public string sky { get; set; }
        public string fhr { get; set; }
        public string kplx { get; set; }
        public string fpzl_dm { get; set; }
        public string fp_dm { get; set; }
        public string fp_hm { get; set; }
        public string kprq { get; set; }
    }

    public class BackStateInput
    {
        public List<BackStateInfo> mx = new List<BackStateInfo>();
    }

    /// <summary>
    /// 待查询结果的业务；PublicBackState为后台轮询的队列
    /// </summary>
    public class BackStateInfo
    {
        public static List<BackStateInfo> PublicBackState = new List<BackStateInfo>();
        public string ywlx { get; set; }
        public string ywlsh { get; set; }
        public DateTime cxsj { get; set; }
        public int cxcs { get; set; }
    }

    public class BackStateTaxOutput
    {
        public string ywlx { get; set; }
        public string ywlsh { get; set; }
        public string ywjgdm { get; set; }
        public string ywjgms { get; set; }
        public DateTime cxsj { get; set; }
        public int cxcs { get; set; }
    }
}
