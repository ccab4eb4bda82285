using System;
using System.Collections;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Events;
using DRAVEVIO.PCM.Data.Helpers;
using DRAVEVIO.PCM.Data.Remoting.Events;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// The piece of the ProjectDataServer class that none of the other partial files holds:
    /// the transaction delegate, the constants, the command pool accessor, the loading of
    /// relationships, and the short names the other pieces use for the events.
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
            ArrayList structures = (ArrayList)dataStructureObject.DataStructureTypeCollection.Clone();
            foreach (DataStructureType dataStructureType in structures)
            {
                if (dataStructureObject.DataStructureObjectType != DataStructureObjectType.PROJECT)
                {
                    string parentGuid = dataBaseBroker.loadParents(dataStructureObject, dataStructureType);
                    if (parentGuid != null)
                    {
                        dataStructureObject.SetParent((DataStructureObject)GetObject(parentGuid), dataStructureType);
                    }
                }
                foreach (string childGuid in dataBaseBroker.loadChildren(dataStructureObject, dataStructureType, SelectedServer, SelectedProjectDataBase))
                {
                    DataStructureObject child = (DataStructureObject)GetObject(childGuid);
                    if (child != null)
                    {
                        dataStructureObject.InsertChildNode(child, dataStructureType);
                    }
                }
            }
        }

        #region Short names of the events

        private NotifyRemoteListeners_PropertyTableUpdatedEventHandler f { get { return NotifyRemoteListeners_PropertyTableUpdated; } }
        private MileStoneEventHandler g { get { return MileStoneEvent; } }
        private ExportImportStatusChangedEventHandler h { get { return ExportImportStatusChanged; } }
        private CopyObjectPostEventHandler i { get { return CopyObjectPostEvent; } }
        private CopyObjectPreEventHandler j { get { return CopyObjectPreEvent; } }
        private LoadObjectsBeginEventEventHandler k { get { return LoadObjectsBeginEvent; } }
        private ProjectRenamedPreEventHandler m { get { return ProjectRenamedPreEvent; } }
        private ProjectRenamedPostEventHandler n { get { return ProjectRenamedPostEvent; } }
        private ProjectOpenedPreEventHandler o { get { return OpenProjectPreEvent; } }
        private ProjectOpenedPostEventHandler p { get { return OpenProjectPostEvent; } }
        private ProjectImportPreEventHandler q { get { return ImportProjectPreEvent; } }
        private ProjectImportPostEventHandler r { get { return ImportProjectPostEvent; } }
        private ProjectCreatedPreEventHandler s { get { return CreateProjectPreEvent; } }
        private ProjectCreatedPostEventHandler t { get { return CreateProjectPostEvent; } }
        private ObjectCreatedPreEventHandler u { get { return CreateObjectPreEvent; } }
        private ObjectCreatedPostEventHandler v { get { return CreateObjectPostEvent; } }
        private ObjectDeletedPreEventHandler aa { get { return ObjectDeletedPreEvent; } }
        private ObjectDeletedPostEventHandler ab { get { return ObjectDeletedPostEvent; } }
        private MoveObjectPreEventHandler ac { get { return ObjectMovedPreEvent; } }
        private MoveObjectPostEventHandler ad { get { return ObjectMovedPostEvent; } }
        private MoveChildObjectEventHandler ae { get { return ChildObjectMovedEvent; } }
        private InsertObjectPreEventHandler af { get { return ObjectInsertedPreEvent; } }
        private InsertObjectPostEventHandler ag { get { return ObjectInsertedPostEvent; } }
        private ObjectRemovedFromStructureEventHandler ah { get { return ObjectRemovedFromStructure; } }
        private ObjectRemovedFromStructurePreEventHandler ai { get { return ObjectRemovedFromStructurePreEvent; } }
        private MessageEventEventHandler aj { get { return MessageGenerated; } }
        private ExceptionGeneratedEventHandler ak { get { return ExceptionGenerated; } }
        private CommitTransactionEventHandler al { get { return TransactionCommited; } set { TransactionCommited = value; } }

        #endregion
    }
}
