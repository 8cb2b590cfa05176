/*
 * Turns .NET values, reflected objects and DataTable rows into SQL text for INSERT, REPLACE,
 * UPDATE, DELETE and SELECT statements, built by string formatting with no parameters. Every value
 * passes through ObjectToSQLValue, so dates, text and other values are written the same way in
 * every statement. The GetEqualString family produces the "column = value" pieces, which are
 * joined with "," for SET lists or " AND " for WHERE clauses. Reflection helpers turn objects into
 * dictionaries or DataTables that feed the same builders, and the DataTable builders group rows
 * into multi-row statements. All methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace FaPiaoService.PellaTix.CommonBase.DataBase
{
    class SQLHelper
    {
        #region 不做数据库判定的公用方法

        /// <summary>
        /// Maps each dictionary entry to a "key = quoted value" piece, in the dictionary's
        /// enumeration order.
        /// </summary>
        public static string[] GetSQLEqualString(Dictionary<string, object> sqlDic)
        {
            return sqlDic.Select(o => GetSQLEqualString(o.Key, o.Value)).ToArray();
        }

        /// <summary>
        /// 获取 column =  value字符串
        /// </summary>
        /// <param name="columns">列集合</param>
        /// <param name="values">值集合</param>
        /// <returns>相等SQL语句</returns>
        public static string[] GetSQLEqualString(string[] columns, object[] values)
        {
            // Pairs columns[i] with values[i]; the output length follows columns, so values must
            // be at least as long.
            string[] sqls = new string[columns.Length];
            for (int i = 0; i < sqls.Length; i++)
            {
                sqls[i] = GetSQLEqualString(columns[i], values[i]);
            }
            return sqls;
        }

        /// <summary>
        /// 获取 column =  value字符串
        /// </summary>
        /// <param name="columns">列集合</param>
        /// <param name="dr">行数据</param>
        /// <returns>相等SQL语句</returns>
        public static string[] GetSQLEqualString(string[] columns, DataRow dr)
        {
            string[] sqls = new string[columns.Length];
            for (int i = 0; i < sqls.Length; i++)
            {
                // Reads each value from the row by column name, so every name in columns must
                // exist in dr's table.
                sqls[i] = GetSQLEqualString(columns[i], dr[columns[i]]);
            }
            return sqls;
        }

        /// <summary>
        /// 获取 table.column =  table.value字符串
        /// </summary>
        /// <param name="columns">列集合</param>
        /// <param name="table">表名</param>
        /// <returns>相等SQL语句</returns>
        public static string[] GetEqualString(string[] columns, string table)
        {
            // Compares each column with the same-named column of the given table, e.g. columns
            // {"Id"} and table "Inv" give "Id = Inv.Id".
            string[] columns1 = columns.Select(o => table + "." + o).ToArray();
            return GetEqualString(columns, columns1);
        }

        /// <summary>
        /// 获取 table.column =  select value from table 字符串
        /// </summary>
        /// <param name="columns">列集合</param>
        /// <param name="table_temp">表名</param>
        /// <returns>相等SQL语句</returns>
        public static string[] GetEqualStringTableSelect(string[] columns, string table_temp, string Where)
        {
            // Wraps each column in a subquery on table_temp, e.g. "Amt = (select Amt from Inv_TEMP
            // WHERE Id = Inv.Id)"; because the key on the left of Where is unqualified, it
            // resolves to the temp table, so the subquery reads the temp row matching the outer
            // row.
            string[] columnsSelect = columns.Select(o => string.Format("(select {0} from {1} WHERE {2})", o, table_temp, Where)).ToArray();
            return GetEqualString(columns, columnsSelect);
        }

        /// <summary>
        /// 获取 column =  value字符串
        /// </summary>
        /// <param name="columns">列集合</param>
        /// <param name="values">值集合</param>
        /// <returns>相等SQL语句</returns>
        public static string[] GetEqualString(string[] columns, string[] values)
        {
            string[] sqls = new string[columns.Length];
            for (int i = 0; i < sqls.Length; i++)
            {
                sqls[i] = GetEqualString(columns[i], values[i]);
            }
            return sqls;
        }

        /// <summary>
        /// 获取 column =  value字符串
        /// </summary>
        /// <param name="column">列名</param>
        /// <param name="value">值</param>
        /// <returns>相等SQL语句</returns>
        public static string GetSQLEqualString(string column, object value)
        {
            // The value is quoted and escaped first, so callers pass raw values, not SQL text.
            return GetEqualString(column, ObjectToSQLValue(value));
        }

        /// <summary>
        /// 获取 column =  value字符串
        /// </summary>
        /// <param name="column">列名</param>
        /// <param name="value">值</param>
        /// <returns>相等SQL语句</returns>
        public static string GetEqualString(string column, string value)
        {
            // Both sides go in verbatim, so the caller must supply formatted SQL text; e.g. "Id"
            // and "5" give "Id = 5".
            return string.Format("{0} = {1}", column, value);
        }
        #endregion

        /// <summary>
        /// 值转化为SQL值字符串
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>SQL值</returns>
        public static string ObjectToSQLValue(object value)
        {
            // DateTime is written as quoted text in yyyy-MM-dd HH:mm:ss form, so fractions of a
            // second are dropped.
            if (value is DateTime)
            {
                return string.Format("'{0}'", ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else if (value == null || value is string || value == DBNull.Value)
            {
                // Text is quoted and its single quotes are doubled, so O'Brien becomes 'O''Brien';
                // DBNull and null also take this branch and are written as quoted text of their string form.
                return string.Format("'{0}'", Convert.ToString(value).Replace("'", "''"));
            }
            else
            {
                // Numbers, booleans and all other types go in unquoted, in their ToString form.
                return value.ToString();
            }
        }

        /// <summary>
        /// 类转化为Dictinary
        /// </summary>
        public static Dictionary<string, object> ClassToSQLDictinary(object obj)
        {
            #region 通用方法

            Dictionary<string, object> ColDic = new Dictionary<string, object>();
            // Every public property of the object's runtime type becomes an entry keyed by
            // property name, holding its current value.
            foreach (PropertyInfo p in obj.GetType().GetProperties())
            {
                ColDic.Add(p.Name, p.GetValue(obj, null));
            }
            return ColDic;

            #endregion
        }
        /// <summary>
        /// 类转化为DataTable
        /// </summary>
        public static DataTable ClassToSQLDataTable(object[] obj, string tableName = "")
        {
            DataTable dt = new DataTable(tableName);
            if (obj.Length != 0)
            {
                // Column types come only from the first object's property values; a property that
                // is null there gets a column with no type given, which DataTable makes a string
                // column.
                foreach (PropertyInfo p in obj[0].GetType().GetProperties())
                {
                    object objColumn = p.GetValue(obj[0], null);
                    if (objColumn == null)
                    {
                        dt.Columns.Add(p.Name);
                    }
                    else
                    {
                        dt.Columns.Add(p.Name, objColumn.GetType());
                    }
                }

                for (int i = 0; i < obj.Length; i++)
                {
                    DataRow dr = dt.NewRow();
                    // Each object fills its row by its own property names, so every element must
                    // have the properties the first element had.
                    foreach (PropertyInfo p in obj[i].GetType().GetProperties())
                    {
                        dr[p.Name] = p.GetValue(obj[i], null) ?? DBNull.Value;
                    }
                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }

        public static Dictionary<string, object> DictionaryFilterByKeys(Dictionary<string, object> dic, string[] keys)
        {
            // Names in keys that the dictionary lacks are ignored, and entry order follows the
            // source dictionary.
            return dic.Where(o => keys.Contains(o.Key)).ToDictionary(k => k.Key, var => var.Value);
        }

        public static DataTable DataTableFilterByColumns(DataTable dt, string[] columns)
        {
            // Works on a copy so the caller's table keeps all its columns; the columns to drop are
            // collected first because the collection can't change while it is being enumerated.
            DataTable dtt = dt.Copy();
            DataColumn[] dcr = dtt.Columns.Cast<DataColumn>().Where(o => !columns.Contains(o.ColumnName)).ToArray();
            for (int i = dcr.Length - 1; i >= 0; i--)
            {
                dtt.Columns.Remove(dcr[i]);
            }
            return dtt;
        }

        public static Dictionary<string, object> ClassToSQLDictinaryAndFilterByKeys(object obj, string[] keys)
        {
            Dictionary<string, object> dict = ClassToSQLDictinary(obj);
            return DictionaryFilterByKeys(dict, keys);
        }

        /// <summary>
        /// 获取对应DataTable的INSERTSQL
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <returns>SQL</returns>
        public static List<string> GetInsertSQL(DataTable dt, int rows = 0)
        {
            // A table without a name yields null rather than an empty list, so callers must check
            // for it.
            if (string.IsNullOrEmpty(dt.TableName))
            {
                return null;
            }

            //组织列
            List<string> lstInsert = new List<string>();
            string strCol = string.Join(",", dt.Columns.Cast<DataColumn>().Select(o => o.ColumnName));
            // rows is the batch size, and zero puts all rows in one statement. With 1200 rows and
            // rows 500, the loop runs at i = 0, 500 and 1000 and emits three statements of 500,
            // 500 and 200 rows. An empty table gives an empty list.
            if (rows == 0)
            {
                rows = dt.Rows.Count;
            }
            for (int i = 0; i < dt.Rows.Count; i += rows)
            {
                // Each row becomes "SELECT v1,v2,..." in column order, and a batch's rows are
                // joined into one "INSERT INTO t(cols) SELECT ... UNION ALL SELECT ..." statement.
                string strValue = string.Join(" UNION ALL ", dt.AsEnumerable().Skip(i).Take(rows).Select(o => "SELECT " + string.Join(",", o.ItemArray.Select(o1 => ObjectToSQLValue(o1)))));
                lstInsert.Add(GetInsertSQL(dt.TableName, strCol, strValue));
            }
            return lstInsert;
        }

        public static string GetInsertSQL(string tableName, Dictionary<string, object> colDic)
        {
            // A Dictionary's Keys and Values enumerate in matching order, so column i lines up
            // with value i.
            return GetInsertSQL(tableName, colDic.Keys.ToArray(), colDic.Values.ToArray());
        }

        /// <summary>
        /// 获取指定类型的Insert语句
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columns">列名</param>
        /// <param name="values">值名</param>
        public static string GetInsertSQL(string tableName, string[] columns, object[] values)
        {
            return GetInsertSQLSingle(tableName, string.Join(",", columns), string.Join(",", values.Select(o => ObjectToSQLValue(o))));
        }

        /// <summary>
        /// Single-row form that wraps the values in VALUES(...), while the DataTable form passes a
        /// SELECT list to the same formatter.
        /// </summary>
        private static string GetInsertSQLSingle(string tableName, string columns, string values)
        {
            return GetInsertSQL(tableName, columns, string.Format("VALUES({0})", values));
        }

        private static string GetInsertSQL(string tableName, string columns, string values)
        {
            return string.Format("INSERT INTO {0}({1}) {2}", tableName, columns, values);
        }



        /// <summary>
        /// 获取对应DataTable的REPLACESQL
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <returns>SQL</returns>
        public static List<string> GetReplaceSQL(DataTable dt, int rows = 0)
        {
            // Uses the same batching as GetInsertSQL(DataTable, int) but with REPLACE INTO, so in
            // SQLite a row that collides on a key or unique column replaces the existing row.
            if (string.IsNullOrEmpty(dt.TableName))
            {
                return null;
            }

            //组织列
            List<string> lstInsert = new List<string>();
            string strCol = string.Join(",", dt.Columns.Cast<DataColumn>().Select(o => o.ColumnName));
            if (rows == 0)
            {
                rows = dt.Rows.Count;
            }
            for (int i = 0; i < dt.Rows.Count; i += rows)
            {
                string strValue = string.Join(" UNION ALL ", dt.AsEnumerable().Skip(i).Take(rows).Select(o => "SELECT " + string.Join(",", o.ItemArray.Select(o1 => ObjectToSQLValue(o1)))));
                lstInsert.Add(GetREPLACESQL(dt.TableName, strCol, strValue));
            }
            return lstInsert;
        }

        private static string GetREPLACESQL(string tableName, string columns, string values)
        {
            return string.Format("REPLACE INTO {0}({1}) {2}", tableName, columns, values);
        }
        /// <summary>
        /// Builds one statement that copies every column of dt from tableNameTemp into dt.TableName
        /// for rows whose keys match, e.g. for table Inv, key Id and temp Inv_TEMP: "UPDATE Inv SET
        /// Id = (select Id from Inv_TEMP WHERE Id = Inv.Id),... WHERE EXISTS(SELECT 1 FROM Inv_TEMP
        /// WHERE Id = Inv.Id)". The EXISTS guard leaves rows with no temp match untouched instead
        /// of setting them to NULL. Only dt's column names and table name are used, not its rows.
        /// </summary>
        public static string GetUpdateSqlTable(string tableNameTemp, DataTable dt, string[] PrimayKey)
        {
            string[] columns = dt.Columns.Cast<DataColumn>().Select(o => o.ColumnName).ToArray();
            string exitssql = string.Format("EXISTS(SELECT 1 FROM {0} WHERE ", tableNameTemp) + string.Join(" AND ", GetEqualString(PrimayKey, dt.TableName)) + ")";
            string columnAndValue = string.Join(",", GetEqualStringTableSelect(columns, tableNameTemp, string.Join(" AND ", GetEqualString(PrimayKey, dt.TableName))));
            return GetUpdateSQL(dt.TableName, columnAndValue, exitssql);
        }


        /// <summary>
        /// Emits one UPDATE per row, keyed by that row's PrimayKey values; the SET list covers
        /// every column, key columns included, and pairs column names with ItemArray in the same
        /// column order.
        /// </summary>
        public static List<string> GetUpdateSQL(DataTable dt, string[] PrimayKey)
        {
            List<string> update = new List<string>();
            string[] columns = dt.Columns.Cast<DataColumn>().Select(o => o.ColumnName).ToArray();
            foreach (DataRow dr in dt.Rows)
            {
                string whereColumnAndValue = string.Join(" AND ", GetSQLEqualString(PrimayKey, dr));
                string setColumnAndValue = string.Join(",", GetSQLEqualString(columns, dr.ItemArray));
                update.Add(GetUpdateSQL(dt.TableName, setColumnAndValue, whereColumnAndValue));
            }
            return update;
        }

        /// <summary>
        /// 获取Update SQL
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="setDic">Set 列 = 值</param>
        /// <param name="whereDic">Where 列 = 值</param>
        /// <returns>Update SQL</returns>
        public static string GetUpdateSQL(string tableName, Dictionary<string, object> setDic, Dictionary<string, object> whereDic)
        {
            // SET pieces are joined by commas and WHERE pieces by AND, so a row must match every
            // entry of whereDic.
            string setValue = string.Join(",", GetSQLEqualString(setDic));
            string whereValue = string.Join(" AND ", GetSQLEqualString(whereDic));
            return GetUpdateSQL(tableName, setValue, whereValue);
        }
        /// <summary>
        /// 获取Update SQL
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="setValue">Set 列 = 值</param>
        /// <param name="whereValue">Where 列 = 值</param>
        /// <returns>Update SQL</returns>
        public static string GetUpdateSQL(string tableName, string setValue, string whereValue)
        {
            // Both parts are inserted verbatim, so they must already be SQL text.
            return string.Format("UPDATE {0} SET {1} WHERE {2}", tableName, setValue, whereValue);
        }
        /// <summary>
        /// 获取Delete SQL
        /// </summary>
        public static string GetDeleteSQL(string tableName, Dictionary<string, object> whereDic)
        {
            // Entries are joined with AND, so a row is deleted only when it matches every entry of
            // whereDic.
            return GetDeleteSQL(tableName, string.Join(" AND ", GetSQLEqualString(whereDic)));
        }
        public static string GetDeleteSQL(string tableName, string whereValue)
        {
            return string.Format("DELETE FROM {0} WHERE {1}", tableName, whereValue);
        }
        /// <summary>
        /// 获取Select SQL
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columns">列名</param>
        /// <param name="whereDic">Where 列 = 值</param>
        /// <returns>Select SQL</returns>
        public static string GetSelectSql(string tableName, string[] columns, Dictionary<string, object> whereDic)
        {
            // columns are joined into a plain select list, and each whereDic entry becomes a
            // quoted equality joined with AND.
            return GetSelectSql(tableName, string.Join(",", columns), string.Join(" AND ", GetSQLEqualString(whereDic)));
        }
        /// <summary>
        /// 获取Select SQL
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="selectValue">SELECT 列集合</param>
        /// <param name="whereValue">Where 列 = 值集合</param>
        /// <returns>Select SQL</returns>
        public static string GetSelectSql(string tableName, string selectValue, string whereValue)
        {
            return string.Format("SELECT {0} FROM {1} WHERE {2}", selectValue, tableName, whereValue);
        }
    }
}
