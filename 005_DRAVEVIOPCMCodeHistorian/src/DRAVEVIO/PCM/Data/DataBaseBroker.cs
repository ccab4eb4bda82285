/*
 * Wraps the SQL Server access of the project data layer: it builds connection strings, loads
 * objects, root nodes and property tables, copies, moves and deletes subtrees, and flushes queued
 * changes in one transaction. Objects live in an Objects table and one table per structure, either
 * unsuffixed (the master partition, owner "") or suffixed with the guid of a partition root.
 * GetOwner resolves and caches which suffix holds a guid, and most methods build table or
 * procedure names from it. Several long-lived connections are shared under locks and closed lazily
 * by CloseUnusedConnections. InitializeDataBaseBroker must run before any other member, since
 * nearly all of them call through projectDataServer.
 */
namespace DRAVEVIO.PCM.Data
{
    using DRAVEVIO.PCM.Data.EnumTypes;
    using DRAVEVIO.PCM.Data.Exceptions;
    using DRAVEVIO.PCM.Data.Helpers;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Threading;
    using SqlCommandBuilder = DRAVEVIO.PCM.Data.Helpers.SqlCommandBuilder;

    /// <summary>
    /// This class contains methods that do stuff in the database. SqlCommands are created and executed
    /// from this class.
    /// </summary>
    class DataBaseBroker
    {
        /// <summary>
        /// Timeout in seconds applied to every command that PerformSqlStatements runs inside its
        /// transaction; other methods keep the ADO.NET default on their commands.
        /// </summary>
        private const int SQLCOMMANDTIMEOUT = 180;
        /// <summary>
        /// Connect timeout in seconds that getConnectionString appends as "connection
        /// timeout=180;", except when the project prefix contains "$SDS$", in which case the string
        /// has no timeout part at all.
        /// </summary>
        private const int SQLCONNECTIONTIMEOUT = 180;
        private const int MAX_STRUCTURE_SIZE = 20000;
        private const int MAX_STRUCTURE_SIZE_TO_BE_COPIED_W_CONSTRAINTS = 30;

        // pool of sql commands
        private CommandPool commandPool;		// CommandPool
        // pool of command and guids
        private Hashtable updateCommandPool = new Hashtable(100);

        // Reference to the ProjectDataServer
        // In case one event call another one Projectdataserver will switch accordingly
        private ProjectDataServer projectDataServer;        	// Reference to projectdataserver

        // Reference of active connections to database
        private SqlConnection projectConnection = new SqlConnection();		//	Project connection
        /// <summary>
        /// Written by setProjectConnectionString and by every getConnectionString call whose
        /// setConnectionString flag is true, including the two-argument overload. The shared
        /// immediate connection, MoveObject and DeleteObjectFromStructure open with whatever value
        /// it holds at that moment, so a call for another project changes their target too.
        /// </summary>
        private string projectConnectionString;				// Project connection string
        /// <summary>
        /// Server-level string without an Initial Catalog; rebuilt by setServerConnectionString
        /// each time initializeServerLevelConnection runs, and used by DBConnection and by the
        /// throwaway connection in checkDataBaseConnection.
        /// </summary>
        private string serverConnectionString;				// Sever connection string

        /// <summary>
        /// Locked with Monitor by ExecuteServerLevelStatement, GetSQLServerDataLocation and
        /// GetProjects, which always close it before releasing the lock. RestoreToDefaults sets it
        /// to null and initializeServerLevelConnection creates a new instance on the next
        /// server-level call.
        /// </summary>
        private SqlConnection DBConnection = new SqlConnection();    // connection used to create and remove projects
        /// <summary>
        /// Kept open between loadParents calls and guarded by a lock on the connection object
        /// itself; CloseUnusedConnections closes it after it has been idle, and CloseDBConnections
        /// closes it at once.
        /// </summary>
        private SqlConnection loadParentsConnection = new SqlConnection();	// connection used to loadparents during load
        /// <summary>
        /// Opened by the outermost CopyObject call and kept open through all of its recursive
        /// calls; only that outermost call closes it. RestoreToDefaults nulls it and CopyObject
        /// creates a new one when it finds null. The insertInto helpers also run on it and expect
        /// it to be open.
        /// </summary>
        private SqlConnection copyConnection = new SqlConnection();		// connection used to copy structure
        /// <summary>
        /// Shared read connection for lookups and loads. Every user locks on this object, opens it
        /// on demand for the selected server and project if it is closed, and leaves it open.
        /// LoadFullRootObject swaps in a new instance for the project being loaded.
        /// </summary>
        private SqlConnection getterConnection = new SqlConnection();		// Connection used to Retranslate GUID's and structures
        /// <summary>
        /// Shared write connection for the ExecuteDBLevel methods, the one-argument
        /// PerformImmediateSqlStatements and the PerformSqlStatements transaction. It is opened
        /// with projectConnectionString whenever it is found closed and is guarded by a lock on
        /// itself.
        /// </summary>
        private SqlConnection immediateConn = new SqlConnection();

        // Various server and project information
        private bool trustedConnection = true;
        /// <summary>
        /// Folder holding config.xml, remembered by LoadPCMSupportedStructures when it reads the
        /// structure list.
        /// </summary>
        private string path;
        /// <summary>
        /// When true, connection strings get "pooling=true" with a Connection Lifetime of
        /// poolingLifeTime; when false they get "pooling=false". RestoreToDefaults turns it back
        /// off.
        /// </summary>
        private bool pooling;
        /// <summary>
        /// Set only by LoadFullRootObject once the project's own structure list is read, and
        /// cleared by RestoreToDefaults; it decides which list SupportedStructures returns.
        /// </summary>
        private bool dbStructuresLoaded;
        private int poolingLifeTime;
        /// <summary>
        /// Set to ACTIVE at the start of a non-empty PerformSqlStatements flush and back to
        /// INACTIVE in its finally block, so it reads ACTIVE only while queued commands are being
        /// executed.
        /// </summary>
        EnumTypes.TransactionState transActionState;
        /// <summary>
        /// Value that RestoreToDefaults writes back into poolingLifeTime.
        /// </summary>
        private static readonly int GlobalPoolingLifeTime = 10;
        /// Structure that's supported by the database
        ArrayList dbSupportedStructures = new ArrayList();
        /// <summary>
        /// Structures named in config.xml, in document order; LoadPCMSupportedStructures replaces
        /// the whole list with a clone of what it read.
        /// </summary>
        ArrayList pcmSupportedStructures = new ArrayList();
        /// <summary>
        /// Holds the guid-to-partition caches DsoOwnerLookupTable and NsoOwnerLookupTable and the
        /// short list of recently hit partitions that GetOwner probes first; filled by loads,
        /// copies and SetNsoGuid, and emptied by RestoreToDefaults.
        /// </summary>
        internal TablePartitioner tablePartitioner = new TablePartitioner();

        /// <summary>
        /// Idle counter read by CloseUnusedConnections, like the two below: -2 means closed, each
        /// use sets it to 1 or raises it by one, and each CloseUnusedConnections call counts it
        /// down until it reaches -1, where the connection is closed and the counter returns to -2.
        /// </summary>
        private short immediateConnUsed = -2;
        private short getterConnectionUsed = -2;
        private short loadParentsConnectionUsed = -2;

        #region Declarations used by CopyDeleteObject

        /// <summary>
        /// Total objects of the current top-level copy or delete, passed to the progress events;
        /// CopyObject puts it back to -1 and DeleteObjectFromStructure to 0 when the outermost call
        /// ends.
        /// </summary>
        private int objectCount = -1;
        /// <summary>
        /// Lock object that serializes CopyObject and DeleteObjectFromStructure. Their recursive
        /// calls take it again on the same thread, which Monitor allows, so border subtrees are
        /// handled inside the caller's lock.
        /// </summary>
        private object copyDeleteSemaphore = new object();

        #endregion

        /// <summary>
        /// Running count of objects handled in the current copy or delete, raised once per object
        /// and reported together with objectCount to the progress events; reset only by the
        /// outermost call.
        /// </summary>
        int objectCounter = 0;

        // Cache of the latest lineage handed out by GetLineage
        private string latestParentInGetLineage;
        /// <summary>
        /// Lineage last handed out by GetLineage. When the same parent and table are asked for
        /// again, it is incremented in memory instead of querying, which lets a loop give
        /// consecutive children distinct lineages before any of them is stored.
        /// </summary>
        private string latestLineageInGetLineage;
        /// <summary>
        /// Table name (structure plus owner suffix) the cached lineage belongs to; a request for
        /// another table or parent goes to the database and replaces the cache.
        /// </summary>
        private string latestStructureInGetLineage;

        /// <summary>
        /// Single formatter used by deSerialize for every stored blob; SetSerializationBindings
        /// configures its assembly format and, when bindings exist, its binder.
        /// </summary>
        BinaryFormatter binaryFormatter = new BinaryFormatter();

        /// <summary>
        /// Contains the string resources. This is used when an exception is
        /// to be thrown.
        /// </summary>
        ResourceManager resourceManager = new ResourceManager("ProjectDataServer.Dyn_ProjectDataServer", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Optional file inside the config folder; when present and holding at least one binding,
        /// those bindings are handed to the binder used during deserialization.
        /// </summary>
        const string SERBIND_FILE = "SerializationBindings.xml";

        /// <summary>
        /// Constructor. Takes the path of the config.xml as parameter.
        /// </summary>
        /// <param name="configFileLocation">The path of the location of the config.xml file.</param>
        internal DataBaseBroker(string configFileLocation)
        {
            // Only the deserialization settings are prepared here; InitializeDataBaseBroker must
            // still be called with the ProjectDataServer before any database member is used, since
            // almost all of them dereference projectDataServer.
            SetSerializationBindings(configFileLocation);
        }

        #region TrickleRemoting
        /// <summary>
        /// Read by getConnectionString and setProjectConnectionString at build time, so a change
        /// affects only connection strings built afterwards, not connections already open.
        /// </summary>
        internal bool Pooling
        {
            get { return this.pooling; }
            set { this.pooling = value; }
        }
        internal int PoolingLifeTime
        {
            get { return this.poolingLifeTime; }
            set { this.poolingLifeTime = value; }
        }

        /// <summary>
        /// When true, connection strings use SSPI integrated login; when false,
        /// ProjectDataServer.UserName and the password stored for the server name are written into
        /// the string.
        /// </summary>
        internal bool TrustedConnection
        {
            get { return this.trustedConnection; }
            set { this.trustedConnection = value; }
        }

        /// <summary>
        /// Gets a structure array that contains the structures supported by the database.
        /// </summary>
        internal ArrayList SupportedStructures
        {
            get
            {
                // dbStructuresLoaded turns true only in LoadFullRootObject, so before a full root
                // load the config order is returned. A structure's index in this list selects its
                // slot in stored "NSO_GUIDS:" values, so if the two lists order structures
                // differently, the same stored string maps its slots to different structures.
                if (this.dbStructuresLoaded == true)
                {
                    return this.dbSupportedStructures;
                }
                else
                {
                    return this.pcmSupportedStructures;
                }
            }
        }

        internal ArrayList PCMSupportedStructures
        {
            get
            {
                return this.pcmSupportedStructures;
            }
        }

        public EnumTypes.TransactionState TransactionState
        {
            get
            {
                return this.transActionState;
            }

            set
            {
                this.transActionState = value;
            }
        }

        // added because some business classes need to check whether db update cmds are waiting before cts
        public bool UpdateCommandPoolEmpty
        {
            get
            {
                // Only caption updates queued by UpdateCaption are counted here; the main
                // commandPool is not inspected, so pending pool commands still give true.
                if (this.updateCommandPool.Count > 0)
                {
                    return false;
                }
                return true;
            }
        }

        #endregion
        /// <summary>
        /// Method that returns a list containing the names of all tables from the database. The tables
        /// may inlude keyword.
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="isPrefix"></param>
        /// <returns></returns>
        public List<string> GetTableList(string keyword, bool isPrefix, string serverName, string projectName)
        {
            // Fills a DataTable from the command built for keyword and isPrefix and collects the
            // "name" column of each row. The connection is created, opened and closed within this
            // call, and the false flag keeps projectConnectionString unchanged.
            List<string> tableList = new List<string>();
            SqlCommand cmd;
            SqlDataAdapter sqlCONtalker = new SqlDataAdapter();
            SqlConnection conn;
            DataTable data;
            Exception e;

            cmd = SqlCommandBuilder.GETDBTABLES(keyword, isPrefix);
            conn = new SqlConnection(this.getConnectionString(serverName, projectName, false));
            try
            {
                data = new DataTable();
                conn.Open();
                cmd.Connection = conn;
                sqlCONtalker.SelectCommand = cmd;
                sqlCONtalker.Fill(data);
                foreach (DataRow row in data.Rows)
                {
                    tableList.Add(row["name"].ToString());
                }
            }
            catch (SqlException sqlException)
            {
                // The failure is reported with the SQL error number appended, then the same
                // SqlException object is thrown again to the caller.
                e = new Exception("GetTableList(): " + sqlException.Message + " (" + sqlException.Number + ")", sqlException);
                this.projectDataServer.generateErrorMessage(e);
                throw sqlException;
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                    conn.Close();
                this.immediateConnUsed = 1;
            }
            return tableList;
        }

        /// <summary>
        /// Method to rertun a list containis all of the partition names from the current
        /// openend Server/Database-Connection.
        /// </summary>
        /// <returns></returns>
        private List<string> getPartitionList()
        {
            List<string> tableNames = new List<string>();
            List<string> partitionList = new List<string>();
            string partition = null;
            // Queries the currently selected server and project through GetTableList, so each call
            // opens and closes one extra connection.
            tableNames = this.GetTableList("Objects", true, this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
            foreach (string table in tableNames)
            {
                // Each partition has its own table named "Objects" plus the owner suffix; removing
                // the prefix leaves the owner, so "ObjectsABC" gives "ABC", while the master table
                // "Objects" gives "" and is not added.
                partition = table.Remove(0, "Objects".Length);
                if (!partition.Equals(string.Empty))
                    partitionList.Add(partition);
            }
            return partitionList;
        }

        private bool checkDateBaseExistence(string server, string dataBaseName)
        {
            // Lists files in the server directory whose names contain the database name, then
            // accepts only an exact name of prefix plus database name plus "_data.mdf"; a file
            // that merely contains the name is not enough.
            string[] fileNames = Directory.GetFiles(this.projectDataServer.serverDirectory, "*" + dataBaseName + "*");
            foreach (String path in fileNames)
            {
                if (Path.GetFileName(path).Equals(this.projectDataServer.Prefix + dataBaseName + "_data.mdf"))
                {
                    return true;
                }
            }
            return false;
        }

        object deSerialize(byte[] buffer)
        {
            object obj = null;
            try
            {
                // The bytes are copied into a MemoryStream and rewound to position 0 before the
                // formatter reads them, since it reads from the current position.
                MemoryStream memBuffer = new MemoryStream();
                memBuffer.Write(buffer, 0, buffer.Length);
                memBuffer.Seek(0, SeekOrigin.Begin);
                obj = binaryFormatter.Deserialize(memBuffer);
                memBuffer.Close();
            }
            catch (SerializationException serException)
            {
                // A SerializationException is turned into TypeNotFoundException with the resource
                // text and the formatter's message; the loadPropertyTable overloads that catch
                // TypeNotFoundException rethrow it without wrapping.
                throw new TypeNotFoundException(this.resourceManager.GetString("MESSAGE_EXCEPTION_TypeNotFound") + "\n\n" + serException.Message, serException);
            }
            catch (Exception e)
            {
                Exception ee = new Exception("DataBaseBroker.deSerialize: " + e.Message, e);
                projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            return obj;
        }

        private void initializeProjectLevelConnection()
        {
            // The string is rebuilt first so that the comparison below sees the current server,
            // project, login and pooling settings.
            setProjectConnectionString();
            if (this.projectConnection == null)
                this.projectConnection = new SqlConnection(this.projectConnectionString);

            // ADO.NET does not allow ConnectionString to change on an open connection, so the
            // connection is closed before its string is compared and replaced.
            if (this.projectConnection.State == ConnectionState.Open)
                this.projectConnection.Close();

            if (this.projectConnection.ConnectionString != this.projectConnectionString)
                this.projectConnection.ConnectionString = this.projectConnectionString;
        }

        private void initializeServerLevelConnection(string server)
        {
            setServerConnectionString(server);

            // RestoreToDefaults leaves DBConnection null, so the first server-level call
            // afterwards creates the instance here; the callers take their lock only after this
            // point when the field was null.
            if (this.DBConnection == null)
                this.DBConnection = new SqlConnection(this.serverConnectionString);

            if (this.DBConnection.State == ConnectionState.Open)
                this.DBConnection.Close();

            if (this.DBConnection.ConnectionString != this.serverConnectionString)
                this.DBConnection.ConnectionString = this.serverConnectionString;
        }

        /// <summary>
        /// This method sets the connection string used when connecting to the actual project, server and
        /// database.
        /// If the TrustedConnection is false, the configured user name and password are used
        /// for log in against SQL Server.
        /// </summary>
        internal void setProjectConnectionString()
        {
            // A missing server, project, user name or password is reported through
            // generateErrorMessage, but the method does not return there and still builds the
            // string with the empty value.
            if (this.projectDataServer.SelectedServer == null || this.projectDataServer.SelectedServer == "")
            {
                this.projectDataServer.generateErrorMessage(
                new ArgumentNullException("DataBaseBroker.setProjectConnectionString. " + projectDataServer.resourceManager.GetString("EXCEPTION_ServerNull")));
            }
            if (projectDataServer.SelectedProjectDataBase == null || projectDataServer.SelectedProjectDataBase == "")
            {
                projectDataServer.generateErrorMessage(new ArgumentNullException("DataBaseBroker.setProjectConnectionString. " + projectDataServer.resourceManager.GetString("EXCEPTION_ProjectNull")));
            }

            // Example with server "SRV", project "P", trusted login and pooling off: "Data
            // Source=SRV;Initial Catalog=" + Prefix + "P;Integrated Security=SSPI;pooling=false;".
            // Unlike getConnectionString, the prefix is always prepended here and no connect
            // timeout is added.
            this.projectConnectionString = "Data Source=" +
                this.projectDataServer.SelectedServer +
                ";Initial Catalog=" + this.projectDataServer.Prefix + this.projectDataServer.SelectedProjectDataBase + ";";
            if (this.TrustedConnection)
            {
                this.projectConnectionString += "Integrated Security=SSPI;";
            }
            else
            {
                if (projectDataServer.UserName == null || projectDataServer.UserName == "")
                {
                    projectDataServer.generateErrorMessage(new ArgumentNullException("DataBaseBroker.setProjectConnectionString. " + projectDataServer.resourceManager.GetString("EXCEPTION_UserNameNull")));
                }
                // The password is looked up per server name, once for each null or empty check and
                // once more for the string itself.
                if (projectDataServer.GetPassWord(projectDataServer.SelectedServer) == null || projectDataServer.GetPassWord(projectDataServer.SelectedServer) == "")
                {
                    projectDataServer.generateErrorMessage(new ArgumentNullException("DataBaseBroker.setProjectConnectionString. " + projectDataServer.resourceManager.GetString("EXCEPTION_PassWordNull")));
                }

                this.projectConnectionString += "Integrated Security=false;User ID=" + projectDataServer.UserName + ";Password=" + projectDataServer.GetPassWord(projectDataServer.SelectedServer) + ";";
            }
            // With pooling on, the lifetime in seconds limits how long a pooled connection is
            // reused; with it off, every Open creates a new physical connection.
            if (this.Pooling)
            {
                this.projectConnectionString += "Connection Lifetime=" + this.PoolingLifeTime + ";pooling=true;";
            }
            else
            {
                this.projectConnectionString += "pooling=false;";
            }
        }

        private PropertySpec setPropertySpec(SqlDataReader sde)
        {
            // Turns one property-spec row into a PropertySpec: column 1 is the name, 2 the type
            // name, 3 the serialized PropertySpecValues, 4 the category, 5 the display name, 6 the
            // description, 7 the editor type and 8 the converter type. Columns 4 to 8 may be NULL
            // and are then left unset.
            PropertySpec spec = new PropertySpec(
                sde.GetString(1),
                sde.GetString(2));

            // DEFAULTSTRUCTURE is marked not browsable so property grids do not show it.
            if (spec.Name == "DEFAULTSTRUCTURE")
            {
                spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
            }

            if (!sde.IsDBNull(4))
            {
                spec.Category = sde.GetString(4);
                if (spec.Category == "SupportedStructures")
                {
                    // For the SupportedStructures category, column 3 is deserialized and its
                    // CurrentValue cast to a structure type, which is added to
                    // dbSupportedStructures once and hidden from the grid.
                    DRAVEVIO.PCM.Data.EnumTypes.DataStructureType dataStructureType = (DRAVEVIO.PCM.Data.EnumTypes.DataStructureType)((PropertySpecValues)this.deSerialize((byte[])sde.GetSqlBinary(3))).CurrentValue;
                    if (!dbSupportedStructures.Contains(dataStructureType))
                    {
                        dbSupportedStructures.Add(dataStructureType);
                    }
                    spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
                }
            }
            if (!sde.IsDBNull(5))
            {
                spec.DisplayName = sde.GetString(5);
            }
            if (!sde.IsDBNull(6))
            {
                spec.Description = sde.GetString(6);
            }
            if (!sde.IsDBNull(7))
            {
                spec.EditorTypeName = sde.GetString(7);
            }
            if (!sde.IsDBNull(8))
            {
                spec.ConverterTypeName = sde.GetString(8);
            }
            return spec;
        }

        /// <summary>
        /// Private method which builds the server connection string. This is the same as the
        /// project connection string, except it doesnt have a database to connect to.
        /// </summary>
        /// <param name="server">The name of the server for the connection string.</param>
        private void setServerConnectionString(string server)
        {
            // No Initial Catalog is given, so the connection opens the login's default database;
            // pooling is always off here, whatever Pooling is set to, and no connect timeout is
            // added.
            if (server == null)
                throw new ArgumentNullException(
                    "DataBaseBroker.setServerConnectionString(): " + projectDataServer.resourceManager.GetString("EXCEPTION_ServerNull"));

            if (this.TrustedConnection)
            {
                // Create the connectionstring
                this.serverConnectionString = "Integrated Security=SSPI;Data Source=" + server + ";pooling=false;";
            }
            else
            {
                this.serverConnectionString = "Integrated Security=false;User ID=" + this.projectDataServer.UserName + ";Password=" + this.projectDataServer.GetPassWord(server) + ";Data Source=" +	server + ";pooling=false;";
            }
        }

        private ArrayList structuresStringToArrayList(string structuresFromDatabase)
        {
            // InStructures holds integer structure codes each followed by a comma: "1,3," splits
            // into "1", "3" and a trailing empty part, which is skipped, giving the types with
            // values 1 and 3. A non-numeric part makes int.Parse throw FormatException, and a null
            // input throws before splitting.
            char[] separator = { ',' };
            ArrayList structuresArrayList = new ArrayList();

            string[] structuresStringArray = structuresFromDatabase.Split(separator);
            for (int structuresStringArrayIndex = 0; structuresStringArrayIndex < structuresStringArray.Length; structuresStringArrayIndex++)
            {
                if (structuresStringArray[structuresStringArrayIndex] != "")
                {
                    structuresArrayList.Add((DataStructureType)int.Parse(structuresStringArray[structuresStringArrayIndex]));
                }
            }
            return structuresArrayList;
        }

        internal System.Version GetProjectVersion(string server, string database)
        {
            SqlCommand cmd = SqlCommandBuilder.GETPROJECTVERSION();
            SqlConnection conn = new SqlConnection(this.getConnectionString(server, database, false));
            object projectVersion = null;
            if (!database.StartsWith(this.projectDataServer.Prefix))
                database = projectDataServer.addPrefixToProjectName(database);

            try
            {
                cmd.Connection = conn;
                conn.Open();
                projectVersion = cmd.ExecuteScalar();
            }
            catch (SqlException e)
            {
                Exception ee = new Exception("DatabaseBroker.GetProjectVersion(): " + e.Message + " (" + e.Number + ")", e);
                // Reported only as a debug message, unlike most handlers here that go through
                // generateErrorMessage, and the same SqlException object is rethrown.
                projectDataServer.generateGeneralMessage(ee.Message, MessageCategory.Debug);
                throw e;
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                    conn.Close();
            }
            if (projectVersion != null && projectVersion != DBNull.Value)
            {
                return new System.Version((string)projectVersion);
            }
            return null;
        }

        internal void SetRootPropertyValue(DataStructureObject rootDso, string tableName, string specName, object newValue, string server, string project)
        {
            try
            {
                // Reads the table through the four-argument loadPropertyTable on its own
                // connection, sets the value by spec name, and writes the whole table back with
                // the root's owner as partition; the read and the write each open and close a
                // separate connection for server and project.
                PropertyTable propertyTable = this.loadPropertyTable(rootDso, tableName, server, project);
                propertyTable[specName] = newValue;
                SqlCommand cmd = SqlCommandBuilder.UPDATEPROPERTYTABLE(propertyTable, rootDso.Owner);
                this.ExecuteDBLevelStatement(cmd, server, project);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Bulk execution of an input file.
        /// Filenam must be a full path and be accessible by the SQL Server.
        /// </summary>
        /// <param name="server">name of server/instance</param>
        /// <param name="project">project name, not including the prefix</param>
        /// <param name="fileName">full path to the file to import</param>
        /// <param name="tableName">sql server table to insert the values to</param>
        internal void ImportTable(string server, string project, string fileName, string tableName)
        {
            SqlConnection conn = null;
            try
            {
                // The two-argument getConnectionString also stores the built string in
                // projectConnectionString, so importing into another project redirects later
                // immediate-connection work to that project.
                conn = new SqlConnection(this.getConnectionString(server, project));
                conn.Open();
                SqlCommand cmd = SqlCommandBuilder.BULKINSERT(project, tableName, fileName);
                cmd.Connection = conn;
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception e)
            {
                Exception ee = new Exception("DataBaseBroker.ExecuteServerLevelStatement(): " + e.Message, e);
                this.projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                if (conn != null && conn.State == ConnectionState.Open)
                    conn.Close();
            }
        }

        /// <summary>
        /// This method executes Sql statements that affect the database environement
        /// itself. It does not execute on the project database. 
        /// </summary>
        /// <param name="command">A predefined SqlCommand</param>
        /// <param name="server">The actual SqlServer server where the statement should be executed.</param>
        internal void ExecuteServerLevelStatement(SqlCommand command, string server)
        {
            try
            {
                // When DBConnection exists the lock is taken on it before it is reinitialized;
                // when it is null, initializeServerLevelConnection creates it and the lock is
                // taken afterwards. Either way exactly one Monitor.Enter pairs with the Exit in
                // finally, on the same instance.
                bool lockTaken = true;
                if (this.DBConnection != null) // in case DataBaseBroker is shared, DBConnection cannot be deleted in RestoreToDefaults
                {
                    lockTaken = false;
                    Monitor.Enter(this.DBConnection);
                }
                initializeServerLevelConnection(server);
                if (lockTaken)
                    Monitor.Enter(this.DBConnection);
                command.Connection = this.DBConnection;
                DBConnection.Open();
                command.ExecuteNonQuery();
            }
            catch (SqlException sqlException)
            {
                // For these two error numbers the handler enables "xp_cmdshell" through the server
                // configuration commands, run on the same still-open connection, then removes
                // everything up to and including the first ";" from the command text and runs the
                // rest; "X; Y" is retried as " Y". A failure of the retry is thrown as it is.
                if (sqlException.Number == 15010 || // changed to integrate RENAME PROJECT
                    sqlException.Number == 15281)
                {
                    try
                    {
                        SqlCommand[] cmds = SqlCommandBuilder.CHANGESERVERCONFIGURATION("xp_cmdshell", 1).ToArray();
                        foreach (SqlCommand cmd in cmds)
                        {
                            cmd.Connection = this.DBConnection;
                            cmd.ExecuteNonQuery();
                        }
                        command.CommandText = command.CommandText.Remove(0, command.CommandText.IndexOf(";") + 1);
                        command.Connection = DBConnection;
                        command.ExecuteNonQuery();
                    }
                    catch (SqlException e)
                    {
                        throw e;
                    }
                }
                else if (sqlException.Number == 602) // xp_cmdshel exits with -1 for copy object
                {
                    // Error 602 goes straight back to the caller without being reported through
                    // generateErrorMessage.
                    throw sqlException;
                }
                else
                {
                    Exception ee = new Exception("DataBaseBroker.ExecuteServerLevelStatement(): " + sqlException.Message, sqlException);
                    this.projectDataServer.generateErrorMessage(ee);
                    throw sqlException;
                }
            }
            catch (Exception e)
            {
                Exception ee = new Exception("DataBaseBroker.ExecuteServerLevelStatement(): " + e.Message, e);
                projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                // The connection is closed before the lock is released, so the next thread to take
                // the lock always finds it closed and able to take a new connection string.
                if (this.DBConnection != null && this.DBConnection.State == ConnectionState.Open)
                    this.DBConnection.Close();
                Monitor.Exit(this.DBConnection);
            }
        }

        /// <summary>
        /// This method executes Sql statements that affect the project database.
        /// This method does not return any resultset, it's for insert, updates, deletes and DDL statements.
        /// </summary>
        /// <param name="command">the SqlCommand</param>
        internal void ExecuteDBLevelStatement(SqlCommand command)
        {
            try
            {
                // The shared connection stays open after the statement; immediateConnUsed = 1 in
                // finally means CloseUnusedConnections closes it on its third call without further
                // use.
                lock (this.immediateConn)
                {
                    if (this.immediateConn.State != ConnectionState.Open)
                    {
                        // The string is assigned only while the connection is closed; if
                        // projectConnectionString changed since the last open, an already open
                        // connection keeps talking to its old database until it is closed.
                        this.immediateConn.ConnectionString = this.projectConnectionString;
                        this.immediateConn.Open();
                    }
                    command.Connection = this.immediateConn;
                    command.ExecuteNonQuery();
                }
            }
            catch (SqlException sqlException)
            {
                Exception ee = new Exception("DatabaseBroker.ExecuteDBLevelStatement(): " + sqlException.Message + " (" + sqlException.Number + ")", sqlException);
                projectDataServer.generateErrorMessage(ee);
                throw sqlException;
            }
            finally
            {
                this.immediateConnUsed = 1;
            }
        }

        /// <summary>
        /// This method executes Sql statements that affect the project database.
        /// This method does not return any resultset, it's for insert, updates, deletes and DDL statements.
        /// </summary>
        /// <param name="command">the SqlCommand</param>
        internal void ExecuteDBLevelStatement(SqlCommand command, string server, string project)
        {
            // Opens a dedicated connection for the given server and project and closes it in
            // finally; the false flag keeps projectConnectionString unchanged, so the shared
            // connections are unaffected.
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = this.getConnectionString(server, project, false);
                conn.Open();
                command.Connection = conn;
                command.ExecuteNonQuery();
            }
            catch (SqlException sqlException)
            {
                Exception ee = new Exception("DatabaseBroker.ExecuteDBLevelStatement(): " + sqlException.Message + " (" + sqlException.Number + ")", sqlException);
                projectDataServer.generateErrorMessage(ee);
                throw sqlException;
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                    conn.Close();
            }
            return;
        }

        /// <summary>
        /// This method executes Sql statements that affect the project database.
        /// This method returns a resultset.
        /// </summary>
        /// <param name="command">the SqlCommand</param>
        /// <returns>A dataset that was created during the processing of the SqlCommand.</returns>
        internal DataSet ExecuteDBLevelQuery(SqlCommand command)
        {
            DataSet dataSet = new DataSet();
            // The adapter is built on the command before its Connection is set, which is allowed
            // because Fill only needs it when it runs; on an already open connection, Fill leaves
            // it open afterwards.
            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(command);
            try
            {
                lock (this.immediateConn)
                {
                    if (this.immediateConn.State != System.Data.ConnectionState.Open)
                    {
                        this.immediateConn.ConnectionString = this.projectConnectionString;
                        this.immediateConn.Open();
                    }
                    command.Connection = this.immediateConn;
                    sqlDataAdapter.Fill(dataSet);
                }
            }
            catch (SqlException sqlException)
            {
                Exception ee = new Exception("DatabaseBroker.ExecuteDBLevelQuery(): " + sqlException.Message + " (" + sqlException.Number + ")", sqlException);
                projectDataServer.generateErrorMessage(ee);
                throw sqlException;
            }
            finally
            {
                this.immediateConnUsed = 1;
            }
            return dataSet;
        }

        /// <summary>
        /// This method executes a Sql statement on the project database and returns
        /// the first column of the first row of the resultset.
        /// </summary>
        /// <param name="command">the SqlCommand</param>
        internal object ExecuteDBLevelScalarQuery(SqlCommand command)
        {
            object result = null;
            try
            {
                // Same pattern as ExecuteDBLevelStatement: the lock on the shared connection is
                // held for the whole query, so concurrent callers run one after another on it.
                lock (this.immediateConn)
                {
                    if (this.immediateConn.State != ConnectionState.Open)
                    {
                        immediateConn.ConnectionString = this.projectConnectionString;
                        this.immediateConn.Open();
                    }
                    command.Connection = this.immediateConn;
                    result = command.ExecuteScalar();
                }
            }
            catch (SqlException sqlException)
            {
                Exception ee = new Exception("DatabaseBroker.ExecuteDBLevelStatement(): " + sqlException.Message + " (" + sqlException.Number + ")", sqlException);
                // The failure is logged only at debug level, with a message naming
                // ExecuteDBLevelStatement, and the same SqlException object is rethrown.
                this.projectDataServer.generateGeneralMessage(ee.Message, MessageCategory.Debug);
                throw sqlException;
            }
            finally
            {
                this.immediateConnUsed = 1;
            }
            return result;
        }

        /// <summary>
        /// This method executes a command in the database to get the db files location from the server.
        /// </summary>
        internal string GetSQLServerDataLocation(string server)
        {
            // Takes the path in the first column of the first row and returns its folder with a
            // trailing backslash, so "D:\Data\x.mdf" gives "D:\Data\"; with no rows the result
            // stays null.
            SqlDataReader reader = null;
            string dataFileLocation = null;
            SqlCommand cmd = SqlCommandBuilder.GETDATALOCATION();
            try
            {
                bool lockTaken = true;
                if (this.DBConnection != null) // in case DataBaseBroker is shared, DBConnection cannot be deleted in RestoreToDefaults
                {
                    lockTaken = false;
                    Monitor.Enter(this.DBConnection);
                }
                initializeServerLevelConnection(server);
                if (lockTaken)
                    Monitor.Enter(this.DBConnection);
                cmd.Connection = this.DBConnection;
                DBConnection.Open();
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    dataFileLocation = Path.GetDirectoryName(reader.GetString(0)) + "\\";
                }
                DBConnection.Close();
            }
            catch (SqlException e)
            {
                Exception ee = new Exception("DataBaseBroker.GetSQLServerDataLocation(): " + e.Message, e);
                projectDataServer.generateErrorMessage(ee);
                throw e;
            }
            catch (Exception e)
            {
                Exception ee = new Exception("DataBaseBroker.GetSQLServerDataLocation(): " + e.Message, e);
                projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (this.DBConnection != null && this.DBConnection.State == ConnectionState.Open)
                    this.DBConnection.Close();
                Monitor.Exit(this.DBConnection);
            }
            return dataFileLocation;
        }

        internal void InitializeDataBaseBroker(ProjectDataServer projectDataServer)
        {
            // projectDataServer must be set before LoadPCMSupportedStructures runs, because that
            // method writes defaultStructure and reports errors through it.
            this.commandPool = projectDataServer.GetCommandPool();
            this.projectDataServer = projectDataServer;
            this.LoadPCMSupportedStructures(projectDataServer.configxmlpath);
        }

        internal void MoveObject(IDataStructureObject objectToBeMoved, IDataStructureObject targetParentObject, DataStructureType structureType)
        {
            // The connection uses projectConnectionString as it stands, so it must already point
            // at the selected project. The owners of the moved object and of the target parent
            // pick one of three handled cases; any other pair, such as moving from the master
            // partition into a partition, reaches the "Not allowed!" exception.
            SqlConnection conn = new SqlConnection(this.projectConnectionString);
            string partitionFrom = this.GetOwner(objectToBeMoved.GuidValue);
            string partitionTo = this.GetOwner(targetParentObject.GuidValue);
            try
            {
                // Move within the master partition
                if (partitionFrom.Equals(string.Empty) && partitionTo.Equals(string.Empty))
                {
                    // Case one, both in the master partition: the lineage of the moved object is
                    // the prefix shared by its whole subtree, so every row of that subtree is read
                    // and rewritten below the target before the parent link is switched.
                    SqlCommand cmd = SqlCommandBuilder.GETLINEAGE(objectToBeMoved.GuidValue, structureType.ToString(), partitionFrom);
                    cmd.Connection = conn;
                    conn.Open();

                    string lineage = (string)cmd.ExecuteScalar();

                    DataSet dSet = new DataSet("ChildData");
                    SqlDataAdapter adapter = new SqlDataAdapter();

                    cmd = SqlCommandBuilder.GETSTRUCTURE(structureType.ToString(), partitionFrom, lineage, true); cmd.Connection = conn;
                    adapter.SelectCommand = cmd;
                    // Update one object at a time in structure
                    adapter.Fill(dSet);
                    int nbrOfObjects = dSet.Tables[0].Rows.Count;
                    DataTable struc = dSet.Tables[0];
                    // GetLineage returns the next free child lineage under the target parent: if
                    // its last child is "./001/004/003/", the result is "./001/004/004/".
                    string targetLineage = this.GetLineage(targetParentObject.GuidValue, structureType.ToString(), partitionTo);
                    // need to update lineage also
                    cmd = SqlCommandBuilder.UPDATELINEAGE(structureType.ToString(), partitionTo, null, null);

                    cmd.Connection = conn;
                    for (int i = 0; i < nbrOfObjects; i++)
                    {
                        DataRow row = struc.Rows[i];
                        row.BeginEdit();
                        // Example: moving "./001/002/" to the target slot "./001/004/004/" turns a
                        // child "./001/002/001/" into "./001/004/004/001/". string.Replace changes
                        // every occurrence of the old lineage in the string, not only the leading
                        // one.
                        row["Lineage"] = row["Lineage"].ToString().Replace(lineage, targetLineage);
                        row.EndEdit();
                        // UPDATELINEAGE was built once with null values; its first two parameters
                        // are refilled for each row with the ObjectID and the rewritten lineage,
                        // and progress is reported after each row.
                        cmd.Parameters[0].Value = row["ObjectID"];
                        cmd.Parameters[1].Value = row["Lineage"];
                        cmd.ExecuteNonQuery();
                        this.projectDataServer.childObjectMoved(i, nbrOfObjects, string.Empty);
                    }
                    cmd.Connection = null;
                    // The parent link is switched last, after all lineages, using the guid and
                    // owner of the old parent and both partition names.
                    cmd = SqlCommandBuilder.UPDATEPARENT(objectToBeMoved.GuidValue, targetParentObject.GuidValue, objectToBeMoved.GetParent(structureType).GuidValue, structureType, targetLineage, partitionTo, ((DataStructureObject)objectToBeMoved.GetParent(structureType)).Owner, partitionFrom);
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                }
                else if (partitionFrom.Equals(objectToBeMoved.GuidValue) && partitionTo.Equals(string.Empty))
                {
                    // Case two, the moved object is itself a partition root and the target is in
                    // the master partition: only its own node gets a new lineage and parent, and
                    // the rows inside its partition are left as they are.
                    SqlCommand cmd = SqlCommandBuilder.GETLINEAGE(objectToBeMoved.GuidValue, structureType.ToString(), partitionTo);
                    cmd.Connection = conn;
                    conn.Open();
                    string lineage = (string)cmd.ExecuteScalar();
                    DataTable tableBorder = new DataTable("BorderObjects");
                    SqlDataAdapter adapter = new SqlDataAdapter();
                    cmd = SqlCommandBuilder.GETBORDEROBJECTS(structureType.ToString(), partitionFrom, lineage, true); cmd.Connection = conn;
                    adapter.SelectCommand = cmd;
                    adapter.Fill(tableBorder);
                    string targetLineage = this.GetLineage(targetParentObject.GuidValue, structureType.ToString(), partitionTo);
                    cmd = SqlCommandBuilder.UPDATELINEAGE(structureType.ToString(), partitionTo, objectToBeMoved.GuidValue, targetLineage);
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                    cmd = SqlCommandBuilder.UPDATEPARENT(objectToBeMoved.GuidValue, targetParentObject.GuidValue, objectToBeMoved.GetParent(structureType).GuidValue, structureType, targetLineage, partitionTo, ((DataStructureObject)objectToBeMoved.GetParent(structureType)).Owner, partitionFrom);
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                }
                else if (!partitionFrom.Equals(string.Empty) && !partitionFrom.Equals(objectToBeMoved.GuidValue) && !partitionTo.Equals(string.Empty) && !partitionTo.Equals(objectToBeMoved.GuidValue))
                {
                    // Case three, both owners are partitions other than the moved object: the
                    // moved object is an inner node of one partition going below a node of another
                    // or the same partition, and the whole subtree is rewritten.
                    SqlCommand cmd = SqlCommandBuilder.GETLINEAGE(objectToBeMoved.GuidValue, structureType.ToString(), partitionFrom);
                    cmd.Connection = conn;
                    conn.Open();

                    string lineage = (string)cmd.ExecuteScalar();

                    DataSet dSet = new DataSet("ChildData");
                    SqlDataAdapter adapter = new SqlDataAdapter();

                    cmd = SqlCommandBuilder.GETSTRUCTURE(structureType.ToString(), partitionFrom, lineage, true); cmd.Connection = conn;
                    adapter.SelectCommand = cmd;
                    adapter.Fill(dSet);
                    int nbrOfObjects = dSet.Tables[0].Rows.Count;
                    DataTable struc = dSet.Tables[0];
                    // change ownership after move
                    string targetLineage = this.GetLineage(targetParentObject.GuidValue, structureType.ToString(), partitionTo);

                    // This UPDATEPARENT overload runs once with values built in, covering the
                    // moved object, and the same command is then reused with its ParentID,
                    // ObjectID and Lineage parameters set for each further row.
                    SqlCommand updateCmd = SqlCommandBuilder.UPDATEPARENT(objectToBeMoved.GuidValue, targetParentObject.GuidValue, structureType, targetLineage, partitionTo, partitionFrom);
                    updateCmd.Connection = conn;
                    updateCmd.ExecuteNonQuery();
                    // one object at a time
                    for (int i = 1; i < nbrOfObjects; i++)
                    {
                        // The loop starts at row 1 because row 0 is taken to be the moved object,
                        // already handled by the first execution, so GETSTRUCTURE is expected to
                        // return the subtree root first.
                        DataRow row = struc.Rows[i];
                        row.BeginEdit();
                        row["Lineage"] = row["Lineage"].ToString().Replace(lineage, targetLineage);
                        row.EndEdit();
                        updateCmd.Parameters[0].Value = row["ParentID"];
                        updateCmd.Parameters[1].Value = row["ObjectID"];
                        updateCmd.Parameters[2].Value = row["Lineage"];
                        updateCmd.ExecuteNonQuery();
                        this.projectDataServer.childObjectMoved(i, nbrOfObjects, string.Empty);
                    }
                    updateCmd.Connection = null;

                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    throw new Exception("Not allowed!");
                }
            }
            catch (Exception e)
            {
                // Every failure, including the "Not allowed!" case, is rethrown wrapped with a
                // "Move object:" prefix and the original as inner exception.
                throw new Exception("Move object: " + e.Message, e);
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn = null;
            }
        }

        /// <summary>
        /// Copies an object together with its children in the given structure below a new parent.
        /// </summary>
        /// <returns>The guid of the copy of the top object.</returns>
        internal string CopyObject(string guid, string ParentID, DataStructureType structure, bool isRecursive, string pNewNsoGuid)
        {
            // A partition root (guid equal to its owner) starts a new partition for its copy,
            // whose tables and procedures are created here. A source in the master partition also
            // copies the partitions hanging below it, through recursive calls made after its own
            // rows are inserted. The guid of the top copy is returned.
            string newObjetcGuid = null;
            string current = guid;
            string parentLineage = string.Empty;

            string newid = string.Empty;
            string oldLin = string.Empty;
            string newLin = string.Empty;
            string rootLineage = string.Empty;
            #region conditionalCopy
            //  First get the owner of ParentID and original id's
            string currentOwner = GetOwner(guid);
            string ParentIdOwner = GetOwner(ParentID);
            #endregion

            int nbrOfObjects, i, j;
            SqlCommand cmd;
            SqlDataAdapter adapter;
            DataRow objRow, sDrow;
            DataSet dSet;
            string newNSOGuid = null;
            #region parameters
            // These parameter objects are shared by the three insert commands and refilled for
            // every row, so each command sees the current row's values when it executes.
            SqlParameter param1 = new SqlParameter("@ObjectID", SqlDbType.VarChar, 100);
            SqlParameter param2 = new SqlParameter("@ObjectType", SqlDbType.Int);
            SqlParameter param3 = new SqlParameter("@genericAttr", SqlDbType.VarChar, 500);
            SqlParameter param4 = new SqlParameter("@Server", SqlDbType.VarChar, 50);
            SqlParameter param5 = new SqlParameter("@CreateDate", SqlDbType.DateTime);
            SqlParameter param6 = new SqlParameter("@Caption", SqlDbType.NVarChar, 100);
            SqlParameter param7 = new SqlParameter("@InStructures", SqlDbType.VarChar, 100);
            SqlParameter param8 = new SqlParameter("@ParentID", SqlDbType.VarChar, 100);
            SqlParameter param9 = new SqlParameter("@ObjectID", SqlDbType.VarChar, 100);
            SqlParameter param10 = new SqlParameter("@Lineage", SqlDbType.VarChar, 100);
            SqlParameter param11 = new SqlParameter("@PropertyTableName", SqlDbType.VarChar, 100);
            SqlParameter param12 = new SqlParameter("@Image", SqlDbType.Image);
            SqlParameter param13 = new SqlParameter("@ObjectID", SqlDbType.VarChar, 100);
            #endregion

            ArrayList structurces = new ArrayList();

            // RestoreToDefaults may have set the copy connection to null.
            if (copyConnection == null)
                copyConnection = new SqlConnection();
            lock (this.copyDeleteSemaphore)
            {
                try
                {
                    #region initialize new guids etc
                    adapter = new SqlDataAdapter();
                    dSet = new DataSet("BaseData");

                    // Only the outermost call computes the total for the progress events;
                    // recursive calls keep adding to objectCounter against that same total.
                    if (!isRecursive)
                        objectCount = this.getChildCount(guid, structure);

                    if (copyConnection.State != System.Data.ConnectionState.Open)
                    {
                        this.copyConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                        this.copyConnection.Open();
                    }
                    // parentLineage is the lineage of the object being copied; counting the rows
                    // that start with it gives the number of objects announced to
                    // objectLoadBeginEvent.
                    cmd = SqlCommandBuilder.GETLINEAGE(guid, structure.ToString(), currentOwner);
                    cmd.Connection = this.copyConnection;
                    parentLineage = cmd.ExecuteScalar().ToString();
                    cmd.CommandText = "Select count(*) from [" + structure.ToString() + currentOwner + "] Where lineage like @LineagePrefix + '%'";
                    cmd.Parameters.AddWithValue("@LineagePrefix", parentLineage);
                    int objectsToCopy = (int)cmd.ExecuteScalar();

                    // The NSO guid the new parent holds for this structure; it becomes the parent
                    // NSO reported for the top copy in copyPostEvent.
                    cmd = SqlCommandBuilder.GETNSOGUIDS(ParentID, ParentIdOwner);
                    cmd.Connection = this.copyConnection;
                    object nsoGuidsFromStructure = cmd.ExecuteScalar();
                    if (nsoGuidsFromStructure != null && nsoGuidsFromStructure != DBNull.Value)
                    {
                        newNSOGuid = this.nsoGuidFromGenericAttr(nsoGuidsFromStructure.ToString(), structure);
                    }
                    // A partition root's copy becomes the root of a fresh partition whose lineage
                    // starts at "./001/"; any other copy takes the next free child lineage under
                    // the new parent.
                    if (guid.Equals(currentOwner))
                    {
                        newLin = oldLin = "./001/";
                    }
                    else
                    {
                        newLin = oldLin = this.GetLineage(ParentID, structure.ToString(), ParentIdOwner);
                    }
                    #endregion
                    projectDataServer.objectLoadBeginEvent(objectsToCopy);

                    // Setup the command
                    cmd = new SqlCommand("spGet" + structure.ToString() + currentOwner + "Data");
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(param1);
                    cmd.Connection = this.copyConnection;

                    // Set the value of the parameters
                    param1.Value = current;
                    adapter.SelectCommand = cmd;
                    // The per-owner stored procedure fills two tables: the subtree's structure
                    // rows, read below through ObjectID, ParentID, Lineage, GenericAttr,
                    // ObjectType, Caption, Server and InStructures, and the property-table rows,
                    // read through ObjectID, PropertyTableName and Value.
                    adapter.Fill(dSet);
                    // A SqlParameter can belong to only one parameter collection at a time, so the
                    // fetch command's collection is cleared before param1 is added to the object
                    // insert command.
                    cmd.Parameters.Clear();
                }
                catch (Exception e)
                {
                    // Setup failures close the copy connection and are rethrown as a new exception
                    // carrying the message with an "(Init)" marker.
                    if (this.copyConnection.State == ConnectionState.Open)
                        this.copyConnection.Close();
                    throw new Exception(
                        "DatabaseBroker.CopyObject(Init): " + e.Message);
                }

                // Start copying into the database
                try
                {
                    #region collect parents of the border objects
                    Dictionary<string, string> newGuids = new Dictionary<string, string>();
                    // For a master-partition source, the parents of border objects (children
                    // stored in other partitions) are collected first, so their new guids can be
                    // recorded while renaming and the border subtrees copied under them at the
                    // end.
                    if (currentOwner.Equals(string.Empty))
                    {
                        DataTable borderObjects = new DataTable("BorderObjects");
                        cmd = SqlCommandBuilder.GETBORDEROBJECTS(structure.ToString(), currentOwner, parentLineage, false);
                        cmd.Connection = this.copyConnection;
                        adapter.SelectCommand = cmd;
                        adapter.Fill(borderObjects);
                        foreach (DataRow borderRow in borderObjects.Rows)
                        {
                            if (!newGuids.ContainsKey(borderRow["ParentID"].ToString()))
                                newGuids.Add(borderRow["ParentID"].ToString(), null);
                        }
                    }
                    #endregion
                    #region update identities in datasets
                    nbrOfObjects = dSet.Tables[0].Rows.Count;
                    if (nbrOfObjects > 0)
                    {
                        // The top row is re-parented to the target, and its original lineage is
                        // kept as the prefix to be replaced in every row of the subtree.
                        objRow = dSet.Tables[0].Rows[0];
                        objRow.BeginEdit();
                        objRow["ParentID"] = ParentID;
                        rootLineage = objRow["Lineage"].ToString();
                        objRow.EndEdit();
                    }
                    // Each object gets a fresh guid; the first one generated is the guid of the
                    // top copy and becomes the return value.
                    newid = Guid.NewGuid().ToString();

                    newObjetcGuid = newid;
                    string[] originalGuids = new string[nbrOfObjects];

                    for (i = 0; i < nbrOfObjects; i++)
                    {
                        // Renaming walks the rows in order: row i gets a fresh guid, then the rows
                        // from i on are scanned while their lineage still contains row i's old
                        // lineage, i.e. its subtree, and the old guid is replaced by the new one
                        // in their ParentID. The scan stops at the first row outside the subtree,
                        // so the rows must arrive in lineage order with each subtree contiguous.
                        j = i;
                        objRow = dSet.Tables[0].Rows[i];
                        originalGuids[i] = current = objRow["ObjectID"].ToString();

                        if (currentOwner.Equals(string.Empty) && newGuids.ContainsKey(current))
                            newGuids[current] = newid;

                        oldLin = objRow["Lineage"].ToString();
                        objRow.BeginEdit();
                        objRow["ObjectID"] = newid;
                        objRow.EndEdit();

                        for (; j < nbrOfObjects; j++)
                        {
                            sDrow = dSet.Tables[0].Rows[j];
                            if (sDrow["Lineage"].ToString().IndexOf(oldLin) == -1)
                            {
                                j = nbrOfObjects;
                            }
                            else
                            {
                                sDrow.BeginEdit();
                                // Example: rootLineage "./001/002/" and newLin "./001/005/" turn
                                // "./001/002/001/003/" into "./001/005/001/003/". After the first
                                // pass no row contains rootLineage any more, so later passes only
                                // change ParentID.
                                sDrow["Lineage"] = sDrow["Lineage"].ToString().Replace(rootLineage, newLin);
                                sDrow["ParentID"] = sDrow["ParentID"].ToString().Replace(current, newid);
                                sDrow.EndEdit();
                            }
                        }
                        // Generate new guid
                        newid = Guid.NewGuid().ToString();
                    }
                    #endregion

                    // Insert the data into the right partition of the database
                    string partitionStart;
                    // partitionStart names the partition the copies are written to: the new guid
                    // of the top copy when a new partition starts, otherwise the owner of the new
                    // parent, which is "" for the master partition.
                    if (guid.Equals(currentOwner))
                    {
                        partitionStart = dSet.Tables[0].Rows[0]["ObjectID"].ToString();
                    }
                    else
                    {
                        partitionStart = GetOwner(ParentID);
                    }
                    SqlCommand copyInObjectsCmd = new SqlCommand("spCopyObjects" + partitionStart);
                    SqlCommand copyInPropertyTablesCmd = new SqlCommand("spCopyPropertyTables" + partitionStart);
                    SqlCommand copyStructurecmd = new SqlCommand("spCopy" + structure.ToString() + partitionStart);

                    copyStructurecmd.CommandType = CommandType.StoredProcedure;
                    copyInPropertyTablesCmd.CommandType = CommandType.StoredProcedure;
                    copyInObjectsCmd.CommandType = CommandType.StoredProcedure;

                    copyInObjectsCmd.Connection = this.copyConnection;
                    copyInPropertyTablesCmd.Connection = this.copyConnection;
                    copyStructurecmd.Connection = this.copyConnection;

                    copyInObjectsCmd.Parameters.Clear();
                    copyInObjectsCmd.Parameters.Add(param1);
                    copyInObjectsCmd.Parameters.Add(param2);
                    copyInObjectsCmd.Parameters.Add(param3);
                    copyInObjectsCmd.Parameters.Add(param4);
                    copyInObjectsCmd.Parameters.Add(param5);
                    copyInObjectsCmd.Parameters.Add(param6);
                    copyInObjectsCmd.Parameters.Add(param7);

                    copyInPropertyTablesCmd.Parameters.Clear();
                    copyInPropertyTablesCmd.Parameters.Add(param13);
                    copyInPropertyTablesCmd.Parameters.Add(param11);
                    copyInPropertyTablesCmd.Parameters.Add(param12);

                    copyStructurecmd.Parameters.Clear();
                    copyStructurecmd.Parameters.Add(param9);
                    copyStructurecmd.Parameters.Add(param8);
                    copyStructurecmd.Parameters.Add(param10);

                    // Server and generic attribute start as NULL; both are overwritten for each
                    // row in the insert loop.
                    param3.Value = DBNull.Value;
                    param4.Value = DBNull.Value;

                    int propertyTableIndex = 0;
                    int propertyTableCount = dSet.Tables[1].Rows.Count;
                    // Each inserted object gets the previous time plus 4 ms, so CreateDate values
                    // increase in copy order and stay farther apart than the roughly 3 ms steps of
                    // a SQL Server datetime.
                    DateTime now = DateTime.Now;

                    #region initialize nso guids
                    // Copies carry an NSO guid only in the slot of the copied structure, every
                    // other slot being empty: with three supported structures and the copied one
                    // at index 1, the stored value is "NSO_GUIDS:," + guid + ",".
                    string[] nsoGuids = new string[this.SupportedStructures.Count];
                    int index = this.SupportedStructures.IndexOf(structure);
                    Dictionary<string, string> newNsoGuids = new Dictionary<string, string>();

                    for (int k = 0; k < this.SupportedStructures.Count; k++)
                        nsoGuids[k] = "";

                    // Maps each new object guid to its new NSO guid, seeded with the target
                    // parent, so copyPostEvent can look up the parent's NSO guid; parents come
                    // before their children in the rows, so the entry already exists.
                    newNsoGuids.Add(ParentID, newNSOGuid);
                    #endregion
                    #region if object is top hierarchy node
                    // create new tables for copy structure
                    if (guid.Equals(currentOwner))
                    {
                        // A new partition needs its own tables and stored procedures before
                        // anything is inserted into it; for every supported structure they are
                        // created through the shared immediate connection, followed by the object,
                        // property-table and delete procedures.
                        List<SqlCommand> commands = new List<SqlCommand>();
                        commands.AddRange(SqlCommandBuilder.CREATETABLES(partitionStart));
                        foreach (DataStructureType dataStructureType in this.SupportedStructures)
                        {
                            commands.Add(SqlCommandBuilder.CREATESTRUCTURETABLE(dataStructureType.ToString(), partitionStart));
                            commands.Add(SqlCommandBuilder.ALTERSTRUCTURETABLE(dataStructureType.ToString(), partitionStart));
                            commands.Add(SqlCommandBuilder.CREATEPROCEDURE_GETLINEAGE(dataStructureType.ToString(), partitionStart));
                            commands.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYSTRUCTURE(dataStructureType.ToString(), partitionStart));
                            commands.Add(SqlCommandBuilder.CREATEPROCEDURE_GETSTRUCTUREDATA(dataStructureType.ToString(), partitionStart));
                        }
                        commands.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYOBJECTS(partitionStart));
                        commands.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYPROPERTYTABLES(partitionStart));
                        commands.Add(SqlCommandBuilder.CREATEPROCEDURE_DELETEOBJECT(partitionStart));
                        this.PerformImmediateSqlStatements(commands);
                    }
                    #endregion
                    // Copy when undo, we recover old guid structure
                    string nsoGuid;
                    // Only the top copy can reuse a given NSO guid, which restores the old one on
                    // undo; every later object gets a fresh one at the end of each iteration.
                    if (pNewNsoGuid != null)
                        nsoGuid = pNewNsoGuid;
                    else
                        nsoGuid = Guid.NewGuid().ToString();

                    #region insertdata
                    for (i = 0; i < nbrOfObjects; i++)
                    {
                        now = now.AddMilliseconds(4);
                        this.objectCounter++;
                        objRow = dSet.Tables[0].Rows[i];
                        // Property rows are consumed in step with objects: the index advances over
                        // consecutive rows whose ObjectID equals the original guid of the current
                        // object, so both tables must list the objects in the same order and group
                        // each object's rows together.
                        sDrow = dSet.Tables[1].Rows[propertyTableIndex];

                        string oldNsoGuid = this.nsoGuidFromGenericAttr(objRow["GenericAttr"], structure);
                        nsoGuids[index] = nsoGuid;
                        string nsoGuidsToStore = "NSO_GUIDS:" + string.Join(",", nsoGuids);

                        newNsoGuids.Add(objRow["ObjectID"].ToString(), nsoGuid);

                        this.projectDataServer.copyPreEvent(originalGuids[i], objRow["ParentID"].ToString(), structure, (DataStructureObjectType)objRow["ObjectType"], structurces, objRow["Caption"].ToString(), this.objectCounter, this.objectCount, oldNsoGuid);

                        param1.Value = objRow["ObjectID"];
                        param2.Value = objRow["ObjectType"];
                        param5.Value = now;
                        param6.Value = objRow["Caption"];
                        // The copy belongs only to the copied structure, e.g. a structure with
                        // value 2 is stored as "2,".
                        param7.Value = (int)structure + ",";
                        param4.Value = objRow["Server"];
                        param3.Value = nsoGuidsToStore;

                        copyInObjectsCmd.ExecuteNonQuery();

                        // Insert Property tables
                        while (sDrow["ObjectID"].ToString().Equals(originalGuids[i]))
                        {
                            param13.Value = objRow["ObjectID"];
                            param11.Value = sDrow["PropertyTableName"];
                            param12.Value = sDrow["Value"];
                            copyInPropertyTablesCmd.ExecuteNonQuery();
                            propertyTableIndex++;
                            if (propertyTableIndex >= propertyTableCount)
                            {
                                break;
                            }
                            sDrow = dSet.Tables[1].Rows[propertyTableIndex];
                        }

                        // Insert into the structure
                        // Recalc instructures, we don't know if one belongs also to old structure..
                        structurces = this.structuresStringToArrayList(objRow["InStructures"].ToString());
                        // The structure row uses the renamed ObjectID and ParentID and the
                        // rewritten lineage prepared in the renaming pass.
                        param9.Value = objRow["ObjectID"];
                        param8.Value = objRow["ParentID"];
                        param10.Value = objRow["Lineage"];
                        copyStructurecmd.ExecuteNonQuery();

                        // The root of a new partition is also written into the structure table
                        // without suffix, with the parent's next lineage, so it appears under its
                        // parent in the master tree; the suffixed command text is restored
                        // afterwards for the following rows.
                        if (objRow["ObjectID"].ToString().Equals(partitionStart))
                        {
                            // make sure that copyStructurecmd.CommandText is executed again for the loop
                            string tempCommandText = copyStructurecmd.CommandText;

                            param9.Value = objRow["ObjectID"];
                            param8.Value = objRow["ParentID"];
                            param10.Value = GetLineage(ParentID, structure.ToString(), ParentIdOwner);
                            copyStructurecmd.CommandText = "spCopy" + structure.ToString() + string.Empty;
                            copyStructurecmd.ExecuteNonQuery();

                            copyStructurecmd.CommandText = tempCommandText;
                        }
                        #region conditionalCopy
                        // Make sure that table partitioner shall have those guids
                        this.tablePartitioner.DsoOwnerLookupTable.Add(objRow["ObjectID"].ToString(), partitionStart);
                        // Both lookups get the new guids right away, so GetOwner and
                        // LoadObjectBasedOnNsoGuid find the copies without a query; Add throws if
                        // a guid is already registered.
                        this.tablePartitioner.NsoOwnerLookupTable.Add(nsoGuid, partitionStart);
                        #endregion
                        this.projectDataServer.copyPostEvent(originalGuids[i], objRow["ObjectID"].ToString(), objRow["ParentID"].ToString(), structure, (DataStructureObjectType)objRow["ObjectType"], structurces, objRow["Caption"].ToString(), this.objectCounter, this.objectCount, oldNsoGuid, nsoGuid, newNsoGuids[objRow["ParentID"].ToString()]);
                        // Generate NSO guid of the next object in the structure
                        nsoGuid = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region changeOwnership
                    // Border objects of a master-partition source are copied last by recursive
                    // calls, each under the new guid recorded for its original parent; the child
                    // order of each such parent is refreshed once before its first border child is
                    // copied.
                    if (currentOwner.Equals(string.Empty))
                    {
                        List<string> handledParents = new List<string>();
                        DataTable tableBorder = new DataTable("BorderObjects");
                        cmd = SqlCommandBuilder.GETBORDEROBJECTS(structure.ToString(), currentOwner, parentLineage, true);
                        cmd.Connection = this.copyConnection;

                        adapter.SelectCommand = cmd;
                        adapter.Fill(tableBorder);
                        foreach (DataRow borderObjectRow in tableBorder.Rows)
                        {
                            if (!handledParents.Contains(borderObjectRow["ParentID"].ToString()))
                            {
                                this.projectDataServer.UpdateChildOrder(borderObjectRow["ParentID"].ToString(), structure);
                                handledParents.Add(borderObjectRow["ParentID"].ToString());
                            }
                            this.CopyObject(borderObjectRow["ObjectID"].ToString(), newGuids[borderObjectRow["ParentID"].ToString()], structure, true, null);
                        }
                    }
                    #endregion
                }
                // all exceptions are dealt with in ConstructTrans in projectdataserver
                catch (SqlException sqlE)
                {
                    // Error 3728 is mapped to the ConstraintNotFound resource message; other SQL
                    // errors and all other exceptions are rethrown as new exceptions with only
                    // their message.
                    if (sqlE.Number == 3728)
                    {
                        throw new Exception(projectDataServer.resourceManager.GetString("EXCEPTION_ConstraintNotFound"));
                    }
                    throw new Exception("DatabaseBroker.CopyObject: " + sqlE.Message);
                }
                catch (Exception e)
                {
                    throw new Exception("DatabaseBroker.CopyObject: " + e.Message);
                }
                finally
                {
                    // Recursive calls leave the connection open, since their caller continues on
                    // it.
                    if (!isRecursive && this.copyConnection.State != ConnectionState.Closed)
                        this.copyConnection.Close();
                }
            }
            // Counters are reset only by the outermost call, after the lock has been released.
            if (!isRecursive)
            {
                this.objectCount = -1;
                this.objectCounter = 0;
            }
            return newObjetcGuid;
        }

        private string nsoGuidFromGenericAttr(object genericAttr, DataStructureType structureType)
        {
            string[] nsoGuids;
            // Reads the slot for the structure from a value of the form "NSO_GUIDS:a,b,c", using
            // the structure's index in SupportedStructures: "NSO_GUIDS:g1,,g3" with index 1 gives
            // null, as does a DBNull value or an index past the end of the list.
            int index = this.SupportedStructures.IndexOf(structureType);
            if (genericAttr != DBNull.Value)
            {
                string generatedggAttr = genericAttr.ToString().Substring("NSO_GUIDS:".Length);
                char[] separator = { ',' };
                nsoGuids = generatedggAttr.Split(separator);
                return (index < nsoGuids.Length && nsoGuids.GetValue(index).ToString() != "") ? nsoGuids.GetValue(index).ToString() : null;
            }
            return null;
        }

        #region withoutParameters
        #region copyCommandsNoParams
        private void insertIntoObjects(DataRow row, DataStructureType dst)
        {
            // Inserts one object row through the unsuffixed procedure, i.e. into the master
            // partition, on copyConnection, which must already be open. GenericAttr and Server are
            // sent as NULL, and InStructures holds only the given structure.
            SqlCommand cmd = new SqlCommand("spCopyObjects");
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            cmd.Connection = this.copyConnection;

            // Parameters for stored procedures
            SqlParameter param1 = new SqlParameter("@ObjectID", SqlDbType.VarChar, 100);
            SqlParameter param2 = new SqlParameter("@ObjectType", SqlDbType.Int);
            SqlParameter param3 = new SqlParameter("@genericAttr", SqlDbType.VarChar, 500);
            SqlParameter param4 = new SqlParameter("@Server", SqlDbType.VarChar, 50);
            SqlParameter param5 = new SqlParameter("@CreateDate", SqlDbType.DateTime);
            SqlParameter param6 = new SqlParameter("@Caption", SqlDbType.NVarChar, 100);
            SqlParameter param7 = new SqlParameter("@InStructures", SqlDbType.VarChar, 100);

            cmd.Parameters.Add(param1);
            cmd.Parameters.Add(param2);
            cmd.Parameters.Add(param3);
            cmd.Parameters.Add(param5);
            cmd.Parameters.Add(param4);
            cmd.Parameters.Add(param6);
            cmd.Parameters.Add(param7);

            param1.Value = row["GUID"];
            param2.Value = row["ObjectType"];
            param3.Value = row["GenericAttr"];
            param3.Value = DBNull.Value;
            param4.Value = DBNull.Value;
            param5.Value = DateTime.Now;
            param6.Value = row["Caption"];
            param7.Value = (int)dst + ",";

            cmd.ExecuteNonQuery();
            return;
        }
        private void insertIntoPropertyTables(DataRow row)
        {
            // Inserts one property-table row into the master partition on the open copy
            // connection, taking the object guid from the ObjectReference column.
            SqlCommand cmd = new SqlCommand("spCopyPropertyTables");
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            cmd.Connection = this.copyConnection;

            //Parameters for stored procedures
            SqlParameter param1 = new SqlParameter("@ObjectID", SqlDbType.VarChar, 40);
            SqlParameter param2 = new SqlParameter("@PropertyTableName", SqlDbType.VarChar, 100);
            SqlParameter param3 = new SqlParameter("@Image", SqlDbType.Image);


            cmd.Parameters.Add(param1);
            cmd.Parameters.Add(param2);
            cmd.Parameters.Add(param3);

            param1.Value = row["ObjectReference"];
            param2.Value = row["PropertyTableName"];
            param3.Value = row["Value"];

            cmd.ExecuteNonQuery();
            return;
        }
        private void insertIntoStructureTable(DataRow row, string structureName)
        {
            // Adds one node to the structure table whose copy procedure is "spCopy" plus
            // structureName, from the row's ObjectId, ParentId and Lineage columns.
            SqlCommand cmd = new SqlCommand("spCopy" + structureName);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            cmd.Connection = this.copyConnection;

            // Parameters for stored procedures
            SqlParameter param1 = new SqlParameter("@ObjectID", SqlDbType.VarChar, 100);
            SqlParameter param2 = new SqlParameter("@ParentID", SqlDbType.VarChar, 100);
            SqlParameter param3 = new SqlParameter("@Lineage", SqlDbType.VarChar, 100);

            cmd.Parameters.Add(param1);
            cmd.Parameters.Add(param2);
            cmd.Parameters.Add(param3);

            param1.Value = row["ObjectId"];
            param2.Value = row["ParentId"];
            param3.Value = row["Lineage"];

            cmd.ExecuteNonQuery();
            return;
        }
        private void insertIntoStructureTable(string objectGuid, string parentGuid, string lineage, string structureName)
        {
            // Same insert as the row-based overload, with the three values passed directly.
            SqlCommand cmd = new SqlCommand("spCopy" + structureName);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            cmd.Connection = this.copyConnection;

            // Parameters for stored procedures
            SqlParameter param1 = new SqlParameter("@ObjectID", SqlDbType.VarChar, 100);
            SqlParameter param2 = new SqlParameter("@ParentID", SqlDbType.VarChar, 100);
            SqlParameter param3 = new SqlParameter("@Lineage", SqlDbType.VarChar, 100);

            cmd.Parameters.Add(param1);
            cmd.Parameters.Add(param2);
            cmd.Parameters.Add(param3);

            param1.Value = objectGuid;
            param2.Value = parentGuid;
            param3.Value = lineage;

            cmd.ExecuteNonQuery();
            return;

        }
        #endregion
        #endregion

        #region NsoGuids
        /// <summary>
        /// This method returns the NsoGuid of a DSO for a structureType,
        /// creating a new one if none exists.
        /// <param name="dsoGuid">Guid for the requested Dso</param>
        /// <param name="dataStructureType">Which structure type that should get a new Nso Guid</param>
        /// </summary>
        internal Guid GetNsoGuid(string dsoGuid, DataStructureType dataStructureType)
        {
            // Guid.Empty tells SetNsoGuid to return an existing NSO guid or else create, store and
            // return a new one.
            return this.SetNsoGuid(dsoGuid, dataStructureType, Guid.Empty);
        }

        internal Guid SetNsoGuid(string dsoGuid, DataStructureType dataStructureType, Guid newNsoGuid)
        {
            // Looks in three places in turn: the in-memory object's GenericAttribute, the stored
            // generic attribute, and finally a new value written back. An existing guid is
            // returned when the caller supplied Guid.Empty; supplying a guid where one already
            // exists raises NsoGuidExistsException instead of overwriting it.
            string[] nsoGuids = new string[] { "" };
            // The slot in the comma list is the structure's position in SupportedStructures.
            int index = this.SupportedStructures.IndexOf(dataStructureType);

            if (projectDataServer.Objects.ContainsKey(dsoGuid))
            {
                DataStructureObject dso = projectDataServer.Objects[dsoGuid];
                nsoGuids = dso.GenericAttribute;
                if (dso.GenericAttribute != null && index < dso.GenericAttribute.Length && (string)dso.GenericAttribute.GetValue(index) != "")
                {
                    if (newNsoGuid == Guid.Empty)
                    {
                        return new Guid((string)dso.GenericAttribute.GetValue(index));
                    }
                    else
                    {
                        throw new NsoGuidExistsException(
                            this.resourceManager.GetString("MESSAGE_EXCEPTION_NsoGuidAlreadyExists"),
                            dsoGuid,
                            (string)dso.GenericAttribute.GetValue(index),
                            dataStructureType);
                    }
                }
            }
            lock (this.getterConnection)
            {
                if (getterConnection.State != ConnectionState.Open)
                {
                    this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                    this.getterConnection.Open();
                }
                try
                {
                    SqlCommand cmdd;
                    object nsoGuidsFromStructure = null;
                    string currentOwner = this.GetOwner(dsoGuid);
                    // nsoGuids is null only when the object is loaded but has no GenericAttribute;
                    // then the database is not asked and an all-empty array is started below.
                    if (nsoGuids != null)
                    {
                        cmdd = SqlCommandBuilder.GETNSOGUIDS(dsoGuid, currentOwner);
                        cmdd.Connection = this.getterConnection;
                        nsoGuidsFromStructure = cmdd.ExecuteScalar();
                    }

                    if ((nsoGuidsFromStructure != DBNull.Value && nsoGuidsFromStructure != null))
                    {
                        string nsoGuidString = ((string)nsoGuidsFromStructure).Remove(0, "NSO_GUIDS:".Length);
                        char[] separator = { ',' };
                        nsoGuids = nsoGuidString.Split(separator);

                        if (index != -1 && index <= nsoGuids.Length && nsoGuids[index] != "")
                        {
                            if (newNsoGuid == Guid.Empty)
                            {
                                return new Guid(nsoGuids[index]);
                            }
                            else
                            {
                                throw new NsoGuidExistsException(
                                    this.resourceManager.GetString("MESSAGE_EXCEPTION_NsoGuidAlreadyExists"),
                                    dsoGuid,
                                    nsoGuids[index],
                                    dataStructureType);
                            }
                        }
                    }
                    else
                    {
                        // No stored value: start with one empty slot per supported structure.
                        nsoGuids = new string[this.SupportedStructures.Count];
                        for (int k = 0; k < this.SupportedStructures.Count; k++)
                            nsoGuids[k] = "";
                    }

                    Guid nsoGuid = Guid.Empty;
                    if (newNsoGuid == Guid.Empty)
                    {
                        nsoGuid = Guid.NewGuid();
                    }
                    else
                    {
                        nsoGuid = newNsoGuid;
                    }
                    // Example: three supported structures, the requested one at index 2, stored
                    // "NSO_GUIDS:a,," gives slots "a", "", ""; the new guid g fills slot 2, its
                    // owner is registered for NSO lookups, and "NSO_GUIDS:a,,g" is written to the
                    // database and into the loaded object.
                    nsoGuids[index] = nsoGuid.ToString();

                    // This code will always insert NsoGuids. This means that if need
                    // to add NsoGuids for objects during an upgrade, we simple just need to call the method
                    // below instead of the first one 
                    tablePartitioner.NsoOwnerLookupTable.Add(nsoGuid.ToString(), currentOwner);
                    string genericAttribute =
                        "NSO_GUIDS:" + string.Join(",", nsoGuids);

                    // This will cause the DSO be recognized as an existing NSO object. Because of this we need an NSO object too
                    if (projectDataServer.Objects.ContainsKey(dsoGuid))
                    {
                        projectDataServer.Objects[dsoGuid].GenericAttribute = nsoGuids;
                    }
                    cmdd = SqlCommandBuilder.STOREUPDATEDGENERICATTRIBUTE(dsoGuid, genericAttribute, currentOwner);

                    cmdd.Connection = this.getterConnection;
                    cmdd.ExecuteNonQuery();

                    return nsoGuid;
                }
                catch (Exception e)
                {
                    Exception ee = new Exception(
                        "DatabaseBroker.GetNsoGuid: " + e.Message);
                    this.projectDataServer.generateErrorMessage(ee);
                    throw ee;
                }
                finally
                {
                    this.getterConnectionUsed++;
                }
            }
        }
        /// <summary>
        /// Gets the NSO guid of a given NsoGuid string based on the structure type.
        /// </summary>
        /// <param name="nsoGuidsFromDatabase">The string of NSO guids.</param>
        /// <param name="dataStructureType">The type the NSO guid is needed for.</param>
        /// <returns>The NSO guid.</returns>
        internal string GetNsoGuidFromString(string nsoGuidsFromDatabase, DataStructureType dataStructureType)
        {
            // Unlike SetNsoGuid, nothing is stored: for a null or empty input, a structure not in
            // SupportedStructures or an empty slot, a new random guid string is returned,
            // different on each call.
            if (nsoGuidsFromDatabase != null && nsoGuidsFromDatabase != "")
            {
                string nsoGuidString = nsoGuidsFromDatabase.Remove(0, "NSO_GUIDS:".Length);
                char[] separator = { ',' };
                string[] nsoGuids = nsoGuidString.Split(separator);

                int index = this.SupportedStructures.IndexOf(dataStructureType);

                if (index != -1 && index < nsoGuids.Length && nsoGuids[index] != "")
                {
                    return nsoGuids[index];
                }

            }
            return System.Guid.NewGuid().ToString();
        }

        #endregion

        internal void UpdateCaption(string guid, string caption, string owner)
        {
            // The command is built with the owner found by GetOwner and is not run here; it waits
            // in updateCommandPool, keyed by guid, until PerformSqlStatements appends it to its
            // transaction.
            SqlCommand cmd = SqlCommandBuilder.UPDATECAPTION(guid, caption, this.GetOwner(guid));
            lock (this.updateCommandPool)
            {
                // we need to make sure only latest caption is executed, or else we get deadlocks
                if (!updateCommandPool.Contains(guid))
                {
                    updateCommandPool.Add(guid, cmd);
                }
                else // object exists in collection, replace it with latest caption instead of adding a new one
                {
                    updateCommandPool[guid] = cmd;
                }
            }
        }
        internal DataStructureObject LoadObject(string guid)
        {
            // Builds an object from the GETOBJECT row: column 0 guid, 1 object type, 2 creation
            // time, 3 generic attribute, 4 caption, 5 InStructures, 6 position string. NULL
            // columns are left unset or set to null. No row gives null; with several rows the last
            // one wins.
            string partition = GetOwner(guid);
            DataStructureObject dso = null;
            try
            {
                lock (this.getterConnection)
                {
                    if (this.getterConnection.State != ConnectionState.Open)
                    {
                        this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                        this.getterConnection.Open();
                    }
                    SqlCommand cmd = SqlCommandBuilder.GETOBJECT(guid, partition);
                    cmd.Connection = this.getterConnection;

                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        dso = new DataStructureObject();
                        dso.SetGuidValue(reader.GetString(0));
                        dso.SetDataStructureObjectType((DataStructureObjectType)reader.GetInt32(1));
                        if (!reader.IsDBNull(2))
                        {
                            dso.SetCreationTime(reader.GetDateTime(2));
                        }
                        if (!reader.IsDBNull(3))
                        {
                            dso.setGenericAttribute(reader.GetString(3));
                        }
                        dso.ProjectDataServer = projectDataServer;
                        // Containers are initialized first; the structure collection array set
                        // next is replaced by one built from InStructures when that column is not
                        // NULL.
                        dso.InitializeChildContainers();

                        dso.SetDataStructureTypeCollectionArray(new DataStructureTypeCollectionArray(dso));
                        if (!reader.IsDBNull(4))
                        {
                            dso.setCaption(reader.GetString(4));
                        }
                        else
                        {
                            dso.setCaption(null);
                        }
                        if (!reader.IsDBNull(5))
                        {
                            dso.inStructures = reader.GetString(5);
                            dso.SetDataStructureTypeCollectionArray(new DataStructureTypeCollectionArray(dso, structuresStringToArrayList(dso.inStructures)));
                        }
                        else
                        {
                            dso.inStructures = null;
                        }
                        if (!reader.IsDBNull(6) && !reader.GetString(6).Equals(string.Empty))
                        {
                            dso.ParsePositionString(reader.GetString(6));
                        }
                        dso.Owner = partition;

                    }
                    reader.Close();
                }
                return dso;
            }
            catch (SqlException e)
            {
                Exception ee =
                    new Exception("DataBaseBroker.LoadObject(): " + e.Message, e);
                projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                this.getterConnectionUsed++;
            }
        }
        internal DataStructureObject LoadObjectBasedOnNsoGuid(string nsoGuid)
        {
            DataStructureObject dso = null;
            try
            {
                lock (this.getterConnection)
                {
                    if (this.getterConnection.State != ConnectionState.Open)
                    {
                        this.getterConnection.ConnectionString = this.getConnectionString(
                            this.projectDataServer.SelectedServer, 
                            this.projectDataServer.SelectedProjectDataBase);
                        this.getterConnection.Open();
                    }
                    string owner;
                    // Only NSO guids already in NsoOwnerLookupTable can be found, as filled by
                    // LoadObjects, SetNsoGuid and CopyObject; an unknown one returns null without
                    // running a query.
                    if (!this.tablePartitioner.NsoOwnerLookupTable.TryGetValue(nsoGuid, out owner))
                    {
                        return null;
                    }

                    SqlCommand cmd = SqlCommandBuilder.GETOBJECTBASEDONNSO(nsoGuid, owner);
                    cmd.Connection = this.getterConnection;
                    
                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // An object already in ProjectDataServer.Objects is returned as it is, so
                        // callers get the same instance as everywhere else.
                        if (this.projectDataServer.Objects.ContainsKey(reader.GetString(0)))
                        {
                            dso = projectDataServer.Objects[reader.GetString(0)];
                            break;
                        }
                        dso = new DataStructureObject();
                        dso.SetGuidValue(reader.GetString(0));
                        dso.SetDataStructureObjectType((DataStructureObjectType)reader.GetInt32(1));
                        if (!reader.IsDBNull(2))
                        {
                            dso.SetCreationTime(reader.GetDateTime(2));
                        }
                        if (!reader.IsDBNull(3))
                        {
                            dso.setGenericAttribute(reader.GetString(3));
                        }
                        dso.ProjectDataServer = projectDataServer;
                        dso.InitializeChildContainers();

                        dso.SetDataStructureTypeCollectionArray(new DataStructureTypeCollectionArray(dso));
                        if (!reader.IsDBNull(4))
                        {
                            dso.setCaption(reader.GetString(4));
                        }
                        else
                        {
                            dso.setCaption(null);
                        }
                        if (!reader.IsDBNull(5))
                        {
                            dso.inStructures = reader.GetString(5);
                            dso.SetDataStructureTypeCollectionArray(new DataStructureTypeCollectionArray(dso, structuresStringToArrayList(dso.inStructures)));
                        }
                        else
                        {
                            dso.inStructures = null;
                        }
                        if (!reader.IsDBNull(6) && !reader.GetString(6).Equals(string.Empty))
                        {
                            dso.ParsePositionString(reader.GetString(6));
                        }
                        dso.Owner = owner;
                    }
                    reader.Close();
                }
                return dso;
            }
            catch (SqlException e)
            {
                Exception ee =
                    new Exception("DataBaseBroker.LoadObject(): " + e.Message, e);
                projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                this.getterConnectionUsed++;
            }
        }

        /// <summary>
        /// Loads all objects from all object partitions of the project database.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        internal DataStructureObjectCollection LoadObjects(DataStructureObject parent)
        {
            #region partition
            string partitionName = null;
            int index = 0;
            #endregion
            try
            {
                // Reads every table whose name starts with "Objects" and builds one object per
                // row, tagged with the partition cut from the table name. Every guid and NSO guid
                // is added to the partition lookups; a guid already present makes Add throw
                // ArgumentException, which is reported as a duplicate.
                DataStructureObjectCollection DSOs = new DataStructureObjectCollection(100000, null);
                lock (this.getterConnection)
                {
                    if (this.getterConnection.State != ConnectionState.Open)
                    {
                        this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                        this.getterConnection.Open();
                    }
                    #region partition
                    DataTable tableNames = new DataTable();
                    // The table list is read through the getter connection inside the same lock,
                    // not through GetTableList, so the whole load runs on one connection.
                    SqlCommand partsCmd = SqlCommandBuilder.GETDBTABLES("Objects", true);
                    partsCmd.Connection = this.getterConnection;
                    SqlDataAdapter partsAdapter = new SqlDataAdapter(partsCmd);
                    partsAdapter.Fill(tableNames);
                    foreach (DataRow table in tableNames.Rows)
                    {
                        SqlCommand cmd = SqlCommandBuilder.GETOBJECTS(table["name"].ToString());
                        partitionName = table["name"].ToString().Remove(0, "Objects".Length);

                        cmd.Connection = this.getterConnection;
                        SqlDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            DataStructureObject dso = new DataStructureObject();
                            dso.SetGuidValue(reader.GetString(0));
                            dso.SetDataStructureObjectType((DataStructureObjectType)reader.GetInt32(1));
                            if (!reader.IsDBNull(2))
                            {
                                dso.SetCreationTime(reader.GetDateTime(2));
                            }
                            if (!reader.IsDBNull(3))
                            {
                                dso.setGenericAttribute(reader.GetString(3));
                            }
                            dso.ProjectDataServer = projectDataServer;
                            dso.InitializeChildContainers();

                            dso.SetDataStructureTypeCollectionArray(new DataStructureTypeCollectionArray(dso));
                            if (!reader.IsDBNull(4))
                            {
                                dso.setCaption(reader.GetString(4));
                            }
                            else
                            {
                                dso.setCaption(null);
                            }
                            if (!reader.IsDBNull(5))
                            {
                                // Unlike LoadObject, the structure collection array is not rebuilt
                                // from InStructures here.
                                dso.inStructures = reader.GetString(5);
                            }
                            else
                            {
                                dso.inStructures = null;
                            }
                            if (!reader.IsDBNull(6) && !reader.GetString(6).Equals(string.Empty))
                            {
                                dso.ParsePositionString(reader.GetString(6));
                            }
                            dso.Owner = partitionName;
                            DSOs.Add(dso.GuidValue, dso);
                            this.tablePartitioner.DsoOwnerLookupTable.Add(dso.GuidValue, partitionName);
                            if (dso.GenericAttribute != null)
                            {
                                // A one-element GenericAttribute is registered even when that
                                // element is empty; with more elements only the non-empty ones
                                // are.
                                if (dso.GenericAttribute.Length == 1)
                                {
                                    this.tablePartitioner.NsoOwnerLookupTable.Add(dso.GenericAttribute[0], partitionName);
                                }
                                else
                                {
                                    for (index = 0; index < dso.GenericAttribute.Length; index++)
                                    {
                                        if (!dso.GenericAttribute[index].Equals(string.Empty))
                                        {
                                            this.tablePartitioner.NsoOwnerLookupTable.Add(dso.GenericAttribute[index], partitionName);
                                        }
                                    }
                                }
                            }
                        }
                        reader.Close();
                    }
                    #endregion
                }
                return DSOs;
            }
            catch (ArgumentException argEx)
            { // likely to be a duplicate key insertion!
              // due to inconsistencies in the pcm database, same guid inserted twise!
                throw new Exception(resourceManager.GetString("errDuplicateNsoGuid"), argEx);
            }
            catch (Exception e)
            {
                Exception ee =
                    new Exception("DataBaseBroker.LoadObjects(): " + e.Message, e);
                projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                this.getterConnectionUsed++;
            }
        }

        /// <summary>
        /// Implenentation of LinkedLookupTable
        /// </summary>
        /// <param name="dsoGuid">DSOGuid to be checked</param>
        /// <returns>string dsoOwner/empty dsoOwner/null if doesnt exist in database</returns>
        private string GetOwner(string dsoGuid)
        {
            // Returns "" for the master partition, a partition guid, or null when the guid is
            // found nowhere. Found owners are cached in DsoOwnerLookupTable, null is not, so an
            // unknown guid is searched again on every call.
            string currentOwner = null;
            // Verify if the key is known allready
            // if it's the case don't search it!
            if (!tablePartitioner.DsoOwnerLookupTable.TryGetValue(dsoGuid, out currentOwner))
            {
                #region Check in Objects table
                // We specifie the query to get the right owner!!
                if (tablePartitioner.RecentlyUsedTables.Count == 0)
                {
                    // With no recent partitions yet, only the master table is probed here; any
                    // other owner is found by the steps below.
                    SqlCommand checkPartitionExistence = SqlCommandBuilder.CHECKEXISTENCE(dsoGuid, string.Empty);
                    lock (getterConnection)
                    {
                        if (getterConnection.State != ConnectionState.Open)
                        {
                            getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                            getterConnection.Open();
                        }
                        checkPartitionExistence.Connection = getterConnection;
                        if (checkPartitionExistence.ExecuteScalar() != null)
                        {
                            currentOwner = string.Empty;
                        }
                    }
                }
                #endregion
                if (currentOwner == null)
                {
                    lock (this.getterConnection)
                    {
                        if (getterConnection.State != ConnectionState.Open)
                        {
                            this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                            this.getterConnection.Open();
                        }
                        #region select the right partion
                        List<string> namesToRemove = new List<string>();
                        // Recent partitions are probed in order; a probe that fails with a
                        // SqlException, for example because that partition's tables no longer
                        // exist, puts the name on a list for removal.
                        foreach (string owner in tablePartitioner.RecentlyUsedTables)
                        {
                            SqlCommand checkPartitionExistence = SqlCommandBuilder.CHECKEXISTENCE(dsoGuid, owner);
                            checkPartitionExistence.Connection = getterConnection;

                            try
                            {
                                if (checkPartitionExistence.ExecuteScalar() != null)
                                {
                                    currentOwner = owner;
                                }
                            }
                            catch (SqlException exception)
                            {
                                namesToRemove.Add(owner);
                                projectDataServer.generateGeneralMEssage("GetOwner: " + exception.Message, "ProjectDataServer", MessageCategory.Debug);
                            }
                        }
                        #region clean up the nullexists partition
                        if (namesToRemove.Count > 0)
                        {
                            foreach (String name in namesToRemove)
                            {
                                tablePartitioner.RecentlyUsedTables.Remove(name);
                            }
                        }
                        #endregion

                        // always check the most recent partition and put it in first
                        if (currentOwner != null)
                        {
                            // A hit is moved to the front of the recent list so the next lookup
                            // tries it first.
                            tablePartitioner.RecentlyUsedTables.Remove(currentOwner);
                            tablePartitioner.RecentlyUsedTables.Insert(0, currentOwner);
                        }
                        else if (!tablePartitioner.RecentlyUsedTables.Contains(string.Empty))
                        {
                            // If the master partition is not among the recent names, it is probed
                            // once here and inserted at the front when it holds the guid.
                            SqlCommand checkPartitionExistence = SqlCommandBuilder.CHECKEXISTENCE(dsoGuid, string.Empty);
                            checkPartitionExistence.Connection = getterConnection;

                            if (checkPartitionExistence.ExecuteScalar() != null)
                            {
                                currentOwner = string.Empty;
                                tablePartitioner.RecentlyUsedTables.Insert(0, string.Empty);
                            }
                        }
                        {
                            // This block runs after the checks above whether or not an owner was
                            // already found: a guid that names a partition of its own and exists
                            // there becomes its own owner, and only if still nothing is found is
                            // every partition probed in turn. Each hit is inserted at the front of
                            // the recent list.
                            List<string> namesOfAllTables = getPartitionList();
                            if (namesOfAllTables.Contains(dsoGuid))
                            {
                                SqlCommand checkPartitionExistence = SqlCommandBuilder.CHECKEXISTENCE(dsoGuid, dsoGuid);
                                checkPartitionExistence.Connection = getterConnection;

                                if (checkPartitionExistence.ExecuteScalar() != null)
                                {
                                    currentOwner = dsoGuid;
                                    tablePartitioner.RecentlyUsedTables.Insert(0, dsoGuid);
                                }
                            }
                            if (currentOwner == null)
                            {
                                foreach (String tableName in namesOfAllTables)
                                {
                                    SqlCommand checkPartitionExistence = SqlCommandBuilder.CHECKEXISTENCE(dsoGuid, tableName);
                                    checkPartitionExistence.Connection = getterConnection;

                                    if (checkPartitionExistence.ExecuteScalar() != null)
                                    {
                                        currentOwner = tableName;
                                        tablePartitioner.RecentlyUsedTables.Insert(0, tableName);
                                        break;
                                    }
                                }
                            }
                            // we dont need to keep more than 5 ownership candidates
                            if (tablePartitioner.RecentlyUsedTables.Count > 5)
                            {
                                // Example: with seven names, RemoveRange(5, 2) keeps the first
                                // five, the ones hit most recently.
                                tablePartitioner.RecentlyUsedTables.RemoveRange(5, tablePartitioner.RecentlyUsedTables.Count - 5);
                            }
                        }
                        #endregion
                    }
                }

                #region insert in the in the parition table
                if (currentOwner != null)
                {
                    tablePartitioner.DsoOwnerLookupTable.Add(dsoGuid, currentOwner);
                }
                #endregion
            }
            return currentOwner;
        }

        internal DataStructureObject loadNewObject(string guid, DataStructureObjectCollection objects, DataStructureType dataStructureType)
        {
            // The owner is resolved before the getter lock is taken; GetOwner takes that lock on
            // its own when it has to query.
            string partition = this.GetOwner(guid);
            // The lock caused problems when CopyDeleteObject executed much SqlCommands. The lock was removed.
            // This will cause problems if loadNewObject is executed from several threads at the same time!
            // An additional lock was added within CopyDeleteObject to solve the collision problem. 
            SqlDataReader reader = null;
            DataStructureObject dso;
            lock (this.getterConnection)
            {
                try
                {
                    dso = new DataStructureObject();

                    if (this.getterConnection.State != ConnectionState.Open)
                    {
                        this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                        this.getterConnection.Open();
                    }
                    SqlCommand cmd = SqlCommandBuilder.GETOBJECT(guid, partition);

                    cmd.Connection = this.getterConnection;

                    reader = cmd.ExecuteReader();
                    // No row gives null; a row whose guid or type column is NULL is treated as an
                    // object not yet stored and raises an exception.
                    if (reader.HasRows)
                    {
                        reader.Read();
                        if (reader.IsDBNull(0))
                        {
                            throw new Exception("DataBaseBroker.loadNewObject did not find matching results from the database for requested object: '" + guid + "'.\n\nPossible reason is that remoting event was launched prior to object being stored in the database.");
                        }
                        dso.SetGuidValue(reader.GetString(0));
                        if (reader.IsDBNull(1))
                        {
                            throw new Exception("DataBaseBroker.loadNewObject did not find matching results from the database for requested object: '" + guid + "'.\n\nPossible reason is that remoting event was launched prior to object being stored in the database.");
                        }
                        dso.SetDataStructureObjectType((DataStructureObjectType)reader.GetInt32(1));

                        if (!reader.IsDBNull(2))
                        {
                            dso.SetCreationTime(reader.GetDateTime(2));
                        }
                        if (!reader.IsDBNull(3))
                        {
                            dso.setGenericAttribute(reader.GetString(3));
                        }
                        if (!reader.IsDBNull(5))
                        {
                            dso.inStructures = reader.GetString(5);
                        }
                        else
                        {
                            dso.inStructures = null;
                        }
                        if (!reader.IsDBNull(4))
                        {
                            dso.setCaption(reader.GetString(4));
                        }
                        else
                        {
                            dso.setCaption(null);
                        }
                        if (!reader.IsDBNull(6) && !reader.GetString(6).Equals(string.Empty))
                        {
                            dso.ParsePositionString(reader.GetString(6));
                        }
                    }
                    else
                    {
                        reader.Close();
                        return null;
                    }
                    reader.Close();

                    dso.Owner = partition;

                    dso.ProjectDataServer = this.projectDataServer;
                    dso.InitializeChildContainers();
                    // The object is added to the shared collection before it is linked to any
                    // parent; SyncRoot guards the collection against concurrent additions.
                    lock (objects.SyncRoot)
                    {
                        objects.Add(dso.GuidValue, dso);
                    }
                    dso.SetDataStructureTypeCollectionArray(new DataStructureTypeCollectionArray(dso, structuresStringToArrayList(dso.inStructures)));

                    // DEFAULT means link the object in every supported structure; any other value
                    // links it in that one structure only.
                    if (dataStructureType == DataStructureType.DEFAULT)
                    {
                        foreach (DataStructureType dataStructureType2 in this.SupportedStructures)
                        {
                            try
                            {
                                {
                                    cmd = SqlCommandBuilder.GETPARENTINSTRUCTURE(dataStructureType2.ToString(), guid, partition);

                                    cmd.Connection = getterConnection;

                                    reader = cmd.ExecuteReader();
                                    if (reader.HasRows)
                                    {
                                        reader.Read();
                                        if (!reader.IsDBNull(0))
                                        {
                                            string parentGuid = reader.GetString(0);
                                            lock (dso.DataStructureTypeCollection.SyncRoot)
                                            {
                                                dso.DataStructureTypeCollection.Add(dataStructureType2);
                                            }
                                            // A parent that is the root is always linked; any
                                            // other parent is linked only when its relationships
                                            // are already loaded, otherwise the new object stays
                                            // unlinked in memory.
                                            if (projectDataServer.GetRoot().GuidValue == parentGuid)
                                            {
                                                dso.SetParent((DataStructureObject)projectDataServer.GetRoot(), dataStructureType2);
                                                ((DataStructureObject)projectDataServer.GetRoot()).InsertChildNode(dso, dataStructureType2);
                                            }
                                            else
                                            {
                                                lock (objects.SyncRoot)
                                                {
                                                    if (objects[parentGuid].RelationShipsLoaded)

                                                    {
                                                        dso.SetParent(objects[parentGuid], dataStructureType2);
                                                        objects[parentGuid].InsertChildNode(dso, dataStructureType2);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    reader.Close();
                                }
                            }
                            catch (Exception e)
                            {
                                Exception ee = new Exception("DataBaseBroker.loadNewObject(): " + e.Message, e);
                                projectDataServer.generateErrorMessage(ee);
                                throw ee;
                            }
                            finally
                            {
                                reader.Close();
                            }
                        }
                    }
                    else
                    {
                        //Load the structure only for first level
                        cmd = SqlCommandBuilder.GETPARENTINSTRUCTURE(dataStructureType.ToString(), guid, partition);
                        cmd.Connection = getterConnection;

                        reader = cmd.ExecuteReader();
                        if (reader.HasRows)
                        {
                            reader.Read();
                            if (!reader.IsDBNull(0))
                            {
                                string parentGuid = reader.GetString(0);
                                lock (dso.DataStructureTypeCollection.SyncRoot)
                                {
                                    dso.DataStructureTypeCollection.Add(dataStructureType);
                                }
                                if (projectDataServer.GetRoot().GuidValue == parentGuid)
                                {
                                    dso.SetParent((DataStructureObject)projectDataServer.GetRoot(), dataStructureType);
                                    ((DataStructureObject)projectDataServer.GetRoot()).InsertChildNode(dso, dataStructureType);
                                }
                                else
                                {
                                    lock (objects.SyncRoot)
                                    {
                                        if (objects[reader.GetString(0)].RelationShipsLoaded)
                                        {
                                            dso.SetParent(objects[reader.GetString(0)], dataStructureType);
                                            objects[reader.GetString(0)].InsertChildNode(dso, dataStructureType);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In a specific structure, a row whose parent is NULL is an error
                                // (ParentNotInStructure); with no row at all the object simply
                                // stays unlinked.
                                Exception ee = new Exception("DataBaseBroker.loadNewObject(): " + projectDataServer.resourceManager.GetString("EXCEPTION_ParentNotInStructure"));
                                projectDataServer.generateErrorMessage(ee);
                                throw ee;
                            }
                        }
                        reader.Close();
                    }



                    return dso;
                }
                catch (Exception e)
                {
                    Exception ee = new Exception("DataBaseBroker.loadNewObject(): " + e.Message, e);
                    projectDataServer.generateErrorMessage(ee);
                    throw ee;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                    this.getterConnectionUsed++;
                }
            }
        }

        internal void CloseUnusedConnections()
        {
            // Meant to be called repeatedly: each call moves every used counter one step towards
            // -1 and closes the connection when it is there. After ExecuteDBLevelStatement sets
            // immediateConnUsed to 1, the calls see 1, 0 and then -1, so the third idle call
            // closes it; a counter at -2 is left alone.
            if (this.immediateConnUsed == -1)
            {
                lock (this.immediateConn)
                {
                    this.immediateConn.Close();
                    this.immediateConnUsed = -2;
                }
            }
            else if (this.immediateConnUsed > -1)
            {
                this.immediateConnUsed--;
            }

            if (this.getterConnectionUsed == -1)
            {
                lock (this.getterConnection)
                {
                    this.getterConnection.Close();
                    this.getterConnectionUsed = -2;
                }
            }
            else if (this.getterConnectionUsed > -1)
            {
                this.getterConnectionUsed--;
            }

            if (this.loadParentsConnectionUsed == -1)
            {
                lock (this.loadParentsConnection)
                {
                    this.loadParentsConnection.Close();
                    this.loadParentsConnectionUsed = -2;
                }
            }
            else if (this.loadParentsConnectionUsed > -1)
            {
                this.loadParentsConnectionUsed--;
            }
        }

        // This method is only used once: After creation of a project.
        internal void PerformImmediateSqlStatements(List<SqlCommand> sqlStatements, string server, string project)
        {
            // Runs the statements in order on a connection of its own and closes it in every case.
            // The two-argument getConnectionString also makes this project the
            // projectConnectionString. Deadlock 1205 is not rethrown; other SQL errors are
            // wrapped.
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = this.getConnectionString(server, project);
            int i = 0;
            try
            {
                conn.Open();
                foreach (SqlCommand cmd in sqlStatements)
                {
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (SqlException sqlE)
            {
                if (sqlE.Number != 1205)
                {
                    throw new Exception("PerformImmediateSqlStatements:", sqlE);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally // Verify that the object is closed
            {
                conn.Close();
                i++;
            }
        }

        internal void PerformImmediateSqlStatements(List<SqlCommand> sqlStatements)
        {
            // Runs the statements in list order on the shared immediate connection without a
            // transaction, so statements executed before a failing one stay applied.
            lock (this.immediateConn)
            {
                try
                {
                    if (this.immediateConn.State != ConnectionState.Open)
                    {
                        this.immediateConn.ConnectionString = this.projectConnectionString;
                        this.immediateConn.Open();
                    }
                    foreach (SqlCommand cmd in sqlStatements)
                    {
                        cmd.Connection = this.immediateConn;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlException sqlE)
                {
                    if (sqlE.Number != 1205)
                    {
                        throw new Exception("PerformImmediateSqlStatements:", sqlE);
                    }
                    else if (sqlE.Number == -1)
                    {
                        throw new Exceptions.DataBaseException(sqlE, this.resourceManager);
                    }
                }
                finally
                {
                    this.immediateConnUsed++; //clients may set true to true, while server needs to track that connection must be closed!
                }
            }
        }


        /// <summary>
        /// This method is used when a project is opened from the PADS.
        /// It reads the root level information objects and updates them as a 
        /// dataStructyreObject that's loaded with the application.
        /// The DataStructureObject returned is the root level object of the database.
        /// Note: It only returns information in the root level node and not all information
        /// stored in the database.
        /// </summary>
        /// <param name="server">The server that we are connected to.</param>
        /// <param name="project">The actual project database on the server.</param>
        /// <returns></returns>
        internal DataStructureObject LoadRootObject(string server, string project)
        {
            // Uses its own connection and leaves dbSupportedStructures alone: the
            // SupportedStructures values found in the root's General property table go only into
            // the root's own collection array.
            SqlConnection conn = new SqlConnection(this.getConnectionString(server, project, false));
            ArrayList parentArraySupportedStructures = new ArrayList();
            // The prefixed name is what appears in DataBaseNotFoundException if the database can't
            // be opened.
            if (!project.StartsWith(this.projectDataServer.Prefix))
            {
                project = this.projectDataServer.Prefix + project;
            }
            DataStructureObject root = new DataStructureObject();
            try
            {
                #region Construct the root object

                root.ProjectDataServer = this.projectDataServer;
                SqlCommand projectRootCmd = new SqlCommand();
                projectRootCmd = SqlCommandBuilder.GETPROJECTROOT();
                projectRootCmd.Connection = conn;
                conn.Open();
                SqlDataReader rootReader = projectRootCmd.ExecuteReader();
                // The root row carries guid, creation time, generic attribute and InStructures in
                // columns 0 to 3; the root always belongs to the master partition "".
                while (rootReader.Read())
                {
                    root.SetGuidValue(rootReader.GetString(0));
                    root.SetDataStructureObjectType(DataStructureObjectType.PROJECT);
                    if (!rootReader.IsDBNull(1))
                    {
                        root.SetCreationTime(rootReader.GetDateTime(1));
                    }
                    if (!rootReader.IsDBNull(2))
                    {
                        root.setGenericAttribute(rootReader.GetString(2));
                    }
                    if (!rootReader.IsDBNull(3))
                    {
                        // InStructures is a list of DataStructurType the root node belongs to, comma-separated
                        root.inStructures = rootReader.GetString(3);
                    }
                    root.Owner = string.Empty;
                }
                rootReader.Close();
                // Registered only if missing, since Add throws when the project is opened a second
                // time.
                if (!this.tablePartitioner.DsoOwnerLookupTable.ContainsKey(root.GuidValue))
                {
                    this.tablePartitioner.DsoOwnerLookupTable.Add(root.GuidValue, root.Owner);
                }
                projectRootCmd.CommandText = "";
                projectRootCmd.Parameters.Clear();
                // Extend property table for root
                #endregion

                #region load the root-level DSOs PropertyTable (PropertyTableLocation 'General'
                projectRootCmd = SqlCommandBuilder.GETPROPERTYTABLE(root.GuidValue, "General", string.Empty);
                projectRootCmd.Connection = conn;
                rootReader = projectRootCmd.ExecuteReader();
                // If no General row exists, this empty table stays as the root's property table.
                PropertyTable rootPT = new PropertyTable("Foo");
                while (rootReader.Read())
                {
                    rootPT = this.deSerializeArrayList(rootReader);
                }
                rootReader.Close();
                #endregion
                #region extend the propertyTable of the root-level DSO if possible
                foreach (PropertySpec spec in rootPT.Properties)
                {
                    string specName = spec.Name;
                    // Names listed in PROPERTYTABLENAMES are added to the root once each, skipping
                    // those it already has.
                    if (specName == "PROPERTYTABLENAMES")
                    {
                        foreach (string ptName in (string[])spec.PropertySpecValues.CurrentValue)
                        {
                            if (Array.IndexOf(root.PropertyTableNames, ptName) == -1) // not in array, add it as a name
                                root.AddPropertyTableName(ptName);
                        }
                    }
                    if (spec.Name == "SupportedStructures")
                    {
                        foreach (DataStructureType dst in (DataStructureType[])spec.PropertySpecValues.CurrentValue)
                        {
                            if (!parentArraySupportedStructures.Contains(dst))
                            {
                                parentArraySupportedStructures.Add(dst);
                            }
                            // Supported-structure specs are hidden from property grids.
                            spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
                        }
                    }
                    // Retrieve internal properties
                    if (DataStructureObject.IsInternalProperty(specName))
                    {
                        spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
                    }
                }
                root.SetPropertyTable(rootPT);
                #endregion
                // Load structures that the root dso belongs to

                ArrayList rootStructures = new ArrayList();

                lock (getterConnection)
                {
                    foreach (DataStructureType structureType in rootStructures)
                    {
                        string structure = Enum.GetName(typeof(DataStructureType), structureType);
                        SqlCommand cmd = SqlCommandBuilder.GETROOTFROMSPECIFIEDSTRUCTURE(structure, root.GuidValue, string.Empty);

                        cmd.Connection = getterConnection;
                        getterConnection.Open();

                        rootReader = cmd.ExecuteReader();
                        while (rootReader.Read())
                        {
                            string rootGuid = rootReader.GetString(0);
                            if (rootGuid != root.GuidValue)
                            {
                                throw new
                                InconsistentDataStructureEncounteredException(
                                    structureType.ToString(), root.GuidValue, rootGuid);
                            }
                            else
                            {
                                rootStructures.Add(structureType);
                            }
                        }
                        rootReader.Close();
                        getterConnection.Close();
                        cmd.CommandText = "";
                        cmd.Parameters.Clear();
                    }

                }
                // Use the new array with only structureTypes that exist in the database
                root.SetDataStructureTypeCollectionArray(new DataStructureTypeCollectionArray(root, rootStructures, parentArraySupportedStructures));

            }
            catch (SqlException sqlE)
            {
                // 4060 becomes DataBaseNotFoundException for the server and prefixed project name;
                // other SQL errors are reported and wrapped.
                if (sqlE.Number == 4060)
                {
                    throw new DataBaseNotFoundException(server, project);
                }
                else
                {
                    Exception ee = new Exception("DataBaseBroker.LoadRootObject(): " + sqlE.Message, sqlE);
                    this.projectDataServer.generateErrorMessage(ee);
                    throw ee;
                }

            }
            catch (Exception e)
            {
                Exception ee = new Exception("DataBaseBroker.LoadRootObject(): " + e.Message, e);
                this.projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                    conn.Close();
            }
            return root;
        }

        internal DataStructureObject LoadFullRootObject(string server, string project)
        {
            if (!project.StartsWith(this.projectDataServer.Prefix))
            {
                project = this.projectDataServer.Prefix + project;
            }
            // The getter connection is replaced by a new one to the given project, and the
            // two-argument getConnectionString also makes it the projectConnectionString. The new
            // instance is locked for the whole method and opened and closed around each query.
            if (this.getterConnection.State == ConnectionState.Open)
                this.getterConnection.Close();

            this.getterConnection = new SqlConnection(this.getConnectionString(server, project));
            Monitor.Enter(this.getterConnection);
            DataStructureObject root = new DataStructureObject();
            try
            {
                #region Construct the root object

                root.ProjectDataServer = this.projectDataServer;
                SqlCommand projectRootCmd = new SqlCommand();
                projectRootCmd = SqlCommandBuilder.GETPROJECTROOT();
                projectRootCmd.Connection = getterConnection;
                getterConnection.Open();
                SqlDataReader rootReader = projectRootCmd.ExecuteReader();
                while (rootReader.Read())
                {
                    root.SetGuidValue(rootReader.GetString(0));
                    root.SetDataStructureObjectType(DataStructureObjectType.PROJECT);
                    if (!rootReader.IsDBNull(1))
                    {
                        root.SetCreationTime(rootReader.GetDateTime(1));
                    }
                    if (!rootReader.IsDBNull(2))
                    {
                        root.setGenericAttribute(rootReader.GetString(2));
                    }
                    if (!rootReader.IsDBNull(3))
                    {
                        // InStructures is a list of DataStructurType the root node belongs to, comma-separated
                        root.inStructures = rootReader.GetString(3);
                    }
                }
                rootReader.Close();
                root.Owner = string.Empty;
                getterConnection.Close();
                if (!this.tablePartitioner.DsoOwnerLookupTable.ContainsKey(root.GuidValue))
                {
                    this.tablePartitioner.DsoOwnerLookupTable.Add(root.GuidValue, root.Owner);
                }
                projectRootCmd.CommandText = "";
                projectRootCmd.Parameters.Clear();
                // Extend property table for root
                #endregion

                #region load the root-level DSOs PropertyTable (PropertyTableLocation 'General'
                projectRootCmd = SqlCommandBuilder.GETPROPERTYTABLE(root.GuidValue, "General", string.Empty);
                projectRootCmd.Connection = getterConnection;
                getterConnection.Open();
                rootReader = projectRootCmd.ExecuteReader();
                PropertyTable rootPT = new PropertyTable("Foo");
                while (rootReader.Read())
                {
                    rootPT = this.deSerializeArrayList(rootReader);
                }
                rootReader.Close();
                getterConnection.Close();
                #endregion

                #region extend the propertyTable of the root-level DSO if possible
                foreach (PropertySpec spec in rootPT.Properties)
                {
                    string specName = spec.Name;
                    if (specName == "PROPERTYTABLENAMES")
                    {
                        foreach (string ptName in (string[])spec.PropertySpecValues.CurrentValue)
                        {
                            if (Array.IndexOf(root.PropertyTableNames, ptName) == -1) // not in array, add it as a name
                                root.AddPropertyTableName(ptName);
                        }
                    }
                    if (spec.Name == "SupportedStructures")
                    {
                        foreach (DataStructureType dst in (DataStructureType[])spec.PropertySpecValues.CurrentValue)
                        {
                            // Here the root's SupportedStructures go into dbSupportedStructures,
                            // and once dbStructuresLoaded is set, SupportedStructures returns that
                            // list instead of the config list.
                            if (!dbSupportedStructures.Contains(dst))
                            {
                                dbSupportedStructures.Add(dst);
                            }
                            spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
                        }
                    }
                    // Retrieve internal properties
                    if (DataStructureObject.IsInternalProperty(specName))
                    {
                        spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
                    }
                }
                root.SetPropertyTable(rootPT);
                this.dbStructuresLoaded = true;
                #endregion
                // Load structures that the root dso belongs to
                foreach (DataStructureType structureType in this.SupportedStructures)
                {
                    // Each supported structure is checked against the root stored in its table: a
                    // different guid raises InconsistentDataStructureEncounteredException, a match
                    // adds the structure to the root's collection once.
                    string structure = Enum.GetName(typeof(DataStructureType), structureType);
                    SqlCommand cmd = SqlCommandBuilder.GETROOTFROMSPECIFIEDSTRUCTURE(structure, root.GuidValue, string.Empty);

                    cmd.Connection = getterConnection;
                    getterConnection.Open();

                    rootReader = cmd.ExecuteReader();
                    while (rootReader.Read())
                    {
                        string rootGuid = rootReader.GetString(0);
                        if (rootGuid != root.GuidValue)
                        {
                            throw new
                            InconsistentDataStructureEncounteredException(
                                structureType.ToString(), root.GuidValue, rootGuid);
                        }
                        else
                        {
                            if (root.DataStructureTypeCollection == null)
                            {
                                root.SetDataStructureTypeCollectionArray(new DataStructureTypeCollectionArray(root));
                            }
                            lock (root.DataStructureTypeCollection.SyncRoot)
                            {
                                if (!root.DataStructureTypeCollection.Contains(structureType))
                                {
                                    root.DataStructureTypeCollection.Add(structureType);
                                }
                            }
                        }
                    }
                    rootReader.Close();
                    getterConnection.Close();
                    cmd.CommandText = "";
                    cmd.Parameters.Clear();
                }
                // Child containers are set up last, after the structure collection is complete.
                root.InitializeChildContainers();
                return root;
            }
            catch (SqlException sqlE)
            {
                if (sqlE.Number == 4060)
                {
                    throw new DataBaseNotFoundException(server, project);
                }
                else
                {
                    Exception ee = new Exception("DataBaseBroker.LoadRootObject(): " + sqlE.Message, sqlE);
                    this.projectDataServer.generateErrorMessage(ee);
                    throw ee;
                }

            }
            catch (Exception e)
            {
                Exception ee = new Exception("DataBaseBroker.LoadRootObject(): " + e.Message, e);
                this.projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                if (getterConnection.State == ConnectionState.Open)
                    getterConnection.Close();
                Monitor.Exit(getterConnection);
            }
        }

        /// <summary>
        /// Loads the execution file (config.xml) from the given folder.
        /// </summary>
        /// <param name="path">Path of the folder containing the config.xml file</param>
        /// <returns>An array of the structure names</returns>
        internal ArrayList LoadPCMSupportedStructures(string path)
        {
            // Reads Structure elements of config.xml in document order; each dataStructureType
            // attribute maps to one enum value ("PCMStructure" to PCMSTRUCTURE) and any other
            // value throws UnSupportedDataStructureTypeException. The first element marked
            // default="true" sets the project's defaultStructure; later ones are ignored.
            ArrayList structureNames = new ArrayList();
            this.path = path;
            this.projectDataServer.defaultStructure = DataStructureType.DEFAULT;
            System.Xml.XmlTextReader configXMLReader =
                new System.Xml.XmlTextReader(Path.Combine(path, "config.xml"));
            // DTDs are skipped and no resolver is set, so no external resources are fetched while
            // the file is read.
            configXMLReader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
            configXMLReader.XmlResolver = null;

            while (configXMLReader.Read())
            {
                configXMLReader.MoveToContent(); // To make sure that the reader is on the content of the element.
                if (configXMLReader.Name == "Structure")
                {
                    switch (configXMLReader.GetAttribute("dataStructureType"))
                    {
                        case "COMMUNICATION":
                            structureNames.Add(DataStructureType.COMMUNICATION);
                            if (this.projectDataServer.defaultStructure == DataStructureType.DEFAULT && configXMLReader.GetAttribute("default") == "true")
                                this.projectDataServer.defaultStructure = DataStructureType.COMMUNICATION;
                            break;
                        case "PCMStructure":
                            structureNames.Add(DataStructureType.PCMSTRUCTURE);
                            if (this.projectDataServer.defaultStructure == DataStructureType.DEFAULT && configXMLReader.GetAttribute("default") == "true")
                                this.projectDataServer.defaultStructure = DataStructureType.PCMSTRUCTURE;
                            break;
                        case "FUNCTIONAL":
                            structureNames.Add(DataStructureType.FUNCTIONAL);
                            if (this.projectDataServer.defaultStructure == DataStructureType.DEFAULT && configXMLReader.GetAttribute("default") == "true")
                                this.projectDataServer.defaultStructure = DataStructureType.FUNCTIONAL;
                            break;
                        case "PRODUCT":
                            structureNames.Add(DataStructureType.PRODUCT);
                            if (this.projectDataServer.defaultStructure == DataStructureType.DEFAULT && configXMLReader.GetAttribute("default") == "true")
                                this.projectDataServer.defaultStructure = DataStructureType.PRODUCT;
                            break;
                        case "LIBRARY":
                            structureNames.Add(DataStructureType.LIBRARY);
                            if (this.projectDataServer.defaultStructure == DataStructureType.DEFAULT && configXMLReader.GetAttribute("default") == "true")
                                this.projectDataServer.defaultStructure = DataStructureType.LIBRARY;
                            break;
                        default:
                            throw new UnSupportedDataStructureTypeException(
                                (configXMLReader.GetAttribute("dataStructureType")));
                    }
                }
            }
            configXMLReader.Close();

            // A clone is stored, so the list returned to the caller and pcmSupportedStructures can
            // change independently.
            this.pcmSupportedStructures = (ArrayList)structureNames.Clone();

            // With no default marked, the error is reported and thrown after the structure list
            // has already been stored.
            if (this.projectDataServer.defaultStructure == DataStructureType.DEFAULT)
            {
                Exception defaultStructureMissing = new Exception(
                    "DataBaseBroker.LoadPCMSupportedStructures(): " + this.projectDataServer.resourceManager.GetString("EXCEPTION_DefaultStructureMissing"));
                projectDataServer.generateErrorMessage(defaultStructureMissing);
                throw defaultStructureMissing;
            }

            return structureNames;

        }

        /// <summary>
        /// This method loads a project from the database.
        /// </summary>
        /// <param name="projectName"></param>
        /// <returns></returns>
        internal DataStructureObject OpenProject(string projectName, string server, bool pooling)
        {
            // Only the root row and its General property table are loaded, through LoadRootObject.
            return this.LoadRootObject(server, projectName);

        }

        /// <summary>
        /// This function closes all SQl Connections to the PCM database.
        /// </summary>
        internal void CloseDBConnections()
        {
            // Closes the copy, getter, load-parents and immediate connections under their own
            // locks; DBConnection and projectConnection are left as they are, and the idle
            // counters keep their values.
            if (this.copyConnection != null)
            {
                lock (this.copyConnection)
                {
                    if (this.copyConnection.State == ConnectionState.Open)
                    {
                        this.copyConnection.Close();
                    }
                }
            }
            if (this.getterConnection != null)
            {
                lock (this.getterConnection)
                {
                    if (this.getterConnection.State == ConnectionState.Open)
                    {
                        this.getterConnection.Close();
                    }
                }
            }
            if (this.loadParentsConnection != null)
            {
                lock (this.loadParentsConnection)
                {
                    if (this.loadParentsConnection.State == ConnectionState.Open)
                    {
                        this.loadParentsConnection.Close();
                    }
                }
            }
            if (this.immediateConn != null)
            {
                lock (this.immediateConn)
                {
                    if (this.immediateConn.State == ConnectionState.Open)
                    {
                        this.immediateConn.Close();
                    }
                }
            }
        }
        /// <summary>
        /// This method performs perists all changes done in the application to the database.
        /// </summary>
        internal void PerformSqlStatements()
        {
            SqlTransaction sqlTransAction = null;
            int i = -1;
            SqlCommand[] sqlCommands = null;
            // Used to send message to PCMS MileStone
            ArrayList crudInformation = new ArrayList();

            try
            {
                // Returns at once when both pools are empty, leaving TransactionState as it was.
                if (this.commandPool.Count == 0 && this.updateCommandPool.Count == 0)
                {
                    return;
                }
                this.transActionState = EnumTypes.TransactionState.ACTIVE;
                /*
                * Copy commands from command pool, uses delayed evaluation of CopyNode
                * This must be done when updating an object. Several changed may have
                * been made to an object while in edit-mode in the PCM application.
                * The updated object must be deleted and re-inserted again according to how the database
                * is build.
                */
                lock (this.commandPool.SyncRoot)
                {
                    // commandPool entries are either SqlCommand arrays, flattened in pool order,
                    // or strings collected for the milestone listeners; any other type aborts with
                    // an exception before anything runs.
                    ArrayList bigArray = new ArrayList();
                    for (int index = 0; index < this.commandPool.Count; index++)
                    {
                        if (this.commandPool[index].GetType() == typeof(SqlCommand[]))
                        {
                            SqlCommand[] queries = (SqlCommand[])commandPool[index];
                            for (int index2 = 0; index2 < queries.Length; index2++)
                                bigArray.Add(queries[index2]);
                        }

                        // Used to send message to PCMS MileStone
                        if (this.commandPool[index].GetType() == typeof(string))
                        {
                            crudInformation.Add(commandPool[index]);
                        }
                        if (this.commandPool[index].GetType() != typeof(string) &&
                            this.commandPool[index].GetType() != typeof(SqlCommand[]))
                        {
                            throw new Exception("CommandPool Exception occurred. Illegal type of : " + commandPool[index].GetType().ToString() + " detected.");
                        }
                    }
                    lock (this.updateCommandPool)
                    {
                        // Queued caption updates run after all pool commands. Both pools are
                        // emptied before execution starts, so commands of a failed flush are not
                        // kept for a retry.
                        bigArray.AddRange(this.updateCommandPool.Values);
                        this.updateCommandPool.Clear();
                    }
                    sqlCommands = (SqlCommand[])(bigArray.ToArray(typeof(SqlCommand)));
                    this.commandPool.Clear();
                }

                if (sqlCommands.Length > 0)
                {
                    if (immediateConn == null)
                        this.immediateConn = new SqlConnection();
                    lock (this.immediateConn)
                    {
                        #region SqlExceptionHandling
                        try
                        {
                            if (this.immediateConn.State != ConnectionState.Open)
                            {
                                this.immediateConn.ConnectionString = this.projectConnectionString;
                                this.immediateConn.Open();
                            }
                            #region SQL Transactions

                            // All commands share one transaction on the immediate connection, each
                            // with the 180-second timeout. sqlTransAction becomes null only after
                            // Commit, so finally rolls back exactly when something failed.
                            sqlTransAction = this.immediateConn.BeginTransaction();
                            for (i = 0; i < sqlCommands.Length; i++)
                            {
                                sqlCommands[i].Connection = this.immediateConn;
                                sqlCommands[i].CommandTimeout = SQLCOMMANDTIMEOUT;
                                sqlCommands[i].Transaction = sqlTransAction;
                                sqlCommands[i].ExecuteNonQuery();
                            }
                            sqlTransAction.Commit();
                            sqlTransAction = null;
                            #endregion
                        }
                        catch (SqlException sqlE)
                        {
                            // 1205 is deadlock
                            if (sqlE.Number == 1205)
                            {
                                Exception ee = new Exception(
                                    "DataBaseBroker.PerformSqlStatements(): " + resourceManager.GetString("EXCEPTION_Deadlock"), sqlE);
                                projectDataServer.generateErrorMessage(ee);
                                throw ee;
                            }
                            // -1 is 'no connection'
                            else if (sqlE.Number == -1)
                            {
                                Exception e = new Exception(
                                    "DataBaseBroker.PerformSqlStatements(): " + resourceManager.GetString("EXCEPTION_ServerNotFound"), sqlE);
                                projectDataServer.generateErrorMessage(e);
                                throw e;
                            }
                            // Other errors
                            Exception ee1 = new Exception(
                                "DataBaseBroker.PerformSqlStatements(): " + sqlE.Message, sqlE);
                            projectDataServer.generateErrorMessage(ee1);
                            throw ee1;
                        }
                        finally
                        {
                            if (sqlTransAction != null)
                            {
                                sqlTransAction.Rollback();
                            }
                            this.immediateConnUsed = 1;
                        }
                        // After a successful commit, parameter values are cleared and the commands
                        // disposed; on failure the exception leaves before this loop runs.
                        for (int j = 0; j < sqlCommands.Length; j++)
                        {
                            for (int k = 0; k < sqlCommands[j].Parameters.Count; k++)
                            {
                                sqlCommands[j].Parameters[k].Value = null;
                            }
                            sqlCommands[j].Parameters.Clear();
                            sqlCommands[j].Dispose();
                        }
                        #endregion
                    }
                }
                // Milestone listeners get the collected strings after every non-empty flush,
                // including one with only caption updates.
                this.projectDataServer.DataBaseBroker_NotifyMileStoneListeners((string[])crudInformation.ToArray(typeof(string)));
            }
            catch (Exception e)
            {
                if (sqlCommands == null || sqlCommands.Length == 0)
                {
                    Exception ee0 = new Exception("DataBaseBroker.PerformSqlStatements(): " + e.Message, e);
                    projectDataServer.generateErrorMessage(ee0);
                    throw ee0;
                }
                // i points at the failing command: when Commit fails it equals the count and is
                // stepped back to the last command; before the loop it is -1 and becomes 0. Three
                // commands with a failing Commit give i = 3, reported as command 2.
                if (i == sqlCommands.Length)
                {
                    i--;
                }
                if (i < 0)
                {
                    i = 0;
                }
                Exception ee1 = new Exception("DataBaseBroker.PerformSqlStatements(): " + sqlCommands[i].CommandText + ". Parameters: " + sqlCommands[i].Parameters.ToString() + ": Message = " + e.Message, e);
                projectDataServer.generateErrorMessage(ee1);
                throw ee1;
            }
            finally
            {
                sqlCommands = null;
                if (this.transActionState == EnumTypes.TransactionState.ACTIVE)
                {
                    this.transActionState = EnumTypes.TransactionState.INACTIVE;
                }
            }
        }

        /// <summary>
        /// This method restores to default values for the DataBaseBroker. 
        /// All open database connections are closed and all database connnection
        /// related attributes are set too their default values.
        /// </summary>
        internal void RestoreToDefaults()
        {
            // if sql commands are in command pool, the upd must be issued before reset!
            if (this.commandPool.Count != 0)
            {
                // Pending pool commands are flushed first, while the connection settings still
                // point at the old project.
                this.PerformSqlStatements();
            }
            // restore sql connections to default values
            if (this.DBConnection != null)
            {
                if (this.DBConnection.State == ConnectionState.Open)
                    this.DBConnection.Close();
                // DBConnection, projectConnection and copyConnection are set to null and created
                // again when next needed; the getter, immediate and load-parents connections are
                // kept.
                this.DBConnection = null; //  reset to null
            }
            if (this.projectConnection != null)
            {
                Monitor.Enter(this.projectConnection);
                if (this.projectConnection.State == ConnectionState.Open)
                    this.projectConnection.Close();    // release the lock
                Monitor.Exit(this.projectConnection);
                this.projectConnection = null; //  reset to null
            }
            // restore project connection specific attributes
            this.poolingLifeTime = GlobalPoolingLifeTime; //  reset to default

            // Cleared strings are rebuilt by setProjectConnectionString or getConnectionString
            // when the next project is opened.
            this.projectConnectionString = null;
            this.serverConnectionString = null;
            this.pooling = false;
            this.dbStructuresLoaded = false;
            this.dbSupportedStructures.Clear();
            if (this.copyConnection != null)
            {
                Monitor.Enter(this.copyConnection);
                if (this.copyConnection.State == ConnectionState.Open)
                    this.copyConnection.Close();    // release the lock
                Monitor.Exit(this.copyConnection);
                this.copyConnection = null; //  reset to null
            }
            #region conditionalCopy
            this.tablePartitioner.Reset();
            #endregion
        }

        internal void SetSerializationBindings(string configFileLocation)
        {
            // The Simple assembly format lets the formatter match types by assembly name without
            // version. A binder is installed only when the bindings file exists and lists at least
            // one binding; BindingList is static, so every broker in the process shares it.
            string bindingFile = Path.Combine(configFileLocation, SERBIND_FILE);
            this.binaryFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
            if (System.IO.File.Exists(bindingFile))
            {
                List<SerializationBinding> serializationBindings = SerializationBinding.Deserialize(bindingFile);
                if (serializationBindings.Count > 0)
                {
                    this.binaryFormatter.Binder = new PCMSerializationBinder();
                    PCMSerializationBinder.BindingList = serializationBindings;
                }
            }
        }

        #region Methods related to copying and deleting operation
        internal List<String> GetProjects(String server)
        {
            // if syncroot beeing checked out from here with method lock it causes a deadlock with connect to server in outer scope...
            bool lockTaken = false;
            // Same lock pattern as ExecuteServerLevelStatement: the lock on an existing
            // DBConnection is taken before initializeServerLevelConnection resets it.
            if (DBConnection != null)
            {// in case DataBaseBroker is shared, DBConnection cannot be deleted in RestoreToDefaults
                Monitor.Enter(this.DBConnection);
                lockTaken = true;
            }
            initializeServerLevelConnection(server);
            if (!lockTaken)
                Monitor.Enter(this.DBConnection);
            List<String> projectNames = new List<String>();
            SqlDataReader reader = null;
            SqlCommand command = null;
            try
            {
                // Reads the first column of every row as a project name; the command is built from
                // the project prefix.
                command = SqlCommandBuilder.GETPROJECTS(projectDataServer.Prefix);
                command.Connection = DBConnection;
                DBConnection.Open();
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    projectNames.Add(reader.GetString(0));
                }
            }
            catch (SqlException e)
            {
                // Login failures are reported with a resource message naming the selected server,
                // then the same SqlException object is rethrown.
                if (e.Number == 18456) // Username/password error
                {
                    projectDataServer.generateErrorMessage(new Exception(
                        projectDataServer.resourceManager.GetString("serverLoginFailed")
                        + projectDataServer.SelectedServer));
                }
                else if (e.Number == 18452) // trusted connection login failed
                {
                    projectDataServer.generateErrorMessage(new Exception(
                        projectDataServer.resourceManager.GetString("MESSAGE_EXCEPTION_SQLServerLoginModeIncorrect")
                        + projectDataServer.SelectedServer));
                }
                else if (e.Number == -1)
                {
                    projectDataServer.generateErrorMessage(new Exception(
                        projectDataServer.resourceManager.GetString("EXCEPTION_ServerNotFound") +
                        " " + e.Message + ": " + projectDataServer.SelectedServer));
                }
                else // unknown error
                {
                    projectDataServer.generateErrorMessage(e);
                }
                throw e;
            }
            catch (Exception e)
            {
                Exception ee = new Exception("DataBaseBroker.GetProjects(): " + e.Message, e);
                projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                if (reader != null)
                    if (!reader.IsClosed)
                        reader.Close();
                if (DBConnection.State == ConnectionState.Open)
                    DBConnection.Close();
                Monitor.Exit(this.DBConnection);
            }

            return projectNames;
        }
        internal void AttachDatabase(string server, string dbName, string dataFileName, string logFileName)
        {
            // Check if data and log files exist
            if (!File.Exists(dataFileName))
            {
                projectDataServer.generateErrorMessage(
                    new FileNotFoundException(resourceManager.GetString("errorCouldntAttachDb"), dataFileName));
            }
            if (!File.Exists(dataFileName))
            {
                projectDataServer.generateErrorMessage(
                    new FileNotFoundException(resourceManager.GetString("errorCouldntAttachDb"), logFileName));
            }
            // The attach runs as a server-level statement on DBConnection; errors are reported
            // inside ExecuteServerLevelStatement.
            SqlCommand cmd = SqlCommandBuilder.ATTACHDATABASE(dbName, dataFileName, logFileName);
            try
            {
                ExecuteServerLevelStatement(cmd, server);
            }
            catch { }
        }
        internal bool checkDataBaseConnection(string server)
        {
            // Building the server string also closes DBConnection if it was open and resets its
            // string. The test itself uses a throwaway connection and returns false on any error.
            this.initializeServerLevelConnection(server);
            SqlConnection connection = new SqlConnection();
            connection.ConnectionString = this.serverConnectionString;

            try
            {
                connection.Open();
                connection.Close();
                return true;
            }
            catch
            {
                if (connection.State == ConnectionState.Open)
                    connection.Close();
                return false;
            }
        }

        internal bool validateExistence(DataStructureObject dataStructureObject)
        {
            // True only when a returned row's first column equals the object's guid, looked up in
            // the object's own partition.
            bool exists = false;
            lock (this.getterConnection)
            {
                try
                {
                    SqlCommand cmdd = null;
                    if (this.getterConnection.State != ConnectionState.Open)
                    {
                        this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                        this.getterConnection.Open();
                    }
                    cmdd = SqlCommandBuilder.GETOBJECT(dataStructureObject.GuidValue, dataStructureObject.Owner);
                    SqlDataReader reader = null;
                    cmdd.Connection = this.getterConnection;
                    reader = cmdd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            if (dataStructureObject.GuidValue == reader.GetString(0))
                            { exists = true; }
                        }
                    }
                    else
                    {
                        exists = false;
                    }
                    reader.Close();

                    if (exists)
                        return true;
                }
                catch (Exception e)
                {
                    Exception ee = new Exception("DataBaseBroker.validateExistence(): " + e.Message, e);
                    projectDataServer.generateErrorMessage(ee);
                    throw ee;
                }
                finally
                {
                    this.getterConnectionUsed++;
                }
            }
            return false;
        }
        internal string loadParents(DataStructureObject dataStructureObject, DataStructureType dst)
        {
            string result;
            try
            {
                // Returns the parent guid stored for the object in the given structure, or null
                // when the query yields none; the read goes through the long-lived load-parents
                // connection.
                SqlCommand cmdd = SqlCommandBuilder.GETPARENTINSTRUCTURE(Enum.GetName(typeof(DataStructureType), dst), dataStructureObject.GuidValue, dataStructureObject.Owner);
                // just a pure SELECT, multitasking will handle that connection
                // we dont need to open new connection for each BL where not needed!
                lock (this.loadParentsConnection)
                {
                    if (loadParentsConnection.State != ConnectionState.Open)
                    {
                        // This is done to use correct connection for partitioning DB
                        this.loadParentsConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.addPrefixToProjectName(this.projectDataServer.SelectedProjectDataBase));
                        this.loadParentsConnection.Open();
                    }
                    cmdd.Connection = this.loadParentsConnection;
                    result = (string)cmdd.ExecuteScalar();
                }
                return result;
            }
            catch (Exception e)
            {
                Exception ee = new Exception("DataBaseBroker.loadParents(): " + e.Message, e);

                projectDataServer.generateErrorMessage(ee);
                throw ee;
            }
            finally
            {
                this.loadParentsConnectionUsed++;
            }
        }

        internal ArrayList loadChildren(DataStructureObject dataStructureObject, DataStructureType dst, string server, string project)
        {
            ArrayList children = new ArrayList();
            lock (this.getterConnection)
            {
                SqlDataReader reader = null;
                try
                {
                    // Collects the first column of every row, the child guids, skipping NULLs,
                    // from the object's own partition.
                    SqlCommand cmdd = SqlCommandBuilder.GETCHILDGUIDS(Enum.GetName(typeof(DataStructureType), dst), dataStructureObject.GuidValue, dataStructureObject.Owner);
                    if (this.getterConnection.State != ConnectionState.Open)
                    {
                        this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                        this.getterConnection.Open();
                    }
                    cmdd.Connection = this.getterConnection;
                    reader = cmdd.ExecuteReader();
                    while (reader.Read())
                    {
                        if (!reader.IsDBNull(0))
                        {
                            children.Add(reader.GetString(0));
                        }
                    }
                    return children;
                }
                catch (SqlException sqle)
                {
                    // Deadlocks (1205) are wrapped without being reported; other SQL errors are
                    // reported as well.
                    if (sqle.Number == 1205)
                    {
                        throw new Exception("DatabaseBroker.loadChildren:" + sqle.Message, sqle);
                    }
                    Exception e = new Exception("DataBaseBroker.loadChildren(): " + sqle.Message, sqle);
                    projectDataServer.generateErrorMessage(e);
                    throw e;
                }
                catch (Exception e)
                {
                    Exception ee = new Exception("DataBaseBroker.loadChildren(): " + e.Message, e);
                    projectDataServer.generateErrorMessage(ee);
                    throw ee;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                    this.getterConnectionUsed++;
                }
            }
        }
        private string getConnectionString(string server, string project)
        {
            return getConnectionString(server, project, true);
        }
        private string getConnectionString(string server, string project, bool setConnectionString)
        {
            // Example for server "SRV" with trusted login and pooling off: "Data
            // Source=SRV;Initial Catalog=" + prefixed project + ";Integrated
            // Security=SSPI;pooling=false;connection timeout=180;".
            string connectionString = "Data Source=" +
                server +
                ";Initial Catalog=" + projectDataServer.addPrefixToProjectName(project) + ";";

            if (this.TrustedConnection)
            {
                connectionString += "Integrated Security=SSPI;";
            }
            else
            {
                if (projectDataServer.UserName == null || projectDataServer.UserName == "")
                {
                    projectDataServer.generateErrorMessage(new ArgumentNullException("DataBaseBroker.setProjectConnectionString. " + projectDataServer.resourceManager.GetString("EXCEPTION_UserNameNull")));
                }
                if (projectDataServer.GetPassWord(server) == null || projectDataServer.GetPassWord(server) == "")
                {
                    projectDataServer.generateErrorMessage(new ArgumentNullException("DataBaseBroker.setProjectConnectionString. " + projectDataServer.resourceManager.GetString("EXCEPTION_PassWordNull")));
                }
                connectionString += "Integrated Security=false;User ID=" + projectDataServer.UserName + ";Password=" + projectDataServer.GetPassWord(server) + ";";
            }

            if (this.Pooling)
            {
                connectionString += "Connection Lifetime=" + this.PoolingLifeTime + ";pooling=true;";
            }
            else
            {
                connectionString += "pooling=false;";
            }
            // The connect timeout is left out when the prefix contains "$SDS$".
            if (this.projectDataServer.Prefix.IndexOf("$SDS$") == -1)
            {
                connectionString += "connection timeout=" + SQLCONNECTIONTIMEOUT + ";";
            }
            // When true, the built string also replaces projectConnectionString, which later opens
            // of the immediate connection, MoveObject and DeleteObjectFromStructure use.
            if (setConnectionString)
            {
                this.projectConnectionString = connectionString;
            }
            return connectionString;
        }

        /// <summary>
        /// Retrieves the names of the PropertyTables the DataStructureObject has.
        /// </summary>
        /// <param name="dataStructureObject">The DataStructureObject whose PropertyTable names are to be retrieved.</param>
        /// <returns>The names of the PropertyTables</returns>
        internal string[] GetPropertyTableNames(DataStructureObject dataStructureObject)
        {
            List<string> retList = new List<string>();
            lock (this.getterConnection)
            {
                #region initialize command and reader
                SqlDataReader reader = null;
                SqlCommand cmd = null;
                try
                {
                    // Reads the names from the object's own partition; NULL names are skipped.
                    cmd = SqlCommandBuilder.GETPROPERTYTABLENAMES(dataStructureObject.GuidValue, dataStructureObject.Owner);
                    if (this.getterConnection.State != ConnectionState.Open)
                    {
                        this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                        this.getterConnection.Open();
                    }
                    cmd.Connection = this.getterConnection;
                    reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        if (!reader.IsDBNull(0))
                        {
                            retList.Add(reader.GetString(0));
                        }
                    }
                    return retList.ToArray();
                }
                catch (SqlException sqlE)
                {
                    throw new Exceptions.DataBaseException(sqlE, resourceManager);
                }
                catch (Exception e)
                {
                    throw new Exception("DataBaseBroker.GetPropertyTableNames:"
                        + projectDataServer.resourceManager.GetString("EXCEPTION_PropertyTableDoesNotExists") + "\n" + e.Message);
                }
                finally
                {
                    getterConnectionUsed++;
                    if (reader != null)
                        reader.Close();
                }
                #endregion
            }
        }

        /// <summary>
        /// Loads the PropertyTable with the given guid from the selected project database.
        /// </summary>
        /// <param name="propertyTableGuid">The guid of the property table that's to be loaded.</param>
        /// <param name="owner">The partition owning the property table.</param>
        /// <returns>The PropertyTable</returns>
        internal PropertyTable loadPropertyTable(string propertyTableGuid, string owner)
        {
            return this.loadPropertyTable(propertyTableGuid, this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase, owner);
        }
        /// <summary>
        /// This method takes a reader that has executed a resultset of propertyspecs.
        /// It will create propertyspec objects for each specification in the resultset and creates
        /// a propertytable objects containing all propertyspecs.
        /// </summary>
        /// <param name="propertyTableGuid">The guid of the property table that's to be loaded.</param>
        /// <returns></returns> 
        internal PropertyTable loadPropertyTable(string propertyTableGuid, string server, string project, string owner)
        {
            // Give priority to monitor exit and Close reader then connection in finally
            Monitor.Enter(this);
            // Both the broker object and the getter connection are locked; the broker lock is
            // released last, in finally, after the reader is closed.
            SqlDataReader reader = null;
            lock (this.getterConnection)
            {
                try
                {
                    SqlCommand cmd = SqlCommandBuilder.LOADPROPERTYTABLE(propertyTableGuid, owner);
                    if (this.getterConnection.State != ConnectionState.Open)
                    {
                        // server and project are used only when the getter connection has to be
                        // opened; an already open connection keeps its current database.
                        this.getterConnection.ConnectionString = this.getConnectionString(server, project);
                        this.getterConnection.Open();
                    }
                    cmd.Connection = this.getterConnection;

                    reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // Only the first row is used; it is returned right after its General-table
                        // extras are applied.
                        PropertyTable table = deSerializeArrayList(reader);
                        // Temporarily add some unsaved properties
                        if (table.TableName.Equals("General"))
                        {
                            // Following properties are not saved during "Save" and needs
                            // to be added after load.
                            DataStructureObject ds = (DataStructureObject)projectDataServer.GetObject(reader.GetString(3));
                            if (ds.Caption != null)
                            {
                                // Caption is not stored in the table, so a Caption spec is added
                                // from the object after each load.
                                PropertySpec spec = new PropertySpec("Caption", typeof(string));
                                spec.PropertySpecValues.CurrentValue = ds.Caption;
                                table.Properties.Add(spec);
                            }
                            foreach (PropertySpec spec in table.Properties)
                            {
                                string specName = spec.Name;

                                spec.setPropertyTable(table);
                                if (specName == "PROPERTYTABLENAMES")
                                {
                                    foreach (string ptName in (string[])spec.PropertySpecValues.CurrentValue)
                                    {
                                        if (Array.IndexOf(ds.PropertyTableNames, ptName) == -1) // not in array, add it as a name
                                            ds.AddPropertyTableName(ptName);
                                    }
                                }
                                if (spec.Category == "SupportedStructures")
                                {
                                    DataStructureType dst = (DataStructureType)spec.PropertySpecValues.CurrentValue;
                                    if (!dbSupportedStructures.Contains(dst))
                                    {
                                        dbSupportedStructures.Add(dst);
                                    }
                                    spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
                                }
                                // Retrieve internal properties
                                if (DataStructureObject.IsInternalProperty(specName))
                                {
                                    spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
                                }

                            }
                        }
                        reader.Close();
                        return table;
                    }
                    // No rows: PropertyTableNotFoundException, rethrown as it is by the next
                    // catch.
                    throw new PropertyTableNotFoundException(null, null, propertyTableGuid);
                }

                catch (PropertyTableNotFoundException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    Exception ee = null;
                    // Exceptions that already carry the PropertyTableDoesNotExists text are
                    // reported unchanged; others are wrapped.
                    if (e.Message.Contains(projectDataServer.resourceManager.GetString("EXCEPTION_PropertyTableDoesNotExists")))
                        ee = e;
                    else
                        ee = new Exception("DataBaseBroker.loadPropertyTable(): " + e.Message, e);
                    projectDataServer.generateErrorMessage(ee);
                    throw ee;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                    this.getterConnectionUsed++;
                    Monitor.Exit(this);
                }
            }
        }

        internal PropertyTable loadPropertyTable(DataStructureObject dataStructureObject, string tableName)
        {
            PropertyTable table;
            SqlDataReader reader = null;
            lock (this.getterConnection)
            {
                try
                {
                    // Loads by object and table name on the getter connection for the selected
                    // project.
                    SqlCommand cmd = SqlCommandBuilder.LOADPROPERTYTABLE(dataStructureObject, tableName);
                    if (this.getterConnection.State != ConnectionState.Open)
                    {
                        this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                        this.getterConnection.Open();
                    }
                    cmd.Connection = this.getterConnection;

                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        reader.Read();
                        // Rows are read until one has the requested name; if none matches, the
                        // last row's table is returned.
                        do
                        {
                            table = deSerializeArrayList(reader);
                        } while (!table.TableName.Equals(tableName)
                            && reader.Read());
                        // Temporarily add some unsaved properties
                        if (table.TableName.Equals("General"))
                        {
                            // Following properties are not saved during "Save" and needs
                            // to be added after load.
                            if (dataStructureObject.Caption != null)
                            {
                                PropertySpec spec = new PropertySpec("Caption", typeof(string));
                                spec.PropertySpecValues.CurrentValue = dataStructureObject.Caption;
                                table.Properties.Add(spec);
                            }
                            foreach (PropertySpec spec in table.Properties)
                            {
                                string specName = spec.Name;
                                if (specName == "PROPERTYTABLENAMES")
                                {
                                    foreach (string ptName in (string[])spec.PropertySpecValues.CurrentValue)
                                    {
                                        if (Array.IndexOf(dataStructureObject.PropertyTableNames, ptName) == -1) // not in array, add it as a name
                                            dataStructureObject.AddPropertyTableName(ptName);
                                    }
                                }
                                if (spec.Category == "SupportedStructures")
                                {
                                    DataStructureType dst = (DataStructureType)spec.PropertySpecValues.CurrentValue;
                                    if (!dbSupportedStructures.Contains(dst))
                                    {
                                        dbSupportedStructures.Add(dst);
                                    }
                                    spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
                                }
                                // Retrieve internal properties
                                if (DataStructureObject.IsInternalProperty(specName))
                                {
                                    spec.Attributes = new Attribute[] { System.ComponentModel.BrowsableAttribute.No };
                                }
                            }
                        }
                        return table;
                    }
                }
                catch (TypeNotFoundException e)
                {
                    throw e;
                }
                catch (SqlException sqlE)
                {
                    throw new DataBaseException(sqlE, resourceManager);
                }
                catch (Exception e)
                {
                    throw new Exception(
                        projectDataServer.resourceManager.GetString(
                        "EXCEPTION_PropertyTableDoesNotExists") + ": " + dataStructureObject.Caption + ", " + dataStructureObject.GuidValue + ", " + tableName, e);

                }
                finally
                {
                    this.getterConnectionUsed++;
                    if (reader != null)
                        reader.Close();
                }
            }
            // Reached only when the query returns no rows.
            return null;
        }
        internal PropertyTable loadPropertyTable(DataStructureObject dataStructureObject, string tableName, string server, string project)
        {
            SqlDataReader reader = null;
            SqlConnection conn = new SqlConnection();

            try
            {
                // Uses a connection of its own for server and project, takes only the first row,
                // and skips the Caption and General-table extras; no rows gives null.
                SqlCommand cmd = SqlCommandBuilder.LOADPROPERTYTABLE(dataStructureObject, tableName);

                conn.ConnectionString = this.getConnectionString(server, project, false);
                conn.Open();
                cmd.Connection = conn;

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    PropertyTable table = deSerializeArrayList(reader);
                    return table;
                }
            }
            catch (TypeNotFoundException e)
            {
                throw e;
            }
            catch (SqlException sqlE)
            {
                throw new DataBaseException(
                    sqlE, resourceManager);
            }
            catch (Exception e)
            {
                throw new Exception(
                    "DataBaseBroker.loadPropertyTable: " +
                    projectDataServer.resourceManager.GetString(
                    "EXCEPTION_PropertyTableDoesNotExists") + "\n" + e.Message);

            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                    conn.Close();
                if (reader != null)
                    reader.Close();
            }
            return null;
        }
        /// <summary>
        /// Method that does deserialization of a SqlDataReader row and returns the result
        /// as a Propertytable.
        /// </summary>
        /// <param name="reader">SqlDataReader, must be reading row on PropertTable column or equivalent(JOINED)</param>
        /// <returns>PropertyTable</returns>
        internal PropertyTable deSerializeArrayList(SqlDataReader reader)
        {
            PropertyTable propertyTable;
            try
            {
                // Column 0 is the table guid, 1 its name, 2 the serialized list. Items 0 to 2 are
                // the storage flag, default property and modified-order key; each spec then takes
                // seven items: name, modified key, checksum, current value, default value, type
                // name, owner. A 17-item list holds two specs, at items 3 to 9 and 10 to 16.
                ArrayList tableProperties = (ArrayList)deSerialize((byte[])reader.GetSqlBinary(2));
                propertyTable = new PropertyTable(reader.GetString(1));
                // Update the guid of the PropertyTable, since the PropertyTable contructor always assiggnes a new one
                propertyTable.GUID = reader.GetString(0);
                propertyTable.RequiresStoringInDataBase = (bool)tableProperties[0];
                propertyTable.DefaultProperty = (string)tableProperties[1];
                propertyTable.SpecModifiedOrderKey = (Int64)tableProperties[2];
                for (int pSpecIndex = 3; pSpecIndex < tableProperties.Count; pSpecIndex += 7)
                {
                    PropertySpec spec;
                    if (tableProperties[pSpecIndex + 3] != null)
                    {
                        // When a current value exists, its runtime type name is used instead of
                        // the stored type name.
                        string typeString = tableProperties[pSpecIndex + 3].GetType().ToString();
                        spec = new PropertySpec((string)tableProperties[pSpecIndex], typeString);
                        spec.TypeName = typeString;
                    }
                    else
                    {
                        spec = new PropertySpec((string)tableProperties[pSpecIndex],
                            (string)tableProperties[pSpecIndex + 5]);
                        spec.TypeName = (string)tableProperties[pSpecIndex + 5];

                    }
                    PropertySpecValues specValues = new PropertySpecValues();
                    specValues.CurrentValue = tableProperties[pSpecIndex + 3];
                    specValues.DefaultValue = tableProperties[pSpecIndex + 4];
                    spec.setOwner((string)tableProperties[pSpecIndex + 6]);
                    spec.setModifiedKey((Int64)tableProperties[pSpecIndex + 1]);
                    spec.CheckSum = (int)tableProperties[pSpecIndex + 2];

                    spec.PropertySpecValues = specValues;
                    propertyTable.Properties.Add(spec);
                }
            }
            catch (System.InvalidCastException)
            {
                // A wrong item type, such as a key that is not Int64, is reported as an
                // incompatible database; other exceptions pass through unchanged.
                throw new Exception(projectDataServer.resourceManager.GetString("MESSAGE_EXCEPTION_DatabaseIncompatible") + ": " + projectDataServer.SelectedProjectDataBase);
            }
            return propertyTable;
        }
        #endregion
        #region TheCopyAndDeleteMethods
        internal void DeleteObjectFromStructure(string dsoGuid, DataStructureType structureType, bool isRecursive)
        {
            string dsoCname = null;
            // dsoCname is the NSO guid of the owning partition root in this structure, created by
            // GetNsoGuid if missing, or "" for the master partition; it is passed to the removal
            // events.
            string currentOwner = this.GetOwner(dsoGuid);
            if (currentOwner != null && !currentOwner.Equals(string.Empty))
            {
                Guid nsoGuid = this.GetNsoGuid(currentOwner, structureType);
                dsoCname = nsoGuid.ToString();
            }
            else if (currentOwner.Equals(string.Empty))
            {
                dsoCname = currentOwner;
            }
            // A dedicated connection from projectConnectionString is opened once and closed in
            // finally; recursive calls for border objects open their own.
            SqlConnection deleteConnection = new SqlConnection(projectConnectionString);
            lock (this.copyDeleteSemaphore)
            {
                SqlCommand cmd = null;
                DataSet dSet = new DataSet("Children");
                DataTable tableBorder = new DataTable("BorderObjects");
                SqlDataAdapter adapter = new SqlDataAdapter();
                DataRow sDrow = null;
                DataTable struc = null;

                getPartitionList();
                if (!isRecursive)
                {
                    // Only the outermost call computes the total for progress events.
                    this.objectCount = this.getChildCount(dsoGuid, structureType);
                }
                cmd = SqlCommandBuilder.GETLINEAGE(dsoGuid, structureType.ToString(), currentOwner);

                cmd.Connection = deleteConnection;
                deleteConnection.Open();


                string lineage = (string)cmd.ExecuteScalar();

                // All rows of the subtree with captions, and separately the border objects below
                // it that live in other partitions.
                cmd = SqlCommandBuilder.GETALLCHILDRENWITHCAPTION(structureType.ToString(), currentOwner, lineage);
                cmd.Connection = deleteConnection;

                adapter.SelectCommand = cmd;
                adapter.Fill(dSet);
                int nbrOfObjects = dSet.Tables[0].Rows.Count;

                cmd = SqlCommandBuilder.GETBORDEROBJECTS(structureType.ToString(), currentOwner, lineage, false);
                cmd.Connection = deleteConnection;
                adapter.SelectCommand = cmd;
                adapter.Fill(tableBorder);

                struc = dSet.Tables[0];

                try
                {
                    // Border subtrees are deleted first, each by a recursive call that keeps the
                    // progress counters running.
                    foreach (DataRow dataRow in tableBorder.Rows)
                    {
                        DeleteObjectFromStructure(dataRow["ObjectID"].ToString(), structureType, true);
                    }

                    #region PROVEN CODE
                    for (int i = 0; i < nbrOfObjects; i++)
                    {
                        #region parameters
                        DataStructureObject currdso = null;
                        DataStructureObject parentdso = null;

                        objectCounter++;

                        sDrow = struc.Rows[i];

                        string rowStructures = sDrow["InStructures"].ToString();
                        string rowGuid = sDrow["ObjectID"].ToString();
                        string rowParentGuid = sDrow["ParentID"].ToString();

                        cmd.Parameters.Clear();
                        SqlParameter par = new SqlParameter("@Guid", SqlDbType.VarChar, 100);
                        string caption;
                        if (sDrow["Caption"] != null)
                        {
                            caption = sDrow["Caption"].ToString();
                        }
                        else
                        {
                            caption = null;
                        }

                        string nsoGenericAttr = null;
                        if (sDrow["GenericAttr"] != null)
                        {
                            nsoGenericAttr = sDrow["GenericAttr"].ToString();
                        }
                        else
                        {
                            nsoGenericAttr = null;
                        }
                        ArrayList structurces = this.structuresStringToArrayList(rowStructures);
                        string nsoGuid = this.GetNsoGuidFromString(nsoGenericAttr, structureType);
                        par.Value = rowGuid;
                        #endregion

                        // InStructures "3," (one single-digit code plus comma) has length 2: the
                        // object is in this structure only and is deleted completely; otherwise it
                        // is only removed from this structure.
                        if (rowStructures.Length == 2)
                        {
                            this.projectDataServer.removedFromStructurePreEvent(rowGuid, structureType, rowParentGuid, (DataStructureObjectType)sDrow["ObjectType"], structurces, nsoGuid, this.objectCounter, this.objectCount, caption, dsoCname);
                            this.projectDataServer.deleteObjPreEvent(rowGuid, (DataStructureObjectType)sDrow["ObjectType"], structurces, caption, this.objectCounter, this.objectCount);
                            if (projectDataServer.Objects.ContainsKey(rowGuid))
                            {
                                currdso = projectDataServer.Objects[rowGuid];
                                if (currdso.RelationShipsLoaded)
                                {
                                    currdso.RemoveFromStructure(structureType);
                                }
                            }
                            if (projectDataServer.Objects.ContainsKey(rowParentGuid))
                            {
                                parentdso = projectDataServer.Objects[rowParentGuid];
                                if (parentdso.RelationShipsLoaded)
                                {
                                    parentdso.RemoveChildNode(rowGuid, structureType);
                                }
                            }

                            // The structure row goes first, then the object row through the
                            // owner's spDeleteObject procedure with @Guid.
                            cmd = SqlCommandBuilder.DELETEOBJECTSTRUCTURE(rowGuid, structureType.ToString(), currentOwner);
                            cmd.Connection = deleteConnection;
                            cmd.ExecuteNonQuery();

                            structurces.Remove(structureType);
                            cmd = new SqlCommand("spDeleteObject" + currentOwner);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Connection = deleteConnection;
                            cmd.Parameters.Add(par);
                            cmd.ExecuteNonQuery();

                            projectDataServer.Objects.Remove(rowGuid);
                            if (currdso != null) currdso.Dispose();

                            tablePartitioner.DsoOwnerLookupTable.Remove(rowGuid);
                            tablePartitioner.NsoOwnerLookupTable.Remove(nsoGuid);

                            // Deleting a partition root also removes its node from the parent's
                            // partition and drops every table and stored procedure of its
                            // partition.
                            if (currentOwner.Equals(rowGuid))
                            {
                                string tableOwner = this.GetOwner(rowParentGuid);
                                cmd = SqlCommandBuilder.DELETEOBJECTSTRUCTURE(rowGuid, structureType.ToString(), tableOwner);
                                cmd.Connection = deleteConnection;
                                cmd.ExecuteNonQuery();

                                foreach (DataStructureType dataStructureType in this.SupportedStructures)
                                {
                                    cmd.CommandText = SqlCommandBuilder.DELETETABLE(dataStructureType.ToString(), currentOwner).CommandText;
                                    cmd.ExecuteNonQuery();
                                    cmd.CommandText = SqlCommandBuilder.DROPSTOREDPROCEDURES_STRUCTURE(dataStructureType.ToString(), currentOwner).CommandText;
                                    cmd.ExecuteNonQuery();
                                }
                                cmd.CommandText = SqlCommandBuilder.DROPSTOREDPROCEDURES_OBJECTDATA(currentOwner).CommandText;
                                cmd.ExecuteNonQuery();
                                cmd.CommandText = SqlCommandBuilder.DELETETABLE("PropertyTables", currentOwner).CommandText;
                                cmd.ExecuteNonQuery();
                                cmd.CommandText = SqlCommandBuilder.DELETETABLE("Objects", currentOwner).CommandText;
                                cmd.ExecuteNonQuery();
                            }
                            this.projectDataServer.removedFromStructureEvent(rowGuid, structureType, rowParentGuid, (DataStructureObjectType)sDrow["ObjectType"], structurces, nsoGuid, this.objectCounter, this.objectCount, caption, dsoCname);
                            this.projectDataServer.deleteObjPostEvent(rowGuid, (DataStructureObjectType)sDrow["ObjectType"], this.objectCounter, this.objectCount);
                        }
                        else
                        {
                            this.projectDataServer.removedFromStructurePreEvent(rowGuid, structureType, rowParentGuid, (DataStructureObjectType)sDrow["ObjectType"], structurces, nsoGuid, this.objectCounter, this.objectCount, caption, dsoCname);
                            cmd = SqlCommandBuilder.DELETEOBJECTSTRUCTURE(rowGuid, structureType.ToString(), currentOwner);
                            cmd.Connection = deleteConnection;
                            cmd.ExecuteNonQuery();
                            if (projectDataServer.Objects.ContainsKey(rowGuid))
                            {
                                currdso = projectDataServer.Objects[rowGuid];
                                if (currdso.RelationShipsLoaded)
                                {
                                    currdso.RemoveFromStructure(structureType);
                                }
                                else
                                {
                                    if (projectDataServer.Objects.ContainsKey(rowParentGuid))
                                    {
                                        parentdso = projectDataServer.Objects[rowParentGuid];
                                        if (parentdso.RelationShipsLoaded)
                                        {
                                            parentdso.RemoveChildNode(rowGuid, structureType);
                                        }
                                        currdso.StructuresRemove(structureType);
                                    }
                                    else
                                    {
                                        currdso.StructuresRemove(structureType);
                                    }
                                }
                            }
                            else if (projectDataServer.Objects.ContainsKey(rowParentGuid))
                            {
                                currdso = projectDataServer.Objects[rowParentGuid];
                                if (currdso.RelationShipsLoaded)
                                {
                                    currdso.RemoveChildNode(rowGuid, structureType);
                                }
                            }
                            else
                            {
                                // Neither the object nor its parent is loaded, so the stored
                                // record is edited directly: this structure's code is cut from
                                // InStructures and its NSO slot emptied. InStructures "1,3,"
                                // without 3 becomes "1,", and "NSO_GUIDS:a,b" with slot 1 emptied
                                // becomes "NSO_GUIDS:a,".
                                string[] nsoGuids = nsoGenericAttr.Substring("NSO_GUIDS:".Length).Split(',');
                                nsoGuids.SetValue("", this.projectDataServer.SupportedStructures.IndexOf(structureType));
                                cmd = SqlCommandBuilder.UPDATEOBJECT(rowGuid, rowStructures.Remove(rowStructures.IndexOf("" + (int)structureType + ","), 2), "NSO_GUIDS:" + String.Join(",", nsoGuids));
                                cmd.Connection = deleteConnection;
                                cmd.ExecuteNonQuery();
                            }
                            structurces.Remove(structureType);
                            if (currentOwner.Equals(rowGuid))
                            {
                                string tableOwner = this.GetOwner(rowParentGuid);
                                cmd = SqlCommandBuilder.DELETEOBJECTSTRUCTURE(rowGuid, structureType.ToString(), tableOwner);
                                cmd.Connection = deleteConnection;
                                cmd.ExecuteNonQuery();
                            }
                            this.projectDataServer.removedFromStructureEvent(rowGuid, structureType, rowParentGuid, (DataStructureObjectType)sDrow["ObjectType"], structurces, nsoGuid, this.objectCounter, this.objectCount, caption, dsoCname);
                        }
                    }
                    #endregion
                }
                catch (SqlException sqlE)
                {
                    // Error 3728 becomes the ConstraintNotFound resource message; other SQL errors
                    // keep only their message.
                    if (sqlE.Number == 3728)
                        throw new Exception(projectDataServer.resourceManager.GetString("EXCEPTION_ConstraintNotFound"));
                    else
                        throw new Exception(
                            "DatabaseBroker.DeleteObjectFromStructure: " + sqlE.Message);
                }
                catch (Exception e)
                {
                    throw new Exception(
                        "databaseBroker.DeleteObjectFromStructure: " + e.Message);
                }
                finally
                {
                    if (deleteConnection.State == ConnectionState.Open)
                        deleteConnection.Close();
                }

            }
            // Counters are reset only by the outermost call, after the lock is released.
            if (!isRecursive)
            {
                this.objectCounter = 0;
                this.objectCount = 0;
            }
        }

        internal int getChildCount(string dsoGuid, DataStructureType structure)
        {
            // For a master-partition object, the counts of the border objects below it are added
            // by recursion, then GETCHILDCOUNT for its own lineage; one is taken off for the
            // object itself and results at or below zero give 0. A count of 5 gives 4.
            int childCount = 0;
            string currentOwner = this.GetOwner(dsoGuid);
            // Calculate count of all children for progressbar
            SqlCommand cnt = SqlCommandBuilder.GETLINEAGE(dsoGuid, structure.ToString(), currentOwner);
            string lin = null;
            try
            {
                // Uses the shared immediate connection, so projectConnectionString must point at
                // the project.
                lin = (string)ExecuteDBLevelScalarQuery(cnt);
                if (currentOwner.Equals(string.Empty))
                {
                    SqlCommand cnt2 = SqlCommandBuilder.GETBORDEROBJECTS(structure.ToString(), string.Empty, lin, true);
                    DataSet dSet = this.ExecuteDBLevelQuery(cnt2);
                    // Reinitializes the variable
                    childCount = 0;
                    foreach (DataRow dataRow in dSet.Tables[0].Rows)
                    {
                        childCount += this.getChildCount(dataRow["ObjectID"].ToString(), structure);
                    }
                }
                if (lin != null && !lin.Equals(string.Empty))
                {
                    SqlCommand cnt2 = SqlCommandBuilder.GETCHILDCOUNT(lin, structure.ToString(), currentOwner);
                    childCount += (int)this.ExecuteDBLevelScalarQuery(cnt2);
                }
            }
            catch (SqlException sqlE)
            {
                throw new Exception("getChildCount(" + dsoGuid + ", " + structure.ToString() +
                    "): " + sqlE.Message, sqlE);
            }

            //return childCount i minus1 because of the "root" object
            return childCount > 0 ? childCount - 1 : 0;
        }

        /// <summary>
        /// Returns the lineage for a new child of the given parent in the given structure and partition.
        /// </summary>
        internal string GetLineage(string parentID, string structureName, string owner)
        {
            // Lineages are slash-separated three-digit segments, so a parent at "./001/" has
            // children "./001/001/", "./001/002/" and so on.
            string tableName = SqlCommandBuilder.constructTableName(structureName, owner);
            string lineage = string.Empty;
            // the same parent in the same table asks again: hand out the next lineage without asking the database
            if (this.latestParentInGetLineage == parentID && this.latestStructureInGetLineage == tableName && this.latestLineageInGetLineage != null)
            {
                // Cache hit: repeated requests for the same parent and table are answered without
                // the database, e.g. "./001/003/" then "./001/004/". Rows written by other
                // connections in between are not seen.
                this.latestLineageInGetLineage = this.getNextLineage(this.latestLineageInGetLineage);
                return this.latestLineageInGetLineage;
            }
            this.latestParentInGetLineage = parentID;
            this.latestStructureInGetLineage = tableName;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "spGetLineageFrom" + tableName;
            cmd.Parameters.AddWithValue("@ParentID", parentID);
            lock (this.getterConnection)
            {
                if (this.getterConnection.State != ConnectionState.Open)
                {
                    this.getterConnection.ConnectionString = this.getConnectionString(this.projectDataServer.SelectedServer, this.projectDataServer.SelectedProjectDataBase);
                    this.getterConnection.Open();
                }
                try
                {
                    cmd.Connection = this.getterConnection;
                    // A non-empty result is taken as the last child lineage and incremented.
                    lineage = cmd.ExecuteScalar().ToString();
                    if (lineage != string.Empty)
                    {
                        lineage = this.getNextLineage(lineage);
                    }
                    else
                    {
                        // first child: take the lineage of the parent
                        cmd = SqlCommandBuilder.GETLINEAGE(parentID, structureName, this.GetOwner(parentID));
                        cmd.Connection = this.getterConnection;
                        object parentLineage = cmd.ExecuteScalar();
                        if (parentLineage != null)
                        {
                            lineage = parentLineage.ToString();
                        }
                        // First child: parent lineage plus "001/", so "./001/002/" gives
                        // "./001/002/001/"; a parent with no stored lineage gives just "001/".
                        lineage += "001/";
                    }
                }
                catch (SqlException sqlE)
                {
                    if (sqlE.Number == -1)
                    {
                        // -1 (no connection) becomes DataBaseException; other SQL errors are
                        // rethrown as they are.
                        throw new DataBaseException(sqlE, this.resourceManager);
                    }
                    throw sqlE;
                }
                finally
                {
                    this.getterConnectionUsed++;
                }
            }
            // The database path stores its result in the cache; the cache path updates it itself
            // above.
            this.latestLineageInGetLineage = lineage;
            return lineage;
        }

        private string getNextLineage(string lineage)
        {
            // Drops the trailing slash, splits off the last segment, adds one and pads to three
            // digits: "./001/009/" becomes "./001/010/". Past 999 the segment grows to four
            // digits.
            string withoutSlash = lineage.Remove(lineage.Length - 1, 1);
            string prefix = withoutSlash.Substring(0, withoutSlash.LastIndexOf("/") + 1);
            int number = Convert.ToInt32(withoutSlash.Substring(withoutSlash.LastIndexOf("/") + 1));
            number++;
            return prefix + number.ToString("000") + "/";
        }
        #endregion
    }
}
