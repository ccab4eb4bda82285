// Stand-in for System.Data.Sql.SqlDataSourceEnumerator (on Mono it throws NotImplementedException):
// it lists the SQL Server stand-in's instances on this machine, the folders of SqlServer.cs that
// hold a master database.
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace System.Data.Sql
{
    public sealed class SqlDataSourceEnumerator
    {
        private static SqlDataSourceEnumerator instance = new SqlDataSourceEnumerator();

        private SqlDataSourceEnumerator()
        {
        }

        public static SqlDataSourceEnumerator Instance
        {
            get { return instance; }
        }

        public DataTable GetDataSources()
        {
            DataTable table = new DataTable("SqlDataSources");
            table.Columns.Add("ServerName", typeof(string));
            table.Columns.Add("InstanceName", typeof(string));
            table.Columns.Add("IsClustered", typeof(string));
            table.Columns.Add("Version", typeof(string));
            string machine = Path.Combine(SqlServer.DataFolder, Environment.MachineName);
            if (Directory.Exists(machine))
            {
                foreach (string folder in Directory.GetDirectories(machine))
                {
                    if (File.Exists(Path.Combine(folder, "master.mdf")))
                    {
                        string name = Path.GetFileName(folder);
                        // Unlike the library's enumerator, which asks the SQL Server instances of
                        // the local network, this lists only this machine's folders and leaves
                        // Version empty.
                        table.Rows.Add(Environment.MachineName, name == "MSSQLSERVER" ? "" : name, "No", null);
                    }
                }
            }
            return table;
        }
    }
}
