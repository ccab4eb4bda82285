// Stand-in for System.Data.SqlClient.SqlDataReader and SqlDataAdapter: they read the result sets
// that SqlServer.cs got from SQLite for a command.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;

namespace System.Data.SqlClient
{
    public sealed class SqlDataReader : IDisposable
    {
        private List<SqlServer.ResultSet> resultSets;
        private int resultIndex;
        private int rowIndex = -1;
        private bool closed;

        internal SqlDataReader(List<SqlServer.ResultSet> resultSets)
        {
            this.resultSets = resultSets;
        }

        private SqlServer.ResultSet Current
        {
            get
            {
                if (closed)
                    throw new InvalidOperationException("Invalid attempt to read when the reader is closed.");
                return resultIndex < resultSets.Count ? resultSets[resultIndex] : new SqlServer.ResultSet(new string[0]);
            }
        }

        public bool HasRows
        {
            get { return Current.Rows.Count > 0; }
        }

        public bool IsClosed
        {
            get { return closed; }
        }

        public int FieldCount
        {
            get { return Current.Names.Length; }
        }

        public bool Read()
        {
            if (rowIndex + 1 >= Current.Rows.Count)
            {
                rowIndex = Current.Rows.Count;
                return false;
            }
            rowIndex++;
            return true;
        }

        public bool NextResult()
        {
            resultIndex++;
            rowIndex = -1;
            return resultIndex < resultSets.Count;
        }

        public string GetName(int i)
        {
            return Current.Names[i];
        }

        public object GetValue(int i)
        {
            if (rowIndex < 0 || rowIndex >= Current.Rows.Count)
                throw new InvalidOperationException("Invalid attempt to read when no data is present.");
            return Current.Rows[rowIndex][i];
        }

        public object this[int i]
        {
            get { return GetValue(i); }
        }

        public bool IsDBNull(int i)
        {
            return GetValue(i) == DBNull.Value;
        }

        public string GetString(int i)
        {
            return (string)GetValue(i);
        }

        public int GetInt32(int i)
        {
            return (int)GetValue(i);
        }

        public DateTime GetDateTime(int i)
        {
            return (DateTime)GetValue(i);
        }

        public SqlBinary GetSqlBinary(int i)
        {
            object value = GetValue(i);
            return value == DBNull.Value ? SqlBinary.Null : new SqlBinary((byte[])value);
        }

        public void Close()
        {
            closed = true;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public sealed class SqlDataAdapter
    {
        private SqlCommand selectCommand;

        public SqlDataAdapter()
        {
        }

        public SqlDataAdapter(SqlCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public SqlCommand SelectCommand
        {
            get { return selectCommand; }
            set { selectCommand = value; }
        }

        /// <summary>Fills one table per result set: "Table", "Table1", ...</summary>
        public int Fill(DataSet dataSet)
        {
            int rowsAffected;
            int count = 0;
            // A null SelectCommand ends in NullReferenceException here, where SqlDataAdapter
            // throws InvalidOperationException.
            List<SqlServer.ResultSet> resultSets = selectCommand.Execute(out rowsAffected);
            for (int i = 0; i < resultSets.Count; i++)
            {
                string name = i == 0 ? "Table" : "Table" + i;
                DataTable table = dataSet.Tables.Contains(name) ? dataSet.Tables[name] : dataSet.Tables.Add(name);
                count += Load(table, resultSets[i]);
            }
            return count;
        }

        public int Fill(DataTable dataTable)
        {
            int rowsAffected;
            List<SqlServer.ResultSet> resultSets = selectCommand.Execute(out rowsAffected);
            return resultSets.Count == 0 ? 0 : Load(dataTable, resultSets[0]);
        }

        private static int Load(DataTable table, SqlServer.ResultSet resultSet)
        {
            for (int i = 0; i < resultSet.Names.Length; i++)
            {
                if (table.Columns.Contains(resultSet.Names[i]))
                    continue;
                // Each column takes the type of its first non-null value, or object when all
                // values are DBNull, while SqlDataAdapter takes column types from the result's
                // schema.
                Type type = typeof(object);
                foreach (object[] row in resultSet.Rows)
                {
                    if (row[i] != DBNull.Value)
                    {
                        type = row[i].GetType();
                        break;
                    }
                }
                table.Columns.Add(resultSet.Names[i], type);
            }
            foreach (object[] row in resultSet.Rows)
            {
                DataRow dataRow = table.NewRow();
                for (int i = 0; i < resultSet.Names.Length; i++)
                {
                    dataRow[resultSet.Names[i]] = row[i];
                }
                // Rows stay in the Added state, whereas SqlDataAdapter by default accepts changes
                // during Fill and leaves filled rows Unchanged.
                table.Rows.Add(dataRow);
            }
            return resultSet.Rows.Count;
        }
    }
}
