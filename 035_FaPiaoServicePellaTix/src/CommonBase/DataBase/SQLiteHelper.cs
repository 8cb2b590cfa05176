using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace FaPiaoService.PellaTix.CommonBase.DataBase
{
    class SQLiteHelper : DBHelper
    {
        public static void CreateDataBase(string fileName)
        {
            // Creates an empty database file at the given path.
            SQLiteConnection.CreateFile(fileName);
        }

        protected override DbProviderFactory DbProviderFactory { get; set; }

        public SQLiteHelper(string connectionString) : base(connectionString)
        { 
            // Sets the SQLite provider factory that the base class uses.
            DbProviderFactory = SQLiteFactory.Instance;
        }

        /// <summary>
        /// Builds a pooled connection string from the data source and password.
        /// </summary>
        public SQLiteHelper(string dataSoruce, string password) : this(string.Format("Data Source={0};Pooling=true;Password={1};", dataSoruce, password))
        { }

        /// <summary>
        /// 插入表
        /// </summary>
        /// <param name="dt">表</param>
        public bool InsertTable(DataTable dt)
        {
            if (string.IsNullOrEmpty(dt.TableName))
            {
                return false;
            }
            else
            {
                // Inserts rows in batches of 500 per statement, run one after another, so a
                // failure partway leaves the earlier batches inserted.
                List<string> sqls = SQLHelper.GetInsertSQL(dt, 500);
                foreach (string sql in sqls)
                {
                    ExecuteNonQuery(sql);
                }
                return true;
            }
        }

        public bool UpdateTable(DataTable dt, string[] primaryKey)
        {
            // Drops any staging table left over under the name table + "_TEMP", then creates an
            // empty one with the same columns; WHERE 1<>1 copies the structure but no rows.
            if (this.ExecuteScalar<string>(string.Format("select count(1) from sqlite_master where type='table' and name = '{0}'", dt.TableName + "_TEMP")) != "0")
            {
                ExecuteNonQuery(string.Format("DROP TABLE {0}", dt.TableName + "_TEMP"));
            }
            ExecuteNonQuery(string.Format("CREATE TABLE {0} AS SELECT * FROM {1} WHERE 1<>1", dt.TableName + "_TEMP", dt.TableName));
            // Renames the table for a moment so InsertTable writes the rows into the staging
            // table.
            dt.TableName = dt.TableName + "_TEMP";
            InsertTable(dt);
            // Strips the five characters of "_TEMP", so "Inv_TEMP" becomes "Inv" again before the
            // update statement is built.
            dt.TableName = dt.TableName.Substring(0, dt.TableName.Length - 5);
            // One UPDATE copies staged values into existing rows that match on primaryKey; staged
            // rows with no match are not inserted.
            string sql = SQLHelper.GetUpdateSqlTable(dt.TableName + "_TEMP", dt, primaryKey);
            ExecuteNonQuery(sql);
            ExecuteNonQuery(string.Format("DROP TABLE {0}", dt.TableName + "_TEMP"));
            return true;
        }

        private string GetColumnsSql(DataTable tableColumns)
        {
            return string.Join(",", tableColumns.Rows.Cast<DataRow>().Select(
                o => string.Format("{0} {1}{2}{3}", o["name"], o["type"],
                o["notnull"].ToString().Equals("1") ? " NOT NULL" : "",
                string.IsNullOrEmpty(o["dflt_value"].ToString()) ? "" : " DEFAULT " + o["dflt_value"].ToString())));
        }

        public bool AlterTableColumnsAndPrimayKey(string tableName, List<Column> columns, bool primayKeyClear = false)
        {
            try
            {
                if (columns == null || columns.Count == 0)
                    return false;
                DataTable tableColumns = this.ExecuteDataSet(string.Format("PRAGMA table_info({0})", tableName));
                if (primayKeyClear)
                {
                    foreach (DataRow dr in tableColumns.Select("pk > 0"))
                    {
                        dr["pk"] = 0;
                    }
                }
                foreach (Column column in columns)
                {
                    // Columns are matched by name, and names that aren't in the table are ignored.
                    DataRow dr = tableColumns.Select(string.Format("name = '{0}'", column.name)).FirstOrDefault();
                    if (dr != null)
                    {
                        if (column.type != null) dr["type"] = column.type;
                        if (column.notnull != null) dr["notnull"] = (bool)column.notnull ? 1 : 0;
                        // dflt_value goes in as raw SQL, so a text default needs its own quotes,
                        // e.g. "'N'".
                        if (column.dflt_value != null) dr["dflt_value"] = column.dflt_value;
                        if (column.pk != null) dr["pk"] = (bool)column.pk ? 1 : 0;
                    }
                }
                // The old table is renamed with a millisecond timestamp suffix and is kept after
                // its rows are copied.
                string tableNameTemp = string.Format("_{0}_old_{1}", tableName, DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                ExecuteNonQuery(string.Format("ALTER TABLE {0} RENAME TO {1};", tableName, tableNameTemp));
                try
                {
                    // Columns whose pk value is above 0 after the edits form the PRIMARY KEY clause; if
                    // there are none, the table is created without one.
                    string[] primaryKeys = tableColumns.Select("pk > 0").OrderBy(o => Convert.ToInt32(o["pk"])).Select(o => o["name"].ToString()).ToArray();
                    // 建表
                    string sql = string.Format("Create Table {0}({1}{2});", tableName, GetColumnsSql(tableColumns), primaryKeys.Length == 0 ? "" : string.Format(",PRIMARY KEY({0})", string.Join(",", primaryKeys)));
                    ExecuteNonQuery(sql);
                    // 表赋值
                    ExecuteNonQuery(string.Format("INSERT INTO {0} SELECT * FROM {1};", tableName, tableNameTemp));
                }
                catch
                {
                    ExecuteNonQuery(string.Format("DROP TABLE IF EXISTS {0};", tableName));
                    ExecuteNonQuery(string.Format("ALTER TABLE {0} RENAME TO {1};", tableNameTemp, tableName));
                    throw;
                }
                return true;
            }
            catch
            {
                // Any failure, including one after the rename, returns false.
                return false;
            }
        }

        public bool AlterTableColumnsAndPrimayKey(string tableName, Column column, bool primayKeyClear = false)
        {
            return AlterTableColumnsAndPrimayKey(tableName, new List<Column>() { column }, primayKeyClear);
        }

        /// <summary>
        /// Describes a change to one column, where a null field keeps the column's current setting.
        /// </summary>
        public struct Column
        {
            public string name;
            public string type;
            public Boolean? notnull;
            public string dflt_value;
            public Boolean? pk;
        }
    }
}
