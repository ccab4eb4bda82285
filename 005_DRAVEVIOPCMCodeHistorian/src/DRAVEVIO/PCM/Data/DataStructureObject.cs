#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Exceptions;
using DRAVEVIO.PCM.Data.Helpers;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// DataStructureObject represents instances in ProjectDataServer.
    ///	It is the root construction block to build up any kind of structure. 
    /// Every <see cref="DataStructureTypeCollectionArray"/>-structure (Hierarchy, Portfolio, user-defined structures etc.) 
    /// contains instances of this class. Every one of these instances contain a <see cref="PropertyTable"/>-instance,
    /// a collection of <see cref="PropertySpec"/>-instances telling the properties of the actual instance in all 
    /// different structures.
    /// </summary>
    public class DataStructureObject : IDataStructureObject, IDisposable
    {
        /// <summary>
        /// The PropertyTablename of the generalproperties
        /// </summary>
        public const string GENERALPROPERTYTABLENAME = "General";

        /// <summary>
        /// The  property name of the description field of an NSO
        /// </summary>
        public const string DESCRIPTION = "Description";

        /// <summary>
        /// The PropertySpecname of where to store the PropertyTablenames of the PropertyTables that this DataStructureObject contains.
        /// </summary>
        internal const string PROPERTYTABLENAMES = "PROPERTYTABLENAMES";

        /// <summary>
        /// The PropertySpecname of where to indexer value.
        /// </summary>
        internal const string INDEXERKEYSPECNAME = "indexerKeySpec";
        internal const string CREATEORDER = "createOrder";
        internal const string CAPTION = "Caption";
        /// <summary>
        /// Properties treated as internal. Their changes never reach PropertyTableUpdated
        /// subscribers, and SyncPropertyTables never overwrites them. Caption is not among them.
        /// </summary>
        private static string[] internalPropertyNames = { PROPERTYTABLENAMES,
                                                     VERSION,
                                                     DEFAULTSTRUCTURE,
                                                     CREATEORDER,
                                                     INDEXERKEYSPECNAME};

        /// <summary>
        /// Children with this false are left out of GetAllNodesOnObject.
        /// </summary>
        internal bool isCreationCompleted = true;
        /// <summary>
        /// Exact, case-sensitive match; a null name throws NullReferenceException.
        /// </summary>
        internal static bool IsInternalProperty(string propertyName)
        {
            for (int i = 0; i < internalPropertyNames.Length; i++)
            {
                if (propertyName.Equals(internalPropertyNames[i]))
                    return true;
            }
            return false;
        }
        internal const string NSOPREFIX = "NSO_GUIDS:";
        internal const string VERSION = "VERSION";
        internal const string DEFAULTSTRUCTURE = "DEFAULTSTRUCTURE";

        /// <summary>
        /// Shared by all instances: the last Created value handed out by the constructor.
        /// </summary>
        private static DateTime lastTimeStamp=DateTime.Now;
        private ProjectDataServer.CommitTransactionEventHandler transactionCommitedHandler;

        private string[] genericAttribute;
        private bool relationShipsLoaded;

        // Make these true in case this DataStructureObject instance is 
        // re-created at the load-time of ProjectDataServer. 
        private bool propertyTablesLoaded;

        private bool disposed;
        /// <summary>
        /// Cached list of this object's table names, mirrored in the General table's
        /// PROPERTYTABLENAMES value. It is always replaced by a new array, never changed in place,
        /// so a lock on its SyncRoot covers only the array read at that moment.
        /// </summary>
        internal string[] PropertyTableNames = new string[] { };
        private bool hasChildren = false;
        private bool insertMode;
        private bool copyMode;
        /// <summary>
        /// True except while InsertPropertyTable merges stored values.
        /// </summary>
        private bool localUpdate = true;
        /// <summary>
        /// Copied from the server. Suppresses PropertyTableUpdated and
        /// DataStructureObjectTypeUpdated, but not PropertyTableResurrected.
        /// </summary>
        private bool silentMode;
        /// <summary>
        /// Indexed by (int)DataStructureType, so only types with values 0 to 5 fit; larger values
        /// throw IndexOutOfRangeException.
        /// </summary>
        private DataStructureObject[] parents = new DataStructureObject[6];
        private string guidValue;
        private string caption;
        /// <summary>
        /// the Structures as a comma-separated string
        /// </summary>
        public string inStructures;
        /// <summary>
        /// One inner Hashtable per supported structure, keyed by the structure name and holding
        /// children by GUID. InitializeChildContainers fills it. A structure outside
        /// SupportedStructures yields null, and callers then fail with NullReferenceException.
        /// </summary>
        private Hashtable childNodes = new Hashtable();
        /// <summary>
        /// Keyed by table name. Values are PropertyTable while strongly held, or WeakReference
        /// after a commit; every reader must handle both.
        /// </summary>
        private Hashtable propertyTables = new Hashtable();
        private string owner;
        private DataStructureObjectType dataStructureObjectType;
        private DataStructureTypeCollectionArray dataStructureTypeCollection;
        private IProjectDataServer projectDataServer;
        private DateTime created;
        /// <summary>
        /// Null until a position is set. After that, one entry per supported structure in
        /// SupportedStructures order, with (-1, -1) meaning no position.
        /// </summary>
        private Position[] position=null;
        /// <summary>
        /// Separator shared by GetPositionString and ParsePositionString; both must use the same
        /// one.
        /// </summary>
        internal static string[] POSITIONSEPARATORS = new string[]{ ";" };
        internal static char[] POSITIONSEPARATORSCHAR = new char[]{ ';' };

        /// <summary>
        /// Buffered property table update events waiting to be sent.
        /// </summary>
        internal List<PropertyTableValueUpdatedEventArgs> eventBuffer;

        private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("ProjectDataServer.Dyn_ProjectDataServer", System.Reflection.Assembly.GetExecutingAssembly());

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        internal DataStructureObject()
        {
        }

        /// <summary>
        /// Create a DataStructureObject instance
        /// </summary>
        /// <param name="dataStructureObjectType">The <see cref="DataStructureObjectType"/> of this DataStructureObject</param>
        /// <param name="dataStructureType">An <see cref="DataStructureType"/> presenting the structure to which this instance belongs.</param>
        /// <param name="projectDataServer">An <see cref="ProjectDataServer"/>-instance presenting the ProjectDataServer to which this instance belongs.</param>
        /// <param name="parent">Parent DataStructureObject</param>
        internal DataStructureObject(DataStructureObjectType dataStructureObjectType,
            DataStructureType dataStructureType, ProjectDataServer projectDataServer, DataStructureObject parent)
            : this( System.Guid.NewGuid().ToString(), dataStructureObjectType, dataStructureType, System.Guid.NewGuid(),  projectDataServer, parent, null, null, null)
        {
        }

        /// <summary>
        /// Create a DataStructureObject instance
        /// </summary>
        /// <param name="guidValue">The GUID-value of the DataStructureObject instance</param>
        /// <param name="dataStructureObjectType">The <see cref="DataStructureObjectType"/> of this DataStructureObject</param>
        /// <param name="projectDataServer">An <see cref="ProjectDataServer"/>-instance presenting the ProjectDataServer to which this instance belongs.</param>
        /// <param name="parent">Parent DataStructureObject</param>
        internal DataStructureObject(string guidValue, DataStructureObjectType dataStructureObjectType, ProjectDataServer projectDataServer, DataStructureObject parent)
            :
            this(guidValue, dataStructureObjectType, DataStructureType.UNDEFINED, System.Guid.NewGuid(), projectDataServer, parent, null, null, null)
        {
        }

        /// <summary>
        /// Create a DataStructureObject instance
        /// </summary>
        /// <param name="guidValue">The GUID-value of the DataStructureObject instance</param>
        /// <param name="dataStructureObjectType">The <see cref="DataStructureObjectType"/> of this DataStructureObject</param>
        /// <param name="dataStructureType">An <see cref="DataStructureType"/> presenting the structure to which this instance belongs.</param>
        /// <param name="projectDataServer">An <see cref="ProjectDataServer"/>-instance presenting the ProjectDataServer to which this instance belongs.</param>
        /// <param name="parent">Parent DataStructureObject</param>
        /// <param name="generalPropertyTable">This PropertyTable-instance will be this DataStructureObject instance's general property table</param>
        /// <param name="server">Servername</param>
        /// <param name="project">Projectname</param>
        internal DataStructureObject(string guidValue, DataStructureObjectType dataStructureObjectType,
            DataStructureType dataStructureType,
            ProjectDataServer projectDataServer, DataStructureObject parent, PropertyTable generalPropertyTable,
            string server, string project)
            : this(guidValue, dataStructureObjectType, dataStructureType, System.Guid.NewGuid(),
                 projectDataServer, parent, generalPropertyTable, server, project)
        {
        }

        /// <summary>
        /// Create a DataStructureObject instance
        /// </summary>
        /// <param name="guidValue">The GUID-value of the DataStructureObject instance</param>
        /// <param name="dataStructureObjectType">The <see cref="DataStructureObjectType"/> of this DataStructureObject</param>
        /// <param name="dataStructureType">An <see cref="DataStructureType"/> presenting the structure to which this instance belongs.</param>
        /// <param name="projectDataServer">An <see cref="ProjectDataServer"/>-instance presenting the ProjectDataServer to which this instance belongs.</param>
        /// <param name="parent">Parent DataStructureObject</param>
        /// <param name="generalPropertyTable">This PropertyTable-instance will be this DataStructureObject instance's general property table</param>
        /// <param name="server">Servername</param>
        /// <param name="project">Projectname</param>
        /// <param name="caption">
        /// A string giving the name of the DataStructureObject instance that is shown in the user interface.
        /// </param>
        /// <param name="positionNumber">The position of the object in it's collection.</param>
        /// <param name="offset">The offset of the object at positionNumber in it's collection.</param>
        internal DataStructureObject(string guidValue, DataStructureObjectType dataStructureObjectType,
            DataStructureType dataStructureType, System.Guid nsoGuid,
            ProjectDataServer projectDataServer, DataStructureObject parent, PropertyTable generalPropertyTable,
            string server, string project, string caption, int positionNumber, int offset)
            : this(guidValue, dataStructureObjectType, dataStructureType, nsoGuid,
                projectDataServer, parent, generalPropertyTable, server, project)
        {
            // Runs after the chained constructor, which already gave the table a GUID and
            // registered it; the table gets another new GUID here.
            if (generalPropertyTable != null)
            {
                generalPropertyTable.GUID = System.Guid.NewGuid().ToString();
            }
            this.caption = caption;

            // -1 means no position. Otherwise every structure starts at (-1, -1) and only the
            // given structure gets (positionNumber, offset). The slot index comes from the
            // broker's SupportedStructures while the length comes from the collection's list, so
            // both lists must match. A type missing from the list gives index -1 and throws.
            if (positionNumber != -1)
            {
                position = new Position[dataStructureTypeCollection.SupportedStructures.Count];

                for ( int i  = 0;  i < position.Length; i++)
                {
                    position[i] = new Position(-1, -1);
                }
                position[projectDataServer.dataBaseBroker.SupportedStructures.IndexOf(dataStructureType)] = new Position(positionNumber, offset);
            }
        }

        /// <summary>
        /// Create a DataStructureObject instance
        /// </summary>
        /// <param name="guidValue">The GUID-value of the DataStructureObject instance</param>
        /// <param name="dataStructureObjectType">The <see cref="DataStructureObjectType"/> of this DataStructureObject</param>
        /// <param name="dataStructureType">An <see cref="DataStructureType"/> presenting the structure to which this instance belongs.</param>
        /// <param name="projectDataServer">An <see cref="ProjectDataServer"/>-instance presenting the ProjectDataServer to which this instance belongs.</param>
        /// <param name="parent">Parent DataStructureObject</param>
        /// <param name="generalPropertyTable">This PropertyTable-instance will be this DataStructureObject instance's general property table</param>
        /// <param name="server">Servername</param>
        /// <param name="project">Projectname</param>
        internal DataStructureObject(string guidValue, DataStructureObjectType dataStructureObjectType,
            DataStructureType dataStructureType, System.Guid nsoGuid,
            ProjectDataServer projectDataServer, DataStructureObject parent, PropertyTable generalPropertyTable,
            string server, string project)
        {
            // Must come first. The setter reads silentMode from the server and rejects a second
            // assignment, and the rest of the constructor casts this property to
            // ProjectDataServer.
            ProjectDataServer = projectDataServer;
            silentMode = projectDataServer.SilentMode;

            // The handler is kept in a field so the same delegate can later be removed from
            // TransactionCommited.
            transactionCommitedHandler = new ProjectDataServer.CommitTransactionEventHandler(projectDataServer_transactionCommited);
            projectDataServer.TransactionCommited += transactionCommitedHandler;


            SetGuidValue(guidValue);
            this.dataStructureObjectType = dataStructureObjectType;
            // Only positive type values seed the collection; any other value leaves it empty, and
            // the DataStructureTypeCollection getter rebuilds an empty collection from
            // inStructures.
            if (dataStructureType > 0)
            {
                // ALL is allowed only for PROJECT objects.
                if (dataStructureType == DataStructureType.ALL)
                {
                    dataStructureTypeCollection = new DataStructureTypeCollectionArray(this);
                    dataStructureTypeCollection.Add(dataStructureType);
                    if (dataStructureObjectType != DataStructureObjectType.PROJECT)
                        throw new IllegalUsageOfDataStructureTypeArgumentALLException();
                }
                if (dataStructureType != DataStructureType.ALL)
                {
                    dataStructureTypeCollection = new DataStructureTypeCollectionArray(this, dataStructureType);
                }
            }
            else
            {
                dataStructureTypeCollection = new DataStructureTypeCollectionArray(this);
            }

            // One GUID slot per supported structure, in SupportedStructures order. ALL fills every
            // slot with a new GUID. Any other type fills only its own slot, with nsoGuid, or with
            // a new GUID when nsoGuid is empty, and leaves the rest "". Example: supported [A, B,
            // C], type B and nsoGuid g give ["", g, ""]; a type missing from the list leaves all
            // three empty.
            string[] gAttribute = new string[DataStructureTypeCollection.SupportedStructures.Count];
            int index_dataStructureType = DataStructureTypeCollection.SupportedStructures.IndexOf(dataStructureType);
            for (int i = 0; i < DataStructureTypeCollection.SupportedStructures.Count; i++)
            {
                if (dataStructureType == DataStructureType.ALL)
                    gAttribute[i] = System.Guid.NewGuid().ToString();
                else if (i == index_dataStructureType)
                {
                    if (nsoGuid != System.Guid.Empty)
                        gAttribute[i] = nsoGuid.ToString();
                    else
                        gAttribute[i] = System.Guid.NewGuid().ToString();
                }
                else
                    gAttribute[i] = "";
            }
            GenericAttribute = gAttribute;

            // Only a PROJECT object may be created without a parent.
            if (parent == null)
            {
                if (dataStructureObjectType != DataStructureObjectType.PROJECT)
                    throw new ParentObjectNotSpecifiedException();
            }
            else
            {
                if (dataStructureType == DataStructureType.ALL)
                {
                    if (dataStructureObjectType != DataStructureObjectType.PROJECT)
                        throw new IllegalUsageOfDataStructureTypeArgumentALLException();
                }
                // The parent link is set before the parent registers the child. AddChildNode also
                // raises the parent's indexerKeySpec, and createOrder below reads that raised
                // value. Example: a parent whose counter is 2 goes to 3, and this child gets
                // createOrder 3.
                AddParent(parent, dataStructureType);
                parent.AddChildNode(this, dataStructureType);
            }

            // The General table goes into propertyTables and PropertyTableNames before any
            // CreatePropertySpec call. CreatePropertySpec goes through GetPropertyTable, which
            // would otherwise try to load General from the database.
            if (generalPropertyTable == null)
            {
                PropertyTable pt = new PropertyTable(GENERALPROPERTYTABLENAME);
                pt.GUID = System.Guid.NewGuid().ToString();
                pt.setOwner(this);
                propertyTables.Add(pt.TableName, pt);
                AddPropertyTableName(pt.TableName);

                PropertySpec csPropertyTableNames = new PropertySpec(PROPERTYTABLENAMES, typeof(string[]));
                csPropertyTableNames.Attributes = new Attribute[] { BrowsableAttribute.No };
                // At this point the list holds only the General table name.
                CreatePropertySpec(csPropertyTableNames, GENERALPROPERTYTABLENAME, this.PropertyTableNames);

                // Note here. INDEXERKEYSPECNAME will be created in the General property table
                // which is something that the user of DataStructureObject cannot know about.
                PropertySpec indexerKeySpec = new PropertySpec(INDEXERKEYSPECNAME, typeof(int));
                indexerKeySpec.Attributes = new Attribute[] { BrowsableAttribute.No };
                // Counts the children added through AddChildNode, starting at 0.
                CreatePropertySpec(indexerKeySpec, DataStructureObject.GENERALPROPERTYTABLENAME, (int)0);

                PropertySpec createOrder = new PropertySpec(CREATEORDER, typeof(int));
                createOrder.Attributes = new Attribute[] { BrowsableAttribute.No };
                if (parent == null)
                    CreatePropertySpec(createOrder, DataStructureObject.GENERALPROPERTYTABLENAME, (int)0);
                else
                    CreatePropertySpec(createOrder, DataStructureObject.GENERALPROPERTYTABLENAME, parent.GetPropertyValue(INDEXERKEYSPECNAME));

                // The table's update, internal and remoting events are wired to this object only
                // after the internal specs exist.
                EnableEvents(pt);
            }
            else
            {
                bool PropertyTableNamesFound = false;

                generalPropertyTable.setOwner(this);
                generalPropertyTable.GUID = System.Guid.NewGuid().ToString();
                propertyTables.Add(generalPropertyTable.TableName, generalPropertyTable);
                AddPropertyTableName(generalPropertyTable.TableName);


                foreach (PropertySpec ps in generalPropertyTable.Properties)
                {
                    if (ps.Name.Equals(PROPERTYTABLENAMES))
                    {
                        PropertyTableNamesFound = true;
                        break;
                    }
                }

                if (PropertyTableNamesFound)
                {
                    string[] ptns = (string[])GetPropertyValue(PROPERTYTABLENAMES, GENERALPROPERTYTABLENAME);
                    // The stored list is replaced by the cache, which now holds only this table's
                    // name, when it lacks that name or lists more than one table. Example: a
                    // stored ["General", "Extra"] becomes ["General"] for a table named General.
                    if (Array.IndexOf(ptns, generalPropertyTable.TableName) == -1 || ptns.Length > 1)
                        SetPropertyValue(PROPERTYTABLENAMES, GENERALPROPERTYTABLENAME, this.PropertyTableNames);
                }
                else
                {
                    PropertySpec csPropertyTableNames = new PropertySpec(PROPERTYTABLENAMES, typeof(string[]));
                    csPropertyTableNames.Attributes = new Attribute[] { BrowsableAttribute.No };
                    CreatePropertySpec(csPropertyTableNames, GENERALPROPERTYTABLENAME, this.PropertyTableNames);
                }

                // Note here. INDEXERKEYSPECNAME will be created in the General property table
                // which is something that the user of DataStructureObject cannot know about.
                PropertySpec indexerKeySpec = new PropertySpec(INDEXERKEYSPECNAME, typeof(int));
                indexerKeySpec.Attributes = new Attribute[] { BrowsableAttribute.No };
                CreatePropertySpec(indexerKeySpec, DataStructureObject.GENERALPROPERTYTABLENAME, (int)0);

                PropertySpec createOrder = new PropertySpec(CREATEORDER, typeof(int));
                createOrder.Attributes = new Attribute[] { BrowsableAttribute.No };
                if (parent == null)
                    CreatePropertySpec(createOrder, DataStructureObject.GENERALPROPERTYTABLENAME, (int)0);
                else
                    CreatePropertySpec(createOrder, DataStructureObject.GENERALPROPERTYTABLENAME, parent.GetPropertyValue(INDEXERKEYSPECNAME));

                EnableEvents(generalPropertyTable);
            }

            // Each type is stored as its integer value followed by a comma, e.g. types 1 and 3
            // give "1,3,". StructuresAdd, StructuresRemove and structuresStringToArrayList all
            // rely on the trailing comma.
            if (dataStructureType == DataStructureType.ALL)
            {
                string str = "";
                foreach (DataStructureType dst in DataStructureTypeCollection)
                    str += (int)dst + ",";

                Structures = str;
            }
            else
            {
                Structures = ((int)dataStructureType).ToString() + ",";
            }

                                
            // Must run before any child is added to this object, since AddChildNode expects a
            // table for each structure.
            InitializeChildContainers();

            // Finally when dataStructureObject instance is ready to be used
            // we make the propertyTablesLoaded true to indicate that actually
            // the contained propertytables doesn't need any loading.
            relationShipsLoaded = true;
            // A newly built object has nothing to load, so both loaded flags start true.
            propertyTablesLoaded = true;

            // Here we make secure that there will not be created two DataStructureObject at the same
            // time. The time when DataStructureObject is created is crucial when inserting (done by copy operation), refreshing and loading
            // DataStructureObjects because of the relations to (for examle) parent and child dataStructureObjects etc.
            created = DateTime.Now;
            //By setting an offset to the microsecond measurement we have a chance to resolve what DataStructureObject was created first
            if ((created - lastTimeStamp).TotalMilliseconds < 4)
            {
                created = lastTimeStamp.AddMilliseconds(4);
                lastTimeStamp = created;
            }
            else
                lastTimeStamp = created;


        }

        #endregion
        #region Event declarations
        /// <summary>
        /// Event for notifying when a property value has been updated
        /// </summary>
        /// <seealso cref="PropertyTableUpdatedEventArgs"/>
        public event PropertyTableUpdatedEventHandler PropertyTableUpdated;

        /// <summary>
        /// Event for notifying that a (dynamically loaded) property table has been loaded
        /// again after "resurrection".
        /// </summary>
        /// <remarks>
        /// Use this event with caution. At the time when this event is have been sent,
        /// the resurrected PropertyTable-instance will be the only strong accessible
        /// instance  (referred by:
        /// DataStructureObject.GetPropertyTable(string tableName) or
        /// DataStructureObject.GetPropertyTable()). Any earlier call made to Get...
        /// will refer to the same resurrected instance, but any calls to Get... made
        /// after this event have been sent will load a new instance.
        /// </remarks>
        public event PropertyTableResurrectedEventHandler PropertyTableResurrected;

        /// <summary>
        /// Event for notifying when the DataStructureObject has been updated concerning, neigher property value
        /// updates, nor getting propertytable instances.
        /// </summary>
        internal event DataStructureObjectTypeUpdatedEventHandler DataStructureObjectTypeUpdated;
        #endregion

        #region Public properties

        /// <summary>
        /// A boolean telling that the serverside instantiation of the DataStructureObject has been completed.
        /// </summary>
        public bool IsCreationCompleted
        {
            get
            {
                return this.isCreationCompleted;
            }
        }

        /// <summary>
        /// A boolean telling whether this DataStructureObject instance has been disposed or not
        /// </summary>
        public bool IsDisposed
        {
            get 
            { 
                return this.disposed; 
            }
        }

        /// <summary>
        /// The user-name of this DataStructureObject instance. All instances have their user-name even if there is
        /// no explicit property telling it.
        /// </summary>
        /// <value>
        /// The name corresponds to the users logged in to the underlying operating system.
        /// </value>
        public string Owner
        {
            get { return this.owner; }
            set { this.owner = value; }
        }

        /// <summary>
        /// Each DataStructureObject is associated with a ProjectDataServer-instance
        /// which tells which underlying archive this DataStructureObject instance belongs to.
        /// </summary>
        public IProjectDataServer ProjectDataServer
        {
            get 
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }

                return this.projectDataServer; 
            }
            set 
            {
                // The value is cast to ProjectDataServer, both before the disposed check. Other
                // IProjectDataServer implementations throw InvalidCastException, and null throws
                // NullReferenceException. The property can be set only once.
                this.silentMode = ((ProjectDataServer)value).SilentMode;

                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }

                if (this.projectDataServer == null)
                {
                    this.projectDataServer = value;
                }
                else
                {
                    throw new ApplicationException("ProjectDataServer-property already set");
                }
            }
        }

        /// <summary>
        /// All DataStructureObject instances have their own unique GUID-value.
        /// </summary>
        public string GuidValue
        {
            get 
            { 
                return this.guidValue; 
            }
        }

        internal void SetGuidValue(string guidValue)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            this.guidValue = guidValue;
        }

        /// <summary>
        /// Tells whether an DataStructureObject represents a project, subproject or a fob.
        /// </summary>
        /// <value>
        /// Possible values are <code>PROJECT</code>, <code>SUBPROJECT</code>, and <code>FOB</code>.
        /// </value>
        public DataStructureObjectType DataStructureObjectType
        {
            get 
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }

                // 0 means the type has never been set.
                if (dataStructureObjectType != 0)
                {
                    return dataStructureObjectType;
                }
                else
                {
                    throw new ApplicationException("DataStructureObjectType-property not set.");
                }
            }
            set
            {
                if (disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }

                // PROJECT and SUBROOT can neither be assigned nor replaced. The field changes
                // before the server is told, so if the server call throws, the new value remains
                // in memory. The event is skipped in silent mode.
                if(value != DataStructureObjectType.PROJECT && value != DataStructureObjectType.SUBROOT)
                {

                    if (this.dataStructureObjectType == DataStructureObjectType.PROJECT)
                    {
                        throw new IllegalDataStructureObjectTypeChangeRequestException(this, value);
                    }
                    else if (this.dataStructureObjectType == DataStructureObjectType.SUBROOT)
                    {
                        throw new IllegalDataStructureObjectTypeChangeRequestException(this, value);
                    }

                    this.dataStructureObjectType = value;
                    ((ProjectDataServer)this.ProjectDataServer).DataStructureObject_UpdateDataStructureObjectType(this); 
                
                    if (this.DataStructureObjectTypeUpdated != null)
                    {
                        if(!silentMode)
                            this.DataStructureObjectTypeUpdated.Invoke(new DataStructureObjectTypeUpdatedEventArgs(this));
                    }
                } 
                else
                {
                    throw new IllegalDataStructureObjectTypeChangeRequestException(this, value);
                }
            }
        }

        /// <summary>
        /// Equals <code>Structures</code> and is listed under the next tag.
        /// </summary>
        /// <see cref="Structures"/>
        public DataStructureTypeCollectionArray DataStructureTypeCollection
        {
            get
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }

                // An empty collection is rebuilt from inStructures on first read; a null
                // inStructures then throws.
                if (dataStructureTypeCollection != null && dataStructureTypeCollection.Count == 0)
                {
                    this.SetDataStructureTypeCollectionArray(new DataStructureTypeCollectionArray(this, this.structuresStringToArrayList(this.inStructures)));
                }

                return dataStructureTypeCollection;
            }
        }

        /// <summary>
        /// Tells when an instance was created.
        /// </summary>
        /// <value>
        /// der <see cref="DateTime"/>-string represents the date and time. 
        /// DataStructureObject instances are created in the 
        /// <see cref="ProjectDataServer"/>-load sequence. Also if a DataStructureObject 
        /// is created using the Copy-method.
        /// </value>
        public DateTime Created
        {
            get 
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }

                return created; 
            }
        }

        /// <summary>
        /// Query this DataStructureObjects's caption property.
        /// </summary>
        public string Caption
        {
            get { return caption; }
        }

        /// <summary>
        /// (Internal use only)
        /// Tells whether the parent and child-relationships of this object have been
        /// loaded. 
        /// </summary>
        public bool RelationShipsLoaded
        {
            get
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }

                return relationShipsLoaded;
            }

            set
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }
                
                // Setting false detaches this object from its parent in every structure, so
                // loadRelationships can link it again. GetParent throws for PROJECT and SUBROOT
                // objects, so setting false on such an object that belongs to any structure throws
                // too.
                if (!value)
                {
                    // Need to remove old child and parent relationships, since these 
                    // relationships will be re-established.
                    lock (parents.SyncRoot)
                    {
                        lock (this.DataStructureTypeCollection.SyncRoot)
                        {
                            foreach (DataStructureType DatastructType in this.DataStructureTypeCollection)
                            {
                                ((DataStructureObject)this.GetParent(DatastructType)).RemoveChildNode(this, DatastructType);
                                RemoveParent(DatastructType);
                            }
                        }
                    }
                }

                lock (this)
                {
                    relationShipsLoaded = value;
                }
            }
        }

        /// <summary>
        /// Tells whether this DataStructureObject has child objects in the given structure.
        /// </summary>
        /// <param name="dataStructureType">Structure to be queried.</param>
        /// <returns>
        /// boolean - <code>true</code>, if any child DataStructureObjects are found
        /// from the given structure, otherwise <code>false</code>. 
        /// </returns>
        public bool HasChildren(DataStructureType dataStructureType)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            if (!RelationShipsLoaded)
            {
                ((ProjectDataServer)this.ProjectDataServer).loadRelationships(this);
            }

            // hasChildren is never reset, so once it is true the answer comes from the count in
            // that structure's table.
            if (hasChildren)
            {
                if (((Hashtable)childNodes[dataStructureType.ToString()]).Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// (Internal use only)
        /// Holds the GUID-values that are rquired to tell the GUID of this object e. g. in the history data file 9.mdb, the "outStructures"-reader. 
        /// </summary>
        internal string[] GenericAttribute
        {
            get
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }

                return genericAttribute;
            }
            set
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }
                genericAttribute = value;
            }
        }

        /// <summary>
        /// (Internal use only)
        /// Holds the GUID-values that are required to tell the GUID of this object.
        /// </summary>
        public string GetGenericAttribute
        {
            get
            {
                if (genericAttribute != null)
                {
                    // NSOPREFIX followed by the slots joined with commas; empty slots stay as
                    // empty fields. Example: ["", g, ""] gives "NSO_GUIDS:,g,".
                    return NSOPREFIX + string.Join(",", genericAttribute);
                    
                }
                else
                {
                    return null;
                }
            }
        }

        internal void setGenericAttribute(string genericAttribute)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }
            // Inverse of GetGenericAttribute. The prefix is cut by length without being checked,
            // so a shorter string throws ArgumentOutOfRangeException and null throws
            // NullReferenceException.
            this.genericAttribute = genericAttribute.Substring(NSOPREFIX.Length).Split(new char[] { ',' });
        }
        

        /// <summary>
        /// Add this DataStructureObject to the given structure. 
        /// </summary>
        /// <param name="dataStructureType">Structure to be added.
        /// </param>
        public void StructuresAdd(DataStructureType dataStructureType)
        {
            // Adding a structure already listed does nothing; otherwise the new list and the owner
            // are written to the database.
            if (inStructures.IndexOf(((int)dataStructureType).ToString() + ",") < 0)
            {
                inStructures += ((int)dataStructureType).ToString() + ",";
                ((ProjectDataServer)this.ProjectDataServer).dataBaseBroker.ExecuteDBLevelStatement(SqlCommandBuilder.UPDATEOBJECT(this.GuidValue, inStructures, owner));
            }
        }


        /// <summary>
        /// Removes this DataStructureObject from the given structure.
        /// </summary>
        /// <param name="dataStructureType">Structure from which the object will be removed.
        /// </param>
        public void StructuresRemove(DataStructureType dataStructureType)
        {
            if (inStructures.IndexOf(((int)dataStructureType).ToString() + ",") >= 0)
            {
                // The GUID slot for this structure is cleared together with its list entry. A
                // structure outside SupportedStructures gives index -1, and SetValue throws.
                genericAttribute.SetValue(string.Empty, ((ProjectDataServer)this.ProjectDataServer).SupportedStructures.IndexOf(dataStructureType));
                inStructures = inStructures.Replace(((int)dataStructureType).ToString() + ",", "");

                // Removing the last structure leaves inStructures empty, and no database update is
                // sent.
                if (inStructures != string.Empty)
                {
                    ((ProjectDataServer)this.ProjectDataServer).dataBaseBroker.ExecuteDBLevelStatement(SqlCommandBuilder.UPDATEOBJECT(this.GuidValue, inStructures, GetGenericAttribute, this.Owner));
                }
            }
        }

        /// <summary>
        /// Property holding the structures (i.e. PORTFOLIO, HIERARCHY) to which the object belongs.
        /// </summary>
        public string Structures
        {
            get
            {
                return inStructures;
            }
            set
            {
                inStructures = value;
            }
        }

        /// <summary>
        /// Sets the position of a particular child
        /// in its collection.
        /// </summary>
        /// <param name="dataStructureType"></param>
        /// <param name="position"></param>
        internal void SetPosition(DataStructureType dataStructureType, Position position)
        {
            // Created on first use with (-1, -1) for every structure. Each call writes the whole
            // position string to the database.
            if (this.position == null)
            {
                this.position = new Position[this.dataStructureTypeCollection.SupportedStructures.Count];
                for (int i = 0; i < this.position.Length; i++)
                {
                    this.position[i] = new Position(-1, -1);
                }
            }
            this.position[this.dataStructureTypeCollection.SupportedStructures.IndexOf(dataStructureType)] = position;
            ((ProjectDataServer)this.projectDataServer).dataBaseBroker.ExecuteDBLevelStatement(SqlCommandBuilder.UPDATEPOSITION(this.GuidValue, this.GetPositionString(), this.owner));
        }

        /// <summary>
        /// Gets the position of a particular child
        /// in it's collection.
        /// </summary>
        /// <param name="dataStructureType"></param>
        internal Position GetPosition(DataStructureType dataStructureType)
        {
            // A structure outside SupportedStructures gives index -1 and throws once the array
            // exists.
            if (position == null || position[this.dataStructureTypeCollection.SupportedStructures.IndexOf(dataStructureType)] == null)
            {
                return new Position(-1, -1);
            }
            return position[this.dataStructureTypeCollection.SupportedStructures.IndexOf(dataStructureType)];
        }

        /// <summary>
        /// Null when no position was ever set; otherwise the entries joined with ';' in
        /// SupportedStructures order, e.g. three entries give "p0;p1;p2".
        /// </summary>
        internal string GetPositionString()
        {
            if (position == null)
            {
                return null;
            }
            string temp = string.Empty;
            for (int i = 0; i < position.Length; i++)
            {
                temp += position[i].ToString() + POSITIONSEPARATORS[0];
            }
            temp = temp.TrimEnd(POSITIONSEPARATORSCHAR); //removes the last unwanted seperator.
            return temp;
        }

        internal void ParsePositionString(string positionString)
        {
            // The array length follows the string, not the number of supported structures; a null
            // string throws.
            string[] positionArray = positionString.Split(POSITIONSEPARATORSCHAR);
            position = new Position[positionArray.Length];
            for (int i = 0; i < positionArray.Length; i++)
            {
                position[i] = new Position(positionArray[i]);
            }
        }

        internal void setCaption(string newCaption)
        {
            caption = newCaption;
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// (Internal use only)
        /// Sets the DataStructureTypeCollectionArray-instance.
        /// </summary>
        /// <param name="dataStructureTypeCollectionArray">The array of strings to be set.</param>
        internal void SetDataStructureTypeCollectionArray(DataStructureTypeCollectionArray dataStructureTypeCollectionArray)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            dataStructureTypeCollection = dataStructureTypeCollectionArray;
        }

        /// <summary>
        /// For internal use. Sets all PropertyTables' ownership to null. Callable only if
        /// the DataStructureObject is disposed or in similar state of beeing decommisioned.
        /// </summary>
        internal void clearOwners()
        {
            // Names without a table entry are collected here and removed from PropertyTableNames
            // after the loop. Only tables held directly lose their owner; WeakReference entries
            // are simply dropped when the table is cleared.
            ArrayList ptsToBeForgottent = new ArrayList();
            foreach(string name in this.PropertyTableNames)
            {
                object pt = propertyTables[name];
                if (pt == null)
                    ptsToBeForgottent.Add(name);
                else if (pt.GetType() == typeof(PropertyTable))
                {
                    PropertyTable pti = (PropertyTable)pt;
                    pti.setOwner(null);
                }
            }
            this.propertyTables.Clear();
            //Remove inexisting PTs
            if (ptsToBeForgottent.Count > 0)
                foreach (string name in ptsToBeForgottent)
                    this.RemovePropertyTableName(name);

        }

        /// <summary>
        /// (Internal use.)
        /// </summary>
        /// <param name="dst">The DataStructureObjectType to assign.</param>
        internal void SetDataStructureObjectType(DataStructureObjectType dst)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            // Assigns only while the type is NOTDEFINED; any later call is ignored without error.
            if (this.dataStructureObjectType == DataStructureObjectType.NOTDEFINED)
            {
                this.dataStructureObjectType = dst;
            }
        }

        /// <summary>
        /// (Internal use.)
        /// </summary>
        /// <param name="time">The creation time to assign.</param>
        internal void SetCreationTime(DateTime time)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }
            // Here we make secure that there will not be created two DataStructureObject at the same
            // time. The time when DataStructureObject is created is crucial when inserting (done by copy
            // operation), refreshing and loading
            // DataStructureObjects because of the relations to (for examle) parent and child dataStructureObjects etc.
            created = time;
            created.AddMilliseconds(time.Millisecond);
        }

        #endregion

        #region Private and internal methods
        /// <summary>
        /// Appends even when the name is already present; callers check with Array.IndexOf first.
        /// </summary>
        internal void AddPropertyTableName(string newItem)
        {
            ArrayList temp = new ArrayList(this.PropertyTableNames);
            temp.Add(newItem);
            this.PropertyTableNames = (string[])temp.ToArray(typeof(string));
        }
        internal void RemovePropertyTableName(string itemToBeRemoved)
        {
            ArrayList temp = new ArrayList(this.PropertyTableNames);
            // Removes only the first occurrence; a missing name is ignored.
            temp.Remove(itemToBeRemoved);
            this.PropertyTableNames = (string[])temp.ToArray(typeof(string));
        }

        internal void AddParent(DataStructureObject dso, DataStructureType dst)
        {
            // Replaces any earlier parent in that structure without touching the old parent's
            // child table.
            parents[(int)dst] = dso;
        }

        internal void RemoveParent(DataStructureType dst)
        {
            parents[(int)dst] = null;
        }

        /// <summary>
        /// When true, CreatePropertyTable skips the duplicate checks and stores a deep copy of the
        /// given table.
        /// </summary>
        internal bool CopyMode
        {
            get
            {
                return copyMode;
            }

            set
            {
                copyMode = value;
            }
        }

        /// <summary>
        /// The buffer is copied and cleared under its lock, and the events are sent after the lock
        /// is released. Handlers can then set values and buffer new events without blocking. Events
        /// buffered during sending wait for the next call, and entries without a table or spec are
        /// dropped.
        /// </summary>
        private void processPropertyTableUpdatedEventBuffer()
        {
            if (eventBuffer != null)
            {
                PropertyTableValueUpdatedEventArgs[] bufferedEvents = null;
                lock (eventBuffer)
                {
                    bufferedEvents = new PropertyTableValueUpdatedEventArgs[eventBuffer.Count];
                    eventBuffer.CopyTo(bufferedEvents);
                    eventBuffer.Clear();
                }

                for (int i = 0; i < bufferedEvents.Length; i++)
                {
                    if (bufferedEvents[i].PropertyTable != null && bufferedEvents[i].PropertySpec != null)
                    {
                        bufferedEvents[i].PropertyTable.SendEvents(bufferedEvents[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Empty parts are skipped, e.g. "1,3," gives [1, 3]; a non-numeric part throws
        /// FormatException.
        /// </summary>
        private ArrayList structuresStringToArrayList(string structuresFromDatabase)
        {
            char[] structureSeparator = { ',' };
            ArrayList myArrayList = new ArrayList();
            string[] myStrings = structuresFromDatabase.Split(structureSeparator);
            for (int i = 0; i < myStrings.Length; i++)
            {
                if (myStrings[i] != "")
                {
                    myArrayList.Add((DataStructureType)int.Parse(myStrings[i]));
                }
            }

            return myArrayList;
        }

        /// <summary>
        /// Tells the server that a table changed, for every change including internal ones.
        /// </summary>
        private void PropertyTableUpdatedDelegator(INTERNAL_PropertyTableUpdatedEventArgs e)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            //Tell the ProjectDataServer that a PropertyTable has been updated
            ((ProjectDataServer)this.ProjectDataServer).DataStructureObject_PropertyTableUpdated(e.PropertyTable, this);
        }

        private void OnPropertyTableUpdated(PropertyTableValueUpdatedEventArgs e)
        {
            //if disposed -> throw!
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            // With no subscribers, or in silent mode, nothing happens, not even the remote
            // notification for internal properties.
            if (this.PropertyTableUpdated != null && !this.silentMode)
            {
                //skip internal property events. 
                bool isInternal = DataStructureObject.IsInternalProperty(e.PropertySpec.Name);
                // Internal properties never reach subscribers; only local changes to them are
                // forwarded to the remote notifier.
                if (isInternal)
                {
                    if (this.localUpdate)
                    {
                        //Compulsory property change (index, create order etc.)
                        ((ProjectDataServer)this.projectDataServer).PropertyTableRemoteNotifier(e.PropertyTable);
                    }
                    return;
                }

                // With an old value, a failing handler is logged and its exception rethrown, so
                // later handlers in the list are not called. Without an old value, failures are
                // only logged and every handler runs.
                if (e.OldValue != null)
                {
                    //get subscribers on event
                    System.Delegate[] delegates = this.PropertyTableUpdated.GetInvocationList();

                    // DynamicInvoke wraps a handler's exception in TargetInvocationException; the
                    // catch below unwraps it so callers see the handler's own exception. Each
                    // handler gets its own args object.
                    for (int i = 0; i < delegates.Length; i++)
                    {
                        PropertyTableUpdatedEventArgs updateEventArgs = new PropertyTableUpdatedEventArgs(
                                                                    this, e.PropertyTable, e.PropertySpec,
                                                                    e.PropertySpec.PropertySpecValues.CurrentValue, e.OldValue, this.localUpdate);
                        try
                        {
                            delegates[i].DynamicInvoke(updateEventArgs);
                        }
                        catch (Exception inv_exp)
                        {
                            string innerMsg = string.Empty;
                            if (inv_exp.InnerException != null)
                            {
                                innerMsg = inv_exp.InnerException.Message;
                            }

                            if (!innerMsg.Equals(string.Empty))
                            {
                                ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage(resourceManager.GetString("MESSAGE_EXCEPTION_ErrorWhenSendingPTUEvent") + ": " + innerMsg, MessageCategory.Error);
                            }
                            else
                            {
                                ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage(resourceManager.GetString("MESSAGE_EXCEPTION_ErrorWhenSendingPTUEvent") + ": " + inv_exp.Message, MessageCategory.Error);
                            }
                            ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage("DataStructureObject.PropertyTableUpdated-event caused an exception, while executing the "
                                + delegates[i].Target + " delegate, method: "
                                + delegates[i].Method.ToString() + ". Args: LocalUpdate="
                                + updateEventArgs.LocalUpdate.ToString() + ", PropertySpec.Name"
                                + updateEventArgs.PropertySpec.Name + ", " + updateEventArgs.PropertyTable.TableName.ToString() + ", "
                                + updateEventArgs.Sender.DataStructureObjectType.ToString() + ", InnerException: "
                                + innerMsg
                                , MessageCategory.Debug);

                            // The type is compared by name; only a TargetInvocationException is
                            // unwrapped.
                            if (inv_exp.GetType().ToString() != "System.Reflection.TargetInvocationException")
                            {
                                throw inv_exp;
                            }
                            throw inv_exp.InnerException;
                        }
                    }
                }
                else
                {
                    System.Delegate[] delegates = this.PropertyTableUpdated.GetInvocationList();

                    for (int i = 0; i < delegates.Length; i++)
                    {
                        PropertyTableUpdatedEventArgs updateEventArgs = new PropertyTableUpdatedEventArgs(
                                                                    this, e.PropertyTable, e.PropertySpec,
                                                                    e.PropertySpec.PropertySpecValues.CurrentValue, null, this.localUpdate);

                        try
                        {
                            delegates[i].DynamicInvoke(updateEventArgs);
                        }
                        catch (Exception inv_exp)
                        {
                            string innerMsg = string.Empty;
                            if (inv_exp.InnerException != null)
                            {
                                innerMsg = inv_exp.InnerException.Message;
                            }

                            ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage("DataStructureObject.PropertyTableUpdated-event caused an exception, while executing the "
                                                + delegates[i].Target + " delegate, method: "
                                                + delegates[i].Method.ToString() + ". Args: LocalUpdate="
                                                + updateEventArgs.LocalUpdate.ToString() + ", PropertySpec.Name"
                                                + updateEventArgs.PropertySpec.Name + ", " + updateEventArgs.PropertyTable.TableName.ToString() + ", "
                                                + updateEventArgs.Sender.DataStructureObjectType.ToString() + ", InnerException: "
                                                + innerMsg
                                                , MessageCategory.Exception);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Handler failures are only logged, and the event is raised even in silent mode.
        /// </summary>
        private void OnPropertyTableResurrected(PropertyTable pt)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            if (this.PropertyTableResurrected != null)
            {
                System.Delegate[] delegates = this.PropertyTableResurrected.GetInvocationList();

                for (int i = 0; i < delegates.Length; i++)
                {
                    PropertyTableResurrectedEventArgs updateEventArgs = new PropertyTableResurrectedEventArgs(pt);

                    try
                    {
                        delegates[i].DynamicInvoke(updateEventArgs);
                    }
                    catch (Exception inv_exp)
                    {
                        string innerMsg = string.Empty;
                        if (inv_exp.InnerException != null)
                        {
                            innerMsg = inv_exp.InnerException.Message;
                        }

                        ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage("DataStructureObject.PropertyTableResurrected-event caused an exception, while executing the "
                                            + delegates[i].Target + " delegate, method: "
                                            + delegates[i].Method.ToString() + ". Args: pt.Name="
                                            + updateEventArgs.PropertyTable.TableName + ", pt.Owner="
                                            + updateEventArgs.PropertyTable.Owner + ", InnerException: "
                                            + innerMsg
                                            , MessageCategory.Exception);
                    }
                }
            }
        }

        // To avoid possibility of a memory leak when disposing, the dso has to unsubscribe from the ProjectDataServer's
        // transactionCommited event.
        private void projectDataServer_transactionCommited()
        {
            // After a commit, strong references to property tables become WeakReference entries so
            // they can be collected; GetPropertyTable reloads a collected table and raises
            // PropertyTableResurrected. The General table of a PROJECT object stays strong. The
            // handler then unsubscribes itself, so it runs once per subscription; SetPropertyTable
            // registers it again.
            lock (this)
            {
                if (!disposed)
                {
                    foreach (string propertyTableName in this.PropertyTableNames)
                    {
                        if (this.propertyTables.Contains(propertyTableName))
                        {
                            object o = this.propertyTables[propertyTableName];
                            if (o.GetType() != typeof(WeakReference))
                            {
                                // Reading DataStructureObjectType throws while the type is still
                                // unset.
                                if (this.DataStructureObjectType != DataStructureObjectType.PROJECT || ((PropertyTable)o).TableName != DataStructureObject.GENERALPROPERTYTABLENAME)
                                {
                                    this.propertyTables[propertyTableName] = new WeakReference((PropertyTable)o);
                                }
                            }
                        }
                    }

                    (this.ProjectDataServer as ProjectDataServer).TransactionCommited -= this.transactionCommitedHandler;

                }
            }
        }

        /// <summary>
        /// Walks up from the given object, nearest parent first, until a PROJECT parent ends the
        /// list. Example: a leaf under A under the root gives ["A GUID = a", "Root, GUID = r\n"].
        /// Only this object's loaded flag is checked before each step.
        /// </summary>
        private ArrayList GetPaths(DataStructureType dataStructureType, IDataStructureObject dataStructureObject, ArrayList path)
        {
            if (relationShipsLoaded)
            {
                IDataStructureObject parent = dataStructureObject.GetParent(dataStructureType);
                if (parent.DataStructureObjectType != DataStructureObjectType.PROJECT)
                {
                    path.Add(parent.GetPropertyValue(CAPTION).ToString() + " GUID = " + parent.GuidValue);
                    return GetPaths(dataStructureType, parent, path);
                }
                else
                {
                    path.Add("Root, GUID = " + parent.GuidValue + "\n");
                    return path;
                }
            }
            else
            {
                ((ProjectDataServer)this.ProjectDataServer).loadRelationships(this);
                relationShipsLoaded = true;
                return GetPaths(dataStructureType, dataStructureObject, path);
            }
        }

        internal Hashtable GetPaths()
        {
            Hashtable paths = new Hashtable();
            // A structure listed twice in the collection makes Hashtable.Add throw.
            foreach (DataStructureType dataStructureType in DataStructureTypeCollection)
            {
                paths.Add(dataStructureType.ToString(), GetPaths(dataStructureType, this, new ArrayList()));
            }
            return paths;
        }

        internal void RemoveChildNode(DataStructureObject dataStructureObject, DataStructureType dataStructureType)
        {
            // Locks the outer table, then the structure's table. A GUID not present is ignored; a
            // structure outside SupportedStructures throws.
            lock (childNodes.SyncRoot)
            {
                Hashtable children = (Hashtable)childNodes[dataStructureType.ToString()];
                lock (children.SyncRoot)
                {
                    children.Remove(dataStructureObject.GuidValue);
                }
            }
        }

        internal void RemoveChildNode(string guid, DataStructureType dataStructureType)
        {
            lock (childNodes.SyncRoot)
            {
                Hashtable children = (Hashtable)childNodes[dataStructureType.ToString()];
                lock (children.SyncRoot)
                {
                    children.Remove(guid);
                }
            }
        }

        internal void setPropertyTablesLoaded(bool val)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            propertyTablesLoaded = val;
        }

        /// <summary>
        /// Returns the live cached array, not a copy. The lock covers the array current at entry,
        /// and AddPropertyTableName replaces that array rather than changing it.
        /// </summary>
        internal string[] getPropertyTableNames()
        {
            lock (this.PropertyTableNames.SyncRoot)
            {
                return this.PropertyTableNames;
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// The amount of child objects that the given structure has.
        /// </summary>
        /// <param name="dataStructureType">Structure to be queried.</param>
        /// <returns>int</returns>
        public int GetChildCount(DataStructureType dataStructureType)
        {
            // Counted by the server, not from the in-memory children, so it can differ from
            // GetAllNodesOnObject, which also skips incomplete and disposed children.
            int childCount = ((ProjectDataServer)projectDataServer).getChildCount(this.GuidValue, dataStructureType);
            return childCount;
        }

        /// <summary>
        /// Queries whether the PropertyTable named tableName contains a PropertySpec by the name
        /// propertyName.
        /// </summary>
        /// <param name="propertyName">The PropertySpec tested to exist.</param>
        /// <param name="tableName">The PropertyTable tested to containt the given PropertySpec.</param>
        /// <returns>bool</returns>
        public bool HasProperty(string propertyName, string tableName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                // An unknown table name throws PropertyTableNotFoundException instead of returning
                // false.
                if (GetPropertyTable(tableName).Properties.Contains(propertyName))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Queries whether the PropertyTable named "General", which is compulsory for all DataStructureObject instances, contains a PropertySpec
        /// named propertyName.
        /// </summary>
        /// <param name="propertyName">The PropertySpec tested to exist.</param>
        /// <returns>bool</returns>
        public bool HasProperty(string propertyName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            return (HasProperty(propertyName, GENERALPROPERTYTABLENAME) );
        }

        /// <summary>
        /// Queries for all child DataStructureObject instances belonging to the default DataStructureType (portfolio is the default type for now) 
        /// residing directly under this DataStructureObject.
        /// </summary>
        /// <returns>
        /// An <see cref="ArrayList"/>-instance which contains <see cref="IDataStructureObject"/>-instances. If no child instances could be found under
        /// the given DataStructureObject the returned array will be empty. The children in the returned array will be sorted in the ascending
        /// creation order.
        /// </returns>
        public ArrayList GetAllNodesOnObject()
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            // A PROJECT object other than the server's root gets an empty list.
            if (this.DataStructureObjectType == DataStructureObjectType.PROJECT && this.guidValue != this.ProjectDataServer.GetRoot().GuidValue)
            {
                return new ArrayList();
            }
            else
            {
                return GetAllNodesOnObject(((ProjectDataServer)this.ProjectDataServer).DefaultStructure);
            }
        }

        /// <summary>
        /// Queries for all child DataStructureObject instances belonging to  the given DataStructureType residing directly under 
        /// this DataStructureObject.
        /// </summary>
        /// <param name="dataStructureType">
        /// An <see cref="DataStructureType"/> that tells the DataStructure to be queried.
        /// </param>
        /// <returns>
        /// An <see cref="ArrayList"/>-instance which contains <see cref="IDataStructureObject"/>-instances. If no child instances could be found under
        /// the given DataStructureObject the returned array will be empty. The children in the returned array will be sorted in ascending
        /// creation order.
        /// </returns>
        public ArrayList GetAllNodesOnObject(DataStructureType dataStructureType)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            if (this.DataStructureObjectType == DataStructureObjectType.PROJECT && this.guidValue != this.ProjectDataServer.GetRoot().GuidValue)
            {
                return new ArrayList();
            }
            else
            {
                lock (this)
                {
                    // Setting the flag to true only records the load; it does not detach anything.
                    if (!RelationShipsLoaded)
                    {
                        ((ProjectDataServer)this.ProjectDataServer).loadRelationships(this);
                        RelationShipsLoaded = true;
                    }

                    ArrayList temp = new ArrayList();
                    Hashtable h = (Hashtable)childNodes[dataStructureType.ToString()];

                    foreach (DataStructureObject dso in h.Values)
                    {
                        // Children still being created or already disposed are left out.
                        if (dso.IsCreationCompleted && !dso.IsDisposed)
                            temp.Add(dso);
                    }

                    temp.Sort(new DSOCreationComparer(SortDirection.Ascending, dataStructureType));
                    return temp;
                }
            }
        }

        /// <summary>
        /// Queries for all child DataStructureObject instances belonging to the default DataStructureType residing directly under 
        /// this DataStructureObject. The filtering of child nodes will be based on a DataStructureObjectType-argument.
        /// </summary>
        /// <param name="dataStructureObjectType">
        /// An <see cref="DataStructureObjectType"/> that tells what types of DataStructureObject instances to return.
        /// </param>
        /// <returns>
        /// An <see cref="ArrayList"/>-instance which contains <see cref="IDataStructureObject"/>-instances. If no child instances could be found under
        /// the given DataStructureObject the returned array will be empty. The children in the returned array will be sorted in the ascending
        /// creation order.
        /// </returns>
        public ArrayList GetAllNodesOnObject(DataStructureObjectType dataStructureObjectType)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            if (this.DataStructureObjectType == DataStructureObjectType.PROJECT && this.guidValue != this.ProjectDataServer.GetRoot().GuidValue)
            {
                return new ArrayList();
            }
            else
            {
                return GetAllNodesOnObject(((ProjectDataServer)this.ProjectDataServer).DefaultStructure, dataStructureObjectType);
            }
        }

        /// <summary>
        /// Queries for all child DataStructureObject instances belonging to  the given DataStructureType residing directly under 
        /// this DataStructureObject. The filtering of child nodes will be based on a DataStructureObjectType-argument.
        /// </summary>
        /// <param name="dataStructureType">
        /// A <see cref="DataStructureType"/> that tells the DataStructure to be queried.
        /// </param>
        /// <param name="dataStructureObjectType">
        /// An <see cref="DataStructureObjectType"/> that tells what types of DataStructureObject instances to return.
        /// </param>
        /// <returns>
        /// An <see cref="ArrayList"/>-instance which contains <see cref="IDataStructureObject"/>-instances. If no child instances could be found under
        /// the given DataStructureObject the returned array will be empty. The children in the returned array will be sorted in the ascending
        /// creation order.
        /// </returns>
        public ArrayList GetAllNodesOnObject(DataStructureType dataStructureType, DataStructureObjectType dataStructureObjectType)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            if (this.DataStructureObjectType == DataStructureObjectType.PROJECT && this.guidValue != this.ProjectDataServer.GetRoot().GuidValue)
            {
                return new ArrayList();
            }
            else
            {
                lock (this)
                {
                    ArrayList temp = new ArrayList();
                    foreach (IDataStructureObject dso in this.GetAllNodesOnObject(dataStructureType))
                    {
                        if (dso.DataStructureObjectType == dataStructureObjectType)
                        {
                            temp.Add(dso);
                        }
                    }
                    temp.Sort(new DSOCreationComparer(SortDirection.Ascending, dataStructureType));
                    return temp;
                }
            }
        }

        /// <summary>
        /// Queries for all child DataStructureObject instances belonging to the given DataStructureType residing directly under 
        /// this DataStructureObject. The filtering of child nodes will be based on a DataStructureObjectType-argument. The
        /// query can be made to traverse (recursive) all child DataStructureObject instances.
        /// </summary>
        /// <param name="dataStructureObjectType">
        /// An array of <see cref="DataStructureObjectType"/>'s that tells what types of DataStructureObject instances to return.
        /// </param>
        /// <param name="traverse">Traverse further down.</param>
        /// <returns>
        /// An <see cref="ArrayList"/>-instance which contains <see cref="IDataStructureObject"/>-instances. If no child instances could be found under
        /// the given DataStructureObject the returned array will be empty. The children in the returned array will be sorted in the ascending
        /// creation order.
        /// </returns>
        public ArrayList GetAllNodesOnObject(DataStructureObjectType[] dataStructureObjectType, bool traverse)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            if (this.DataStructureObjectType == DataStructureObjectType.PROJECT && this.guidValue != this.ProjectDataServer.GetRoot().GuidValue)
            {
                return new ArrayList();
            }
            else
            {
                return GetAllNodesOnObject(((ProjectDataServer)this.ProjectDataServer).DefaultStructure, dataStructureObjectType, traverse);
            }
        }

        /// <summary>
        /// Queries for all child DataStructureObject instances belonging to the given DataStructureType residing directly under 
        /// this DataStructureObject. The filtering of child nodes will be based on a DataStructureObjectType-argument. The
        /// query can be made to traverse (recursive) all child DataStructureObject instances.
        /// </summary>
        /// <param name="dataStructureObjectType">
        /// An array of <see cref="DataStructureObjectType"/>'s that tells what types of DataStructureObject instances to return.
        /// </param>
        /// <param name="dataStructureType">
        /// An <see cref="DataStructureType"/> that tells the DataStructure to be queried.
        /// </param>
        /// <param name="traverse">Traverse further down.</param>
        /// <returns>
        /// An <see cref="ArrayList"/>-instance which contains <see cref="IDataStructureObject"/>-instances. If no child instances could be found under
        /// the given DataStructureObject the returned array will be empty. The children in the returned array will be sorted in the ascending
        /// creation order.
        /// </returns>
        public ArrayList GetAllNodesOnObject(DataStructureType dataStructureType, DataStructureObjectType[] dataStructureObjectType, bool traverse)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            if (this.DataStructureObjectType == DataStructureObjectType.PROJECT && this.guidValue != this.ProjectDataServer.GetRoot().GuidValue)
            {
                return new ArrayList();
            }
            else
            {
                lock (this)
                {
                    // With traverse, matches among the direct children come first. Then each child
                    // is searched recursively whether or not it matched. The whole result is
                    // sorted by creation order, so descendants mix with children. Each child's
                    // lock is taken while this one is held, and a type listed twice in the array
                    // adds each match twice.
                    if (traverse)
                    {
                        ArrayList temp = new ArrayList();
                        ArrayList allNodes = GetAllNodesOnObject(dataStructureType);
                        if (allNodes.Count > 0)
                        {
                            foreach (DataStructureObject dso in allNodes)
                            {
                                for (int i = 0; i < dataStructureObjectType.Length; i++)
                                {
                                    if (dso.DataStructureObjectType == dataStructureObjectType[i])
                                    {
                                        temp.Add(dso);
                                    }
                                }
                            }

                            foreach (DataStructureObject dso in allNodes)
                            {
                                temp.InsertRange(temp.Count, dso.GetAllNodesOnObject(dataStructureType, dataStructureObjectType, traverse));
                            }
                        }
                        temp.Sort(new DSOCreationComparer(SortDirection.Ascending, dataStructureType));
                        return temp;
                    }
                    else
                    {
                        ArrayList temp = GetAllNodesOnObject(dataStructureType);
                        if (temp.Count > 0)
                        {
                            ArrayList temp2 = new ArrayList();
                            // A type listed twice in the array adds each match twice.
                            for (int i = 0; i < dataStructureObjectType.Length; i++)
                            {
                                foreach (DataStructureObject dso in temp)
                                {
                                    if (dso.DataStructureObjectType == dataStructureObjectType[i])
                                    {
                                        temp2.Add(dso);
                                    }
                                }
                            }

                            temp2.Sort(new DSOCreationComparer(SortDirection.Ascending, dataStructureType));
                            return temp2;
                        }
                        else
                        {
                            temp.Sort(new DSOCreationComparer(SortDirection.Ascending, dataStructureType));
                            return temp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by ProjectDataServer when ProjectDataServer is notified by the underlying archive that our instance has been removed.
        /// </summary>
        /// <param name="dataStructureType">
        /// A <see cref="DataStructureType"/> that tells the DataStructure in which the object exists.
        /// </param>
        internal void RemoveFromStructure_EH(DataStructureType dataStructureType)
        {
            // Same as RemoveFromStructure but in memory only; nothing is written to the database.
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            Hashtable children = (Hashtable)childNodes[dataStructureType.ToString()];
            if (children.Values.Count > 0)
            {
                throw new DataStructureObjectInstanceHasChildrenException(this);
            }
            else
            {
                // Called for its checks. It loads relationships if needed and throws for root
                // objects or when there is no parent in this structure.
                DataStructureObject dso = (DataStructureObject)GetParent(dataStructureType);
                lock (parents.SyncRoot)
                {
                    Hashtable parentsChildren = (Hashtable)parents[(int)dataStructureType].childNodes[dataStructureType.ToString()];
                    lock (parentsChildren.SyncRoot)
                    {
                        parentsChildren.Remove(this.GuidValue);
                    }

                    lock (DataStructureTypeCollection.SyncRoot)
                    {
                        this.DataStructureTypeCollection.Remove(dataStructureType);
                    }
                    RemoveParent(dataStructureType);

                    if (this.inStructures.IndexOf(((int)dataStructureType).ToString() + ",") >= 0)
                    {
                        genericAttribute.SetValue(string.Empty, ((ProjectDataServer)this.ProjectDataServer).SupportedStructures.IndexOf(dataStructureType));
                        inStructures = inStructures.Replace(((int)dataStructureType).ToString() + ",", "");
                    }
                }
            }
        }

        /// <summary>
        /// Removes this DataStructureObject instance from the requested structure.
        /// </summary>
        /// <param name="dataStructureType">A <see cref="DataStructureType"/> presenting the requested structure.</param>
        internal void RemoveFromStructure(DataStructureType dataStructureType)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            Hashtable children = (Hashtable)childNodes[dataStructureType.ToString()];
            if (children.Values.Count > 0)
            {
                //Throw this exception to the caller who can inform the user that now are attempting to remove objects containing something......
                throw new DataStructureObjectInstanceHasChildrenException(this);
            }
            else
            {
                DataStructureObject dso = (DataStructureObject)GetParent(dataStructureType);
                lock (parents.SyncRoot)
                {
                    Hashtable parentsChildren = (Hashtable)parents[(int)dataStructureType].childNodes[dataStructureType.ToString()];
                    lock (parentsChildren.SyncRoot)
                    {
                        parentsChildren.Remove(this.GuidValue);
                    }

                    lock (DataStructureTypeCollection.SyncRoot)
                    {
                        this.DataStructureTypeCollection.Remove(dataStructureType);
                    }
                    RemoveParent(dataStructureType);

                    // Unlike RemoveFromStructure_EH, the change is written to the database.
                    StructuresRemove(dataStructureType);
                }
            }
        }

        /// <summary>
        /// Queries this DataStructureObject's parent in the default structure
        /// <see cref="ProjectDataServer.DefaultStructure"/>.
        /// </summary>
        /// <returns>The parent <see cref="IDataStructureObject"/>-object.</returns>
        /// <remarks>The call to <code>GetParent()</code> is equivalent to
        /// <para>
        /// <c>GetParent(ProjectDataServer.DefaultStructure)</c>.
        /// </para></remarks>
        public IDataStructureObject GetParent()
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            return GetParent(((ProjectDataServer)this.ProjectDataServer).DefaultStructure);
        }

        /// <summary>
        /// Queries a DataStructureObject's parent in the given structure. For example in the
        /// hierarchy structure, the Portfolio structure,  or any other custom structures.
        /// </summary>
        /// <param name="dataStructureType">
        /// <see cref="DataStructureType"/> tells which parent to query.
        /// </param>
        /// <returns>The parent instance. If the object is not in the given structure an
        /// <see cref="ObjectNotInStructureException"/> is thrown.
        /// </returns>
        public IDataStructureObject GetParent(DataStructureType dataStructureType)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }
            lock (this)
            {
                // Root objects throw instead of returning null, so callers must check the type
                // first.
                if (DataStructureObjectType == DataStructureObjectType.PROJECT || DataStructureObjectType == DataStructureObjectType.SUBROOT)
                {
                    //The user should explicitly check what type of object is in question and, i.e. Project
                    //has no Parent..
                    throw new RootObjectDoesNotHaveParentsException();
                }

                lock(parents.SyncRoot)
                {
                    // If relationships are not loaded yet, they are loaded, the flag is set, and
                    // the call repeats once; the second call finds the flag true. Re-entering the
                    // same locks on this thread is allowed.
                    if (relationShipsLoaded)
                    {
                        if (parents[(int)dataStructureType] != null)
                        {
                            return parents[(int)dataStructureType];
                        }
                        else
                        {
                            throw new ObjectNotInStructureException(dataStructureType, guidValue, Caption);
                        }
                    }
                    else
                    {
                        ((ProjectDataServer)this.ProjectDataServer).loadRelationships(this);
                        RelationShipsLoaded = true;
                        return GetParent(dataStructureType);
                    }
                }
            }
        }

        /// <summary>
        /// Queries for the root node of the ProjectDataServer to which this DataStructureObject belongs.
        /// </summary>
        /// <returns>
        /// An <see cref="IDataStructureObject"/>.
        /// </returns>
        public IDataStructureObject GetRoot()
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                return projectDataServer.GetRoot();
            }
        }

        /// <summary>
        /// Synchronizes one PropertyTable with a given PropertyTable. 
        /// There will only be one PropertyTable synchronized in each call to SyncPropertyTables.
        /// If the called object does not contain a PropertyTable by the sourceTable.TableName or 
        /// targetTableName the method will throw an exception.
        /// 
        /// <b>Note, that</b> if a PropertySpec in the sourceTable does not exist in the targetTable specified by
        /// targetTableName, a new PropertySpec will be created in the target and the value of the
        /// new PropertySpec will be set to the same value as in the sourceTable's PropertySpec. If the given PropertySpec-name
        /// exists both in source and target, the value of the PropertySpec in the target PropertyTable will be 
        /// replaced with the value in the PropertySpec in the source PropertyTable. This is the way how source and target gets synchronized.
        /// 
        /// In short word, <b>the result of this operation has non visibility
        /// to values not present in the soruceTable and thus will not be modified. PropertySpecs
        /// present only in the target or the source will, however, be present in the target table after
        /// the execution of the method.</b>
        /// </summary>
        /// <param name="targetTableName"></param>
        /// <param name="sourceTable"></param>
        public void SyncPropertyTables(string targetTableName, PropertyTable sourceTable)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            // Throws early if the target table is not registered.
            PropertyTable targetTable = this.GetPropertyTable(targetTableName);

            // Go through all PropertySpecs in a supplier PropertyTable and the corresponding (i.e. PropertyTableNames are equal)
            // in this PropertyTable's PropertySpecs
            foreach (PropertySpec ps in sourceTable.Properties)
            {
                // Internal properties already in the target keep their values. Missing properties,
                // internal or not, are created with the source value and its runtime type, so a
                // null source value throws.
                if (this.HasProperty(ps.Name, targetTableName))
                {
                    if (!IsInternalProperty(ps.Name))
                        this.SetPropertyValue(ps.Name, targetTableName, sourceTable[ps.Name]);
                }
                else
                {
                    // Overwrite the PropertySpec instance in the supplier with a new instance in the supplier
                    // and assign this instance a value from the oldPropertySpec.
                    this.CreatePropertySpec(new PropertySpec(ps.Name, sourceTable[ps.Name].GetType()), targetTableName, sourceTable[ps.Name]);
                }
            }
        }

        /// <summary>
        /// Overloaded method. See DataStructureObject.CreatePropertyTable(PropertyTable propertyTable).
        /// </summary>
        /// <param name="propertyTable">The PropertyTable to be created.</param>
        public void CreatePropertyTable(PropertyTable propertyTable)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                // This call will force the DataStructureObject to load the property table of this DataStructureObject
                GetPropertyTable(DataStructureObject.GENERALPROPERTYTABLENAME);

                // Copy mode skips the duplicate checks; the copy branch below also handles a
                // General table, which always exists already.
                if (!copyMode)
                {
                    if (propertyTables.Contains(propertyTable.TableName))
                    {
                        throw new DuplicatePropertyTableException(this.guidValue, propertyTable.TableName);
                    }

                    if (Array.IndexOf(PropertyTableNames, propertyTable.TableName) != -1)
                    {
                        throw new DuplicatePropertyTableException(this.guidValue, propertyTable.TableName);
                    }
                }

                // In some cases we don't want to put a signature in the new property table, for example when inserting data
                // which is time-stamped.
                if (!this.insertMode)
                {
                    if (!copyMode)
                    {
                        propertyTable.GUID = System.Guid.NewGuid().ToString();
                        
                        // Add the new PropertyTable to the general PropertyTable's PROPERTYTABLENAMES-value. Also, register the new PropertyTable ID with 
                        // this DataStructureObject instance
                        if (GetPropertyTable(DataStructureObject.GENERALPROPERTYTABLENAME).Properties.Contains(PROPERTYTABLENAMES))
                        {
                            // The stored list replaces the cached one before the new name is
                            // appended, so names known only to the cache are dropped.
                            this.PropertyTableNames = (string[])this.GetPropertyValue(PROPERTYTABLENAMES, GENERALPROPERTYTABLENAME);
                            if (Array.IndexOf(PropertyTableNames, propertyTable.TableName) == -1)
                            {
                                // Add the new property table name to the NSO-instance cache of PropertyTableNames.
                                AddPropertyTableName(propertyTable.TableName);
                                // Update the new PropertyTableNames to the actual byte[] value of PropertyTableNames. 
                                SetPropertyValue(PROPERTYTABLENAMES, GENERALPROPERTYTABLENAME, this.PropertyTableNames);
                            }
                        }
                        else
                        {
                            PropertySpec csPropertyTableNames = new PropertySpec(PROPERTYTABLENAMES, typeof(string[]));
                            csPropertyTableNames.Attributes = new Attribute[] { BrowsableAttribute.No };
                            // The name is appended first, so the new spec is created with the list
                            // already including it.
                            this.AddPropertyTableName(propertyTable.TableName);
                            CreatePropertySpec(csPropertyTableNames, GENERALPROPERTYTABLENAME, this.PropertyTableNames);
                        }
                        // Registered and wired for events before the server stores it.
                        this.SetPropertyTable(propertyTable);
                        ProjectDataServer pds = (ProjectDataServer)this.ProjectDataServer;
                        pds.DataStructureObject_StorePropertyTable(propertyTable, this);
                    }
                    else
                    {
                        //This is by far not the most beautiful way, but the most effective way to create a deep copy
                        //of the PropertyTable which otherwise would behave as a flyweight… 
                        MemoryStream stream = new MemoryStream();
                        BinaryFormatter binaryFormatter = new BinaryFormatter();
                        binaryFormatter.Serialize(stream, propertyTable);
                        stream.Seek(0, SeekOrigin.Begin);

                        PropertyTable newPropertyTable = (PropertyTable)binaryFormatter.Deserialize(stream);
                        stream.Flush();
                        stream.Close();

                        newPropertyTable.GUID = System.Guid.NewGuid().ToString();
                        
                        this.SetPropertyTable(newPropertyTable);

                        //The General PT has already been serialized in the db, don't serialize it again.
                        if (newPropertyTable.TableName != GENERALPROPERTYTABLENAME)
                        {
                            ProjectDataServer pds = (ProjectDataServer)this.ProjectDataServer;
                            pds.DataStructureObject_StorePropertyTable(newPropertyTable, this);
                        }
                        else
                        {
                            if (!newPropertyTable.RequiresUpdating)
                            {
                                newPropertyTable.RequiresUpdating = true;
                            }

                            ProjectDataServer pds_temp = (ProjectDataServer)this.ProjectDataServer;
                            pds_temp.DataStructureObject_PropertyTableUpdated(newPropertyTable, this);
                        }

                        //Apply the attributes to the copied PropertySpecs.
                        for (int i = 0; i < propertyTable.Properties.Count; i++)
                        {
                            // Attributes are copied back by index, which relies on the copy
                            // keeping the specs in the same order and count.
                            Attribute[] attributes = propertyTable.Properties[i].Attributes;
                            newPropertyTable.Properties[i].Attributes = attributes;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overloaded method. Creates a new PropertyTable instance based on the supplied tableName in the 
        /// constructor. The instantiation of PropertyTable in this manner will not verify whether
        /// given tableName is already registered to this DataStructureObject instance. ProjectDataServer
        /// employs existence checks by queries on the underlying archive.
        /// The newly created PropertyTable will be bound to this DataStructureObject-instance.
        /// </summary>
        public void CreatePropertyTable(string tableName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                CreatePropertyTable(new PropertyTable(tableName));
            }
        }

        /// <summary>
        /// Gets the Nso-guid of a particular type. 
        /// </summary>
        /// <param name="dst"></param>
        public Guid GetNsoGuid(DataStructureType dst)
        {
            // A cached, non-empty slot is used directly; otherwise the server is asked. A
            // structure outside SupportedStructures gives index -1, which passes the length check
            // and makes GetValue throw.
            int index = ((ProjectDataServer)this.projectDataServer).SupportedStructures.IndexOf(dst);
            if (this.genericAttribute != null && index < this.genericAttribute.Length &&
                !this.genericAttribute.GetValue(index).ToString().Equals(string.Empty))
            {
                return new Guid(this.genericAttribute.GetValue(index).ToString());

            }
            else
            {
                Guid nsoGuid = ((ProjectDataServer)this.projectDataServer).GetNsoGuid(this.GuidValue, dst);
                return nsoGuid;
            }
        }

        /// <summary>
        /// Queries for PropertyTable instance. If the given name matches the internal name of
        /// the PropertyTable instance returned from call to this method will querible or settable.
        /// </summary>
        /// <param name="tableName">
        /// The PropertyTable name to be queried</param>
        /// <returns></returns>
        public PropertyTable GetPropertyTable(string tableName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                // A General entry in propertyTables marks the tables as loaded. Without it,
                // General is loaded first and the requested table is fetched by a recursive call.
                if (propertyTables.Contains(GENERALPROPERTYTABLENAME))
                {
                    // First verify that the DataStructureObject's contains the given PropertyTable
                    if (Array.IndexOf(PropertyTableNames, tableName) != -1)
                    {
                        if (propertyTables.Contains(tableName))
                        {
                            object o = propertyTables[tableName];
                            // After a commit the entry may be a WeakReference. A collected table
                            // is reloaded, registered strongly again and announced through
                            // PropertyTableResurrected.
                            if (o.GetType() == typeof(WeakReference))
                            {
                                WeakReference weakTable = (WeakReference)o;
                                if (weakTable.IsAlive)
                                {
                                    return (PropertyTable)weakTable.Target;
                                }
                                else
                                {
                                    PropertyTable tableResurrected = ((ProjectDataServer)projectDataServer).loadPropertyTable(this, tableName);
                                    SetPropertyTable(tableResurrected);

                                    //Send event for those (i.e. EHs) who wants to know aboit this ressurection.
                                    OnPropertyTableResurrected(tableResurrected);

                                    return tableResurrected;
                                }
                            }
                            else
                            {
                                PropertyTable pt = (PropertyTable)o;
                                return pt;
                            }
                        }
                        else
                        {
                            // Listed but not yet in memory: loaded on first access and held
                            // strongly until the next commit.
                            PropertyTable pt = ((ProjectDataServer)projectDataServer).loadPropertyTable(this, tableName);
                            SetPropertyTable(pt);

                            return pt;
                        }
                    }
                    else
                    {
                        // Only names listed in PropertyTableNames can be fetched or loaded.
                        throw new PropertyTableNotFoundException(tableName, this.GuidValue, null);
                    }
                }
                else
                {
                    // Then, if there are no PropertyTables registered, this DataStructureObject doesn't have the General property table (any general
                    // properties maintained for this object). So we need to laod the general property table.
                    PropertyTable generalPropertyTable = ((ProjectDataServer)projectDataServer).loadPropertyTable(this, GENERALPROPERTYTABLENAME);

                    // For each PropertyTable that this DataStructureObject contains, they are registered.
                    // This list will equal the PropertyTableNames as used through out the code => array index identity is persisted.
                    this.PropertyTableNames = (string[])generalPropertyTable[PROPERTYTABLENAMES];
                    // SetPropertyTable appends General to the names if the stored list lacks it,
                    // so the recursive call finds it.
                    SetPropertyTable(generalPropertyTable);

                    // If the requested table is the general property table just return it,
                    // otherwise do a recursive call to get the table called from
                    if (tableName.Equals(GENERALPROPERTYTABLENAME))
                        return generalPropertyTable;
                    else
                        return GetPropertyTable(tableName);
                }
            }
        }

        /// <summary>
        /// Queries for the General PropertyTable.
        /// </summary>
        /// <returns>PropertyTable</returns>
        public PropertyTable GetPropertyTable()
        {
            if (disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            return this.GetPropertyTable(DataStructureObject.GENERALPROPERTYTABLENAME);
        }

        /// <summary>
        /// Deletes the PropertyTable requested by tableName from this dataStructureInstance, and from
        /// the array of PropertyTables accessed through this DataStructureObject instance.
        /// </summary>
        /// <param name="tableName">The table to be deleted</param>
        public void DeletePropertyTable(string tableName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                if (tableName != DataStructureObject.GENERALPROPERTYTABLENAME)
                {
                    // To even verify the requested instance exists in the actual archive we query for the PropertyTable instance
                    // and pass in the result to the ProjectDataServer-instance.
                    ((ProjectDataServer)this.ProjectDataServer).DataStructureObject_DeletePropertyTable(this, this.GetPropertyTable(tableName));

                    this.RemovePropertyTableName(tableName);

                    // Update the generic attribute "PROPERTYTABLENAMES" after removing the deleted table from this instance.
                    SetPropertyValue(PROPERTYTABLENAMES, this.PropertyTableNames);

                    propertyTables.Remove(tableName);
                }
                else
                {
                    throw new ApplicationException("Exception occurred in DataStructureObject: '" + this.guidValue + "' in DeletePropertyTable.\nThe table \"General\" is a compulsory PropertyTable for all the DataStructureObjects. Unable to delete the compusolory PropertyTable.");
                }
            }
        }

        /// <summary>
        /// Verifies for PropertyTableNames of this DataStructureObject or returns
        /// the cached reference table names if any exists.
        /// </summary>
        /// <returns>string[]</returns>
        public string[] GetPropertyTableNames()
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }
                        
            lock (this.PropertyTableNames.SyncRoot)
            {
                // An empty cache is filled from the database; the lock is on the array being
                // replaced.
                if (this.PropertyTableNames.Length == 0)
                {
                    this.PropertyTableNames = ((ProjectDataServer)projectDataServer).dataBaseBroker.GetPropertyTableNames(this); 
                }
                
                return this.PropertyTableNames;
            }
        }

        /// <summary>
        /// Queries for any property spec instance in the given table.
        /// propertyTableName.
        /// </summary>
        /// <param name="propertySpecName">
        /// The name of the property spec to query for.
        /// </param>
        /// <param name="tableName">
        /// The PropertyTable where the propertyspec is expected to reside.
        /// </param>
        /// <returns>
        /// PropertySpec
        /// </returns>
        /// <exception cref="Exceptions.PropertySpecNotFoundException">
        /// If propertySpec requested is not reachable throws PropertySpecNotFoundException.
        /// </exception>
        public PropertySpec GetPropertySpec(string propertySpecName, string tableName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                // Names are compared exactly; a missing spec throws PropertySpecNotFoundException.
                PropertyTable pt = GetPropertyTable(tableName);
                foreach (PropertySpec p in pt.Properties)
                {
                    if (p.Name == propertySpecName)
                    {
                        return p;
                    }
                }

                throw new PropertySpecNotFoundException(propertySpecName, tableName, this);
            }
        }

        /// <summary>
        /// Queries for any property spec instance in the "General" PropertyTable.
        /// </summary>
        /// <param name="propertySpecName">
        /// The name of the property spec to query for.
        /// </param>
        /// <returns>
        /// PropertySpec The requested PropertySpec, if not found throws PropertySpecNotFoundException.
        /// </returns>
        public PropertySpec GetPropertySpec(string propertySpecName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            return (GetPropertySpec(propertySpecName, GENERALPROPERTYTABLENAME));
        }

        /// <summary>
        /// Creates a property spec for the requested PropertyTable and also sets
        /// the property value. 
        /// 
        /// The property spec instance will be added to the PropertyTable instance given
        /// in the argument tableName.
        /// </summary>
        /// <param name="propertySpec">
        /// New PropertySpec to be created.
        /// </param>
        /// <param name="tableName">
        /// A string telling the PropertyTable in which the new PropertySpec will
        /// be added to.
        /// </param>
        /// <param name="propertyValue">
        /// An <see cref="object"/> telling the value to be set to the newly created PropertySpec instance.
        /// </param>
        /// <exception cref="Exceptions.DuplicatePropertySpecNameException">
        /// If a PropertySpec with the same name already exists, this exception is thrown.
        /// </exception>
        public void CreatePropertySpec(PropertySpec propertySpec, string tableName, object propertyValue)
        {
            DateTime t1 = DateTime.Now;
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            if (tableName == null)
            {
                throw new System.ArgumentException("Exception occurred in DataStructureObject.CreatePropertySpec() ('" + guidValue + "'). Reason: tableName-argument cannot be null. Process terminated.");
            }

            if (propertySpec == null)
            {
                throw new System.ArgumentException("Exception occurred in DataStructureObject.CreatePropertySpec() ('" + guidValue + "'). Reason: propertySpec-argument cannot be null. Process terminated.");
            }

            // By this PropertyTable instance we make sure that the dataStructureObject contains a general PropertyTable, i.e. it is 
            // automativally initialized with the DataStructureObject constructors.
            PropertyTable pt;
            
            //put the thing in an scp so that we're guarranteed that common (cannot be common but ugly) values arent changed while we're doing this action
            lock (this)
            {
                pt = GetPropertyTable(tableName);

                // Checks should first verify that any similar PropertySpec instances exist in the RequestedPropertyTable.
                if (pt.Properties.Contains(propertySpec))
                {
                    throw new DuplicatePropertySpecNameException(this.GuidValue, propertySpec.Name, pt.TableName);
                }

                pt.Properties.Add(propertySpec);
                // Caption changes are tracked on the table.
                if (tableName == DataStructureObject.GENERALPROPERTYTABLENAME && propertySpec.Name == CAPTION)
                    pt.hasCaptionChanged = true;

                // Setting the value may buffer update events; they are sent only after the lock is
                // released.
                pt[propertySpec.Name] = propertyValue; //set the requested value

                DateTime t2 = DateTime.Now;
            }
            // And only after releaseing the lock the events should be proceeded (if not subscribed, an overflow will occurr).
            processPropertyTableUpdatedEventBuffer();
        }

        /// <summary>
        /// Adds a propertyspec to the given tablename. No events are registered since this 
        /// method defines the process at most as atomic, and as is known, no event processing
        /// is allowed during atomic operations. Throws exceptions as normal.
        /// </summary>
        /// <param name="propertySpec"></param>
        /// <param name="tableName"></param>
        public void CreatePropertySpec(PropertySpec propertySpec, string tableName)
        {
            DateTime t1 = DateTime.Now;

            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            if (tableName == null)
            {
                throw new System.ArgumentException("Exception occurred in DataStructureObject.CreatePropertySpec() ('" + guidValue + "'). Reason: tableName-argument cannot be null. Process terminated.");
            }

            if (propertySpec == null)
            {
                throw new System.ArgumentException("Exception occurred in DataStructureObject.CreatePropertySpec() ('" + guidValue + "'). Reason: propertySpec-argument cannot be null. Process terminated.");
            }

            // By this PropertyTable instance we make sure that the dataStructureObject contains a general PropertyTable, i.e. it is 
            // automativally initialized with the DataStructureObject constructors.
            PropertyTable pt ;

            lock (this)
            {
                // No value is set and buffered events are not processed.
                pt = GetPropertyTable(tableName);

                if (pt.Properties.Contains(propertySpec.Name))
                {
                    throw new DuplicatePropertySpecNameException(this.GuidValue, propertySpec.Name, pt.TableName);
                }
                else
                {
                    if (pt.Properties.Contains(propertySpec))
                    {
                        throw new DuplicatePropertySpecNameException(this.GuidValue, propertySpec.Name, pt.TableName);
                    }
                    else
                    {
                        pt.Properties.Add(propertySpec);
                        
                        DateTime t2 = DateTime.Now;
                    }
                }

            }
        }

        /// <summary>
        /// Overloaded method. See DataStructureObject.CreatePropertySpec(PropertySpec propertySpec).
        /// </summary>
        /// <param name="propertySpec">
        /// A PropertySpec(flyweight) instance to be set in the default "General" PropertySpec.
        /// </param>
        /// <exception cref="Exceptions.DuplicatePropertySpecNameException">
        /// If a PropertySpec with the same name already exists, this exception is thrown.
        /// </exception>
        public void CreatePropertySpec(PropertySpec propertySpec)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            this.CreatePropertySpec(propertySpec, DataStructureObject.GENERALPROPERTYTABLENAME);
        }

        /// <summary>
        /// Deletes the PropertySpec  instance from the requested PropertyTable.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the PropertySpec instance.
        /// </param>
        /// <param name="tableName">
        /// The name of the PropertyTable from which the property spec will be removed.
        /// </param>
        public void DeletePropertySpec(string propertyName, string tableName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                PropertyTable pt = GetPropertyTable(tableName);
                if (pt.Properties.Contains(propertyName))
                {
                    // A missing spec throws ApplicationException.
                    pt.Properties.Remove(propertyName);
                }
                else
                {
                    throw new System.ApplicationException("The DataStructureObject ('" + this.guidValue + "'. The requested PropertySpec-instance does not exist in the given propertyTable-instance: ('" + tableName + "'. Unable to delete the PropertySpec.");
                }
            }
        }

        /// <summary>
        /// Deletes the PropertySpec instance from the "General" PropertyTable.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the PropertySpec instance.
        /// </param>
        public void DeletePropertySpec(string propertyName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                DeletePropertySpec(propertyName, DataStructureObject.GENERALPROPERTYTABLENAME);
            }
        }

        /// <summary>
        /// Queries for a PropertySpec-value in the requested PropertyTable. This overload takes a PropertySpec name
        /// and a PropertyTable name as in arguments.
        /// </summary>
        /// <param name="propertySpecName">
        /// The PropertySpec to be queried.
        /// </param>
        /// <param name="tableName">
        /// The PropertyTable where the PropertySpec should be looked into.
        /// </param>
        /// <returns>
        /// An <see cref="object"/>.
        /// </returns>
        public object GetPropertyValue(string propertySpecName, string tableName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                // Caption in General is read from the caption field, not from the table. A value
                // set through SetPropertyValue shows here only after setCaption or
                // InsertPropertyTable updates the field.
                if (tableName == GENERALPROPERTYTABLENAME && propertySpecName == CAPTION)
                {
                    return this.caption;
                }
                else
                {
                    return GetPropertyTable(tableName)[propertySpecName];
                }
            }
        }

        /// <summary>
        /// Queries for a PropertySpec-value in the General PropertyTable Overload. This operation will
        /// call <code>DataStructureObject.GetPropertyValue(string ,string)</code> with an instance of 
        /// DataStructureObject.General and the argument propertySpecName.
        /// </summary>
        /// <param name="propertySpecName">
        /// The name of the PropertySpec to be queried.
        /// </param>
        /// <returns>
        /// An <see cref="object"/>.
        /// </returns>
        public object GetPropertyValue(string propertySpecName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                return (GetPropertyValue(propertySpecName, GENERALPROPERTYTABLENAME));
            }
        }

        /// <summary>
        /// Sets the property value of the requested PropertySpec. The requested PropertySpec is determined by supplying
        /// a PropertySpec name and a PropertyTable name as arguments to this method.
        /// </summary>
        /// <param name="propertySpecName">
        /// The name of the PropertySpec instance.
        /// </param>
        /// <param name="tableName">
        /// The name of the PropertyTable instance in which the PropertySpec instance persists.
        /// </param>
        /// <param name="newValue">
        /// An <see cref="object"/>-value to be assigned to the PropertySpec instance.
        /// </param>
        public void SetPropertyValue(string propertySpecName, string tableName, object newValue)
        {
            try
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }
                DateTime t1 = DateTime.Now;

                //put the thing in an scp so that we're guarranteed that common (cannot be common but ugly) values arent changed while we're doing this action
                lock (this)
                {

                    PropertyTable pt = GetPropertyTable(tableName);
                    //Special case when a change of Caption should be tracked.
                    if (tableName == GENERALPROPERTYTABLENAME && propertySpecName == CAPTION)
                    {
                        // The flag is set before the length check, so it stays set when a caption
                        // over 100 characters is rejected; a null caption throws
                        // NullReferenceException.
                        pt.hasCaptionChanged = true;
                        if (newValue.ToString().Length> 100)
                        {
                            throw new System.Exception(resourceManager.GetString("EXCEPTION_CaptionTooLong"));
                        }
                    }

                    // An unknown spec name throws here, before anything is assigned.
                    PropertySpec ps = GetPropertySpec(propertySpecName, tableName);


                    // A type mismatch is only logged at Debug level with the first five stack
                    // frames; the value is still assigned.
                    if (newValue != null && newValue.GetType() != System.Type.GetType(ps.TypeName))
                    {
                        System.Diagnostics.StackTrace StackTrace = new System.Diagnostics.StackTrace();
                        string exceptionMessage = resourceManager.GetString("MESSAGE_EXCEPTION_ErrorWhenSettingPropertyValue") + " " + propertySpecName + ": The type of given object doesn't match the type of the property spec. Property spec type: " + System.Type.GetType(ps.TypeName).ToString() + ", new value type: " + newValue.GetType().ToString() + ", stack trace: ";
                        for (int i = 0; i < StackTrace.FrameCount; i++)
                        {
                            if (i > 4)
                                break;
                            System.Diagnostics.StackFrame StackFrame = StackTrace.GetFrame(i);
                            exceptionMessage += StackFrame.GetMethod().DeclaringType + "." + StackFrame.GetMethod().Name + " at ";
                        }
                        ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage(exceptionMessage, MessageCategory.Debug);
                    }

                    pt[ps.Name] = newValue;
                    DateTime t2 = DateTime.Now;
                }
                /*Let this SCP be free first, otherwise dead end*/
                processPropertyTableUpdatedEventBuffer();
                DateTime t3 = DateTime.Now;
            }
            catch (Exception e)
            {
                // Exceptions without an inner exception are logged; all are rethrown.
                if (e.InnerException == null)
                {
                    ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage(resourceManager.GetString("MESSAGE_EXCEPTION_ErrorWhenSettingPropertyValue") + " " + propertySpecName + ": " + e.Message, MessageCategory.Error);
                    ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage(resourceManager.GetString("MESSAGE_EXCEPTION_ErrorWhenSettingPropertyValue") + ": " + e.ToString() + ": " + e.Message + ": " + e.StackTrace, MessageCategory.Debug);
                }
                throw e;
            }
        }

        /// <summary>
        /// Logs the exception and then each nested inner exception, outermost first.
        /// </summary>
        private void propageteInnerExceptions(string methodName, Exception ex)
        {
            ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage("DataStructureObject." + methodName + ": " + ex.ToString() + ": " + ex.Message + ": " + ex.StackTrace, MessageCategory.Error);
            if (ex.InnerException != null)
                this.propageteInnerExceptions(methodName, ex.InnerException);
        }

        /// <summary>
        /// Overloaded method. Sets the property value of a PropertySpec in the "General" PropertyTable.
        /// </summary>
        /// <param name="propertySpecName">
        /// The name of the PropertySpec instance.
        /// </param>
        /// <param name="newValue">
        /// An <see cref="object"/>-value to be assigned to the PropertySpec instance.
        /// </param>
        public void SetPropertyValue(string propertySpecName, object newValue)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            SetPropertyValue(propertySpecName, DataStructureObject.GENERALPROPERTYTABLENAME, newValue);
        }

        /// <summary>
        /// No type check here. An unknown name throws midway and leaves earlier keys already
        /// assigned, and the buffered events then wait for the next processing call.
        /// </summary>
        internal void SetPropertyValue(Dictionary<string, object> propertiesToBeSet, string tableName)
        {
            try
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }
                //put the thing in an scp so that we're guarranteed that common (cannot be common but ugly) values arent changed while we're doing this action
                DateTime t1 = DateTime.Now;
                lock (this)
                {
                    PropertyTable pt = GetPropertyTable(tableName);

                    foreach (string propertySpecName in propertiesToBeSet.Keys)
                    {
                        //Special case when a change of Caption should be tracked.
                        if (tableName == GENERALPROPERTYTABLENAME && propertySpecName == CAPTION)
                        {
                            pt.hasCaptionChanged = true;
                            if (propertiesToBeSet[propertySpecName].ToString().Length > 100)
                             {
                                 throw new System.Exception(resourceManager.GetString("EXCEPTION_CaptionTooLong"));
                             }
                        }

                        PropertySpec ps = GetPropertySpec(propertySpecName, tableName);

                        pt[ps.Name] = propertiesToBeSet[propertySpecName];
                    }
                    DateTime t2 = DateTime.Now;
                }
                /*Let this SCP be free first, otherwise dead end*/
                processPropertyTableUpdatedEventBuffer();
                DateTime t3 = DateTime.Now;
            }
            catch (Exception e)
            {
                if (e.InnerException == null)
                {

                    ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage(resourceManager.GetString("MESSAGE_EXCEPTION_ErrorWhenSettingPropertyValue") + " " + tableName + ", " + this.GuidValue + ": " + e.Message, MessageCategory.Error);
                    ((ProjectDataServer)this.ProjectDataServer).generateGeneralMessage(resourceManager.GetString("MESSAGE_EXCEPTION_ErrorWhenSettingPropertyValue") + ": " + e.ToString() + ": " + e.Message + ": " + e.StackTrace, MessageCategory.Debug);
                }
                throw e;
            }
        }

        /// <summary>
        /// Queries whether this DataStructureObject instance contains a PropertyTable or not.
        /// </summary>
        /// <param name="propertyTableName">
        /// The name of the PropertyTable-instance to be queried.
        /// </param>
        /// <returns>
        /// A <see cref="bool"/> telling whether this DataStructureObject contains the PropertyTable named propertyTableName.
        /// </returns>
        public bool HasPropertyTable(string propertyTableName)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            lock (this)
            {
                // Property array here is a cached array of possible PropertyTables. Then, if this array is empty
                // we may need to take it a few steps backwards and load the True General PropertyTable. 
                if (Array.IndexOf(PropertyTableNames, DataStructureObject.GENERALPROPERTYTABLENAME) == -1)
                {
                    ((ProjectDataServer)this.ProjectDataServer).loadPropertyTable(this, DataStructureObject.GENERALPROPERTYTABLENAME);
                    // Now we have loaded the actual GeneralPropety table and populated the PropertyTableNames array.
                }

                // If a reference to the PropertyTable (prior "propertyTables.Contains(propertyTableName)"
                // has been registered with this DataStructureObject instance it is incorporated in the PropertyTableNames-array.
                // So, we only need to query the array to see if any reference in there matches the property table of interest.
                if (Array.IndexOf(PropertyTableNames, propertyTableName) != -1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Executes a query in the database in order to cache it in this DataStructureObject instance. If the
        /// property table has already been loaded, nothing will happen. If this method is called again, then
        /// the PropertyTable named as supplied to the method will be re-queried for each of the PropertySpecs 
        /// that it holds. Each PropertySpec will be deserialized into a new instance (meaning, remember to note
        /// this fact..., not like a normal Load-operation where the system-cache is queried..)
        /// After the deserialization each deserialized  PropertySpec only values that differs from the cached  values
        /// in this PropertyTable-instance will be copied (e.g. 
        /// the value or the <see cref="MessageCategory"/>. Moreover, matches will be done as regardless the caseness 
        /// of the PropertySpec's name as well.
        /// 
        /// This mechanism makes it possible to re-query the value of a PropertyTable and at the same time keep
        /// the values user settable, but enforce all updated values differing from the database to be set in
        /// the cached PropertyTable (i.e. system-cache).
        /// 
        /// This method is suited to be used in ProjectServices implementations where one may want to use
        /// the combo’s with updated values and thus insert them. However, leaving the user with the possibility
        /// to change all values that are not changed, while the “insert-using-comboboxes-with-select-listboxes” procedure 
        /// is going on.
        /// </summary>
        /// <param name="propertyTableGuid">
        /// Requests the values of a PropertyTable belonging to another DataStructureObject than this instnace.
        /// </param>
        public void InsertPropertyTable(string propertyTableGuid)
        {
            // While a stored table is merged, localUpdate is false. Update events then report a
            // non-local change, and changes to internal properties are not forwarded to the remote
            // notifier. The finally block always restores true.
            this.localUpdate = false;
            try
            {
                if (this.disposed)
                {
                    throw new DataStructureObjectDisposedException(this.guidValue);
                }

                //This is a File Open event, since the underlying archive is not a copy.
                object r = ((ProjectDataServer)this.projectDataServer).dataBaseBroker.ExecuteDBLevelScalarQuery(SqlCommandBuilder.GETCAPTION(this.GuidValue, this.owner));
                if (r != null && r != System.DBNull.Value)
                    this.caption = (string)r;
                
                // Loaded by GUID, so the table may belong to another object.
                PropertyTable pT = ((ProjectDataServer)this.projectDataServer).loadPropertyTable(propertyTableGuid, this.owner);                
                // Three cases: a table known and held in memory gets the stored values merged into
                // it; a known table not in memory is adopted as loaded; an unknown table is
                // created as new.
                if (Array.IndexOf(PropertyTableNames, pT.TableName) != -1)
                {
                    if (propertyTables.Contains(pT.TableName))
                    {
                        PropertySpec currentPropertySpec = null;
                        try
                        {
                            // Events stay disabled for the whole merge and are enabled again in
                            // finally, even on failure.
                            DisableAllEvents(GetPropertyTable(pT.TableName));
                            //check that the saved gentable is up to date with the current gentable
                            for (int i = 0; i < pT.GetSortedPropertySpecCollection().Count; i++)
                            {
                                if (!GetPropertyTable(pT.TableName).Properties.Contains(pT.Properties[i].Name))
                                {


                                    if (GetPropertyTable(pT.TableName).getModifiedKeyID() != pT.getModifiedKeyID())
                                        GetPropertyTable(pT.TableName).setNewModifiedKeyID(pT.getModifiedKeyID());// update the "higest" number the store has seen

                                    object val = pT.Properties[i].PropertySpecValues.CurrentValue;
                                    pT.Properties[i].PropertySpecValues.CurrentValue = pT.Properties[i].PropertySpecValues.DefaultValue;
                                    GetPropertyTable(pT.TableName).Properties.Add(pT.Properties[i]);
                                    SetPropertyValue(pT.Properties[i].Name, pT.TableName, val);
                                }
                            }

                            Dictionary<string, object> properiesToUpdate = new Dictionary<string, object>();
                            // if gen table is OK, check that the in-memory GenTable is up to date with the saed gentable
                            for (int i = 0; i < GetPropertyTable(pT.TableName).GetSortedPropertySpecCollection().Count; i++)
                            {
                                currentPropertySpec = null;
                                if (pT.Properties.Contains(GetPropertyTable(pT.TableName).Properties[i].Name))
                                {

                                    //Since the down and up stream we're using pt trough xml formatter, some objects may be null in the current active gentable
                                    //this can happen in an ordinary update if the server changes structure or at
                                    //insert into pt

                                    currentPropertySpec = pT.Properties[GetPropertyTable(pT.TableName).Properties[i].Name];
                                    if (currentPropertySpec.Category != null && currentPropertySpec.Category != GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].Category)
                                    {
                                        if (GetPropertyTable(pT.TableName).getModifiedKeyID() != pT.getModifiedKeyID())
                                            GetPropertyTable(pT.TableName).setNewModifiedKeyID(pT.getModifiedKeyID());

                                        GetPropertyTable(pT.TableName).setNewModifiedKeyID(pT.getModifiedKeyID());// update the "higest" number the store has seen
                                        GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].Category = currentPropertySpec.Category;
                                    }

                                    if (currentPropertySpec.ConverterTypeName != null && currentPropertySpec.ConverterTypeName != GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].ConverterTypeName)
                                    {
                                        if (GetPropertyTable(pT.TableName).getModifiedKeyID() != pT.getModifiedKeyID())
                                            GetPropertyTable(pT.TableName).setNewModifiedKeyID(pT.getModifiedKeyID());

                                        GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].setModifiedKey(currentPropertySpec.ModifiedKey);
                                        GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].ConverterTypeName = currentPropertySpec.ConverterTypeName;

                                    }

                                    if (currentPropertySpec.Description != null && currentPropertySpec.Description != GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].Description)
                                    {
                                        if (GetPropertyTable(pT.TableName).getModifiedKeyID() != pT.getModifiedKeyID())
                                            GetPropertyTable(pT.TableName).setNewModifiedKeyID(pT.getModifiedKeyID());

                                        GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].setModifiedKey(currentPropertySpec.ModifiedKey);
                                        GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].Description = currentPropertySpec.Description;

                                    }

                                    if (currentPropertySpec.EditorTypeName != null && currentPropertySpec.EditorTypeName != GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].EditorTypeName)
                                    {
                                        if (GetPropertyTable(pT.TableName).getModifiedKeyID() != pT.getModifiedKeyID())
                                            GetPropertyTable(pT.TableName).setNewModifiedKeyID(pT.getModifiedKeyID());

                                        GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].setModifiedKey(currentPropertySpec.ModifiedKey);
                                        GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].EditorTypeName = currentPropertySpec.EditorTypeName;
                                    }

                                    bool valueCheckRequired = false;
                                    // A value update is needed when the stored checksum is higher,
                                    // or when the current values differ. That means null against
                                    // non-null either way, or two non-null values that are not
                                    // equal. Reference inequality alone is not enough: two
                                    // separately boxed ints of 5 are different references, but
                                    // Equals returns true, so no update.
                                    if (currentPropertySpec.CheckSum > this.GetPropertySpec(currentPropertySpec.Name, pT.TableName).CheckSum)
                                        valueCheckRequired = true;

                                    if (!valueCheckRequired)
                                    {
                                        //check if there is actually an update
                                        object a = currentPropertySpec.PropertySpecValues.CurrentValue;
                                        object b = this.GetPropertySpec(currentPropertySpec.Name, pT.TableName).PropertySpecValues.CurrentValue ;
                                        if (a != null && b == null)
                                            valueCheckRequired = true;
                                        else if (a == null && b != null)
                                            valueCheckRequired = true;
                                        else if (a != null && b != null)
                                        {
                                            if (a != b)
                                                valueCheckRequired = true;
                                            else if (!a.Equals(b))
                                                valueCheckRequired = true;
                                        }
                                    }
                                    if (valueCheckRequired)
                                    {
                                        // Unlike the other branches, the key ID here is only
                                        // raised, never lowered.
                                        if (GetPropertyTable(pT.TableName).getModifiedKeyID() < pT.getModifiedKeyID())
                                            GetPropertyTable(pT.TableName).setNewModifiedKeyID(pT.getModifiedKeyID());// update the "higest" number the store has seen

                                        GetPropertyTable(pT.TableName).Properties[currentPropertySpec.Name].setModifiedKey(currentPropertySpec.ModifiedKey);
                                        // Changed values are collected and applied in one batch
                                        // after the loop, so buffered events are processed once. A
                                        // repeated name keeps the last value.
                                        if (properiesToUpdate.ContainsKey(currentPropertySpec.Name))
                                            properiesToUpdate[currentPropertySpec.Name]= pT[currentPropertySpec.Name];
                                        else
                                            properiesToUpdate.Add(currentPropertySpec.Name, pT[currentPropertySpec.Name]);
                                    }
                                }
                                else
                                {
                                    if (GetPropertyTable(pT.TableName).getModifiedKeyID() != pT.getModifiedKeyID())
                                        GetPropertyTable(pT.TableName).setNewModifiedKeyID(pT.getModifiedKeyID());

                                    GetPropertyTable(pT.TableName).setNewModifiedKeyID(pT.getModifiedKeyID());// update the "higest" number the store has seen
                                    GetPropertyTable(pT.TableName).Properties.Remove(GetPropertyTable(pT.TableName).Properties[i]);
                                }
                            }
                            //apply changed properties
                            this.SetPropertyValue(properiesToUpdate, pT.TableName);
                        }
                        catch (Exception ex) { throw ex; }
                        finally
                        {
                            EnableEvents(GetPropertyTable(pT.TableName));
                        }
                    }
                    else
                    {
                        // SetPropertyTable enables the table's events. They are disabled again
                        // while each spec is announced directly with no old value, so handler
                        // failures are only logged.
                        this.SetPropertyTable(pT);
                        this.DisableAllEvents(pT);

                        //Notify that the property table have been updated.
                        foreach (PropertySpec ps in pT.Properties)
                        {
                            if (this.PropertyTableUpdated != null && !silentMode)
                            {
                                if (ps.Name != INDEXERKEYSPECNAME || ps.Name != CREATEORDER)
                                    this.OnPropertyTableUpdated(new PropertyTableValueUpdatedEventArgs(pT, ps, null));
                            }
                        }
                        this.EnableEvents(pT);
                    }
                }
                else
                {
                    try
                    {
                        // insertMode must be false, or CreatePropertyTable returns without
                        // registering or storing the table.
                        this.insertMode = false;
                        this.CreatePropertyTable(pT);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        this.insertMode = false;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.localUpdate = true;
            }
        }

        internal void SetPropertyTable(PropertyTable propertyTable)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            // EnableEvents checks existing subscriptions, so repeated calls do not subscribe
            // twice.
            EnableEvents(propertyTable);
            if (Array.IndexOf(PropertyTableNames, propertyTable.TableName) == -1)
            {
                AddPropertyTableName(propertyTable.TableName);
            }

            // During a store(pt)-N/A-time discipline, when a DataStructureObject-instance is created, the PropertyTable supplied should 
            // of course not present in the local system cache.
            if (propertyTables.Contains(propertyTable.TableName))
            {
                // Hashtable.Add throws on an existing key, so any earlier entry, strong or weak,
                // is removed first.
                propertyTables.Remove(propertyTable.TableName);
            }

            // Held strongly. The commit handler is registered with the server again below, so the
            // table can be demoted to a WeakReference after the next commit.
            propertyTables.Add(propertyTable.TableName, propertyTable);

            // Associate the table with this DataStructureObject instance
            propertyTable.setOwner(this);
            
            //Added the ability to dispose the subscribed event (ProjectDataServer.CommitTransactionEventHandler transactionCommited) 
            //when DataStructureObject instance is disposed in order to avoid memory leaks in long running jobs. 
            if (this.transactionCommitedHandler == null)
                this.transactionCommitedHandler = new ProjectDataServer.CommitTransactionEventHandler(projectDataServer_transactionCommited);

            (this.ProjectDataServer as ProjectDataServer).AddCommitTransactionInstance(this.transactionCommitedHandler);

        }

        internal void AddChildNode(DataStructureObject child, DataStructureType dataStructureType)
        {
            if (this.disposed)
                throw new DataStructureObjectDisposedException(this.guidValue);


            this.InsertChildNode(child, dataStructureType);
            // The counter is raised after the child is inserted, through SetPropertyValue, so the
            // internal change is forwarded to the remote notifier. The stored value must be an
            // int.
            int index = (int)this.GetPropertyValue(DataStructureObject.INDEXERKEYSPECNAME);
            this.SetPropertyValue(DataStructureObject.INDEXERKEYSPECNAME, ++index);
        }
        /// <summary>
        /// On startup-timeload by ProjectDataServer.
        /// </summary>
        internal void InsertChildNode(DataStructureObject child, DataStructureType dataStructureType)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }
            lock (this.childNodes.SyncRoot)
            {
                // hasChildren is set even when the child is already present. A duplicate GUID is
                // ignored, and unlike AddChildNode the counter is not raised.
                hasChildren = true;
                if (!((Hashtable)childNodes[dataStructureType.ToString()]).Contains(child.GuidValue))
                {
                    ((Hashtable)childNodes[dataStructureType.ToString()]).Add(child.GuidValue, child);
                }
            }
        }

        internal void InitializeChildContainers()
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            foreach (DataStructureType dataStructureType in ((ProjectDataServer)this.ProjectDataServer).SupportedStructures)
            {
                // Hashtable.Add throws if this runs twice for the same object.
                childNodes.Add(dataStructureType.ToString(), new Hashtable());
            }

        }

        internal void SetParent(DataStructureObject parent, DataStructureType dataStructureType)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }
            lock (parents.SyncRoot)
            {
                // Only this object's link and structure collection change; neither the old nor the
                // new parent's child table is touched here.
                if (parents[(int)dataStructureType] != null)
                {
                    RemoveParent(dataStructureType);
                }

                AddParent(parent, dataStructureType);

                if (!this.DataStructureTypeCollection.Contains(dataStructureType))
                {
                    this.DataStructureTypeCollection.Add(dataStructureType);
                }

                if (!parent.hasChildren)
                    parent.hasChildren = true;
            }
        }

        internal void EnableEvents(PropertyTable pt)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            //Listen to PropertyValueUpdated in UI
            if (!pt.IsPropertyTableUpdatedSubscribed(new PropertyTableValueUpdatedEventHandler(this.OnPropertyTableUpdated)))
            {
                // Subscribes to the table's update, internal and remoting events, each only once.
                pt.PropertyTableUpdated += new PropertyTableValueUpdatedEventHandler(this.OnPropertyTableUpdated);
            }

            //Tell the PropertyTable to activate the internal event
            pt.EnableInternalEvents();

            // Listen to PropertyValueUpdated internal event
            if (! pt.IsINTERNAL_PropertyTableUpdatedSubscribed(new INTERNAL_PropertyTableUpdatedEventHandler(this.PropertyTableUpdatedDelegator)))
            {
                pt.INTERNAL_PropertyTableUpdated += new INTERNAL_PropertyTableUpdatedEventHandler(this.PropertyTableUpdatedDelegator);
            }

            //Add the active PropertyTables to OldToNew collection...
            ((ProjectDataServer)this.projectDataServer).EnableRemotingEvents(pt);
        }

        /// <summary>
        /// The OnPropertyTableUpdated subscription made by EnableEvents is left in place.
        /// </summary>
        internal void DisableInternalEvents(PropertyTable pt)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            // Do not listen to PropertyValueUpdated to the UI anymore
            if (pt.IsINTERNAL_PropertyTableUpdatedSubscribed(new INTERNAL_PropertyTableUpdatedEventHandler(this.PropertyTableUpdatedDelegator)))
            {
                pt.INTERNAL_PropertyTableUpdated -= new INTERNAL_PropertyTableUpdatedEventHandler(this.PropertyTableUpdatedDelegator);
            }

            //Tell the PropertyTable to deactivate the internal event
            pt.DisableInternalEvents();
        }

        internal void DisableRemotingEvents(PropertyTable pt)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            //We may have come so far that the modified PropertyTable-instance doesn't belong
            //to any more, Hence the temp-hack solution: Event gets muted in ProjectDataServer
            //instead.
            ((ProjectDataServer)this.projectDataServer).DisableRemotingEvents(pt);
        }

        internal void DisableAllEvents(PropertyTable pt)
        {
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            DisableInternalEvents(pt);
            // Internal events are dropped first, then remoting, which the server mutes.
            DisableRemotingEvents(pt);
        }

        public void Dispose()
        {

            // A second Dispose throws rather than returning.
            if (this.disposed)
            {
                throw new DataStructureObjectDisposedException(this.guidValue);
            }

            // Buffered update events are sent while the tables still hold their specs, before the
            // specs are cleared below.
            if (this.eventBuffer != null && this.eventBuffer.Count > 0)
            {
                this.processPropertyTableUpdatedEventBuffer();
            }

            PropertyTable propertyTable = null;

            lock (this)
            {
                // Live tables, whether held directly or through a WeakReference, lose their
                // subscriptions and all their specs; collected weak entries are skipped.
                foreach (object o in propertyTables.Values)
                {
                    if (o != null)
                    {
                        if (o.GetType() != typeof(WeakReference))
                        {
                            propertyTable = (PropertyTable)o;
                            DisableAllEvents(propertyTable);
                            propertyTable.Properties.Clear();
                        }
                        else
                        {
                            if (((WeakReference)o).IsAlive)
                            {
                                propertyTable = (PropertyTable)((WeakReference)o).Target;
                                DisableAllEvents(propertyTable);
                                propertyTable.Properties.Clear();
                            }
                        }
                    }
                }
                (this.ProjectDataServer as ProjectDataServer).TransactionCommited -= this.transactionCommitedHandler;

                if (this.PropertyTableResurrected != null)
                {
                    this.PropertyTableResurrected = null;
                }
                if (this.PropertyTableUpdated != null)
                {
                    this.PropertyTableUpdated = null;
                }
                if (this.DataStructureObjectTypeUpdated != null)
                {
                    this.DataStructureObjectTypeUpdated = null;
                }

                // Only the links to parents are removed; child objects still hold this object as
                // their parent. A disposed parent's child table is left as it is.
                lock (this.DataStructureTypeCollection)
                {
                    foreach (DataStructureType dataStructureType in DataStructureTypeCollection)
                    {
                        if (parents[(int)dataStructureType] != null)
                        {
                            if (!parents[(int)dataStructureType].IsDisposed)
                            {
                                parents[(int)dataStructureType].RemoveChildNode(this, dataStructureType);
                            }
                            
                            RemoveParent(dataStructureType);

                        }
                    }
                }

                // Cleared only after DisableAllEvents, which calls into the server, has run for
                // every table.
                projectDataServer = null;

                if (this.parents != null)
                {
                    this.parents = null;
                }
                if (this.childNodes != null)
                {
                    this.childNodes = null;
                }
                // The collection is emptied but the instance is kept.
                if (this.dataStructureTypeCollection != null)
                {
                    this.dataStructureTypeCollection.Clear();
                }

                // disposed is set last because DisableAllEvents, DataStructureTypeCollection and
                // RemoveParent, all used above, throw once it is true.
                this.disposed = true;
            }


            System.GC.SuppressFinalize(this);
        }

        #endregion

    }
}
#pragma warning restore 1591
