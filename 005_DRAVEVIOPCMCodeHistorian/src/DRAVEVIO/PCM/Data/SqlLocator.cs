/*
 * Lists the SQL Server instances visible on the network as display names, using the ADO.NET
 * SqlDataSourceEnumerator.
 */
namespace DRAVEVIO.PCM.Data
{
    using System.Data;
    using System.Data.Common;
    using System.Data.Sql; 
    using DRAVEVIO.PCM.Data.Exceptions;
    using DRAVEVIO.PCM.Data.EnumTypes;

    public class SqlLocator
    {
        /// <summary>
        /// The private constructor leaves the static GetServers as the only entry point.
        /// </summary>
        private SqlLocator()
        {
        }

        public static string[] GetServers()
        {
            string[] servers;

            SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;
            System.Data.DataTable table = instance.GetDataSources();

            servers = new string[table.Rows.Count];
            int count = 0;
            foreach (DataRow row in table.Rows)
            {
                string instanceName = row["InstanceName"].ToString();
                // An empty InstanceName marks a default instance, so only the server name is used.
                // DB1 with SQLEXPRESS gives DB1\SQLEXPRESS, and DB1 with an empty name gives DB1.
                servers[count] = instanceName.Length == 0 ? row["ServerName"].ToString() : row["ServerName"].ToString() + "\\" + instanceName;
                count++;
            }
            return servers;
        }
    }
}
