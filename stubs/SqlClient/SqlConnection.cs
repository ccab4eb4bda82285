// Stand-in for System.Data.SqlClient.SqlConnection, SqlTransaction and SqlException (SQL Server
// cannot run here). A connection opens the SQLite file of its database; see SqlServer.cs.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    public sealed class SqlConnection : IDisposable
    {
        private string connectionString = "";
        private SqliteConnection connection;
        private string serverFolder;

        public SqlConnection()
        {
        }

        public SqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString
        {
            get { return connectionString; }
            set
            {
                if (connection != null)
                    throw new InvalidOperationException("The ConnectionString property cannot be changed while the connection is open.");
                connectionString = value == null ? "" : value;
            }
        }

        public ConnectionState State
        {
            get { return connection == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        internal SqliteConnection Sqlite
        {
            get { return connection; }
        }

        /// <summary>The folder of the server this connection is open on.</summary>
        internal string ServerFolder
        {
            get { return serverFolder; }
        }

        public void Open()
        {
            if (connection != null)
                throw new InvalidOperationException("The connection was not closed.");
            string server = null;
            string database = null;
            // Only the server and database keys are read and every other key is ignored, while
            // SqlClient throws ArgumentException for a keyword it does not support.
            foreach (string part in connectionString.Split(';'))
            {
                int equal = part.IndexOf('=');
                if (equal < 0)
                    continue;
                string key = part.Substring(0, equal).Trim().ToLowerInvariant();
                if (key == "data source" || key == "server")
                    server = part.Substring(equal + 1).Trim();
                else if (key == "initial catalog" || key == "database")
                    database = part.Substring(equal + 1).Trim();
            }
            serverFolder = SqlServer.GetServerFolder(server);
            connection = SqlServer.OpenDatabase(serverFolder, database);
        }

        public void Close()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        public SqlTransaction BeginTransaction()
        {
            if (connection == null)
                throw new InvalidOperationException("BeginTransaction requires an open connection.");
            return new SqlTransaction(connection.BeginTransaction());
        }
    }

    public sealed class SqlTransaction : IDisposable
    {
        private SqliteTransaction transaction;

        internal SqlTransaction(SqliteTransaction transaction)
        {
            this.transaction = transaction;
        }

        internal SqliteTransaction Sqlite
        {
            get { return transaction; }
        }

        public void Commit()
        {
            transaction.Commit();
        }

        public void Rollback()
        {
            transaction.Rollback();
        }

        public void Dispose()
        {
            transaction.Dispose();
        }
    }

    /// <summary>
    /// An error of the server, with the SQL Server error number.
    /// </summary>
    [Serializable]
    public sealed class SqlException : Exception
    {
        private int number;

        internal SqlException(int number, string message)
            : base(message)
        {
            this.number = number;
        }

        internal SqlException(int number, string message, Exception innerException)
            : base(message, innerException)
        {
            this.number = number;
        }

        public int Number
        {
            get { return number; }
        }
    }
}
