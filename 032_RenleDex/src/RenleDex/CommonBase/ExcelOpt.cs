/*
 * Reads the first sheet of an exported workbook, given as Base64 text, into a table: the row at
 * headRow names the columns, the rows below it are the data, every cell as the text it shows.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Data;
using System.IO;

namespace RenleDex.CommonBase
{
    class ExcelOpt
    {
        public static bool ExcelReadBase64(string fileType, string base64, out DataTable table, int headRow, string tableName)
        {
            table = new DataTable(tableName);
            try
            {
                IWorkbook book;
                using (var ms = new MemoryStream(Convert.FromBase64String(base64)))
                    book = fileType == "xls" ? (IWorkbook)new HSSFWorkbook(ms) : new XSSFWorkbook(ms);
                ISheet sheet = book.GetSheetAt(0);
                IRow head = sheet.GetRow(headRow);
                if (head == null) return false;
                var format = new DataFormatter();
                for (int c = 0; c < head.LastCellNum; c++)
                {
                    string name = format.FormatCellValue(head.GetCell(c)).Trim();
                    table.Columns.Add(name == "" || table.Columns.Contains(name) ? "Column" + c : name);
                }
                for (int r = headRow + 1; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null) continue;
                    DataRow dr = table.NewRow();
                    for (int c = 0; c < table.Columns.Count; c++)
                        dr[c] = format.FormatCellValue(row.GetCell(c));
                    table.Rows.Add(dr);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(tableName + " excel: " + ex.Message);
                return false;
            }
        }
    }
}
