// Stand-in for the PCM host application's kernel (IPCMKernel). The PCM application that loads the
// tools is not in this repository; this plain kernel does the host's part for the libraries: it
// starts two real ProjectDataServers on a SQL Server instance of this machine (one for the projects,
// one for the system database "System", which holds the user management's "SystemData" node), and
// hands out the navigator, the output window, the system data server and the user-management tool.
using System;
using System.IO;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace PCMHost
{
    public class PCMKernel : IPCMKernel, IDisposable
    {
        private ProjectDataServer projectDataServer;
        private ProjectDataServer systemProjectDataServer;
        private SystemDataServer systemDataServer;
        private Navigator navigator;
        private UserManagement userManagement = new UserManagement();
        private string productID;
        private string pcmDataLocation;
        private string server;
        private bool debugModeEnabled;

        /// <summary>
        /// Starts the host on the SQL Server instance "instance" of this machine; the output window
        /// prints its panes' rows to "output".
        /// </summary>
        public PCMKernel(string productID, string pcmDataLocation, string instance, TextWriter output)
        {
            this.productID = productID;
            this.pcmDataLocation = pcmDataLocation;
            ProductConfigurationInformation info = new ProductConfigurationInformation();
            info.ProductId = productID;
            info.ProductTitle = productID;
            info.ProductVersion = new Version(1, 0);
            string configuration = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                projectDataServer = new ProjectDataServer("PCM$", instance, configuration, "Project data server", info);
                systemProjectDataServer = new ProjectDataServer("SYS$", instance, configuration, "System data server", info);
                server = projectDataServer.GetDataBaseServers(NetWorkScope.LOCAL)[0];
                OpenProject(systemProjectDataServer, "System");
                systemDataServer = new SystemDataServer(systemProjectDataServer);
                IDataStructureObject ums = systemDataServer.GetRoot("UMS");
                if (ums == null)
                {
                    ums = systemDataServer.CreateObject(systemProjectDataServer.GetRoot(), "UMS");
                }
                if (PCMHost.SystemDataServer.FindChild(ums, "SystemData") == null)
                {
                    systemDataServer.CreateObject(ums, "SystemData");
                }
                navigator = new Navigator(projectDataServer, new OutputWindow(output));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// The project data server; OpenProject opens (and first creates) a project on it.
        /// </summary>
        public ProjectDataServer ProjectDataServer
        {
            get { return projectDataServer; }
        }

        IProjectDataServer IPCMKernel.ProjectDataServer
        {
            get { return projectDataServer; }
        }

        public IPCMNavigator Navigator
        {
            get { return navigator; }
        }

        public ISystemDataServer SystemDataServer
        {
            get { return systemDataServer; }
        }

        public bool DebugModeEnabled
        {
            get { return debugModeEnabled; }
            set { debugModeEnabled = value; }
        }

        public string ProductID
        {
            get { return productID; }
        }

        public string PCMDataLocation
        {
            get { return pcmDataLocation; }
        }

        public string ProductRegistryPath
        {
            get { return "SOFTWARE\\DRAVEVIO\\" + productID; }
        }

        public IPCMTool GetServiceTool(string toolName)
        {
            return toolName == "UMS" ? userManagement : null;
        }

        public void OpenProject(string projectName)
        {
            OpenProject(projectDataServer, projectName);
        }

        private void OpenProject(ProjectDataServer dataServer, string projectName)
        {
            if (!dataServer.ProjectExists(server, projectName))
            {
                dataServer.CreateProject(server, projectName);
            }
            dataServer.OpenProject(server, projectName, false);
        }

        /// <summary>
        /// Closes the projects and stops the data servers' threads.
        /// </summary>
        public void Dispose()
        {
            foreach (ProjectDataServer dataServer in new ProjectDataServer[] { projectDataServer, systemProjectDataServer })
            {
                if (dataServer != null)
                {
                    if (dataServer.IsProjectOpen)
                    {
                        dataServer.CloseProject();
                    }
                    dataServer.Dispose();
                }
            }
        }
    }
}
