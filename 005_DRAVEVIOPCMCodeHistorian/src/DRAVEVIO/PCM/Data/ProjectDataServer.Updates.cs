/*
 * Applies project renames and object changes reported from elsewhere to this server's in-memory
 * state. RenameProject checks names, lets pre-rename subscribers veto, then renames the project's
 * physical data files with a server-level SQL statement. RefreshServerLists sorts discovered SQL
 * Server names into a local list and a network list. The UpdateObject_ methods keep the objects
 * cache and the table partitioner's two owner lookup tables, one keyed by object guid and one by
 * generic attribute value, in step as objects are created, deleted, detached from a structure or
 * copied. While they run, localUpdate is false, so event arguments mark the change as non-local,
 * and it is set back to true afterwards. Subscribers are called one delegate at a time and get no
 * events in silent mode.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using DRAVEVIO.PCM.Data.Helpers;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Exceptions;
using DRAVEVIO.PCM.Data.Events;


namespace DRAVEVIO.PCM.Data
{	
	public partial class ProjectDataServer : IProjectDataServer, IDisposable, IProjectManagement
	{
		#region Public interface methods

        /// <summary>
        /// The order of steps matters: the name checks and the open-project check run first, then
        /// the pre-rename event, then the file rename, then the post-rename event. Nothing on the
        /// server changes until every pre-rename handler has returned without throwing.
        /// </summary>
        public void RenameProject(string server, string projectName, string newName)
        {
            // A null or empty server name is rejected before anything else, so no event is raised
            // and no statement is built for it.
            if (server == null || (server.Equals(string.Empty)))
            {
                throw new Exception(resourceManager.GetString("DataBaseBroker.RenameProject: EXCEPTION_ServerNull"));
            }
            // The project name must also be non-empty. Neither this check nor the server check
            // calls generateErrorMessage before throwing.
            if (projectName == null || (projectName.Equals(string.Empty)))
            {
                throw new Exception("DataBaseBroker.RenameProject: " + resourceManager.GetString("EXCEPTION_ProjectNull"));
            }

            // The project may not be renamed while it is the open project on this same server. The
            // comparison uses projectName as the caller passed it, because the prefix is only
            // added on the next step.
            if ((IsProjectOpen) && (SelectedServer == server) && (SelectedProjectDataBase == projectName))
            {
                throw new ProjectOpenException("DataBaseBroker.RenameProject", removePrefixFromProjectName(projectName));
            }

            // From here on, projectName holds the prefixed database name. The pre-rename event
            // receives it in that form together with the unprefixed newName, while the post-rename
            // event passes both names through removePrefixFromProjectName.
            projectName = addPrefixToProjectName(projectName);

            // Unlike the two earlier checks, an empty new name is also reported through
            // generateErrorMessage before it is thrown.
            if (newName == null || (newName.Equals(string.Empty)))
            {
                Exception ex = new Exception(resourceManager.GetString("DataBaseBroker.RenameProject: " + "EXCEPTION_NewProjectNameNull"));

                generateErrorMessage(ex);
                throw ex;
            }
            try
            {
                // The new name is validated in the same prefixed form the database will carry, so
                // the prefix counts toward whatever the validator checks. A validation exception
                // is passed straight on to the caller.
                DataBaseNameValidator.Validate(this.prefix + newName, resourceManager);
            }
            catch (Exception ex)
            {
                throw ex;
            }


            // Each pre-rename handler is called separately. The first one that throws is logged
            // and its exception is rethrown. That stops the remaining handlers and aborts the
            // rename before any file is touched, so a subscriber can veto it. Rename handlers
            // receive only the event arguments, with no sender.
            if (ProjectRenamedPreEvent != null && !silentMode)
            {
                foreach (System.Delegate del in ProjectRenamedPreEvent.GetInvocationList())
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { new ProjectRenamedPreEventArgs(server, projectName, newName) });
                    }
                    catch (Exception ex)
                    {
                        generateGeneralMessage("ProjectRenamedPreEvent error: " + del.Target + "." + del.Method.ToString() + " failed: " + ex.Message, MessageCategory.Error);
                        throw ex;
                    }
                }
            }

            // The server's data location is read before the statement is built, so the rename can
            // address the project's physical files at that location.
            string serverDataLocation = dataBaseBroker.GetSQLServerDataLocation(server);

            // The statement is built from the prefixed old name and the prefixed new name. It runs
            // at server level rather than inside the project database. A SqlException reaches the
            // caller and leaves the post-rename event unraised.
            SqlCommand sqlCommandMoveToNewFile = Helpers.SqlCommandBuilder.RENAMEPHYSICALDATAFILES(projectName, addPrefixToProjectName(newName), serverDataLocation);
            try
            {
                this.dataBaseBroker.ExecuteServerLevelStatement(sqlCommandMoveToNewFile, server);
            }
            catch (SqlException ex)
            {
                throw ex;
            }

            // By this point the files are already renamed, so a failing post-rename handler is
            // only logged and the remaining handlers still run.
            if (ProjectRenamedPostEvent != null && !silentMode)
            {
                foreach (Delegate del in ProjectRenamedPostEvent.GetInvocationList())
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { new ProjectRenamedPostEventArgs(server, removePrefixFromProjectName(projectName), removePrefixFromProjectName(newName)) });
                    }
                    catch (Exception ex)
                    {
                        generateGeneralMessage("ProjectRenamedPostEvent error: " + del.Target + "." + del.Method.ToString() + " failed: " + ex.Message, MessageCategory.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the local and network server lists from scratch. fillState reads ONGOING while
        /// the lists are cleared and refilled and DONE once classification ends, so a partial list
        /// can be told from a finished one. searchState is marked DONE up front.
        /// </summary>
        public void RefreshServerLists()
        {
            searchState = NetWorkSearchState.DONE;
            fillState = ServersListFillState.ONGOING;

            localServers.Clear();
            netWorkServers.Clear();

            // When the locator returns null, only the configured instance name is listed as local.
            // The method then returns early and leaves the network list empty.
            allServers = SqlLocator.GetServers();

            if (allServers == null)
            {
                localServers.Add(serverInstanceName);
                fillState = ServersListFillState.DONE;
                return;
            }

            foreach (string s in allServers)
            {
                // A name counts as local when it begins with this machine's name or is one of the
                // two local aliases. Example: with machineName HOST1, the entry HOST1\SQLEXPRESS
                // goes to localServers and SRV7 goes to netWorkServers.
                if (s.StartsWith(machineName) || s == "(local)" || s == ".")
                {
                    localServers.Add(s);
                }
                else
                {
                    netWorkServers.Add(s);
                }
            }

            fillState = ServersListFillState.DONE;

            // This runs after fillState is already DONE. A non-null configured instance that the
            // locator did not report is appended, so the local list holds it even when discovery
            // missed it.
            if (!localServers.Contains(serverInstanceName) && serverInstanceName != null)
            {
                localServers.Add(serverInstanceName);
            }
        }

        /// <summary>
        /// Brings an object created elsewhere into the cache and announces it. Under the objects
        /// lock, an unknown guid is loaded through the broker, which is handed the objects
        /// collection. Each of the object's non-empty generic attributes is then registered in
        /// NsoOwnerLookupTable against its owner. A known guid just returns the cached instance
        /// without touching the lookup table. Both events are raised after the lock is released.
        /// </summary>
        public IDataStructureObject UpdateObject_ObjectCreated(string newObjectGuid)
        {
            DataStructureObject newObject = null;

            lock (objects.SyncRoot)
            {
                if (!objects.ContainsKey(newObjectGuid))
                {
                    // localUpdate is cleared only on the load path. When the guid is already
                    // cached, it keeps its current value, and that value is what the events below
                    // report.
                    localUpdate = false;
                    // The load is asked for DataStructureType.NA. The events below take their
                    // structure from the first entry of the loaded object's
                    // DataStructureTypeCollection.
                    newObject = dataBaseBroker.loadNewObject(newObjectGuid, objects, DataStructureType.NA);

                    for (int i = 0; i < newObject.GenericAttribute.Length; i++)
                    {
                        // Empty attribute slots are skipped. Each non-empty value is mapped to the
                        // object's owner in the NSO owner table.
                        if (newObject.GenericAttribute[i] != string.Empty)
                        {
                            dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.Add(newObject.GenericAttribute[i], newObject.Owner);
                        }
                    }
                }
                else
                {
                    // The cached instance is returned and announced again, and the lookup table is
                    // left unchanged.
                    newObject = objects[newObjectGuid];
                }
            }

            // newObject is null only when the load returned null. In that case no event is raised,
            // but localUpdate is still reset below.
            if (newObject != null)
            {
                // Both creation events describe the object in its first structure, and the
                // pre-event looks up the parent in that same structure. The index is evaluated
                // inside each handler's try block, so an empty structure collection would be
                // logged once per handler rather than thrown.
                if (CreateObjectPreEvent != null && !silentMode)
                {
                    foreach (System.Delegate del in CreateObjectPreEvent.GetInvocationList())
                    {
                        try
                        {
                            // Creation and copy handlers receive this server as sender plus the
                            // arguments. Rename and removal handlers receive only the arguments.
                            del.DynamicInvoke(new object[] { this, new ObjectCreatedPreEventArgs(
                                                    (DataStructureType)newObject.DataStructureTypeCollection[0], 
                                                    newObject.DataStructureObjectType,                                                    
                                                    newObject.GetParent((DataStructureType)newObject.DataStructureTypeCollection[0]),
                                                    null,
                                                    localUpdate) });
                        }
                        catch (Exception ex)
                        {
                            generateGeneralMessage("UpdateObject_ObjectCreatedPreEvent error: " + del.Target + "." + del.Method.ToString() + " failed: " + ex.Message, MessageCategory.Error);
                        }
                    }
                }

                // The post-creation event hands subscribers the object itself. As with the
                // pre-event, a handler failure is logged and the next handler still runs.
                if (CreateObjectPostEvent != null && !silentMode)
                {
					foreach (System.Delegate del in CreateObjectPostEvent.GetInvocationList())
                    {
						try
                        {
							del.DynamicInvoke(new object[] {this, new ObjectCreatedPostEventArgs(
                                                    newObject, 
                                                    (DataStructureType)newObject.DataStructureTypeCollection[0],
                                                    null,
                                                    localUpdate)});
                        }
                        catch (Exception ex)
                        {
                            generateGeneralMessage("UpdateObject_ObjectCreatedPostEvent error: " + del.Target + "." + del.Method.ToString() + " failed: " + ex.Message, MessageCategory.Error);
                        }
                    }
                }
            }

            // Reset so that later changes made through this instance are again reported as local.
            localUpdate = true;
            return newObject;
        }
        /// <summary>
        /// Drops an object deleted elsewhere from the cache and from both owner lookup tables,
        /// under the objects lock. An unknown guid does nothing. No events are raised, and any
        /// failure is logged rather than thrown.
        /// </summary>
        public void UpdateObject_ObjectDeleted(string deletedGuid)
        {
            lock (objects.SyncRoot)
            {
                try
                {
                    // It is cleared inside the lock and restored in the finally block, so every
                    // exit from this method, including a logged failure, leaves localUpdate true.
                    localUpdate = false;

                    if (objects.ContainsKey(deletedGuid))
                    {
                        DataStructureObject deleteObject = objects[deletedGuid];

                        // The object must already be detached from every structure. If any
                        // structure still has nodes on it, the exception thrown here is caught
                        // below and logged, and nothing is disposed or removed.
                        foreach (DataStructureType dataStructureType in deleteObject.DataStructureTypeCollection)
                        {
                            if (deleteObject.GetAllNodesOnObject(dataStructureType).Count > 0)
                            {
                                throw new Exception("Unexpected method call on UpdateObjects_ObjectedDeleted.  The object '" + deletedGuid + "' does not exist in this instance of " + this.GetType().ToString() + ". No update done.");
                            }
                        }
                        // Cleanup order: dispose the object, drop its guid's owner entry, drop
                        // each non-empty generic attribute from the NSO table, and remove the
                        // cache entry last.
                        deleteObject.Dispose();

                        // The guid entry is removed only if it is present, so an object never
                        // registered in that table passes through without error.
                        if (dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.ContainsKey(deletedGuid))
                        {
                            dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.Remove(deletedGuid);
                        }

                        for (int i = 0; i < deleteObject.GenericAttribute.Length; i++)
                        {
                            if (deleteObject.GenericAttribute[i] != string.Empty)
                            {
                                dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.Remove(deleteObject.GenericAttribute[i]);
                            }
                        }

                        objects.Remove(deletedGuid);
                    }
                }
                catch (Exception ex)
                {
                    generateGeneralMessage("UpdateObject_ObjectDeleted failed: " + ex.Message, MessageCategory.Error);
                }
                finally
                {
                    localUpdate = true;
                }
            }
        }
        /// <summary>
        /// Applies a structure removal reported from elsewhere. If the object stays in another
        /// structure, it is only detached from removeStructure and ObjectRemovedFromStructure
        /// fires. If removeStructure was its only structure, the removal becomes a deletion: pre-
        /// and post-delete events surround detaching, purging both owner tables, disposing and
        /// uncaching. Which branch runs depends first on whether the object's relationships are
        /// loaded. An unknown guid throws.
        /// </summary>
        public void UpdateObject_ObjectRemovedFromStructure(string dsoGuid, string parentGuid, DataStructureType removeStructure)
        {
            //State to ignore local event:
            localUpdate = false;
            lock (objects.SyncRoot)
            {
                if (objects.ContainsKey(dsoGuid))
                {
                    DataStructureObject removeObject = objects[dsoGuid];

                    //Previous structures a variable of the object:
                    ArrayList prevStructures = removeObject.DataStructureTypeCollection;

                    // With relationships loaded, both paths detach the object through its own
                    // RemoveFromStructure_EH, and parentGuid is used only as event data.
                    if (removeObject.RelationShipsLoaded)
                    {
                        //Remove the node from the collection on that structure
                        try
                        {
                            // Example: an object in two structures has Count 2, so removing one
                            // structure detaches it and it stays cached. With Count 1 the removal
                            // takes the delete path below.
                            if (removeObject.DataStructureTypeCollection.Count > 1)
                            {
                                removeObject.RemoveFromStructure_EH(removeStructure);

                                if (ObjectRemovedFromStructure != null && !silentMode)
                                {
                                    foreach (System.Delegate del in ObjectRemovedFromStructure.GetInvocationList())
                                    {
                                        try
                                        {
                                            // The NSO guid in these arguments is resolved after
                                            // the detach, from the object's generic attribute for
                                            // the removed structure.
                                            del.DynamicInvoke(new object[] {new ObjectRemovedFromStructureEventArgs(
                                            removeStructure,
                                            dsoGuid,
                                            removeObject.DataStructureObjectType,
                                            prevStructures,
                                            parentGuid,
                                            dataBaseBroker.GetNsoGuidFromString(removeObject.GetGenericAttribute, removeStructure),
                                            0, 
                                            0,
                                            removeObject.Caption,
                                            null,
                                            localUpdate,
                                            null)});
                                        }
                                        catch (Exception ex)
                                        {
                                            generateGeneralMessage("UpdateObject_ObjectRemovedFromStructure.ObjectRemovedFromStructure failed: " + del.Target + "." + del.Method.ToString() + " : " + ex.Message, MessageCategory.Error);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Pre-delete handlers run while the object is still attached and
                                // cached, so they can still read it.
                                if (ObjectDeletedPreEvent != null && !silentMode)
                                {
                                    foreach (System.Delegate del in ObjectDeletedPreEvent.GetInvocationList())
                                    {
                                        try
                                        {
                                            del.DynamicInvoke(new object[] {new ObjectDeletedPreEventArgs(
                                                                dsoGuid,
                                                                removeObject.DataStructureObjectType,
                                                                removeObject.DataStructureTypeCollection,
                                                                removeObject.Caption,
                                                                0, 
                                                                0,
                                                                null,
                                                                localUpdate)});
                                        }
                                        catch (Exception ex)
                                        {
                                            generateGeneralMessage("UpdateObject_ObjectRemovedFromStructure.ObjectDeletedPreEvent failed: " + del.Target + "." + del.Method.ToString() + " : " + ex.Message, MessageCategory.Error);
                                        }
                                    }
                                }
                                // The type is kept aside so the post-delete event can report it
                                // after the object has been disposed.
                                DataStructureObjectType DSOType = removeObject.DataStructureObjectType;

                                removeObject.RemoveFromStructure_EH(removeStructure);

               
                            						// This is the same purge as in
                            						// UpdateObject_ObjectDeleted: a guarded removal of
                            						// the guid entry, then removal of each non-empty
                            						// generic attribute from the NSO table.
                            						if (dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.ContainsKey(dsoGuid))
                            						{
                            							dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.Remove(dsoGuid);
                            						}
                            
                            						for (int i = 0; i < removeObject.GenericAttribute.Length; i++)
                            						{
                            							if (removeObject.GenericAttribute[i] != string.Empty)
                            							{
                            								dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.Remove(removeObject.GenericAttribute[i]);
                            							}
                            						}
                                // The object is disposed before it is uncached. The post-delete
                                // event then carries only the guid and the saved type.
                                removeObject.Dispose();
                                objects.Remove(removeObject.GuidValue);

                                if (ObjectDeletedPostEvent != null && !silentMode)
                                {
									foreach (System.Delegate del in ObjectDeletedPostEvent.GetInvocationList())
                                    {
										try
                                        {
											del.DynamicInvoke(new object[] {new ObjectDeletedPostEventArgs(
                                                               dsoGuid,
                                                               DSOType,
                                                               0, 
                                                               0,
                                                               null,
                                                               localUpdate)});
                                        }
                                        catch (Exception ex)
                                        {
                                            generateGeneralMessage("UpdateObject_ObjectRemovedFromStructure.ObjectDeletedPostEvent failed: " + del.Target + "." + del.Method.ToString() + " : " + ex.Message, MessageCategory.Error);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Handler failures never reach this catch, because each is caught
                            // above. This catches failures of the detach or the cleanup, reports
                            // them and rethrows, while the finally block restores localUpdate.
                            generateErrorMessage(ex);
                            throw ex;
                        }
                        finally
                        {
                            localUpdate = true;
                        }
                    }
                    else
                    {
                        // Without loaded relationships, the parent is resolved first: the root
                        // object when parentGuid matches its guid, otherwise the cached entry for
                        // parentGuid.
                        try
                        {

                            DataStructureObject parentObject;
                            if (parentGuid == rootObject.GuidValue)
                            {
                                parentObject = rootObject;
                            }
                            else
                            {
                                parentObject = objects[parentGuid];
                            }

                            //Remove the node from the collection on that structure
                            if (removeObject.RelationShipsLoaded)
                            {
                                // Count above 1 only detaches the object. Exactly 1 takes the
                                // delete path. 0 is treated as an error, because the object
                                // belongs to no structure it could be removed from.
                                if (removeObject.DataStructureTypeCollection.Count > 1)
                                {
                                    removeObject.RemoveFromStructure_EH(removeStructure);

                                    if (ObjectRemovedFromStructure != null && !silentMode)
                                    {
                                        foreach (System.Delegate del in ObjectRemovedFromStructure.GetInvocationList())
                                        {
                                            try
                                            {
                                                del.DynamicInvoke(new object[] {new ObjectRemovedFromStructureEventArgs(
                                                                    removeStructure,
                                                                    dsoGuid,
                                                                    objects[dsoGuid].DataStructureObjectType,
                                                                    prevStructures,
                                                                    parentGuid,
                                                                    dataBaseBroker.GetNsoGuidFromString(removeObject.GetGenericAttribute, removeStructure),
                                                                    0,
                                                                    0,
                                                                    removeObject.Caption,
                                                                    null,
                                                                    localUpdate,
                                                                    null)});
                                            }
                                            catch (Exception ex)
                                            {
                                                generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectRemovedFromStructure.ObjectRemovedFromStructure error. Reason: " + del.Target + "." + del.Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
                                            }
                                        }
                                    }

                                }
                                else if (removeObject.DataStructureTypeCollection.Count == 1)
                                {
                                    if (ObjectDeletedPreEvent != null && !silentMode)
                                    {
                                        foreach (System.Delegate del in ObjectDeletedPreEvent.GetInvocationList())
                                        {
                                            try
                                            {
                                                del.DynamicInvoke(new object[] {new ObjectDeletedPreEventArgs(
                                                                   dsoGuid,
                                                                   removeObject.DataStructureObjectType,
                                                                   removeObject.DataStructureTypeCollection,
                                                                   removeObject.Caption,
                                                                   0, 
                                                                   0,
                                                                   null,
                                                                   localUpdate)});
                                            }
                                            catch (Exception ex)
                                            {
                                                generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectRemovedFromStructure.ObjectDeletedPreEvent error. Reason: " + del.Target + "." + del.Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
                                            }
                                        }
                                    }

                                    DataStructureObjectType DSOType = removeObject.DataStructureObjectType;

                                    removeObject.RemoveFromStructure_EH(removeStructure);

                                    if (dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.ContainsKey(dsoGuid))
                                    {
                                        dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.Remove(dsoGuid);
                                    }

                                    for (int i = 0; i < removeObject.GenericAttribute.Length; i++)
                                    {
                                        if (removeObject.GenericAttribute[i] != string.Empty)
                                        {
                                            dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.Remove(removeObject.GenericAttribute[i]);
                                        }
                                    }
                                    // As in the loaded branch, the object is disposed and then
                                    // removed from the cache by its own guid.
                                    removeObject.Dispose();

                                    objects.Remove(removeObject.GuidValue);

                                    if (ObjectDeletedPostEvent != null && !silentMode)
                                    {
                                        foreach (System.Delegate del in ObjectDeletedPostEvent.GetInvocationList())
                                        {
                                            try
                                            {
                                                del.DynamicInvoke(new object[] {new ObjectDeletedPostEventArgs(
                                                           dsoGuid,
                                                           removeObject.DataStructureObjectType,
                                                           0, 
                                                           0,
                                                           null,
                                                           localUpdate)});

                                            }
                                            catch (Exception ex)
                                            {
                                                generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectRemovedFromStructure.ObjectDeletedPostEvent error. Reason: " + del.Target + "." + del.Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
                                            }
                                        }
                                    }
                                }
                                else if (removeObject.DataStructureTypeCollection.Count == 0)
                                {
                                    // The failure is reported here and thrown. The outer catch
                                    // then reports it a second time and rethrows it to the caller.
                                    Exception ex = new Exception(resourceManager.GetString("EXCEPTION_UpdateObject_ObjectRemovedFromStructureFailed"));
                                    generateErrorMessage(ex);

                                    throw ex;
                                }
                            }
                            else
                            {

                                // Count 0 or 1 takes the delete path here. Unlike the branches
                                // above, the object is unlinked through the parent's
                                // RemoveChildNode, and only when the parent's relationships are
                                // loaded, instead of through RemoveFromStructure_EH.
                                if (removeObject.DataStructureTypeCollection.Count < 2)
                                {
                                    if (ObjectDeletedPreEvent != null && !silentMode)
                                    {
                                        foreach (System.Delegate del in ObjectDeletedPreEvent.GetInvocationList())
                                        {
                                            try
                                            {
                                                del.DynamicInvoke(new object[] {new ObjectDeletedPreEventArgs(
                                                           dsoGuid,
                                                           removeObject.DataStructureObjectType,
                                                           removeObject.DataStructureTypeCollection,
                                                           removeObject.Caption,
                                                           0, 
                                                           0,
                                                           null,
                                                           localUpdate)});
                                            }
                                            catch (Exception ex)
                                            {
                                                generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectRemovedFromStructure.ObjectDeletedPreEvent error. Reason: " + del.Target + "." + del.Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
                                            }
                                        }
                                    }

                                    DataStructureObjectType DSOType = removeObject.DataStructureObjectType;

                                    if (parentObject.RelationShipsLoaded)
                                    {
                                        parentObject.RemoveChildNode(removeObject, removeStructure);
                                    }

                                    if (dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.ContainsKey(dsoGuid))
                                    {
                                        dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.Remove(dsoGuid);
                                    }

                                    for (int i = 0; i < removeObject.GenericAttribute.Length; i++)
                                    {
                                        if (removeObject.GenericAttribute[i] != string.Empty)
                                        {
                                            dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.Remove(removeObject.GenericAttribute[i]);
                                        }
                                    }
                                    removeObject.Dispose();
                                    // Removed by dsoGuid, the key the object was found under at
                                    // the start of the method.
                                    objects.Remove(dsoGuid);

                                    if (ObjectDeletedPostEvent != null && !silentMode)
                                    {
                                        foreach (System.Delegate del in ObjectDeletedPostEvent.GetInvocationList())
                                        {
                                            try
                                            {
                                                del.DynamicInvoke(new object[] {new ObjectDeletedPostEventArgs(
                                                               dsoGuid,
                                                               DSOType,
                                                               0, 
                                                               0,
                                                               null,
                                                               localUpdate)});

                                            }
                                            catch (Exception ex)
                                            {
                                                generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectRemovedFromStructure.ObjectDeletedPostEvent error. Reason: " + del.Target + "." + del.Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With two or more structures the object is only detached and
                                    // stays cached, which is why objects[dsoGuid] in the arguments
                                    // below still resolves.
                                    removeObject.RemoveFromStructure_EH(removeStructure);

                                    if (ObjectRemovedFromStructure != null && !silentMode)
                                    {
                                        foreach (System.Delegate del in ObjectRemovedFromStructure.GetInvocationList())
                                        {
                                            try
                                            {
                                                del.DynamicInvoke(new object[] {new ObjectRemovedFromStructureEventArgs(
                                                                    removeStructure,
                                                                    dsoGuid,
                                                                    objects[dsoGuid].DataStructureObjectType,
                                                                    prevStructures,
                                                                    parentGuid,
                                                                    dataBaseBroker.GetNsoGuidFromString(removeObject.GetGenericAttribute, removeStructure),
                                                                    0,
                                                                    0,
                                                                    removeObject.Caption,
                                                                    null,
                                                                    localUpdate,
                                                                    null)});
                                            }
                                            catch (Exception ex)
                                            {
                                                generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectRemovedFromStructure.ObjectRemovedFromStructure error. Reason: " + del.Target + "." + del.Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Same handling as the loaded-relationships branch: failures of the
                            // detach or the cleanup are reported and rethrown, and the finally
                            // block restores localUpdate.
                            generateErrorMessage(ex);
                            throw ex;

                        }
                        finally
                        {
                            localUpdate = true;
                        }
                    }
                }
                else
                {
                    // The guid must already be cached. This exception is thrown outside the try
                    // blocks, so generateErrorMessage is not called for it.
                    throw new Exception("Unexpected method call on UpdateObjects_ObjectRemovedFromStructure.  The object '" + dsoGuid + "' does not exist in this instance of " + this.GetType().ToString() + ". No update done.");
                }
            }

        }
        /// <summary>
        /// Mirrors a copy made elsewhere. It takes the new object from the cache or loads it in the
        /// given structure, registers its generic attributes, checks the source and the target
        /// parent, then raises the copy events and returns the new object. Unlike the other update
        /// methods, it does not take the objects lock.
        /// </summary>
        public IDataStructureObject UpdateObject_ObjectCopied(string sourceObjectGuid, string newParentGuid, string newObjectGuid, DataStructureType dataStructure)
        {
            DataStructureObject sourceObject = null, parentObject = null, newObject = null;

            localUpdate = false;
            try
            {
                //The copied object
                if (objects.ContainsKey(newObjectGuid))
                {
                    newObject = objects[newObjectGuid];
                }
                else
                {
                    newObject = dataBaseBroker.loadNewObject(newObjectGuid, objects, dataStructure);
                }

                // Attribute values already present in NsoOwnerLookupTable are left alone, so keys
                // that are already registered keep their existing owner entry.
                for (int i = 0; i < newObject.GenericAttribute.Length; i++)
                {
                    if (newObject.GenericAttribute[i] != string.Empty)
                    {
                        if (!dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.ContainsKey(newObject.GenericAttribute[i]))
                        {
                            dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.Add(newObject.GenericAttribute[i], newObject.Owner);
                        }
                    }
                }

                //The source object
                if (sourceObjectGuid != rootObject.GuidValue)
                {
                    // A non-root source must already be cached. A root source is rejected in the
                    // else branch, so the project's root object cannot be copied. Loading and
                    // registration above happen first, so a rejected call still leaves the new
                    // object's attributes registered.
                    if (objects.ContainsKey(sourceObjectGuid))
                    {
                        sourceObject = objects[sourceObjectGuid];
                    }
                    else
                    {
                        throw new Exception("Unexpected method call on UpdateObjects_ObjectCreated. The designated template object '" + sourceObjectGuid + "' does not exist in this instance of " + GetType().ToString() + ". No update done.");
                    }
                }
                else
                {
                    throw new Exception("Unexpected method call on UpdateObjects_ObjectCreated. The object '" + sourceObjectGuid + "' is the root object of this project (" + GetType().ToString() + ").\n\nProject Object can not be copied. No update done.");
                }

                // The target parent may be the root. Any other parent must already be cached, or
                // the copy is rejected.
                if (newParentGuid != rootObject.GuidValue)
                {
                    if (objects.ContainsKey(newParentGuid))
                    {
                        parentObject = objects[newParentGuid];
                    }
                    else
                    {
                        throw new Exception("Unexpected method call on UpdateObjects_ObjectCreated. The designated parent object '" + newParentGuid + "' does not exist in this instance of " + GetType().ToString() + ". No update done.");
                    }
                }
                else
                {
                    parentObject = rootObject;
                }

                // The pre-copy event runs after the new object is already loaded. It reports the
                // source's NSO guid in the given structure, and handlers receive this server as
                // sender.
                if (CopyObjectPreEvent != null && !silentMode)
                {
                    foreach (System.Delegate del in CopyObjectPreEvent.GetInvocationList())
                    {
                        try
                        {
                            del.DynamicInvoke(new object[] { this, new CopyObjectPreEventArgs(sourceObjectGuid,
                                                                                               newParentGuid,
                                                                                               newObject.DataStructureObjectType,
                                                                                               dataStructure,
                                                                                               newObject.DataStructureTypeCollection,
                                                                                               newObject.Caption,
                                                                                               0, 
                                                                                               0,
                                                                                               null,
                                                                                               localUpdate,
                                                                                               sourceObject.GetNsoGuid(dataStructure).ToString()
                            )});
                        }
                        catch (Exception ex)
                        {
                            generateGeneralMessage("ProjectDataServer.CopyObject.CopyObjectPreEvent error. Reason: " + del.Target + "." + del.Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
                        }
                    }
                }
                // The post-copy event adds the new object's guid and the NSO guids of the new
                // object and of the parent in the same structure.
                if (CopyObjectPostEvent != null && !silentMode)
                {
                    foreach (System.Delegate del in CopyObjectPostEvent.GetInvocationList())
                    {
                        try
                        {
                            del.DynamicInvoke(new object[] { this, new CopyObjectPostEventArgs(sourceObjectGuid,
                                                                                               newObjectGuid,
                                                                                               newParentGuid,
                                                                                               newObject.DataStructureObjectType,
                                                                                               dataStructure,
                                                                                               newObject.DataStructureTypeCollection,
                                                                                               newObject.Caption,
                                                                                               0, 
                                                                                               0,
                                                                                               null,
                                                                                               localUpdate,
                                                                                               sourceObject.GetNsoGuid(dataStructure).ToString(),
                                                                                               newObject.GetNsoGuid(dataStructure).ToString(),
                                                                                               parentObject.GetNsoGuid(dataStructure).ToString()
                            )});
                        }
                        catch (Exception ex)
                        {
                            generateGeneralMessage("ProjectDataServer.CopyObject.CopyObjectPostEvent error. Reason: " + del.Target + "." + del.Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
                        }
                    }
                }
                // The finally block still runs after this return and restores localUpdate.
                // Exceptions from the checks above reach the caller through the rethrowing catch.
                return newObject;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                localUpdate = true;
            }
        }
		#endregion // Public interface methods
    }
}
