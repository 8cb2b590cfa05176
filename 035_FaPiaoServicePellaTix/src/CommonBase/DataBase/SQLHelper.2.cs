/*
 * Builds SQL statements as plain text. Objects are read by reflection into name/value dictionaries
 * or into DataTables, optionally filtered to chosen keys or columns, and then passed to the
 * INSERT, UPDATE, DELETE and SELECT builders. Every builder reduces to string.Format templates
 * over "column = value" fragments. Values pass through ObjectToSQLValue to become literals, while
 * table, column and key names are inserted exactly as given. Nothing here opens a connection or
 * runs a statement; callers get the strings back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace FaPiaoService.PellaTix.CommonBase.DataBase
{
    class SQLHelper
    {
        #region 查询条件拼接，sql拼接

        /// <summary>
        /// 将对象转换为Key>名称 Value>数值 的Dictionary
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Dictionary<string, object> ClassToSQLDictinary(object obj)
        {
            Dictionary<string, object> reDic = new Dictionary<string, object>();
            // GetProperties returns public properties only, so public fields are left out. A
            // property with an index parameter makes GetValue throw because no index is passed.
            foreach (System.Reflection.PropertyInfo item in obj.GetType().GetProperties())
            {
                reDic.Add(item.Name, item.GetValue(obj, null));
            }
            return reDic;
        }

        /// <summary>
        /// Builds one column per public property of the first element and one row per element. An
        /// empty array yields a table with no columns and no rows.
        /// </summary>
        public static DataTable ClassToSQLDataTable(object[] obj, string tableName = "")
        {
            DataTable dt = new DataTable(tableName);
            if (obj.Length > 0)
            {
                foreach (System.Reflection.PropertyInfo item in obj[0].GetType().GetProperties())
                {
                    // Column types come from the first element's values. A null there leaves the
                    // column at the default string type, so that column holds later rows' values
                    // as text.
                    object val = item.GetValue(obj[0], null);
                    if (val == null)
                        dt.Columns.Add(item.Name);
                    else
                        dt.Columns.Add(item.Name, val.GetType());
                }
                for (int i = 0; i < obj.Length; i++)
                {
                    DataRow row = dt.NewRow();
                    // Each row reads its own element's properties by name, so no element may have
                    // a property that is missing as a column of the first. Nulls are stored as
                    // DBNull.
                    foreach (System.Reflection.PropertyInfo item in obj[i].GetType().GetProperties())
                    {
                        row[item.Name] = item.GetValue(obj[i], null) ?? DBNull.Value;
                    }
                    dt.Rows.Add(row);
                }
            }
            return dt;
        }

        /// <summary>
        /// 根据提供的键名过滤Dictinay
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="keys"></param>
        /// <returns></returns>
        public static Dictionary<string, object> DictionaryFilterByKeys(Dictionary<string, object> dic, string[] keys)
        {
            // Keeps only entries whose key appears in keys. Names in keys that the dictionary
            // lacks are ignored, and entry order follows the source dictionary.
            return dic.Where(o => keys.Contains(o.Key)).ToDictionary(k => k.Key, v => v.Value);
        }


        public static DataTable DataTableFilterByColumns(DataTable dt, string[] columns)
        {
            // Copy duplicates schema and rows, so the caller's table is left untouched.
            DataTable dtnew = dt.Copy();
            // The columns are collected into an array first because removing from Columns while
            // enumerating it would throw.
            var array = dtnew.Columns.Cast<DataColumn>().Where(o => !columns.Contains(o.ColumnName)).ToArray();
            for (int i = array.Length - 1; i >= 0; i--)
            {
                dtnew.Columns.Remove(array[i]);
            }
            return dtnew;
        }

        /// <summary>
        /// 将对象转换为Key>名称 Value>数值 的Dictionary，并根据键名过滤
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Dictionary<string, object> ClassToSQLDictinaryAndFilterByKeys(object obj, string[] keys)
        {
            return DictionaryFilterByKeys(ClassToSQLDictinary(obj), keys);
        }

        /// <summary>
        /// 获取插入数据模式的SQL
        /// </summary>
        public static List<string> GetInsertSQL(DataTable dt, int rows = 0)
        {
            // An unnamed table yields null rather than an empty list, since INSERT INTO needs the
            // name.
            if (string.IsNullOrEmpty(dt.TableName))
                return null;
            List<string> sqls = new List<string>();
            string columns = string.Join(",", dt.Columns.Cast<DataColumn>().Select(o => o.ColumnName));
            // rows is the batch size, and zero puts all rows into one statement. Example: 5 rows
            // with rows = 2 give batches starting at 0, 2 and 4, that is three statements of 2, 2
            // and 1 rows. An empty table gives an empty list.
            if (rows == 0)
                rows = dt.Rows.Count;
            for (int i = 0; i < dt.Rows.Count; i += rows)
            {
                // Each batch becomes SELECT ... UNION ALL SELECT ... in column order, so one
                // statement inserts the whole batch, e.g. INSERT INTO T(Id,Name) SELECT 1,'a'
                // UNION ALL SELECT 2,'b'.
                string values = string.Join(" UNION ALL ", dt.AsEnumerable().Skip(i).Take(rows).Select(o => "SELECT " + string.Join(",", o.ItemArray.Select(o1 => ObjectToSQLValue(o1)))));
                sqls.Add(GetInsertSQL(dt.TableName, columns, values));
            }

            return sqls;
        }

        /// <summary>
        /// 获取Dictionary数据的插入SQL
        /// </summary>
        public static string GetInsertSQL(string tableName, Dictionary<string, object> colDic)
        {
            // Keys and Values of one dictionary enumerate in matching order, so each column lines
            // up with its value.
            return GetInsertSQL(tableName, colDic.Keys.ToArray(), colDic.Values.ToArray());
        }
        /// <summary>
        /// 获取数据的插入SQL
        /// </summary>
        public static string GetInsertSQL(string tableName, string[] columns, object[] values)
        {
            return GetInsertSQLSingle(tableName, string.Join(",", columns), string.Join(",", values.Select(o => ObjectToSQLValue(o))));
        }
        /// <summary>
        /// 将数据赋值给Columns的键，值赋值给Values,拼接出Insert Sql语句
        /// Insert Into Table(Column) Values(Value)
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columns">字段</param>
        /// <param name="values">字段对应的值</param>
        /// <returns></returns>
        private static string GetInsertSQLSingle(string tableName, string columns, string values)
        {
            // Wraps the value list in VALUES(...). The batch path passes a UNION ALL SELECT body
            // to the same template instead.
            return GetInsertSQL(tableName, columns, string.Format("VALUES({0})", values));
        }
        /// <summary>
        /// 将传入的字段与值赋给SQL,拼接出Insert Sql语句
        /// Insert Into Table(Column) Values(Value)
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columns">字段</param>
        /// <param name="values">字段对应的值</param>
        /// <returns></returns>
        private static string GetInsertSQL(string tableName, string columns, string values)
        {
            return string.Format("INSERT INTO {0}({1}) {2}", tableName, columns, values);
        }

        /// <summary>
        /// 获取更新数据模式的SQL
        /// </summary>
        public static string GetUpdateSqlTable(string tableNameTemp, DataTable dt, string[] PrimayKey)
        {
            // Every column, keys included, is copied from the matching row of tableNameTemp
            // through a correlated subquery, whose unqualified left side resolves to the temp
            // table. Only target rows with a matching temp row are updated. Example: table T, temp
            // TMP, key Id and columns Id, Name give UPDATE T SET Id = (select Id from TMP WHERE Id
            // = T.Id),Name = (select Name from TMP WHERE Id = T.Id) WHERE EXISTS(SELECT 1 FROM TMP
            // WHERE Id = T.Id).
            string[] columns = dt.Columns.Cast<DataColumn>().Select(o => o.ColumnName).ToArray();
            string exsitsql = string.Format("EXISTS(SELECT 1 FROM {0} WHERE ", tableNameTemp) + string.Join(" AND ", GetEqualString(PrimayKey, dt.TableName)) + ")";
            string values = string.Join(",", GetEqualStringTableSelect(columns, tableNameTemp, string.Join(" AND ", GetEqualString(PrimayKey, dt.TableName))));
            return GetUpdateSQL(dt.TableName, values, exsitsql);
        }

        public static string[] GetEqualStringTableSelect(string[] columns, string table_temp, string Where)
        {
            // Wraps each column in its own scalar subquery against table_temp, all sharing the
            // same Where.
            return GetEqualString(columns, columns.Select(o => string.Format("(select {0} from {1} WHERE {2})", o, table_temp, Where)).ToArray());
        }

        /// <summary>
        /// 获取更新数据模式的SQL
        /// </summary>
        public static List<string> GetUpdateSQL(DataTable dt, string[] PrimayKey)
        {
            // Emits one UPDATE per row: WHERE uses the row's key values and SET rewrites every
            // column, keys included. Example: a row with Id = 5 and Name = it's gives UPDATE T SET
            // Id = 5,Name = 'it''s' WHERE Id = 5.
            List<string> sqls = new List<string>();
            string[] columns = dt.Columns.Cast<DataColumn>().Select(o => o.ColumnName).ToArray();
            foreach (DataRow dr in dt.Rows)
            {
                // Every key must be a column of dt, otherwise the row lookup throws.
                string whereKey = string.Join(" AND ", GetSQLEqualString(PrimayKey, dr));
                string setvalues = string.Join(",", GetSQLEqualString(columns, dr.ItemArray));
                sqls.Add(GetUpdateSQL(dt.TableName, setvalues, whereKey));
            }
            return sqls;
        }

        /// <summary>
        /// 获取更新数据的SQL
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="setDic">用于赋值的数据</param>
        /// <param name="whereDic">用于where条件的数据</param>
        /// <returns></returns>
        public static string GetUpdateSQL(string tableName, Dictionary<string, object> setDic, Dictionary<string, object> whereDic)
        {
            string setValue = string.Join(",", GetSQLEqualString(setDic));
            // The WHERE keyword is always emitted, so whereDic needs at least one entry for a
            // valid statement; the same holds for the delete and select builders.
            string whereValue = string.Join(" AND ", GetSQLEqualString(whereDic));
            return GetUpdateSQL(tableName, setValue, whereValue);
        }

        /// <summary>
        /// 获取更新数据的SQL
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="setValue"></param>
        /// <param name="whereValue"></param>
        /// <returns></returns>
        public static string GetUpdateSQL(string tableName, string setValue, string whereValue)
        {
            return string.Format("UPDATE {0} SET {1} WHERE {2}", tableName, setValue, whereValue);
        }

        /// <summary>
        /// 删除SQL
        /// </summary>
        public static string GetDeleteSQL(string tableName, Dictionary<string, object> whereDic)
        {
            string whereValue = string.Join(" AND ", GetSQLEqualString(whereDic));
            return GetDeleteSQL(tableName, whereValue);
        }

        public static string GetDeleteSQL(string tableName, string whereValue)
        {
            return string.Format("DELETE FROM {0} WHERE {1}", tableName, whereValue);
        }

        public static string GetSelectSql(string tableName, string[] columns, Dictionary<string, object> whereDic)
        {
            string selectValue = string.Join(",", columns);
            string whereValue = string.Join(" AND ", GetSQLEqualString(whereDic));
            return GetSelectSql(tableName, selectValue, whereValue);
        }
        public static string GetSelectSql(string tableName, string selectValue, string whereValue)
        {
            return string.Format("SELECT {0} FROM {1} WHERE {2}", selectValue, tableName, whereValue);
        }


        /// <summary>
        /// 以字典方式获取 名称 =  值 的字段拼接数组
        /// </summary>
        /// <param name="sqlDic">字段名与对应值</param>
        /// <returns></returns>
        public static string[] GetSQLEqualString(Dictionary<string, object> sqlDic)
        {
            // Fragment order follows the dictionary's enumeration order.
            return sqlDic.Select(o => GetSQLEqualString(o.Key, o.Value)).ToArray();
        }


        /// <summary>
        /// 以字典方式获取 名称 =  值 的字段拼接数组
        /// </summary>
        /// <param name="columns">字段名</param>
        /// <param name="values">对应值</param>
        /// <returns></returns>
        public static string[] GetSQLEqualString(string[] columns, object[] values)
        {
            // Pairs columns and values by position. values needs at least columns.Length entries,
            // and any extra values are ignored.
            string[] re = new string[columns.Length];
            for (int i = 0; i < re.Length; i++)
            {
                re[i] = GetSQLEqualString(columns[i], values[i]);
            }
            return re;
        }

        /// <summary>
        /// 以字典方式获取 名称 =  值 的字段拼接数组
        /// </summary>
        /// <param name="columns">字段名</param>
        /// <param name="dr">数据行</param>
        /// <returns></returns>
        public static string[] GetSQLEqualString(string[] columns, DataRow dr)
        {

            string[] re = new string[columns.Length];
            for (int i = 0; i < re.Length; i++)
            {
                // Looks values up by column name, so the array order need not match the row's
                // column order.
                re[i] = GetSQLEqualString(columns[i], dr[columns[i]]);
            }
            return re;
        }

        public static string[] GetEqualString(string[] columns, string table)
        {
            // Qualifies the right side with the table name, so ["Id"] and "T" give ["Id = T.Id"].
            return GetEqualString(columns, columns.Select(o => table + "." + o).ToArray());
        }

        public static string[] GetEqualString(string[] columns, string[] values)
        {
            string[] re = new string[columns.Length];
            for (int i = 0; i < re.Length; i++)
            {
                // Values are used as raw SQL text and are not formatted as literals.
                re[i] = GetEqualString(columns[i], values[i]);
            }
            return re;
        }

        /// <summary>
        /// 以键值方式获取 名称 =  值 的字段拼接
        /// </summary>
        /// <param name="column">名称</param>
        /// <param name="value">值</param>
        /// <returns>以键值方式获取 名称 =  值 的字段拼接</returns>
        public static string GetSQLEqualString(string column, object value)
        {
            return GetEqualString(column, ObjectToSQLValue(value));
        }

        public static string GetEqualString(string column, string value)
        {
            return string.Format("{0} = {1}", column, value);
        }

        /// <summary>
        /// Other types are written unquoted via ToString, e.g. int 42 becomes 42 and true becomes
        /// True.
        /// </summary>
        public static string ObjectToSQLValue(object value)
        {
            // Dates become quoted text to whole seconds, so fractions of a second are dropped.
            if (value is DateTime)
            {
                return string.Format("'{0}'", ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else if (value == null || value is string || value == DBNull.Value)
            {
                // Quotes are doubled, so it's becomes 'it''s'. Null and DBNull both turn into the
                // empty literal '' because Convert.ToString returns an empty string for each.
                return string.Format("'{0}'", Convert.ToString(value).Replace("'", "''"));
            }
            else
                return value.ToString();
        }


        #endregion 查询条件拼接
    }
}
