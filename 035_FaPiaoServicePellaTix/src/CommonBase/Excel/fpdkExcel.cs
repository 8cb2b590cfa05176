using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Data;
using System.IO;


namespace FaPiaoService.PellaTix.CommonBase.Excel
{
    class fpdkExcel
    {
        public static DataTable read(string filePath, int sheets)
        {

            DataTable dt = new DataTable();
            IWorkbook wk = null;
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {

            if (filePath.IndexOf(".xlsx", StringComparison.OrdinalIgnoreCase) > 0)
            {
                wk = new XSSFWorkbook(fs);
            }
            else if (filePath.IndexOf(".xls", StringComparison.OrdinalIgnoreCase) > 0)
            {
                wk = new HSSFWorkbook(fs);
            }
            ISheet sheet = wk.GetSheetAt(sheets);
            IRow headerRow = sheet.GetRow(1);
            for (int i = 0; i < headerRow.LastCellNum; i++)
            {
                dt.Columns.Add(headerRow.GetCell(i) + "", typeof(string));
            }
            for (int i = 2; i <= sheet.LastRowNum; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row != null && row.GetCell(0) != null && !string.IsNullOrEmpty(row.GetCell(0) + ""))
                {
                    DataRow dr = dt.NewRow();
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (row.GetCell(j) == null)
                            dr[j] = "";
                        else
                            dr[j] = row.GetCell(j) + "";
                    }
                    dt.Rows.Add(dr);
                }
                else
                {
                    break;
                }
            }
            return dt;
            }
            finally
            {
                fs.Close();
            }
        }
    }
}
