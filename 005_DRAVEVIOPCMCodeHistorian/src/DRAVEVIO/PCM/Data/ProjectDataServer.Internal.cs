/*
 * Turns changes to data-structure objects and property tables into SqlCommand batches, and either
 * runs them at once through dataBaseBroker or queues them for a background commit loop. Change
 * handlers put property tables into PropertyTablePool and command arrays into commandPool, and
 * call setTransaction. transactionTimer_Tick drains the pool into one command array, then wakes
 * CommitTransaction through eStartTransactionThread if that loop is idle. CommitTransaction runs
 * the pending statements on its own loop and signals eTransactionThreadReady and
 * eTransactionFinished when done. commandPool holds command arrays, milestone GUID strings and
 * property table GUIDs side by side. The rest covers notifying remote listeners, error messages,
 * project name prefixing, unique project naming and temporary file cleanup.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Collections.Generic;
using System.Data.SqlClient;
using DRAVEVIO.PCM.Data.Events;
using DRAVEVIO.PCM.Data.Helpers;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Exceptions;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.CompilerServices;
using DRAVEVIO.PCM.Data.Remoting.Events;
using DRAVEVIO.PCM.Data.Utility;
using DRAVEVIO.PCM.Data.Helpers.DatabaseUpgrading;
using System.Runtime.InteropServices;
using SqlCommandBuilder = DRAVEVIO.PCM.Data.Helpers.SqlCommandBuilder;

namespace DRAVEVIO.PCM.Data
{
    public partial class ProjectDataServer : IProjectDataServer, IDisposable, IProjectManagement
    {
        #region Private methods

        /// <summary>
        /// Builds the commands that insert a new object, but does not run them. Lineage values come
        /// from dataBaseBroker while the list is built, before any returned command has run.
        /// </summary>
        private System.Collections.Generic.List<SqlCommand> createCommandsForNewObject(DataStructureObject dataStructureObject, bool forceToNewPartition)
        {
            string lineage;
            System.Collections.Generic.List<SqlCommand> sqlCommands = new System.Collections.Generic.List<SqlCommand>();
            // IED objects take the partition branch, and so does any object when
            // forceToNewPartition is true. For example, a SUBROOT passed with forceToNewPartition
            // = true gets its own partition.
            if ((dataStructureObject.DataStructureObjectType != DataStructureObjectType.IED) && (!forceToNewPartition))
            {
                // Adds one structure row for each structure type the object belongs to, after the
                // object's own insert commands.
                sqlCommands.AddRange(SqlCommandBuilder.STORENEWOBJECT(dataStructureObject).ToList<SqlCommand>());
                //The IED is not stored in a partition. Only the structure is stored.
                foreach (DataStructureType type in dataStructureObject.DataStructureTypeCollection)
                {
                    if (dataStructureObject.DataStructureObjectType == DataStructureObjectType.PROJECT)
                    {
                        // A PROJECT has no parent, so its parent GUID is null and it gets the
                        // fixed root lineage literal.
                        lineage = "./001/";
                        sqlCommands.Add(SqlCommandBuilder.STOREOBJECTTOSTRUCTURE(type.ToString(), dataStructureObject.GuidValue, null, lineage, dataStructureObject.Owner));
                    }
                    else if (dataStructureObject.DataStructureObjectType == DataStructureObjectType.SUBROOT)
                    {
                        // A SUBROOT is always placed directly under the root object, whatever
                        // GetParent would return for it.
                        lineage = dataBaseBroker.GetLineage(this.GetRoot().GuidValue, type.ToString(), dataStructureObject.Owner);
                        sqlCommands.Add(SqlCommandBuilder.STOREOBJECTTOSTRUCTURE(type.ToString(), dataStructureObject.GuidValue, this.GetRoot().GuidValue, lineage, dataStructureObject.Owner));
                    }
                    else
                    {
                        // GetParent must return a parent for every type in
                        // DataStructureTypeCollection; a null parent throws NullReferenceException
                        // here.
                        string parentGuid = dataStructureObject.GetParent(type).GuidValue;
                        lineage = dataBaseBroker.GetLineage(parentGuid, type.ToString(), dataStructureObject.Owner);
                        sqlCommands.Add(SqlCommandBuilder.STOREOBJECTTOSTRUCTURE(type.ToString(), dataStructureObject.GuidValue, parentGuid, lineage, dataStructureObject.Owner));
                    }
                }
            }
            else
            {
                //The IED is stored in a partition. The entire structure of tables and procedures are created.
                sqlCommands.AddRange(SqlCommandBuilder.CREATETABLES(dataStructureObject.GuidValue).ToList<SqlCommand>());
                // Loops over every supported structure type, not only the object's own types, so
                // the partition gets a full set of structure tables and per-type procedures tied
                // to the new GUID.
                foreach (DataStructureType type in this.SupportedStructures)
                {
                    sqlCommands.Add(SqlCommandBuilder.CREATESTRUCTURETABLE(type.ToString(), dataStructureObject.GuidValue));
                    sqlCommands.Add(SqlCommandBuilder.ALTERSTRUCTURETABLE(type.ToString(), dataStructureObject.GuidValue));
                    sqlCommands.Add(SqlCommandBuilder.CREATEPROCEDURE_GETLINEAGE(type.ToString(), dataStructureObject.GuidValue));
                    sqlCommands.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYSTRUCTURE(type.ToString(), dataStructureObject.GuidValue));
                    sqlCommands.Add(SqlCommandBuilder.CREATEPROCEDURE_GETSTRUCTUREDATA(type.ToString(), dataStructureObject.GuidValue));
                }

                // These procedures cover the whole partition. They are added after the per-type
                // ones and before the inserts at 73, so the list creates the schema before any row
                // is written into it.
                sqlCommands.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYOBJECTS(dataStructureObject.GuidValue));
                sqlCommands.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYPROPERTYTABLES(dataStructureObject.GuidValue));
                sqlCommands.Add(SqlCommandBuilder.CREATEPROCEDURE_DELETEOBJECT(dataStructureObject.GuidValue));
                sqlCommands.AddRange(SqlCommandBuilder.STORENEWOBJECT(dataStructureObject).ToList<SqlCommand>());
                foreach (DataStructureType structureType in dataStructureObject.DataStructureTypeCollection)
                {
                    string parentGuid = dataStructureObject.GetParent(structureType).GuidValue;

                    // The first row links the object into its parent's tree with an empty owner.
                    lineage = dataBaseBroker.GetLineage(parentGuid, structureType.ToString(), string.Empty);
                    sqlCommands.Add(SqlCommandBuilder.STOREOBJECTTOSTRUCTURE(structureType.ToString(), dataStructureObject.GuidValue, parentGuid, lineage, string.Empty));
                    // The second row uses the object's own GUID as owner and the same fixed root
                    // lineage as a PROJECT, which makes the object the root of its own partition's
                    // structure.
                    sqlCommands.Add(SqlCommandBuilder.STOREOBJECTTOSTRUCTURE(structureType.ToString(), dataStructureObject.GuidValue, parentGuid, "./001/", dataStructureObject.GuidValue));
                }
            }

            return sqlCommands;
        }

        /// <summary>
        /// Wraps STOREPROPERTYTABLE so that any build failure is reported through MessageGenerated
        /// and then rethrown.
        /// </summary>
        private SqlCommand createCommandForNewPropertyTable(PropertyTable pt, DataStructureObject dataStructureObject)
        {
            try
            {
                return SqlCommandBuilder.STOREPROPERTYTABLE(pt, dataStructureObject.GuidValue, dataStructureObject.Owner);
            }
            catch (Exception ex)
            {
                this.generateAndThrowErrorMessage(ex);
                // generateAndThrowErrorMessage always throws, so this return is never reached; it
                // exists only to satisfy the compiler.
                return null;
            }
        }

        /// <summary>
        /// Creates a new GUID string, records it in commandPool under its lock, and returns it to
        /// the caller.
        /// </summary>
        private string createMileStoneGuid()
        {
            string mileStone;

            Guid tmpGuid = Guid.NewGuid();

            mileStone = tmpGuid.ToString();


            lock (commandPool.SyncRoot)
            {
                //only add it to the reference array so I know we are looking
                //for it when it comes along
                commandPool.Add(mileStone);
            }

            return mileStone;
        }

        /// <summary>
        /// Removes the per-table text files and the ini file that an export leaves next to
        /// targetLocation. File names are built as TABLEPREFIX + table name + TXTEXTENSION.
        /// </summary>
        private void deleteTemporaryExportFiles(string targetLocation)
        {
            if (this.ExportImportStatusChanged != null && !silentMode)
                this.ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(this.resourceManager.GetString("IMPORTEXPORT_DeleteTempFiles"), null, null, null, null));

            String[] tmpTableNameArr;
            String tmpTableName;

            //Get all the tablenames for the create table statements in the SQL file, there should be a nice path for this
            System.Collections.ArrayList tableNames = new System.Collections.ArrayList();

            // The SQL resource lives in ProjectDataServer's assembly, so a subclass looks one
            // level up. Only the direct base type is used.
            var type = this.GetType();
            if (!this.GetType().Equals(typeof(ProjectDataServer)))
            {
                type = this.GetType().BaseType;
            }

            // If the embedded resource is missing, GetManifestResourceStream returns null and the
            // StreamReader constructor throws ArgumentNullException.
            StreamReader file = new StreamReader(type.Assembly.GetManifestResourceStream("ProjectDataServer.DatabaseModel.SQL"));
            string contentRow = null;
            while ((contentRow = file.ReadLine()) != null)
            {
                if (contentRow.StartsWith("CREATE TABLE"))
                {
                    // Takes the text after the keyword up to the first space. For example, "CREATE
                    // TABLE Items (" gives "Items".
                    tmpTableName = contentRow.Substring("CREATE TABLE ".Length);
                    tmpTableNameArr = tmpTableName.Split(new char[] { ' ' });
                    tableNames.Add(tmpTableNameArr[0]);
                }
            }
            file.Close();


            //then add all the names to the list
            foreach (DataStructureType tmpDataStructureType in this.SupportedStructures)
            {
                // Structure tables are not in the script, so their names come from the enum member
                // names of the supported structures.
                tmpTableName = Enum.GetName(typeof(DataStructureType), tmpDataStructureType);
                tableNames.Add(tmpTableName);
            }

            //iterate over the arraylist and delete the temp files
            foreach (string tableName in tableNames)
            {
                // File.Delete does not throw when the file is absent, so tables that were never
                // exported are skipped silently. It does throw if the directory itself is missing.
                File.Delete(Path.Combine(Path.GetDirectoryName(targetLocation),
                    ImportExportConstants.TableNameConstants.TABLEPREFIX + tableName +
                    ImportExportConstants.TableNameConstants.TXTEXTENSION));
            }
            File.Delete(Path.Combine(Path.GetDirectoryName(targetLocation), ProjectDataServer.INIFILENAME));
        }

        /// <summary>
        /// Deletes every top-level file in the import working directory and then the directory
        /// itself.
        /// </summary>
        private void deleteTemporaryImportFiles(string temporaryFileDirectory)
        {
            if (this.ExportImportStatusChanged != null && !silentMode)
            {
                this.ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(this.resourceManager.GetString("IMPORTEXPORT_Finalizing"), null, this.resourceManager.GetString("IMPORTEXPORT_DeleteTempFiles"), null, null));
            }

            DirectoryInfo tmpDirectoryInfo = new DirectoryInfo(temporaryFileDirectory);
            FileInfo[] tmpFileInfos = tmpDirectoryInfo.GetFiles();
            foreach (FileInfo fi in tmpFileInfos)
            {
                fi.Delete();
            }

            // This non-recursive delete throws IOException if any subdirectory is still present.
            Directory.Delete(temporaryFileDirectory);
        }

        /// <summary>
        /// Returns a valid projectname based on the name that is given. This is to provide index numbering of pattern 'test(n)' where n = [1,2,3...].
        /// </summary>
        /// <param name="initialProjectName">
        /// The name of the project that is wanted to be used.
        /// </param>
        /// <param name="targetServer">
        /// The servername or IP-address of the server we want to check for the project.
        /// </param>
        /// <returns></returns>
        private string identifyValidProjectName(string initialProjectName, string targetServer)
        {
            // Starts at 1 so that the first clash pre-increments to "(2)". For example, with
            // "test" taken the next try is "test(2)", and with "test(2)" also taken the following
            // try is "test(3)".
            int instanceCounter = 1;
            string tmpName;
            // The server's project list is fetched again on every recursive call. Names are
            // compared exactly, with case.
            string[] projects = this.GetProjects(targetServer);

            for (int i = 0; i < projects.Length; i++)
            {
                if (projects[i].Equals(initialProjectName))
                {
                    if (initialProjectName.EndsWith(")"))
                    {
                        try
                        {
                            // Only the single character just before the closing parenthesis is
                            // parsed as the counter.
                            instanceCounter = int.Parse(initialProjectName.Substring(initialProjectName.Length - 2, 1));
                        }
                        catch
                        {
                            // The name ends in ")" without a digit before it, so the counter stays
                            // 1 and "(2)" is appended. For example, "a(b)" becomes "a(b)(2)".
                            tmpName = identifyValidProjectName(initialProjectName + "(" + (++instanceCounter) + ")", targetServer);
                            return tmpName;
                        }
                        // Keeps everything up to and including "(" and writes the incremented
                        // digit. For example, "test(2)" gives "test(" + 3 + ")" = "test(3)", which
                        // is then checked again.
                        return identifyValidProjectName(initialProjectName.Substring(0, initialProjectName.Length - 2) + (++instanceCounter) + ")", targetServer);
                    }
                    else
                    {
                        return identifyValidProjectName(initialProjectName = initialProjectName + "(" + (++instanceCounter) + ")", targetServer);
                    }
                }
            }
            return initialProjectName;
        }

        /// <summary>
        /// Locates the database directory on the server
        /// </summary>
        /// <param name="currentFolder">
        /// Set to null, the parameter is a legacy parameter.
        /// </param>
        private void locateServerFolder(string currentFolder)
        {
            //check for environment variable with root file location
            string pcmDataDir = System.Environment.GetEnvironmentVariable("PCMDataDir");
            // The PCMDataDir environment variable takes precedence over the fixed default. Its
            // value is used exactly as given.
            if(pcmDataDir != null)
            {
                serverDirectory = pcmDataDir;
            }
            else
            {
                serverDirectory = "C:\\PCMDataBases\\";
            }
            
            //if file location doesn't exist, create it
            if (!Directory.Exists(serverDirectory))
            {
                try
                {
                    // The folder is created only when it is missing. A failure is reported through
                    // generateErrorMessage and then rethrown to the caller.
                    Directory.CreateDirectory(serverDirectory);
                }
                catch (Exception ex)
                {
                    this.generateErrorMessage(ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Rebuilds an object graph from bytes produced by BinaryFormatter serialization.
        /// </summary>
        private object deSerialize(byte[] buffer)
        {
            //this function converts a byte array to an object, where the byte araray is the unpacked serialized object
            MemoryStream stream = new System.IO.MemoryStream();
            stream.Write(buffer, 0, buffer.Length);
            // Writing leaves the position at the end of the stream, so it is rewound; without
            // this, Deserialize would start at end of stream.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            object obj = formatter.Deserialize(stream);
            stream.Close();

            return obj;
        }

        /// <summary>
        /// Returns true only when targetParentObject is one of the nodes GetAllNodesOnObject
        /// returns for the given structure type. An empty node list gives false.
        /// </summary>
        private bool verifyCopyObjectCohesion(IDataStructureObject sourceObject, IDataStructureObject targetParentObject, DataStructureType dataStructureType)
        {
            System.Collections.ArrayList tmpArr = sourceObject.GetAllNodesOnObject(dataStructureType);
            if (tmpArr.Count == 0) return false;

            foreach (DataStructureObject tmpObject in tmpArr)
            {
                if (tmpObject.GuidValue == targetParentObject.GuidValue)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Private methods

        #region Inernal methods

        #region Public Inernal methods

        internal int getChildCount(string dsoGuid, DataStructureType structureType)
        {
            return dataBaseBroker.getChildCount(dsoGuid, structureType);
        }
        #endregion Public Internal methods

        #region Internal property like methods
        
        /// <summary>
        /// Begins a database transaction only when none is marked in progress.
        /// transactionTimer_Tick clears the flag at its end, so the first change after each tick
        /// begins a new one.
        /// </summary>
        private void setTransaction()
        {
            if (!transactionInProgress)
            {
                this.BeginTransaction();
            }

            transactionInProgress = true;

        }
        #endregion Internal property like methods

        #region Internal utility methods

        /// <summary>
        /// Periodic flush that turns queued property tables into one command batch and hands it to
        /// the CommitTransaction loop. The timer is stopped on entry and restarted on exit so ticks
        /// cannot overlap.
        /// </summary>
        private void transactionTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            transactionTimer.Stop();
            // Stays reset while this tick works. It is set again only on a tick that finds no
            // pending work.
            this.eTimerHandlerReady.Reset();
            executingTickHandler = true;

            System.Collections.ArrayList arr;
            PropertyTable pt;

            lock (this.PropertyTablePool)
            {
                if (propertyTablePool.Count > 0)
                {
                    arr = new System.Collections.ArrayList();
                    while (propertyTablePool.Count > 0)
                    {
                        pt = (PropertyTable)propertyTablePool.Dequeue();
                        lock (pt)
                        {
                            try
                            {
                                // Only tables whose owner is still loaded in objects, or is the
                                // root, are written. Other tables are dequeued and dropped.
                                if (objects.ContainsKey(pt.Owner.GuidValue) || pt.Owner.GuidValue.Equals(this.rootObject.GuidValue))
                                {
                                    if (pt.RequiresStoringInDataBase)
                                    {
                                        // Clears RequiresUpdating as well, so the check at 354
                                        // fails and only the store command is built for a new
                                        // table.
                                        pt.RequiresStoringInDataBase = false;
                                        pt.RequiresUpdating = false;
                                        try
                                        {
                                            arr.Add(SqlCommandBuilder.STOREPROPERTYTABLE(pt, pt.Owner.GuidValue, ((DataStructureObject)pt.Owner).Owner));
                                        }
                                        catch (Exception ex)
                                        {
                                            this.generateErrorMessage(ex);
                                        }
                                    }

                                    if (pt.RequiresUpdating)
                                    {
                                        pt.RequiresUpdating = false;

                                        try
                                        {
                                            arr.Add(SqlCommandBuilder.UPDATEPROPERTYTABLE(pt, ((DataStructureObject)pt.Owner).Owner));
                                        }
                                        catch (Exception ex)
                                        {
                                            this.generateErrorMessage(ex);
                                        }
                                    }
                                }
                            }
                            catch (OwnerPropertyNotSetException)
                            {
                                // OK
                            }
                        }
                    }

                    lock (commandPool.SyncRoot)
                    {
                        // All commands from this tick go in as one array, even when the array is
                        // empty.
                        commandPool.Add((SqlCommand[])arr.ToArray(typeof(SqlCommand)));
                    }

                    arr.Clear();
                }
            }

            // Work can also be waiting inside the broker's own update pool.
            if (commandPool.Count > 0 || !this.dataBaseBroker.UpdateCommandPoolEmpty)
            {
                // A zero timeout makes this a non-blocking test of whether the commit loop is
                // idle. If it is busy, nothing is signalled, and the commands stay queued for a
                // later tick.
                if (this.eTransactionThreadReady.WaitOne(0, true))
                {
                    this.dataBaseBroker.TransactionState = DRAVEVIO.PCM.Data.EnumTypes.TransactionState.ACTIVE;
                    this.eStartTransactionThread.Set();
                }
            }
            else
            {
                this.eTimerHandlerReady.Set();
            }

            executingTickHandler = false;
            this.transactionInProgress = false;

            //for forced updates to model from OCL
            foreach (DataStructureObject tmp in dsosNeedingOwnerSetting)
            {
                //clear owners post transaction
                //need to basically get it to ignore setting the 
                //owner on the next transaction because we have already set it
                //during the OCL execution
                tmp.clearOwners();
            }
            //provide a way to get out again
            dsosNeedingOwnerSetting.Clear();

            // Connection cleanup runs after every tick, whether or not anything was committed.
            this.dataBaseBroker.CloseUnusedConnections();
            transactionTimer.Start();
        }

        #endregion Internal utility methods

        #region Internal threading methods

        /// <summary>
        /// Runs as the body of a dedicated commit thread. It blocks until the tick signals start or
        /// shutdown signals stop, and both are AutoResetEvents, so each wake-up consumes its
        /// signal.
        /// </summary>
        internal void CommitTransaction()
        {
            int thrIndex = -1;
            while (true)
            {
                thrIndex = System.Threading.WaitHandle.WaitAny(new System.Threading.AutoResetEvent[] { this.eStartTransactionThread, this.eStopTransactionThread }, -1, true);
                // Resetting ready makes the tick's WaitOne(0) return false while a commit is in
                // progress.
                this.eTransactionThreadReady.Reset();
                this.eTransactionFinished.Reset();

                // Index 1 is eStopTransactionThread. Ready is set before returning so that nothing
                // waiting on it is left blocked.
                if (thrIndex == 1)
                {
                    //Terminate Thread
                    this.eTransactionThreadReady.Set();
                    return;
                }
                try
                {
                    // Exceptions here are caught and dropped, so the loop keeps running after a
                    // failed batch.
                    this.dataBaseBroker.PerformSqlStatements();
                }
                catch (Exception)
                {
                }
                transaction = false;
                DateTime now = DateTime.Now;
                // TransactionCommited is throttled by DateTime ticks, which are 100 ns each. For
                // example, an interval of 10,000,000 allows at most one event per second, however
                // many commits run.
                if (now.Ticks - ticks > this.weakReferenceInterval)
                {
                    if (TransactionCommited != null) TransactionCommited();
                    ticks = DateTime.Now.Ticks;
                }
                this.eTransactionThreadReady.Set();
                this.eTransactionFinished.Set();
            }
        }

        #endregion Internal threading methods

        #region Internal event related methods

        /// <summary>
        /// Subscribes a handler at most once. Delegate equality compares target and method, so
        /// passing the same handler twice leaves a single subscription.
        /// </summary>
        internal void AddCommitTransactionInstance(CommitTransactionEventHandler handler)
        {
            if (handler != null)
            {
                if (TransactionCommited != null)
                {
                    var invocationList = TransactionCommited.GetInvocationList();
                    foreach (var del in invocationList)
                    {
                        if (del.Equals(handler))
                            return;
                    }
                }
                TransactionCommited += handler;
            }
        }

        #endregion Internal event related methods

        #region Internal string methods

        /// <summary>
        /// Accepts the prefix in its exact or upper-case form. For example, with prefix "ab_", both
        /// "ab_x" and "AB_X" come back unchanged, and "x" becomes "ab_x".
        /// </summary>
        internal string addPrefixToProjectName(string project)
        {
            if (project.StartsWith(this.Prefix) || project.StartsWith(this.Prefix.ToUpper()))
            {
                return project;
            }
            else
            {
                return project = this.Prefix + project;
            }
        }

        /// <summary>
        /// Strips only the exact-case prefix. With prefix "ab_", "ab_x" gives "x", but "AB_X" comes
        /// back unchanged.
        /// </summary>
        internal string removePrefixFromProjectName(string project)
        {
            if (project.StartsWith(this.Prefix))
            {
                return project.Substring(this.Prefix.Length);
            }
            else
            {
                return project;
            }
        }

        #endregion Internal string methods

        #region Internal error handling methods

        /// <summary>
        /// Does nothing without a MessageGenerated subscriber, and that includes the
        /// ExceptionGenerated event. Otherwise it always posts a Debug message, and adds an Error
        /// message when the exception, or its direct inner exception, is exactly SqlException.
        /// </summary>
        internal void generateErrorMessage(Exception ex)
        {
            if (this.MessageGenerated != null)
            {
                this.MessageGenerated(new MessageEventEventArgs(this.dataServerCaption + ": " + ex.ToString() + ": " + ex.Message, MessageCategory.Debug));
                if (ex.GetType() == typeof(System.Data.SqlClient.SqlException))
                {
                    this.MessageGenerated(new MessageEventEventArgs(this.dataServerCaption + ": " + ex.ToString() + ": " + ex.Message, MessageCategory.Error));
                    // Only a connection failure recognised by this message text is also raised as
                    // an ExceptionGenerated event.
                    if (ex.Message.IndexOf("Server does not exist or access denied") > -1)
                    {
                        this.generateErrorEvent(ex);
                    }
                }
                else if (ex.InnerException != null && ex.InnerException.GetType() == typeof(System.Data.SqlClient.SqlException))
                {
                    this.MessageGenerated(new MessageEventEventArgs(this.dataServerCaption + ": " + ex.InnerException.ToString() + ": " + ex.InnerException.Message, MessageCategory.Error));
                    if (ex.Message.IndexOf("Server does not exist or access denied") > -1)
                    {
                        this.generateErrorEvent(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Posts a generic error line and then the whole exception chain. The exception is rethrown
        /// whether or not anyone subscribed.
        /// </summary>
        internal void generateAndThrowErrorMessage(Exception ex)
        {
            if (this.MessageGenerated != null)
            {
                this.MessageGenerated(new MessageEventEventArgs(this.dataServerCaption + ": " + "Error occurred.", MessageCategory.Error));
                this.recursiveInnerExceptionChecker(ex);
            }
            throw ex;
        }

        /// <summary>
        /// Walks the exception chain from outermost to innermost, posting one Error message per
        /// level. MessageGenerated must be non-null, because it is invoked without a check.
        /// </summary>
        internal void recursiveInnerExceptionChecker(Exception ex)
        {
            this.MessageGenerated(new MessageEventEventArgs(ex.Message, MessageCategory.Error));
            if (ex.InnerException != null)
            {
                this.recursiveInnerExceptionChecker(ex.InnerException);
            }
        }

        #endregion Internal error handling methods

        #region Internal general message handling methods

        internal void generateGeneralMessage(string message, MessageCategory messageCategory)
        {
            if (this.MessageGenerated != null)
            {
                this.MessageGenerated(new MessageEventEventArgs(message, messageCategory));
            }
        }

        /// <summary>
        /// Produces the same message as the two-argument form; location is not included.
        /// </summary>
        internal void generateGeneralMEssage(string message, string location, MessageCategory messageCategory)
        {
            if (this.MessageGenerated != null)
            {
                this.MessageGenerated(new MessageEventEventArgs(message, messageCategory));
            }
        }

        /// <summary>
        /// Generates an error event if the event has been registered
        /// </summary>
        /// <param name="ex">The Exception that we want to publish</param>
        internal void generateErrorEvent(Exception ex)
        {
            if (this.ExceptionGenerated != null)
            {
                this.ExceptionGenerated(new ExceptionGeneratedEventArgs(ex));
            }
        }

        #endregion Internal general message handling methods

        #region Internal delegate/event handling methods

        /// <summary>
        /// Generic attribute changes bypass the pool and are written at once.
        /// </summary>
        internal void DataStructureObject_GenericAttributeUpdated(GenericAttributeChangedEventArgs e)
        {
            List<SqlCommand> commands = new List<SqlCommand>();

            commands.Add(SqlCommandBuilder.STOREUPDATEDGENERICATTRIBUTE(e.DataStructureObject));

            this.dataBaseBroker.PerformImmediateSqlStatements(commands);
        }

        /// <summary>
        /// Chooses among three paths. A PROJECT object is written at once to the selected server
        /// and database. With no project open, the update is queued and flushed synchronously.
        /// Otherwise the change goes through the caption path or the timer-driven pool.
        /// </summary>
        internal void DataStructureObject_PropertyTableUpdated(PropertyTable pt, DataStructureObject dataStructureObject)
        {
            if (dataStructureObject.DataStructureObjectType == DataStructureObjectType.PROJECT)
            {
                try
                {
                    List<SqlCommand> sqlCommands = new List<SqlCommand>();

                    sqlCommands.Add(SqlCommandBuilder.UPDATEPROPERTYTABLE(pt, dataStructureObject.Owner));

                    this.dataBaseBroker.PerformImmediateSqlStatements(sqlCommands, this.SelectedServer, this.SelectedProjectDataBase);
                }
                catch (Exception ex)
                {
                    this.generateAndThrowErrorMessage(ex);
                }
                return;
            }

            else if (!projectOpen)
            {
                System.Collections.ArrayList commands = new System.Collections.ArrayList();

                try
                {
                    commands.Add(SqlCommandBuilder.UPDATEPROPERTYTABLE(pt, dataStructureObject.Owner));

                    commandPool.Add((SqlCommand[])commands.ToArray(typeof(SqlCommand)));
                    // With no project open there is no commit loop to wait for, so the pending
                    // commands are flushed in this call.
                    this.dataBaseBroker.PerformSqlStatements();
                }
                catch (Exception ex)
                {
                    this.generateAndThrowErrorMessage(ex);
                }
                return;
            }

            if (pt.hasCaptionChanged) // Caption changed
            {
                // A caption change is written directly through UpdateCaption rather than through
                // the pool. The flag is cleared afterwards so the same change is not sent twice.
                dataStructureObject.setCaption((string)pt["Caption"]);
                //send it to db
                dataBaseBroker.UpdateCaption(dataStructureObject.GuidValue, dataStructureObject.Caption, dataStructureObject.Owner);
                this.CaptionRemoteNotifier(pt);
                pt.hasCaptionChanged = false;
            }
            else
            {
                //Changed do not change caption
                //Since other notifications cause the GenericAttributeUpdatedEvent to occur, we need a check to prevent requeuing
                if (!this.PropertyTablePool.Contains(pt))
                {
                    // Listeners are notified before the table is queued. The table itself is
                    // written on a later tick.
                    this.setTransaction();
                    // The event is held reset while the table is queued, so anything waiting on
                    // transactionManualResetEvent waits until the enqueue has finished.
                    this.transactionManualResetEvent.Reset();
                    this.PropertyTableRemoteNotifier(pt);
                    lock (this.PropertyTablePool)
                    {
                        this.PropertyTablePool.Enqueue(pt);
                    }
                    this.transactionManualResetEvent.Set();
                }
            }
        }

        internal bool DataStructureObject_ValidateExistence(DataStructureObject dataStructureObject)
        {
            return this.dataBaseBroker.validateExistence(dataStructureObject);
        }

        /// <summary>
        /// Queues the delete for the commit loop, or runs it at once when no project is open.
        /// </summary>
        internal void DataStructureObject_DeletePropertyTable(DataStructureObject dataStructureObject, PropertyTable propertyTable)
        {
            System.Collections.ArrayList commands = new System.Collections.ArrayList();

            commands.Add(SqlCommandBuilder.DELETEPROPERTYTABLE(propertyTable.TableName, dataStructureObject.GuidValue, dataStructureObject.Owner));

            // The manual reset event brackets the add to commandPool, in the same way as in the
            // property table update path.
            this.setTransaction();
            this.transactionManualResetEvent.Reset();
            commandPool.Add((SqlCommand[])commands.ToArray(typeof(SqlCommand)));
            this.transactionManualResetEvent.Set();

            if (!projectOpen)
            {
                this.dataBaseBroker.PerformSqlStatements();
            }
        }

        internal void DataStructureObject_StorePropertyTable(PropertyTable properyTable, DataStructureObject dataStructureObject)
        {
            StoreNewPropertyTable(properyTable, dataStructureObject);
        }

        /// <summary>
        /// Follows the same queue-or-flush pattern as the delete, but takes the commandPool lock
        /// around the add.
        /// </summary>
        internal void DataStructureObject_UpdateDataStructureObjectType(DataStructureObject dso)
        {
            System.Collections.ArrayList commands = new System.Collections.ArrayList();

            commands.Add(SqlCommandBuilder.UPDATEDATASTRUCTUREOBJECTTYPE(dso));

            this.setTransaction();
            this.transactionManualResetEvent.Reset();
            lock (commandPool.SyncRoot)
            {
                commandPool.Add((SqlCommand[])commands.ToArray(typeof(SqlCommand)));
            }
            this.transactionManualResetEvent.Set();

            if (!projectOpen)
            {
                this.dataBaseBroker.PerformSqlStatements();
            }
        }

        /// <summary>
        /// Runs one tick first, so queued property tables become commands and the commit loop is
        /// signalled before broker state is reset. The tick reads neither argument, so nulls are
        /// acceptable.
        /// </summary>
        internal void RestoreToDefaults()
        {
            this.transactionTimer_Tick(null, null);
            lock (this.dataBaseBroker)
            {
                // The broker is locked so the reset does not interleave with other code that locks
                // it.
                this.dataBaseBroker.RestoreToDefaults();
            }
            this.projectOpen = false;
            this.rootObject = null;
            this.project = null;
            this.transaction = false;
            this.server = null;
            this.currentProjectVersion = null;
        }

        /// <summary>
        /// New objects are written at once rather than through the pool, so their rows exist before
        /// any property table that refers to them.
        /// </summary>
        internal void StoreNewObject(DataStructureObject dataStructureObject, bool forceToNewPartition)
        {
            List<SqlCommand> commands = createCommandsForNewObject(dataStructureObject, forceToNewPartition);

            this.dataBaseBroker.PerformImmediateSqlStatements(commands);
        }

        /// <summary>
        /// Queues the insert for a new property table. Both flags are cleared first so a later tick
        /// does not build a second store or update command for it.
        /// </summary>
        internal void StoreNewPropertyTable(PropertyTable pt, DataStructureObject dataStructureObject)
        {
            this.setTransaction();
            System.Collections.ArrayList commands = new System.Collections.ArrayList();
            pt.RequiresStoringInDataBase = false;
            pt.RequiresUpdating = false;
            // The builder rethrows on failure, so nothing is queued when the command cannot be
            // built.
            commands.Add(createCommandForNewPropertyTable(pt, dataStructureObject));

            this.setTransaction();
            this.transactionManualResetEvent.Reset();
            lock (commandPool.SyncRoot)
            {
                commandPool.Add((SqlCommand[])commands.ToArray(typeof(SqlCommand)));
            }
            this.transactionManualResetEvent.Set();

            if (!projectOpen)
            {
                this.dataBaseBroker.PerformSqlStatements();
            }
        }

        internal void PropertyTable_NotifyPropertyTableListeners(PropertyTableValueUpdatedEventArgs e)
        {
            this.PropertyTableRemoteNotifier(e.PropertyTable);
        }

        //We have to hijack the generic attribute updated event..
        private void pt_PropertyTablePropertiesCollectionUpdated(DRAVEVIO.PCM.Data.Events.PropertyTablePropertiesCollectionUpdatedEventArgs e)
        {
            this.PropertyTableRemoteNotifier(e.PropertyTable);
        }

        /// <summary>
        /// Registers the table's GUID in commandPool at most once, then invokes each remote
        /// subscriber separately.
        /// </summary>
        internal void PropertyTableRemoteNotifier(PropertyTable pt)
        {
            if (this.NotifyRemoteListeners_PropertyTableUpdated != null && !this.silentMode)
            {
                //Each pt only need to send a single PT message regardless of the changes made. 
                lock (this.commandPool.SyncRoot)
                {
                    if (!this.commandPool.Contains(pt.GUID))
                    {
                        //only add it to the reference array so we are looking
                        //for it when it comes along
                        this.commandPool.Add(pt.GUID);
                    }
                }

                Delegate[] eventHandlers = NotifyRemoteListeners_PropertyTableUpdated.GetInvocationList();

                for (int counter = 0; counter < eventHandlers.Length; counter++)
                {
                    try
                    {
                        // Each handler is invoked on its own inside try/catch, so a failing
                        // listener is reported as an Error message and the remaining listeners
                        // still run.
                        eventHandlers[counter].DynamicInvoke(new object[] { new NotifyRemoteListeners_PropertyTableUpdatedEventArgs(pt.GUID, pt.GUID, pt.Owner.GuidValue) });
                    }
                    catch (Exception ex)
                    {
                        this.generateGeneralMessage("ProjectDataServer.PropertyTableRemoteNotifier event dispatching caused an exception. Failed delegate is " + eventHandlers[counter].Target + "." + eventHandlers[counter].Method.ToString() + ". Exception = " + ex.Message, MessageCategory.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the same notification as PropertyTableRemoteNotifier but does not register the
        /// GUID in commandPool.
        /// </summary>
        internal void CaptionRemoteNotifier(PropertyTable pt)
        {
            if (this.NotifyRemoteListeners_PropertyTableUpdated != null && !this.silentMode)
            {
                Delegate[] eventHandlers = NotifyRemoteListeners_PropertyTableUpdated.GetInvocationList();

                for (int counter = 0; counter < eventHandlers.Length; counter++)
                {
                    try
                    {
                        eventHandlers[counter].DynamicInvoke(new object[] { new NotifyRemoteListeners_PropertyTableUpdatedEventArgs(pt.GUID, pt.GUID, pt.Owner.GuidValue) });
                    }
                    catch (Exception ex)
                    {
                        this.generateGeneralMessage("ProjectDataServer.PropertyTableRemoteNotifier event dispatching caused an exception. Failed delegate is " + eventHandlers[counter].Target + "." + eventHandlers[counter].Method.ToString() + ". Exception = " + ex.Message, MessageCategory.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards milestone GUIDs to each subscriber in turn. All handlers receive the same
        /// array, and a failing handler does not stop the rest.
        /// </summary>
        internal void DataBaseBroker_NotifyMileStoneListeners(string[] mileStones)
        {
            if (this.MileStoneEvent != null && !this.silentMode)
            {
                Delegate[] eventHandlers = MileStoneEvent.GetInvocationList();
                for (int counter = 0; counter < eventHandlers.Length; counter++)
                {
                    try
                    {
                        eventHandlers[counter].DynamicInvoke(new object[] { new MileStoneEventArgs(mileStones) });
                    }
                    catch (Exception ex)
                    {
                        this.generateGeneralMessage("ProjectDataServer.DataBaseBroker_NotifyMileStoneListeners event dispatching caused an exception. Failed delegate is " + eventHandlers[counter].Target + "." + eventHandlers[counter].Method.ToString() + ". Exception details: " + ex.ToString() + ", " + ex.Message, MessageCategory.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Calling this twice on one table subscribes the handlers twice, because += does not check
        /// for duplicates.
        /// </summary>
        internal void EnableRemotingEvents(PropertyTable pt)
        {
            pt.PropertyTableUpdated += new PropertyTableValueUpdatedEventHandler(this.PropertyTable_NotifyPropertyTableListeners);
            pt.PropertyTablePropertiesCollectionUpdated += new DRAVEVIO.PCM.Data.Events.PropertyTablePropertiesCollectionUpdatedEventHandler(pt_PropertyTablePropertiesCollectionUpdated);
        }

        internal void DisableRemotingEvents(PropertyTable pt)
        {
            // Removal works because delegates built from the same instance method on the same
            // target compare equal. It must be called with the same table that was enabled.
            pt.PropertyTableUpdated -= new PropertyTableValueUpdatedEventHandler(this.PropertyTable_NotifyPropertyTableListeners);
            pt.PropertyTablePropertiesCollectionUpdated -= new DRAVEVIO.PCM.Data.Events.PropertyTablePropertiesCollectionUpdatedEventHandler(pt_PropertyTablePropertiesCollectionUpdated);
        }

        #endregion Internal delegate/event handling methods

        #region Internal database methods

        internal PropertyTable loadPropertyTable(DataStructureObject dataStructureObject, string tableName)
        {
            return this.dataBaseBroker.loadPropertyTable(dataStructureObject, tableName);
        }

        internal PropertyTable loadPropertyTable(DataStructureObject dataStructureObject, string tableName, string server, string project)
        {
            return this.dataBaseBroker.loadPropertyTable(dataStructureObject, tableName, server, project);
        }

        /// <summary>
        /// Uses the currently selected server and project database.
        /// </summary>
        internal PropertyTable loadPropertyTable(string propertyTableGuid, string owner)
        {
            return this.dataBaseBroker.loadPropertyTable(propertyTableGuid, this.SelectedServer, this.SelectedProjectDataBase, owner);
        }

        internal PropertyTable loadPropertyTable(string propertyTableGuid, string server, string project, string owner)
        {
            return this.dataBaseBroker.loadPropertyTable(propertyTableGuid, server, project, owner);
        }

        #endregion Internal database methods

        #endregion Internal methods
    }
}
