/*
 * Runs SQL text on a database through the provider factory that the subclass sets (SQLiteHelper
 * sets SQLite's): a fresh connection for each call, results as a DataTable or a single value.
 */
using System;
using System.Data;
using System.Data.Common;

namespace FaPiaoService.PellaTix.CommonBase.DataBase
{
    abstract class DBHelper
    {
        protected string ConnectionString;

        protected abstract DbProviderFactory DbProviderFactory { get; set; }

        protected DBHelper(string connectionString)
        {
            ConnectionString = connectionString;
        }

        private DbConnection Open()
        {
            DbConnection conn = DbProviderFactory.CreateConnection();
            conn.ConnectionString = ConnectionString;
            conn.Open();
            return conn;
        }

        public int ExecuteNonQuery(string sql)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                return cmd.ExecuteNonQuery();
            }
        }

        public T ExecuteScalar<T>(string sql)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                object value = cmd.ExecuteScalar();
                return value == null || value is DBNull ? default(T) : (T)Convert.ChangeType(value, typeof(T));
            }
        }

        /// <summary>
        /// The rows of the query, with its columns even when it finds none. args are the values of
        /// the parameters @p0, @p1 and so on.
        /// </summary>
        public DataTable ExecuteDataSet(string sql, params object[] args)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                for (int i = 0; i < args.Length; i++)
                {
                    DbParameter p = cmd.CreateParameter();
                    p.ParameterName = "@p" + i;
                    p.Value = args[i];
                    cmd.Parameters.Add(p);
                }
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    DataTable dt = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                        dt.Columns.Add(dt.Columns.Contains(reader.GetName(i)) ? reader.GetName(i) + i : reader.GetName(i), typeof(object));
                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        dt.Rows.Add(values);
                    }
                    return dt;
                }
            }
        }

        public void ChangePassword(string newPassword)
        {
            using (DbConnection conn = Open())
            {
                ((System.Data.SQLite.SQLiteConnection)conn).ChangePassword(newPassword);
            }
        }
    }
}
