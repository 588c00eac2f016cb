// Stand-in for SQL Server and its client, System.Data.SqlClient, which cannot be had on these
// machines. It holds only the members that ScanningFramework's SQlFunctions calls and runs the
// statements on SQLite through Microsoft.Data.Sqlite.
using System;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        // The SQLite file is the connection string's "Data Source"; other keywords are ignored.
        public SqlConnection(string connectionString)
        {
            string dataSource = "";
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split('=', 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    dataSource = pair[1].Trim();
            }
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dataSource }.ToString());
        }

        public SqlCommand CreateCommand()
        {
            return new SqlCommand(null, this);
        }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public class SqlCommand : IDisposable
    {
        private readonly SqliteCommand inner;

        public SqlCommand(string commandText, SqlConnection connection)
        {
            inner = connection.Inner.CreateCommand();
            CommandText = commandText;
        }

        public string CommandText { get; set; }

        public int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public SqliteParameterCollection Parameters
        {
            get { return inner.Parameters; }
        }

        public int ExecuteNonQuery()
        {
            return Prepared().ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return Prepared().ExecuteScalar();
        }

        public SqlDataReader ExecuteReader()
        {
            return new SqlDataReader(Prepared().ExecuteReader());
        }

        public void Dispose()
        {
            inner.Dispose();
        }

        // The one place where SQL Server's dialect is rewritten for SQLite: the prefix
        // [database].[dbo]. is dropped, so is the table name in "Table.Column =", and
        // @@IDENTITY becomes last_insert_rowid().
        private SqliteCommand Prepared()
        {
            string sql = Regex.Replace(CommandText, @"\[[^\]]*\]\.\[dbo\]\.", "");
            sql = Regex.Replace(sql, @"\b[A-Za-z_]\w*\.(?=\w+\s*=)", "");
            inner.CommandText = sql.Replace("@@IDENTITY", "last_insert_rowid()");
            return inner;
        }
    }

    public class SqlDataReader : IDisposable
    {
        private readonly SqliteDataReader inner;

        internal SqlDataReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public bool HasRows
        {
            get { return inner.HasRows; }
        }

        public object this[string name]
        {
            get { return inner[name]; }
        }

        public bool Read()
        {
            return inner.Read();
        }

        public string GetString(int ordinal)
        {
            return inner.GetString(ordinal);
        }

        public void Close()
        {
            inner.Close();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
