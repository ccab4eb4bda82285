// Stand-in for the PCM host's system data server (ISystemDataServer): the system database is a
// project of a real ProjectDataServer; each tool's root is a child of the project's root whose
// "Name" property is the tool's name.
using System;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace PCMHost
{
    public class SystemDataServer : ISystemDataServer
    {
        private ProjectDataServer server;

        public SystemDataServer(ProjectDataServer server)
        {
            this.server = server;
        }

        public IDataStructureObject GetObject(string guid)
        {
            return server.GetObject(guid);
        }

        public IDataStructureObject CreateObject(IDataStructureObject parentObject)
        {
            return server.CreateObject(server.DefaultStructure, DataStructureObjectType.GENERIC, parentObject);
        }

        public void DeleteObject(IDataStructureObject dataStructureObject)
        {
            server.DeleteObject(dataStructureObject);
        }

        public IDataStructureObject CopyObject(IDataStructureObject sourceObject, IDataStructureObject targetParentObject)
        {
            return server.CopyObject(sourceObject, targetParentObject, server.DefaultStructure);
        }

        public void MoveObject(IDataStructureObject toBeMoved, IDataStructureObject targetParentObject)
        {
            server.MoveObject(toBeMoved, targetParentObject, server.DefaultStructure);
        }

        public IDataStructureObject GetParent(IDataStructureObject dataStructureObject)
        {
            return server.GetParent(dataStructureObject, server.DefaultStructure);
        }

        public IDataStructureObject GetRoot(string toolName)
        {
            return FindChild(server.GetRoot(), toolName);
        }

        internal IDataStructureObject CreateObject(IDataStructureObject parentObject, string name)
        {
            IDataStructureObject dso = CreateObject(parentObject);
            dso.CreatePropertySpec(new PropertySpec("Name", typeof(string)), DataStructureObject.GENERALPROPERTYTABLENAME, name);
            return dso;
        }

        internal static IDataStructureObject FindChild(IDataStructureObject parent, string name)
        {
            foreach (IDataStructureObject child in parent.GetAllNodesOnObject())
            {
                if (child.HasProperty("Name") && name.Equals(child.GetPropertyValue("Name")))
                {
                    return child;
                }
            }
            return null;
        }
    }
}
