// Example of the project data server (part 005): does the PCM host's part - configures and starts a
// ProjectDataServer - and then creates a project, adds a few objects with properties, reopens the
// project and prints them, lists the projects and deletes the project again.
using System;
using System.IO;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace ProjectDataServerExample
{
    class Program
    {
        static void Main(string[] args)
        {
            // The host's settings: the folder for temporary export/import files (PCMDataDir).
            if (Environment.GetEnvironmentVariable("PCMDataDir") == null)
            {
                // Set only when the host has not set it already, so a value from the environment
                // is kept.
                Environment.SetEnvironmentVariable("PCMDataDir", Path.Combine(Path.GetTempPath(), "PCMDataBases"));
            }
            ProductConfigurationInformation info = new ProductConfigurationInformation();
            info.ProductVersion = new Version(1, 0);
            info.ProductTitle = "Project data server example";
            info.ProductId = "PDSEXAMPLE";

            // The server is disposed in the finally block, even when a step below throws.
            ProjectDataServer server = new ProjectDataServer("PCM$", "EXAMPLE", AppDomain.CurrentDomain.BaseDirectory, info.ProductTitle, info);
            try
            {
                // The first local database server is used; indexing the result throws if none is
                // found.
                string sqlServer = server.GetDataBaseServers(NetWorkScope.LOCAL)[0];
                Console.WriteLine("Server: " + sqlServer);
                // A project left by an earlier run is deleted first, so CreateProject starts on a
                // free name.
                if (server.ProjectExists(sqlServer, "Example"))
                {
                    server.DeleteProject(sqlServer, "Example");
                }
                server.CreateProject(sqlServer, "Example");

                server.OpenProject(sqlServer, "Example", false);
                IDataStructureObject root = server.GetRoot();
                IDataStructureObject bay = server.CreateObject(DataStructureType.PCMSTRUCTURE, DataStructureObjectType.BAY, root, Guid.Empty, null, "Bay E01");
                foreach (string caption in new string[] { "Breaker Q0", "Disconnector Q1" })
                {
                    IDataStructureObject device = server.CreateObject(DataStructureType.PCMSTRUCTURE, DataStructureObjectType.DEVICE, bay, Guid.Empty, null, caption);
                    // Breakers get 1250 and every other device 800, stored in the General table;
                    // Name goes into the Vendor table created just before it.
                    device.CreatePropertySpec(new PropertySpec("RatedCurrent", typeof(int)), "General", caption.StartsWith("Breaker") ? 1250 : 800);
                    device.CreatePropertyTable("Vendor");
                    device.CreatePropertySpec(new PropertySpec("Name", typeof(string)), "Vendor", "DRAVEVIO");
                }
                // Closing and opening again makes the listing below read the objects from a newly
                // opened project rather than from this session.
                server.CloseProject();

                server.OpenProject(sqlServer, "Example", false);
                Console.WriteLine("Project " + server.SelectedProjectDataBase + " (version " + server.CurrentProjectVersion + "):");
                // Only two levels are walked: the root's children, which here is the bay, and
                // their children, the two devices.
                foreach (IDataStructureObject child in server.GetRoot().GetAllNodesOnObject(DataStructureType.PCMSTRUCTURE))
                {
                    Console.WriteLine("  " + child.DataStructureObjectType + " " + child.GetPropertyValue("Caption"));
                    foreach (IDataStructureObject device in child.GetAllNodesOnObject(DataStructureType.PCMSTRUCTURE))
                    {
                        // RatedCurrent is read without naming its General table, while Name is
                        // read with its table, Vendor.
                        Console.WriteLine("    " + device.DataStructureObjectType + " " + device.GetPropertyValue("Caption")
                            + ": RatedCurrent = " + device.GetPropertyValue("RatedCurrent")
                            + ", Vendor.Name = " + device.GetPropertyValue("Name", "Vendor"));
                    }
                }
                server.CloseProject();

                Console.WriteLine("Projects: " + string.Join(", ", server.GetProjects(sqlServer)));
                server.DeleteProject(sqlServer, "Example");
                // If the delete succeeded, Example is missing from this second list.
                Console.WriteLine("Projects after delete: " + string.Join(", ", server.GetProjects(sqlServer)));
            }
            finally
            {
                server.Dispose();
            }
        }
    }
}
