/*
 * Holds one project server's connection settings, its in-memory object cache and the lifecycle of
 * the open project, and raises notification events around each lifecycle step. The constructor
 * validates its arguments and the config.xml folder, builds the DataBaseBroker that the pooling,
 * trusted-connection and password members forward to, and starts a dedicated transaction thread
 * plus a 2-second timer. Passwords are cached per server name and handed back through GetPassWord.
 * CloseProject raises pre and post events, tears down connections and disposes the cached objects.
 * CopyProject chains ExportProject and ImportProject through a temporary folder while holding the
 * lock on this instance.
 */
using DRAVEVIO.PCM.Data.Events;
using DRAVEVIO.PCM.Data.Remoting.Events;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml.Serialization;

namespace DRAVEVIO.PCM.Data
{
    public partial class ProjectDataServer : IProjectDataServer, IDisposable, IProjectManagement
    {
        /// <summary>
        /// Starts signaled, unlike eTransactionFinished and eTimerHandlerReady, which start
        /// unsignaled.
        /// </summary>
        private ManualResetEvent eTransactionThreadReady = new ManualResetEvent(true);

        private ManualResetEvent eTransactionFinished = new ManualResetEvent(false);

        private ManualResetEvent eTimerHandlerReady = new ManualResetEvent(false);

        private readonly int weakReferenceInterval = 600000000;

        private bool localUpdate = true;

        /// <summary>
        /// Initial capacity of 0x186a0, that is 100000 entries, so the queue does not need to grow
        /// while it fills up to that size.
        /// </summary>
        private Queue propertyTablePool = new Queue(0x186a0);

        private bool invokeCreateEvents = true;

        /// <summary>
        /// Maps a server name to its password. SetPassWord fills it, GetPassWord reads it, and
        /// empty passwords are never stored.
        /// </summary>
        private Dictionary<string, string> passwords = new Dictionary<string, string>();

        private string machineName = Environment.MachineName;

        /// <summary>
        /// Set to false by CancelExport. Nothing in this class sets it back to true.
        /// </summary>
        private bool proceedExport = true;

        /// <summary>
        /// Set to false by CancelImport. Nothing in this class sets it back to true.
        /// </summary>
        private bool proceedImport = true;

        private ArrayList localServers = new ArrayList();

        private ArrayList netWorkServers = new ArrayList();

        internal CommandPool commandPool = new CommandPool();

        /// <summary>
        /// Object cache with an initial capacity of 100000. CloseProject disposes its entries and
        /// sets this field to null.
        /// </summary>
        private DataStructureObjectCollection objects = new DataStructureObjectCollection(0x186a0, null);

        /// <summary>
        /// In the constructor, Elapsed is wired to transactionTimer_Tick with a 2000 ms interval.
        /// CloseProject stops the timer.
        /// </summary>
        private System.Timers.Timer transactionTimer = new System.Timers.Timer();

        private ArrayList dsosNeedingOwnerSetting = new ArrayList();

        private ProductConfigurationInformation configurationInformation;

        private string server;

        private string project;

        private string username;

        private string[] allServers;

        internal string serverDirectory;

        internal string prefix;

        /// <summary>
        /// Holds the machine name, a backslash and the instance name passed to the constructor. For
        /// example, machine PC1 and instance SQLEXPRESS give PC1\SQLEXPRESS.
        /// </summary>
        private string serverInstanceName;

        internal string configxmlpath;

        private EnumTypes.NetWorkSearchState netWorkSearchState;

        private EnumTypes.ServersListFillState serversFillState;

        internal ResourceManager resourceManager;

        internal EnumTypes.DataStructureType defaultStructure;

        private bool projectOpen;

        private bool transaction;

        internal DataBaseBroker dataBaseBroker;

        internal DataStructureObject rootObject;

        private bool transactionInProgress;

        private bool executingTickHandler;

        /// <summary>
        /// Auto-reset, so each Set wakes at most one waiting thread, and the event resets itself
        /// after that wait.
        /// </summary>
        private AutoResetEvent eStartTransactionThread = new AutoResetEvent(initialState: false);

        private AutoResetEvent eStopTransactionThread = new AutoResetEvent(initialState: false);

        internal ManualResetEvent transactionManualResetEvent;

        private Thread transactionThread;

        private string dataServerCaption;

        private bool silentMode;

        private long ticks;

        private bool IsGhostDatabaseCheckMade;

        private System.Version currentProjectVersion;

        private string tempServer;

        private string tempProject;

        public event NotifyRemoteListeners_PropertyTableUpdatedEventHandler NotifyRemoteListeners_PropertyTableUpdated;

        public event MileStoneEventHandler MileStoneEvent;

        public event ExportImportStatusChangedEventHandler ExportImportStatusChanged;

        public event CopyObjectPostEventHandler CopyObjectPostEvent;

        public event CopyObjectPreEventHandler CopyObjectPreEvent;

        public event LoadObjectsBeginEventEventHandler LoadObjectsBeginEvent;

        public event ProjectRenamedPreEventHandler ProjectRenamedPreEvent;

        public event ProjectRenamedPostEventHandler ProjectRenamedPostEvent;

        public event ProjectOpenedPreEventHandler OpenProjectPreEvent;

        public event ProjectOpenedPostEventHandler OpenProjectPostEvent;

        public event ProjectImportPreEventHandler ImportProjectPreEvent;

        public event ProjectImportPostEventHandler ImportProjectPostEvent;

        public event ProjectCreatedPreEventHandler CreateProjectPreEvent;

        public event ProjectCreatedPostEventHandler CreateProjectPostEvent;

        public event ObjectCreatedPreEventHandler CreateObjectPreEvent;

        public event ObjectCreatedPostEventHandler CreateObjectPostEvent;

        public event ProjectClosedPreEventHandler CloseProjectPreEvent;

        public event ProjectClosedPostEventHandler CloseProjectPostEvent;

        public event ObjectDeletedPreEventHandler ObjectDeletedPreEvent;

        public event ObjectDeletedPostEventHandler ObjectDeletedPostEvent;

        public event MoveObjectPreEventHandler ObjectMovedPreEvent;

        public event MoveObjectPostEventHandler ObjectMovedPostEvent;

        public event MoveChildObjectEventHandler ChildObjectMovedEvent;

        public event InsertObjectPreEventHandler ObjectInsertedPreEvent;

        public event InsertObjectPostEventHandler ObjectInsertedPostEvent;

        public event ObjectRemovedFromStructureEventHandler ObjectRemovedFromStructure;

        public event ObjectRemovedFromStructurePreEventHandler ObjectRemovedFromStructurePreEvent;

        public event MessageEventEventHandler MessageGenerated;

        public event ExceptionGeneratedEventHandler ExceptionGenerated;

        public event CommitTransactionEventHandler TransactionCommited;

        /// <summary>
        /// Private wrapper around serversFillState with no extra logic.
        /// </summary>
        private EnumTypes.ServersListFillState fillState
        {
            get
            {
                return serversFillState;
            }
            set
            {
                serversFillState = value;
            }
        }

        public EnumTypes.DataStructureType DefaultStructure
        {
            get
            {
                // With no MessageGenerated subscriber, an unset structure throws. With one, a
                // Fatal message is raised and NotSet is returned, so callers must handle NotSet.
                if (defaultStructure == EnumTypes.DataStructureType.NotSet)
                {
                    if (this.MessageGenerated != null)
                    {
                        this.MessageGenerated(new DRAVEVIO.PCM.Data.Events.MessageEventEventArgs(dataServerCaption + ": " + resourceManager.GetString("MESSAGE_EXCEPTION_DefaultStructureNotSet"), EnumTypes.MessageCategory.Fatal));
                    }
                    else
                    {
                        throw new Exception(dataServerCaption + ": " + resourceManager.GetString("MESSAGE_EXCEPTION_DefaultStructureNotSet"));
                    }
                    return EnumTypes.DataStructureType.NotSet;
                }
                return defaultStructure;
            }
        }

        public ArrayList LocalServers => localServers;

        public bool IsProjectOpen
        {
            get
            {
                if (projectOpen)
                {
                    return true;
                }
                return false;
            }
        }

        public void SetPassWord(string server, string password)
        {
            if (password == null || password == "")
            {
                return;
            }
            if (!passwords.ContainsKey(server))
            {
                passwords.Add(server, password);
            }
            else
            {
                // Only an existing entry refreshes the broker's connection string, and only when
                // it belongs to the currently selected server. A first-time entry is just stored.
                passwords[server] = password;
                if (server == this.server)
                {
                    dataBaseBroker.setProjectConnectionString();
                }
            }
        }

        /// <summary>
        /// Returns null when no password is cached for the server, leaving the broker to work
        /// without one.
        /// </summary>
        internal string GetPassWord(string serverName)
        {
            if (passwords.ContainsKey(serverName))
            {
                return passwords[serverName];
            }
            return null;
        }

        /// <summary>
        /// The pooling and trusted-connection properties below forward to dataBaseBroker, which the
        /// constructor always creates.
        /// </summary>
        public bool Pooling
        {
            get
            {
                return dataBaseBroker.Pooling;
            }
            set
            {
                dataBaseBroker.Pooling = value;
            }
        }

        public int PoolingLifeTime
        {
            get
            {
                return dataBaseBroker.PoolingLifeTime;
            }
            set
            {
                dataBaseBroker.PoolingLifeTime = value;
            }
        }

        public string Prefix => prefix;

        internal Queue PropertyTablePool => propertyTablePool;

        internal Dictionary<string, DataStructureObject> Objects => objects;

        private EnumTypes.NetWorkSearchState searchState
        {
            get
            {
                return netWorkSearchState;
            }
            set
            {
                netWorkSearchState = value;
            }
        }

        public string SelectedProjectDataBase
        {
            get
            {
                if (project != null)
                {
                    // Strips the server prefix. With prefix "PCM_" and project "PCM_Plant", this
                    // returns "Plant". A name shorter than Prefix makes Substring throw
                    // ArgumentOutOfRangeException.
                    return project.Substring(Prefix.Length);
                }
                // Falls back to tempProject when no project is set.
                if (tempProject != null)
                {
                    return tempProject.Substring(Prefix.Length);
                }
                return null;
            }
        }

        public string SelectedServer
        {
            get
            {
                // Falls back to tempServer when no server is set.
                if (server != null)
                {
                    return server;
                }
                return tempServer;
            }
        }

        public ArrayList SupportedStructures => dataBaseBroker.SupportedStructures;

        public bool Transaction
        {
            get
            {
                return transaction;
            }
            set
            {
                transaction = value;
            }
        }

        public bool TrustedConnection
        {
            get
            {
                return dataBaseBroker.TrustedConnection;
            }
            set
            {
                dataBaseBroker.TrustedConnection = value;
            }
        }

        public string UserName
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }

        public ProjectDataServer(string projectDataServerPrefix, string serverInstanceName, string configurationFilePath, string dataServerCaption, ProductConfigurationInformation confInfo)
        {
            // Loaded first so that every later validation message can be localized.
            resourceManager = new ResourceManager("ProjectDataServer.Dyn_ProjectDataServer", Assembly.GetExecutingAssembly());
            if (dataServerCaption == null)
            {
                throw new NullReferenceException("ProjectDataServer Constructor: " + resourceManager.GetString("MESSAGE_EXCEPTION_DataServerCaptionIsNull"));
            }
            this.dataServerCaption = dataServerCaption;
            if (projectDataServerPrefix == null)
            {
                throw new NullReferenceException(this.dataServerCaption + ": " + resourceManager.GetString("MESSAGE_EXCEPTION_ProjectDataServerPrefixIsNull"));
            }
            prefix = projectDataServerPrefix;
            if (serverInstanceName == null)
            {
                throw new NullReferenceException(this.dataServerCaption + ": " + resourceManager.GetString("MESSAGE_EXCEPTION_ServerInstanceNameIsNull"));
            }
            // Combined before the configuration path is checked, so this value is already built if
            // the config.xml check then fails.
            this.serverInstanceName = machineName + "\\" + serverInstanceName;
            if (configurationFilePath == null)
            {
                throw new NullReferenceException(this.dataServerCaption + ": " + resourceManager.GetString("MESSAGE_EXCEPTION_ConfigurationFilePathIsNull"));
            }
            // The folder is accepted only if it contains config.xml. Otherwise construction fails
            // with FileNotFoundException before any broker or thread exists.
            if (File.Exists(Path.Combine(configurationFilePath, "config.xml")))
            {
                configxmlpath = configurationFilePath;
            }
            else
            {
                throw new FileNotFoundException(this.dataServerCaption + ": " + resourceManager.GetString("MESSAGE_EXCEPTION_FileNotFoundException") + "config.xml");
            }
            configurationInformation = confInfo;
            // The broker receives this instance, so it can call back into the data server during
            // initialization.
            dataBaseBroker = new DataBaseBroker(configurationFilePath);
            dataBaseBroker.InitializeDataBaseBroker(this);
            locateServerFolder(Environment.CurrentDirectory);
            transactionManualResetEvent = new ManualResetEvent(initialState: false);
            // The timer is wired here but not started. Only CloseProject stops it in this class.
            transactionTimer.Elapsed += transactionTimer_Tick;
            transactionTimer.Interval = 2000.0;
            // The transaction thread runs CommitTransaction at highest priority and starts as soon
            // as construction finishes.
            transactionThread = new Thread(CommitTransaction);
            transactionThread.Priority = ThreadPriority.Highest;
            transactionThread.Name = "TransactionThread";
            transactionThread.Start();
        }

        /// <summary>
        /// Runs the base constructor first, then applies credentials. Non-empty username and
        /// password values are stored, and the connection is forced to SQL authentication.
        /// </summary>
        public ProjectDataServer(string projectDataServerPrefix, string username, string password, string serverInstanceName, string configurationFilePath, string dataServerCaption, ProductConfigurationInformation confInfo)
            : this(projectDataServerPrefix, serverInstanceName, configurationFilePath, dataServerCaption, confInfo)
        {
            if (dataServerCaption == null)
            {
                throw new NullReferenceException("ProjectDataServer Constructor: " + resourceManager.GetString("MESSAGE_EXCEPTION_DataServerCaptionIsNull"));
            }
            this.dataServerCaption = dataServerCaption;
            if (username != null && username != "")
            {
                UserName = username;
            }
            if (password != null && password != "")
            {
                // The password is keyed by the full machine\instance name built in the base
                // constructor, not by the bare instance name.
                SetPassWord(this.serverInstanceName, password);
            }
            TrustedConnection = false;
        }

        public bool SilentMode => silentMode;

        /// <summary>
        /// Has the same effect as setting the Transaction property to true.
        /// </summary>
        internal void BeginTransaction()
        {
            transaction = true;
        }

        public void CancelExport()
        {
            // In silent mode the status event is skipped, but the cancel flag is still cleared.
            if (this.ExportImportStatusChanged != null && !silentMode)
            {
                this.ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORTEXPORT_Cancelling"), null, null, null, null));
            }
            proceedExport = false;
        }

        public void CancelImport()
        {
            if (this.ExportImportStatusChanged != null && !silentMode)
            {
                // Passes the raw key IMPORT_General_Cancel as the status text, while CancelExport
                // passes a string resolved through resourceManager.
                this.ExportImportStatusChanged(new ExportImportStatusChangedEventArgs("IMPORT_General_Cancel", null, null, null, null));
            }
            proceedImport = false;
        }

        public bool CheckDataBaseConnection(string server)
        {
            return dataBaseBroker.checkDataBaseConnection(server);
        }

        /// <summary>
        /// The events and teardown run only when a project is open. The reset of silentMode, the
        /// drop of TransactionCommited subscribers and the disposal of the object cache run on
        /// every call.
        /// </summary>
        public void CloseProject()
        {
            if (IsProjectOpen)
            {
                if (this.CloseProjectPreEvent != null && !silentMode)
                {
                    // Each handler is invoked separately, so one failing subscriber is logged and
                    // the remaining subscribers still run.
                    Delegate[] invocationList = this.CloseProjectPreEvent.GetInvocationList();
                    for (int i = 0; i < invocationList.Length; i++)
                    {
                        try
                        {
                            invocationList[i].DynamicInvoke(this, new DRAVEVIO.PCM.Data.Events.ProjectClosedPreEventArgs(SelectedServer, SelectedProjectDataBase));
                        }
                        catch (Exception ex)
                        {
                            string text = null;
                            // DynamicInvoke wraps a handler's exception in
                            // TargetInvocationException, so the handler's own message and stack
                            // trace are in InnerException.
                            if (ex.InnerException != null)
                            {
                                text = ex.InnerException.Message;
                                generateGeneralMessage("Inner exception stack trace: " + ex.InnerException.StackTrace, EnumTypes.MessageCategory.Error);
                            }
                            generateGeneralMessage("ProjectDataServer.CloseProject.CloseProjectPreEvent error. Reason: " + invocationList[i].Target + "." + invocationList[i].Method.ToString() + " failed. Exception message = " + ex.Message + ", InnerException = " + text, EnumTypes.MessageCategory.Error);
                        }
                    }
                }
                // The names are captured before RestoreToDefaults and the connection teardown, so
                // the post event receives the server and project that were just closed.
                string server = SelectedServer;
                string projectName = SelectedProjectDataBase;
                RestoreToDefaults();
                // The commit timer is stopped before the database connections are closed.
                transactionTimer.Stop();
                dataBaseBroker.CloseDBConnections();
                if (this.CloseProjectPostEvent != null && !silentMode)
                {
                    Delegate[] invocationList2 = this.CloseProjectPostEvent.GetInvocationList();
                    for (int i = 0; i < invocationList2.Length; i++)
                    {
                        try
                        {
                            invocationList2[i].DynamicInvoke(this, new DRAVEVIO.PCM.Data.Events.ProjectClosedPostEventArgs(server, projectName));
                        }
                        catch (Exception ex2)
                        {
                            string text2 = null;
                            if (ex2.InnerException != null)
                            {
                                text2 = ex2.InnerException.Message;
                                generateGeneralMessage("CloseProjectPostEvent error: " + invocationList2[i].Target + "." + invocationList2[i].Method.ToString() + " failed: " + ex2.Message + ", Inner exception = " + text2, EnumTypes.MessageCategory.Error);
                                generateGeneralMessage("Inner exception stack trace: " + ex2.InnerException.StackTrace, EnumTypes.MessageCategory.Error);
                            }
                            else
                            {
                                generateGeneralMessage("CloseProjectPostEvent error: " + invocationList2[i].Target + "." + invocationList2[i].Method.ToString() + " failed: " + ex2.Message, EnumTypes.MessageCategory.Error);
                            }
                        }
                    }
                }
            }
            silentMode = false;
            // Removes every subscriber to TransactionCommited, so listeners must subscribe again
            // after the next project is opened.
            this.TransactionCommited = null;
            if (objects != null)
            {
                // Entries are disposed and cleared under the collection's SyncRoot, so other code
                // that locks SyncRoot cannot enumerate the cache midway.
                lock (objects.SyncRoot)
                {
                    foreach (DataStructureObject value in objects.Values)
                    {
                        value.Dispose();
                    }
                    objects.Clear();
                }
                // After this, the Objects property returns null until something assigns the field
                // again.
                objects = null;
            }
        }

        public void CompareProjects()
        {
            // Always throws, so callers must not rely on this method.
            throw new ApplicationException("ProjectDataServer:CompareProjects-method hasn't been implemented yet.");
        }

        public string CopyProject(string sourceServer, string targetServer, string sourceProject, string sourceServerPassWord, string targetServerPassWord)
        {
            string text = null;
            string result = null;
            try
            {
                // Locks on this instance for the whole export and import, so concurrent
                // CopyProject calls on the same server run one after another.
                Monitor.Enter(this);
                // The temporary path is a new GUID-named entry under serverDirectory, so parallel
                // runs never share a folder.
                text = Path.Combine(serverDirectory, Guid.NewGuid().ToString());
                // Creates only the parent folder, serverDirectory. The GUID path itself is left
                // for ExportProject to use.
                Directory.CreateDirectory(Path.GetDirectoryName(text));
                // Caches both passwords before exporting. Null or empty passwords are ignored and
                // leave any earlier cached value in place.
                SetPassWord(sourceServer, sourceServerPassWord);
                SetPassWord(targetServer, targetServerPassWord);
                ExportProject(text, sourceServer, sourceProject);
                // The returned string comes from ImportProject on the target server.
                result = ImportProject(text, targetServer);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    // Removes the temporary export, with its contents, whether the copy succeeded
                    // or failed.
                    if (text != null && Directory.Exists(text))
                    {
                        Directory.Delete(text, recursive: true);
                    }
                }
                finally
                {
                    // Sits in an inner finally, so the monitor is released even if deleting the
                    // folder throws.
                    Monitor.Exit(this);
                }
            }
            return result;
        }
    }
}
