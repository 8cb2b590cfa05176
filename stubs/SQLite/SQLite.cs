/*
 * Stand-in for System.Data.SQLite, whose native SQLite.Interop library exists for Windows only:
 * the members the service calls (SQLiteFactory.Instance, SQLiteConnection with CreateFile and
 * ChangePassword), over Mono's Mono.Data.Sqlite and the system libsqlite3. That SQLite has no
 * cipher, so a Password in the connection string and ChangePassword are accepted and the
 * database file stays unencrypted.
 */
using System.Data.Common;
using System.Linq;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public sealed class SQLiteFactory : DbProviderFactory
    {
        public static readonly SQLiteFactory Instance = new SQLiteFactory();

        public override DbConnection CreateConnection() { return new SQLiteConnection(); }
        public override DbCommand CreateCommand() { return new SqliteCommand(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new SqliteDataAdapter(); }
    }

    public class SQLiteConnection : DbConnection
    {
        private readonly SqliteConnection inner = new SqliteConnection();
        private string connectionString = "";

        public SQLiteConnection() { }

        public SQLiteConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public static void CreateFile(string fileName)
        {
            SqliteConnection.CreateFile(fileName);
        }

        /// <summary>
        /// Kept for the callers; the file stays unencrypted (see the top of this file).
        /// </summary>
        public void ChangePassword(string newPassword) { }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? "";
                // Password asks for a cipher that the system SQLite lacks; the other keys go on.
                inner.ConnectionString = string.Join(";", connectionString.Split(';')
                    .Where(p => p.Trim() != "" && !p.Trim().StartsWith("Password", StringComparison.OrdinalIgnoreCase)));
            }
        }

        public override string Database { get { return inner.Database; } }
        public override string DataSource { get { return inner.DataSource; } }
        public override string ServerVersion { get { return inner.ServerVersion; } }
        public override ConnectionState State { get { return inner.State; } }
        public override void ChangeDatabase(string databaseName) { inner.ChangeDatabase(databaseName); }
        public override void Close() { inner.Close(); }
        public override void Open() { inner.Open(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return inner.CreateCommand(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
