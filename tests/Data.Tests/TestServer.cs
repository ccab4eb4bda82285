using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace Data.Tests
{
    /// <summary>
    /// Starts ProjectDataServers as the PCM host does, each on its own SQL Server instance of this
    /// machine, with the data folders of this test run.
    /// </summary>
    internal static class TestServer
    {
        /// <summary>
        /// The process id keeps concurrent test runs from sharing folders under the temp path.
        /// </summary>
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "DataTests-" + Process.GetCurrentProcess().Id);

        /// <summary>
        /// Runs before the first use of the class, so both variables are set before Start builds
        /// any server.
        /// </summary>
        static TestServer()
        {
            Environment.SetEnvironmentVariable("DRAVEVIO_SQLDATA", Path.Combine(Root, "sql"));
            Environment.SetEnvironmentVariable("PCMDataDir", Path.Combine(Root, "pcm"));
        }

        internal static ProjectDataServer Start(string instance)
        {
            ProductConfigurationInformation info = new ProductConfigurationInformation();
            info.ProductVersion = new Version(2, 4, 1);
            info.ProductTitle = "Data tests";
            info.ProductId = "TESTS";
            return new ProjectDataServer("PCM$", instance, AppDomain.CurrentDomain.BaseDirectory, "Data tests", info);
        }

        /// <summary>The server name GetDataBaseServers(LOCAL) answers: this machine and the instance.</summary>
        internal static string Local(ProjectDataServer server)
        {
            // Takes the first entry and throws if the list comes back empty.
            return server.GetDataBaseServers(NetWorkScope.LOCAL)[0];
        }

        /// <summary>The folder of the SQL Server stand-in that holds the instance's database files.</summary>
        internal static string DataFolder(string instance)
        {
            // Root\sql\<machine>\<instance>, the same sql folder that DRAVEVIO_SQLDATA points to.
            return Path.Combine(Path.Combine(Path.Combine(Root, "sql"), Environment.MachineName), instance);
        }

        internal static IDataStructureObject Create(ProjectDataServer server, DataStructureObjectType type, IDataStructureObject parent, string caption)
        {
            return server.CreateObject(DataStructureType.PCMSTRUCTURE, type, parent, Guid.Empty, null, caption);
        }

        internal static string Captions(IDataStructureObject parent, DataStructureType structure)
        {
            List<string> captions = new List<string>();
            foreach (IDataStructureObject child in parent.GetAllNodesOnObject(structure))
            {
                captions.Add((string)child.GetPropertyValue("Caption"));
            }
            // Captions in the order the structure returns them; a parent without children gives an
            // empty string.
            return string.Join(",", captions.ToArray());
        }
    }
}
