/*
 * Writes the batch-selection workbook (.xls) that HB_Invoice_Operation.Fpdkgx_pl uploads: a header
 * row with the columns the platform's template requires, then one row per invoice.
 */
using System.Collections.Generic;
using System.IO;
using JxPublicInterface.InterfaceModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Jx_HB_Interface
{
    class NPOIOpt
    {
        public static void ExportToExcel_Pldkgx(List<FPGXReqModel> ms, string path)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            string[] head = { "是否勾选", "发票代码", "发票号码", "开票日期", "税额", "有效税额" };
            IRow row = sheet.CreateRow(0);
            for (int i = 0; i < head.Length; i++) row.CreateCell(i).SetCellValue(head[i]);
            for (int r = 0; r < ms.Count; r++)
            {
                FPGXReqModel m = ms[r];
                string[] vals = { m.gxzt, m.fpdm, m.fphm, m.kprq, m.se, m.yxse };
                row = sheet.CreateRow(r + 1);
                for (int i = 0; i < vals.Length; i++) row.CreateCell(i).SetCellValue(vals[i] ?? "");
            }
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                book.Write(fs);
            }
        }
    }
}
