// Stand-in for the PCM host's navigator (IPCMNavigator): its structures find the navigator
// structure objects (NSOs) of the open project through the real ProjectDataServer, by NSO guid.
using System;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace PCMHost
{
    public class Navigator : IPCMNavigator
    {
        private ProjectDataServer server;
        private IPCMOutputWindow outputWindow;

        public Navigator(ProjectDataServer server, IPCMOutputWindow outputWindow)
        {
            this.server = server;
            this.outputWindow = outputWindow;
        }

        public IPCMOutputWindow OutputWindow
        {
            get { return outputWindow; }
        }

        public IPCMNavigatorStructure GetStructure(DataStructureType structureType)
        {
            return new NavigatorStructure(server, structureType);
        }
    }

    public class NavigatorStructure : IPCMNavigatorStructure
    {
        private ProjectDataServer server;
        private DataStructureType structureType;

        public NavigatorStructure(ProjectDataServer server, DataStructureType structureType)
        {
            this.server = server;
            this.structureType = structureType;
        }

        /// <summary>
        /// The NSO with the given guid, or null if the project has no such object.
        /// </summary>
        public IPCMNavigatorStructureObject GetObject(Guid nso)
        {
            IDataStructureObject dso = server.GetObject(nso.ToString(), true);
            if (dso == null)
            {
                return null;
            }
            return new NavigatorStructureObject(nso, dso, structureType);
        }
    }

    public class NavigatorStructureObject : IPCMNavigatorStructureObject
    {
        private Guid guidValue;
        private IDataStructureObject dso;
        private DataStructureType structureType;

        public NavigatorStructureObject(Guid guidValue, IDataStructureObject dso, DataStructureType structureType)
        {
            this.guidValue = guidValue;
            this.dso = dso;
            this.structureType = structureType;
        }

        public Guid GuidValue
        {
            get { return guidValue; }
        }

        public bool IsDisposed
        {
            get { return dso.IsDisposed; }
        }

        public IDataStructureObject Dso
        {
            get { return dso; }
        }

        public DataStructureType StructureType
        {
            get { return structureType; }
        }

        public string Caption
        {
            get { return (string)dso.GetPropertyValue("Caption"); }
        }
    }
}
