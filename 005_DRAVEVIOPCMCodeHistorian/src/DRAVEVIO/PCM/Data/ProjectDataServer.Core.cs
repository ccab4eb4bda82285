using System;
using System.Collections;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Helpers;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// The piece of the ProjectDataServer class that none of the other partial files holds:
    /// the transaction delegate, the constants, the command pool accessor and the loading of
    /// relationships.
    /// </summary>
    public partial class ProjectDataServer : IProjectDataServer, IDisposable, IProjectManagement
    {
        public delegate void CommitTransactionEventHandler();

        internal const string DATABASE_VERSION_PROPERTY = "DatabaseVersion";
        internal const string PRODUCT_VERSION_PROPERTY = "ProductVersion";
        internal const string DB_VERSION = "2.1";
        internal const string INIFILENAME = "ProjectExport.ini";
        internal const string IMPORTEXPORTCANCELREADY = ExportImportStatusConstants.IMPORT_General_Cancel;
        internal const string IMPORTEXPORTREADY = ExportImportStatusConstants.IMPORT_General_Ready;

        internal CommandPool GetCommandPool()
        {
            return commandPool;
        }

        /// <summary>
        /// Loads the parent and the children of the object in each structure it belongs to.
        /// </summary>
        internal void loadRelationships(DataStructureObject dataStructureObject)
        {
            // Iterates a copy, so a change to the object's structure list while parents and
            // children load cannot break the enumeration.
            ArrayList structures = (ArrayList)dataStructureObject.DataStructureTypeCollection.Clone();
            foreach (DataStructureType dataStructureType in structures)
            {
                // A project object gets no parent lookup, but its children are still loaded.
                if (dataStructureObject.DataStructureObjectType != DataStructureObjectType.PROJECT)
                {
                    string parentGuid = dataBaseBroker.loadParents(dataStructureObject, dataStructureType);
                    // Null means the object has no parent in this structure.
                    if (parentGuid != null)
                    {
                        dataStructureObject.SetParent((DataStructureObject)GetObject(parentGuid), dataStructureType);
                    }
                }
                foreach (string childGuid in dataBaseBroker.loadChildren(dataStructureObject, dataStructureType, SelectedServer, SelectedProjectDataBase))
                {
                    DataStructureObject child = (DataStructureObject)GetObject(childGuid);
                    // Children that GetObject cannot resolve are skipped, not inserted as null.
                    if (child != null)
                    {
                        dataStructureObject.InsertChildNode(child, dataStructureType);
                    }
                }
            }
        }
    }
}
