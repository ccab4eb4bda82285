// Stand-in for System.Data.SqlClient.SqlCommand, SqlParameter and SqlParameterCollection: the T-SQL
// text (or stored procedure) of a command is run on the connection's SQLite database by SqlServer.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace System.Data.SqlClient
{
    public sealed class SqlCommand : IDisposable
    {
        private string commandText;
        private CommandType commandType = CommandType.Text;
        private SqlConnection connection;
        private SqlTransaction transaction;
        private SqlParameterCollection parameters = new SqlParameterCollection();
        /// <summary>
        /// The timeout is only stored and Execute never reads it, so a command runs without limit
        /// here, unlike SqlClient, which stops it after CommandTimeout seconds.
        /// </summary>
        private int commandTimeout = 30;

        public SqlCommand()
        {
        }

        public SqlCommand(string commandText)
        {
            this.commandText = commandText;
        }

        public string CommandText
        {
            get { return commandText; }
            set { commandText = value; }
        }

        public CommandType CommandType
        {
            get { return commandType; }
            set { commandType = value; }
        }

        public SqlConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        public SqlTransaction Transaction
        {
            get { return transaction; }
            set { transaction = value; }
        }

        public SqlParameterCollection Parameters
        {
            get { return parameters; }
        }

        public int CommandTimeout
        {
            get { return commandTimeout; }
            set { commandTimeout = value; }
        }

        public int ExecuteNonQuery()
        {
            int rowsAffected;
            Execute(out rowsAffected);
            return rowsAffected;
        }

        public object ExecuteScalar()
        {
            int rowsAffected;
            foreach (SqlServer.ResultSet resultSet in Execute(out rowsAffected))
            {
                return resultSet.Rows.Count == 0 ? null : resultSet.Rows[0][0];
            }
            return null;
        }

        public SqlDataReader ExecuteReader()
        {
            int rowsAffected;
            return new SqlDataReader(Execute(out rowsAffected));
        }

        internal List<SqlServer.ResultSet> Execute(out int rowsAffected)
        {
            if (connection == null || connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command requires an open and available Connection.");
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (SqlParameter parameter in parameters)
            {
                values[parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName] = parameter.Value;
            }
            return SqlServer.Execute(connection, transaction, commandText, commandType == CommandType.StoredProcedure, values, out rowsAffected);
        }

        public void Dispose()
        {
        }
    }

    public sealed class SqlParameter
    {
        private string parameterName;
        private SqlDbType sqlDbType;
        private object value;

        public SqlParameter(string parameterName, SqlDbType dbType)
        {
            this.parameterName = parameterName;
            this.sqlDbType = dbType;
        }

        /// <summary>
        /// The size is dropped in this stub; SqlClient keeps it as SqlParameter.Size.
        /// </summary>
        public SqlParameter(string parameterName, SqlDbType dbType, int size)
            : this(parameterName, dbType)
        {
        }

        /// <summary>
        /// SqlDbType keeps its default here, whereas SqlClient infers it from the value.
        /// </summary>
        public SqlParameter(string parameterName, object value)
        {
            this.parameterName = parameterName;
            this.value = value;
        }

        public string ParameterName
        {
            get { return parameterName; }
        }

        public SqlDbType SqlDbType
        {
            get { return sqlDbType; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }

    public sealed class SqlParameterCollection : IEnumerable
    {
        private ArrayList list = new ArrayList();

        public SqlParameter this[int index]
        {
            get { return (SqlParameter)list[index]; }
        }

        public int Count
        {
            get { return list.Count; }
        }

        public SqlParameter Add(SqlParameter value)
        {
            list.Add(value);
            return value;
        }

        public SqlParameter AddWithValue(string parameterName, object value)
        {
            return Add(new SqlParameter(parameterName, value));
        }

        public void Clear()
        {
            list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
