/*
 * Turns a password-protected archive of invoice spreadsheets into in-memory invoice objects.
 * GetInvoices extracts the archive to a folder beside it and walks every .xls file below that
 * folder. It classifies each file by its name through ToInvoiceTypeCode, then reads the file's
 * sheets through fpdkExcel.read. Each row's named columns are mapped into SpecialInvoice,
 * VehicleInvoice or UsedCarInvoice objects, all collected in one InvoiceBundle. Column lookups go
 * through setRow, which tolerates missing columns and alternative header spellings, and the
 * extracted folder is deleted once reading ends.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Compress;
using FaPiaoService.PellaTix.CommonBase.Excel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK
{
    class UnZipFpxx
    {
        /// <summary>
        /// Returns the text of the first column that exists in the row's table, trying name, then
        /// name2, then name3, and returns "" when none exists. A column that exists but holds an
        /// empty value still wins, because only a missing column makes setRow2 return null. For
        /// example, setRow(r, "收款人", "收款员") on a sheet that has only the 收款员 header returns that
        /// cell. A DBNull cell becomes "" through ToString.
        /// </summary>
        private static string setRow(DataRow r, string name, string name2 = "", string name3 = "")
        {
            if (name2 == "") return (r.Table.Columns.Contains(name)) ? r[name].ToString() : "";
            if (setRow2(r, name) == null)
            {
                if (setRow2(r, name2) == null)
                {
                    if (setRow2(r, name3) == null)
                        return "";
                    else return setRow2(r, name3);
                }
                else return setRow2(r, name2);
            }
            else return setRow2(r, name);
        }
        /// <summary>
        /// Unlike setRow, this separates a missing column (null) from an empty cell (""), so setRow
        /// moves to the next alternative name only when the header is absent.
        /// </summary>
        private static string setRow2(DataRow r, string name)
        {
            return r.Table.Columns.Contains(name) ? r[name].ToString() : null;
        }

        /// <summary>
        /// Maps a file name stem to a type code by substring tests in this order, returning the
        /// first hit, or "" when nothing matches. The order matters: a stem such as "电子专票" holds
        /// both 电 and 专 and yields "8" only because that test runs before the plain 专 test, which
        /// would give "1". Likewise, a stem containing both 货运 and 专 yields "2".
        /// </summary>
        internal static string ToInvoiceTypeCode(string codename)
        {
            if (codename.Contains("机动车"))
                return "3";
            if (codename.Contains("二手车"))
                return "15";
            if (codename.Contains("通行费"))
                return "14";
            if (codename.Contains("货运"))
                return "2";
            if (codename.Contains("通用机打"))
                return "11";
            if (codename.Contains("电") && codename.Contains("专"))
                return "8";
            if (codename.Contains("电") && codename.Contains("普"))
                return "10";
            if (codename.Contains("专"))
                return "1";
            if (codename.Contains("普"))
                return "4";

            return "";
        }

        /// <summary>
        /// Result of GetInvoices: rows from files coded 1, 4, 8, 10, 11 and 14 go to Invoices, code
        /// 3 rows go to VehicleInvoices and code 15 rows go to UsedCarInvoices.
        /// </summary>
        internal class InvoiceBundle
        {
            public List<SpecialInvoice> Invoices = new List<SpecialInvoice>();
            public List<VehicleInvoice> VehicleInvoices = new List<VehicleInvoice>();
            public List<UsedCarInvoice> UsedCarInvoices = new List<UsedCarInvoice>();
        }
        /// <summary>
        /// Holds one row of sheet 0 of any file classified as 1, 4, 8, 10, 11 or 14, not only the
        /// type its name suggests. Items holds the sheet 1 rows with the same code and number.
        /// </summary>
        internal class SpecialInvoice
        {
            /// <summary>
            /// Stays 0 when the file name mentions neither 进项票 nor 销项票, becomes 2 for 销项票 and 1 for
            /// 进项票; a name containing both ends with 1 because that test runs last.
            /// </summary>
            public int jxbs = 0;
            public string fpzl = "";
            /// <summary>
            /// String fields start as "" and are overwritten only with setRow results, which are
            /// never null, so no string field is null after loading.
            /// </summary>
            public string fpdm = "";
            public string fphm = "";
            public string kprq = "";
            public string fpzt = "";
            public string xfsh = "";
            public string xfmc = "";
            public string gfsh = "";
            public string gfmc = "";
            public string je = "";
            public string se = "";
            public string jshj = "";
            public string jym = "";
            public string xfdzdh = "";
            public string xfyhzh = "";
            public string gfdzdh = "";
            public string gfyhzh = "";
            public string mmq = "";
            public string bz = "";
            public string kpr = "";
            public string skr = "";
            public string fhr = "";
            public string jqbh = "";
            public string jdhm = "";
            /// <summary>
            /// Filled only from sheet 1; stays empty when no detail row matches this invoice's code
            /// and number.
            /// </summary>
            public List<InvoiceItem> Items = new List<InvoiceItem>();
        }
        /// <summary>
        /// A detail line from sheet 1 that carries no invoice code or number of its own; its link
        /// to an invoice exists only through the Items list holding it.
        /// </summary>
        internal class InvoiceItem
        {
            public string flbm = "";
            public string hwmc = "";
            public string ggxh = "";
            public string dw = "";
            public string sl = "";
            public string dj = "";
            public string je = "";
            public string slv = "";
            public string se = "";
        }
        /// <summary>
        /// Holds one row of sheet 0 of a code 3 file; no detail sheet is read for this type and no
        /// type code is stored.
        /// </summary>
        internal class VehicleInvoice
        {
            public int jxbs = 0;
            public string fpdm = "";
            public string fphm = "";
            public string kprq = "";
            public string fpzt = "";
            public string gfmc = "";
            public string gfdm = "";
            public string gfsh = "";
            public string cllx = "";
            public string cpxh = "";
            public string cd = "";
            public string hgzh = "";
            public string jkzmsh = "";
            public string sjdh = "";
            public string fdjh = "";
            public string cjh = "";
            public string jshj = "";
            public string xfmc = "";
            public string dh = "";
            public string xfsh = "";
            public string zh = "";
            public string dz = "";
            public string khh = "";
            public string slv = "";
            public string se = "";
            public string zgswjg = "";
            public string zgswjgdm = "";
            public string bhsdj = "";
            public string wspzh = "";
            public string dw = "";
            public string xcrs = "";
        }
        /// <summary>
        /// Holds one row of sheet 0 of a code 15 file; like VehicleInvoice, it has no item list.
        /// </summary>
        internal class UsedCarInvoice
        {
            public int jxbs = 0;
            public string fpdm = "";
            public string fphm = "";
            public string kprq = "";
            public string fpzt = "";
            public string gfmc = "";
            public string gfdm = "";
            public string gfdz = "";
            public string gfdh = "";
            public string xfmc = "";
            public string xfdm = "";
            public string xfdz = "";
            public string xfdh = "";
            public string cpzh = "";
            public string djh = "";
            public string cllx = "";
            public string cjh = "";
            public string cpxh = "";
            public string cgs = "";
            public string cjhj = "";
            public string jypmdw = "";
            public string jypmdz = "";
            public string jypmsh = "";
            public string jypmyhzh = "";
            public string jypmdh = "";
            public string escscmc = "";
            public string escscsh = "";
            public string escscdz = "";
            public string escscyhzh = "";
            public string escscdh = "";
            public string bz = "";
            public string kpr = "";
        }

        /// <summary>
        /// Returns true with a filled bundle or false with error set, and never leaves FPXX null. A
        /// true result does not mean rows were read: a folder with no .xls files, or files whose
        /// names map to no handled code, leave all lists empty. Exceptions raised while reading
        /// sheets are not caught here; they reach the caller and skip the folder deletion at the
        /// end.
        /// </summary>
        internal static bool GetInvoices(string path, string pwd, out InvoiceBundle FPXX, out string error)
        {
            FPXX = new InvoiceBundle();
            error = "";
            // The extraction folder is the archive path minus its last four characters, which
            // assumes a four-character extension: "D:\dl\fp.zip" becomes "D:\dl\fp".
            string outputpath = path.Remove(path.Length - 4);
            try
            {
                ZipHelper.UnZip(path, outputpath, pwd, true);
            }
            catch (Exception ex)
            {
                // When extraction fails, the archive file itself is read as text. If that text
                // contains key1, the part between its first '{' and last '}' is parsed as JSON.
                // The value of key2, when present, becomes the error; otherwise the extracted JSON
                // text stays as the error.
                error = File.ReadAllText(path);
                if (error.Contains("key1"))
                {
                    error = error.Substring(error.IndexOf('{'), error.LastIndexOf('}') - error.IndexOf('{') + 1);
                    var jobj = JObject.Parse(error);
                    if (jobj["key2"] != null)
                        error = jobj["key2"].ToString();
                    return false;
                }
                // Any other content falls back to the extraction exception's message.
                error = ex.Message;
                return false;
            }
            if (!Directory.Exists(outputpath))
            {
                error = "解压失败";
                return false;
            }
            // The search is recursive, so spreadsheets in subfolders of the archive are included.
            var fs = Directory.GetFiles(outputpath, "*.xls", SearchOption.AllDirectories);
            foreach (var s in fs)
            {
                // The file name is the text after the last backslash, so Windows separators are
                // assumed. With ".xls" removed, "...\专票进项票.xls" gives "专票进项票", which classifies as
                // "1" with jxbs 1.
                var name = s.Remove(0, s.LastIndexOf('\\') + 1);

                
                var fpzl = ToInvoiceTypeCode(name.Remove(name.Length - 4));
                // Codes "2" and "" fall through to default, so such files are skipped without an
                // error.
                switch (fpzl)
                {
                    case "1":
                    case "4":
                    case "8":
                    case "10":
                    case "11":
                    case "14":
                        // Sheet 0 holds one invoice per row and sheet 1 holds the item rows of
                        // every invoice in the file; both sheets are read once per file, before
                        // the row loop.
                        var tmp = fpdkExcel.read(s, 0);
                        var tmp1 = fpdkExcel.read(s, 1);
                        foreach (DataRow r in tmp.Rows)
                        {
                            SpecialInvoice o = new SpecialInvoice();
                            if (name.Contains("销项票"))
                            {
                                o.jxbs = 2;
                            }
                            if (name.Contains("进项票"))
                            {
                                o.jxbs = 1;
                            }
                            o.fpzl = fpzl;
                            o.fpdm = setRow(r, "发票代码");
                            o.fphm = setRow(r, "发票号码");
                            o.kprq = setRow(r, "开票日期");
                            o.fpzt = setRow(r, "发票状态");
                            o.xfsh = setRow(r, "销售方税号");
                            o.xfmc = setRow(r, "销售方名称");
                            o.gfsh = setRow(r, "购买方税号");
                            // Alternative header names let one mapping read sheets labelled
                            // differently; the first header present wins.
                            o.gfmc = setRow(r, "购买方名称", "购买方单位");
                            o.je = setRow(r, "金额");
                            o.se = setRow(r, "税额");
                            o.jshj = setRow(r, "价税合计");
                            o.jym = setRow(r, "校验码");
                            o.xfdzdh = setRow(r, "销售方地址、电话");
                            o.xfyhzh = setRow(r, "销售方开户行及账号");
                            o.gfdzdh = setRow(r, "购买方地址、电话");
                            o.gfyhzh = setRow(r, "购买方开户行及账号");
                            o.mmq = setRow(r, "密码区");
                            o.bz = setRow(r, "备注");
                            o.kpr = setRow(r, "开票人");
                            o.skr = setRow(r, "收款人", "收款员");
                            o.fhr = setRow(r, "复核人");
                            o.jqbh = setRow(r, "机器编号", "机器编码");
                            o.jdhm = setRow(r, "机打号码");
                            // Items are joined to the invoice by code and number through
                            // DataTable.Select. Single quotes are doubled so that a value like O'1
                            // stays inside the quoted literal. Sheet 1 needs both columns for the
                            // filter to evaluate, and two invoices with the same code and number
                            // each get the same item rows.
                            var ds = tmp1.Select("发票代码='" + o.fpdm.Replace("'", "''") + "' and 发票号码='" + o.fphm.Replace("'", "''") + "'");
                            foreach (DataRow dsr in ds)
                            {
                                InvoiceItem d = new InvoiceItem();
                                d.flbm = setRow(dsr, "税收分类编码");
                                d.hwmc = setRow(dsr, "货物或应税劳务名称", "货物或应税劳务、服务名称", "项目");
                                d.ggxh = setRow(dsr, "规格型号");
                                d.dw = setRow(dsr, "单位");
                                d.sl = setRow(dsr, "数量");
                                d.dj = setRow(dsr, "单价");
                                d.je = setRow(dsr, "金额");
                                d.slv = setRow(dsr, "税率");
                                d.se = setRow(dsr, "税额");
                                o.Items.Add(d);
                            }
                            FPXX.Invoices.Add(o);
                        }
                        break;
                    case "3":
                        // Vehicle files contribute only sheet 0, and each row becomes one
                        // VehicleInvoice.
                        var tmp2 = fpdkExcel.read(s, 0);
                        foreach (DataRow r in tmp2.Rows)
                        {
                            VehicleInvoice o = new VehicleInvoice();
                            if (name.Contains("销项票"))
                            {
                                o.jxbs = 2;
                            }
                            if (name.Contains("进项票"))
                            {
                                o.jxbs = 1;
                            }
                            o.fpdm = setRow(r, "发票代码");
                            o.fphm = setRow(r, "发票号码");
                            o.kprq = setRow(r, "开票日期");
                            o.fpzt = setRow(r, "发票状态");
                            o.gfmc = setRow(r, "购买方名称");
                            o.gfdm = setRow(r, "身份证号码/组织机构代码");
                            o.gfsh = setRow(r, "购买方纳税人识别号");
                            o.cllx = setRow(r, "车辆类型");
                            o.cpxh = setRow(r, "厂牌型号");
                            o.cd = setRow(r, "产地");
                            o.hgzh = setRow(r, "合格证号");
                            o.jkzmsh = setRow(r, "进口证明书号");
                            o.sjdh = setRow(r, "商检单号");
                            o.fdjh = setRow(r, "发动机号码");
                            o.cjh = setRow(r, "车辆识别代号/车架号码");
                            o.jshj = setRow(r, "价税合计");
                            o.xfmc = setRow(r, "销货单位名称");
                            o.dh = setRow(r, "电话");
                            o.xfsh = setRow(r, "销售方纳税人识别号");
                            o.zh = setRow(r, "账号");
                            o.dz = setRow(r, "地址");
                            o.khh = setRow(r, "开户银行");
                            o.slv = setRow(r, "增值税税率或征收率");
                            o.se = setRow(r, "增值税税额");
                            o.zgswjg = setRow(r, "主管税务机关");
                            o.zgswjgdm = setRow(r, "主管税务机关代码");
                            o.bhsdj = setRow(r, "不含税价");
                            o.wspzh = setRow(r, "完税凭证号码");
                            o.dw = setRow(r, "吨位");
                            o.xcrs = setRow(r, "限乘人数");
                            FPXX.VehicleInvoices.Add(o);
                        }
                        break;
                    case "15":
                        var tmp3 = fpdkExcel.read(s, 0);
                        foreach (DataRow r in tmp3.Rows)
                        {
                            UsedCarInvoice o = new UsedCarInvoice();
                            if (name.Contains("销项票"))
                            {
                                o.jxbs = 2;
                            }
                            if (name.Contains("进项票"))
                            {
                                o.jxbs = 1;
                            }
                            o.fpdm = setRow(r, "发票代码");
                            o.fphm = setRow(r, "发票号码");
                            o.kprq = setRow(r, "开票日期");
                            o.fpzt = setRow(r, "发票状态");
                            o.gfmc = setRow(r, "买方单位/个人");
                            o.gfdm = setRow(r, "买方单位代码/身份证号");
                            o.gfdz = setRow(r, "买方单位/个人住址");
                            o.gfdh = setRow(r, "买方电话");
                            o.xfmc = setRow(r, "卖方单位/个人");
                            o.xfdm = setRow(r, "卖方单位代码/身份证号");
                            o.xfdz = setRow(r, "卖方单位/个人住址");
                            o.xfdh = setRow(r, "卖方电话");
                            o.cpzh = setRow(r, "车牌照号");
                            o.djh = setRow(r, "登记证号");
                            o.cllx = setRow(r, "车辆类型");
                            o.cjh = setRow(r, "车架号/车辆识别代码");
                            o.cpxh = setRow(r, "厂牌型号");
                            o.cgs = setRow(r, "转入地车辆管理所名称");
                            o.cjhj = setRow(r, "车价合计");
                            o.jypmdw = setRow(r, "经营、拍卖单位");
                            o.jypmdz = setRow(r, "经营、拍卖单位地址");
                            o.jypmsh = setRow(r, "经营、拍卖单位税号");
                            o.jypmyhzh = setRow(r, "经营、拍卖单位开户银行、账号");
                            o.jypmdh = setRow(r, "经营、拍卖单位电话");
                            o.escscmc = setRow(r, "二手车市场");
                            o.escscsh = setRow(r, "二手车市场税号");
                            o.escscdz = setRow(r, "二手车市场地址");
                            o.escscyhzh = setRow(r, "二手车市场开户银行、账号");
                            o.escscdh = setRow(r, "二手车市场电话");
                            o.bz = setRow(r, "备注");
                            o.kpr = setRow(r, "开票人");
                            FPXX.UsedCarInvoices.Add(o);
                        }
                        break;
                    default:
                        break;
                }
            }
            try
            {
                // The extracted folder is removed after reading. A failure to delete it is
                // ignored, so it cannot turn a successful read into a failure.
                if (Directory.Exists(outputpath))
                    Directory.Delete(outputpath, true);
            }
            catch { }
            return true;
        }
    }
}
