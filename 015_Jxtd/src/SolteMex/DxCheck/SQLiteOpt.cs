/*
 * The local store of checked invoice details (table JXFPMX: fpdm, fphm, content) that DxFpCheakAPI
 * reads and writes: init opens the database in the program's data folder and creates the table,
 * ExecuteDataSet answers a query as a table, DoBatch runs statements in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using Jxtd;

namespace SolteMex.DxCheck
{
    class SQLiteOpt
    {
        static string ConnStr = "";

        public static void init(PublicVar PublicVar)
        {
            string dir = PublicVar.AppPath + @"Data\";
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            string file = dir + "JxFpmx.db";
            if (!File.Exists(file)) SQLiteConnection.CreateFile(file);
            ConnStr = "Data Source=" + file;
            DoBatch(new List<string> { "create table if not exists JXFPMX(fpdm text, fphm text, content text)" });
        }

        public static DataTable ExecuteDataSet(string sql)
        {
            if (string.IsNullOrEmpty(ConnStr)) return null;
            using (SQLiteConnection conn = new SQLiteConnection(ConnStr))
            using (DbDataAdapter adapter = SQLiteFactory.Instance.CreateDataAdapter())
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                adapter.SelectCommand = cmd;
                DataTable dt = new DataTable();
                adapter.Fill(dt);
                return dt;
            }
        }

        public static bool DoBatch(List<string> sqls)
        {
            if (string.IsNullOrEmpty(ConnStr)) return false;
            using (SQLiteConnection conn = new SQLiteConnection(ConnStr))
            {
                conn.Open();
                using (DbTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (string sql in sqls)
                        {
                            using (DbCommand cmd = conn.CreateCommand())
                            {
                                cmd.Transaction = tran;
                                cmd.CommandText = sql;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        tran.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        tran.Rollback();
                        Common.LogHelper.WriteLine("SQLiteOpt.DoBatch:" + ex.Message);
                        return false;
                    }
                }
            }
        }
    }
}
