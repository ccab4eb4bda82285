/*
 * Manages the life cycle of data structure objects held by the project data server: creating them,
 * linking existing objects into further structure types, looking them up by guid or NSO guid, and
 * loading the project root. Loaded objects are cached in the shared `objects` map, which
 * `CreateObject`, `GetObject` and the rollback paths all read and write. Partition ownership is
 * recorded in the table partitioner's owner lookups as objects are created. The internal event
 * helpers invoke each subscriber on its own and turn a subscriber's exception into an error
 * message, so one handler cannot stop the others or the operation. Other helpers build the SQL
 * commands that set up a new project database and attach data files that have no project list
 * entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.IO;
using System.Resources;

using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.Events;
using DRAVEVIO.PCM.Data.Exceptions;
using DRAVEVIO.PCM.Data.Exceptions.ServerExceptions;
using DRAVEVIO.PCM.Data.Helpers;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.IDs;
using DRAVEVIO.PCM.Utils;
using ICSharpCode.SharpZipLib.Zip;
using SqlCommandBuilder = DRAVEVIO.PCM.Data.Helpers.SqlCommandBuilder;

namespace DRAVEVIO.PCM.Data
{
	#region ProjectDataServer class

	/// <summary>
	/// Handles the server side of the Project Data functionality
	/// </summary>
	public partial class ProjectDataServer : IProjectDataServer, System.IDisposable, IProjectManagement
	{
		/// <summary>
		/// Creates a new object in the structure
		/// </summary>
		/// <param name="dataStructureType">Structure type of the object to be created</param>
		/// <param name="dataStructureObjectType">The type of the object to be created</param>
		/// <param name="parentObject">The parent of the created object</param>
		/// <param name="generalPropertyTable">The PropertyTable with general properties. If this parameter is specified properties and default properties are ignored. Default is null</param>
		/// <param name="caption">The caption of the object</param>
		/// <param name="forceToNewPartition">This flag specifies whether to force this object to be in a separate database partition</param>
		/// <param name="positionNumber">The initial position number</param>
		/// <param name="offset">The offset</param>
		/// <returns>The newly created object</returns>
		public IDataStructureObject CreateObject(EnumTypes.DataStructureType dataStructureType, EnumTypes.DataStructureObjectType dataStructureObjectType, IDataStructureObject parentObject, Guid newNsoGuid, PropertyTable generalPropertyTable, string caption, bool forceToNewPartition, int positionNumber, int offset)
		{
			// Set only after `StoreNewObject` returns; the general catch block uses it to choose
			// between a full `DeleteObject` (object already stored) and undoing only the in-memory
			// registration.
			bool createObjectCompleted = false;

			// Unsupported structure types are rejected before any pre-event handler runs.
			if (!this.SupportedStructures.Contains(dataStructureType))
			{
				throw new UnSupportedDataStructureTypeException(dataStructureType.ToString());
			}

			// CreateObjectPreEvent //
			if (this.invokeCreateEvents && this.CreateObjectPreEvent != null && !silentMode)
			{
				// Each subscriber is invoked separately through the invocation list so that one
				// handler's exception is logged and the remaining handlers still run; creation
				// continues either way.
				Delegate[] delegates = this.CreateObjectPreEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						// `createMileStoneGuid` is called once per handler, so each subscriber
						// gets its own event args object.
						delegates[i].DynamicInvoke(new object[] { this, new ObjectCreatedPreEventArgs(dataStructureType, dataStructureObjectType, parentObject, createMileStoneGuid(), this.localUpdate) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("CreateObjectPreEvent error: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " = " + ex.Message, MessageCategory.Error);
					}
				}
			}

			// This check runs after the pre-event handlers, so they may already have been told
			// about a SUBROOT creation that then throws here; it also requires a non-null parent
			// for SUBROOT objects.
			if (dataStructureObjectType == EnumTypes.DataStructureObjectType.SUBROOT && parentObject.DataStructureObjectType != EnumTypes.DataStructureObjectType.PROJECT)
			{
				throw new Exception("Subroot's parent must be a Project-object");
			}

			DataStructureObject dataStructureObject = null;
			IDataStructureObject toReturn = null;

			try
			{
				DateTime start = DateTime.Now;
				// The object's identity is a fresh Guid string; the parent must be a concrete
				// `DataStructureObject` or the cast throws `InvalidCastException`.
				dataStructureObject = new DataStructureObject(Guid.NewGuid().ToString(), dataStructureObjectType, dataStructureType, newNsoGuid, this, (DataStructureObject)parentObject, generalPropertyTable, null, null, caption, positionNumber, offset);
				dataStructureObject.isCreationCompleted = false;

				// Partition owner rule: ordinary objects inherit the parent's owner and so share
				// its partition, while an IED, or any object created with `forceToNewPartition`,
				// owns itself. Example: an IED with guid G gets Owner G, and an LD created under
				// it also gets Owner G.
				if (dataStructureObjectType != EnumTypes.DataStructureObjectType.IED && !forceToNewPartition)
				{
					// For this branch the parent must be non-null, since its `Owner` is read
					// directly.
					dataStructureObject.Owner = ((DataStructureObject)parentObject).Owner;
				}
				else
				{
					dataStructureObject.Owner = dataStructureObject.GuidValue;
				}
				// The object is registered in the cache and in the owner lookup before
				// `StoreNewObject`, so the storing code and the post-event handlers can resolve
				// its guid and partition.
				objects.Add(dataStructureObject.GuidValue, dataStructureObject);
				dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.Add(dataStructureObject.GuidValue, dataStructureObject.Owner);
				// The NSO-to-owner mapping is recorded only when a non-empty NSO guid is supplied.
				if (newNsoGuid != Guid.Empty) dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.Add(newNsoGuid.ToString(), dataStructureObject.Owner);
				// `forceToNewPartition` is passed on so the store step can set up a separate
				// partition for the object.
				this.StoreNewObject(dataStructureObject, forceToNewPartition);

				// From this point the object exists in storage, so a later failure is rolled back
				// with `DeleteObject` instead of in-memory cleanup.
				createObjectCompleted = true;

				// CreateObjectPostEvent //
				if (this.invokeCreateEvents && this.CreateObjectPostEvent != null && !silentMode)
				{
					Delegate[] delegates = this.CreateObjectPostEvent.GetInvocationList();
					for (int i = 0; i < delegates.Length; i++)
					{
						try
						{
							delegates[i].DynamicInvoke(new object[] { this, new ObjectCreatedPostEventArgs(dataStructureObject, dataStructureType, createMileStoneGuid(), this.localUpdate) });
						}
						catch (Exception ex)
						{
							generateGeneralMessage("CreateObjectPostEvent error: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " = " + ex.Message, MessageCategory.Error);
						}
					}
				}

				DateTime end = DateTime.Now;
				// `isCreationCompleted` stays false while the post-event handlers run and becomes
				// true only after they all return.
				dataStructureObject.isCreationCompleted = true;
				toReturn = dataStructureObject;
			}
			catch (IllegalUsageOfDataStructureTypeArgumentALLException illegalUsageOfDataStructureTypeArgumentALLException)
			{
				// This exception and `ParentObjectNotSpecifiedException` are caught first, so they
				// propagate without the rollback in the general catch block below.
				throw illegalUsageOfDataStructureTypeArgumentALLException;
			}
			catch (ParentObjectNotSpecifiedException parentObjectNotSpecifiedException)
			{
				throw parentObjectNotSpecifiedException;
			}
			catch (Exception ex)
			{
				// Rollback: if nothing was built there is nothing to undo; if the store succeeded
				// the whole object is deleted; otherwise it is removed from the cache, unlinked
				// from the parent and disposed.
				if (dataStructureObject != null)
				{
					if (createObjectCompleted)
					{
						DeleteObject(dataStructureObject, dataStructureType);
					}
					else
					{
						// The cache entry is removed under a lock and only if present, since the
						// failure may have happened before `objects.Add` ran.
						lock (this.objects)
						{
							if (objects.ContainsKey(dataStructureObject.GuidValue))
							{
								objects.Remove(dataStructureObject.GuidValue);
							}
						}
						((DataStructureObject)parentObject).RemoveChildNode(dataStructureObject, dataStructureType);
						dataStructureObject.Dispose();
						dataStructureObject = null;
					}
				}
				// The original exception is rethrown after cleanup, so callers see the underlying
				// failure.
				throw ex;
			}
			return toReturn;
		}

		/// <summary>
		/// A parent is resolved within one structure type, because an object can sit under
		/// different parents in different structures.
		/// </summary>
		public IDataStructureObject GetParent(IDataStructureObject dataStructureObject, EnumTypes.DataStructureType dataStructureType)
		{
			if (!this.SupportedStructures.Contains(dataStructureType))
			{
				throw new UnSupportedDataStructureTypeException(dataStructureType.ToString());
			}

			// Compares against the cached `rootObject`, so the root must already be loaded (for
			// example by `GetRoot`) before this method is called.
			if (dataStructureObject.GuidValue == rootObject.GuidValue)
			{
				throw new RootObjectDoesNotHaveParentsException();
			}

			return dataStructureObject.GetParent(dataStructureType);
		}

		/// <summary>
		/// Gets the current selected root object
		/// </summary>
		/// <returns></returns>
		public IDataStructureObject GetRoot()
		{
			// Loads the root lazily for the selected server and project and caches it in
			// `rootObject`; both selections must be set before the first call.
			if (this.SelectedServer == null)
			{
				throw new Exception("ProjectDataServer.GetRoot-method failed. Reason: SelectedServer-property is null");
			}
			if (this.SelectedProjectDataBase == null)
			{
				throw new Exception("ProjectDataServer.GetRoot-method failed. Reason: SelectedProjectDataBase-property is null");
			}

			if (rootObject == null)
			{
				rootObject = (DataStructureObject)this.GetRoot(this.SelectedServer, this.SelectedProjectDataBase);
			}

			return rootObject;
		}

		/// <summary>
		/// Gets the root-object specified by the argument
		/// </summary>
		/// <param name="server">The SQL Server-instance</param>
		/// <param name="project">The project</param>
		/// <returns></returns>
		public IDataStructureObject GetRoot(string server, string project)
		{
			// A null project is logged through `generateErrorMessage` before being thrown, so the
			// failure also reaches message listeners.
			if (project == null)
			{
				Exception exception = new Exception(resourceManager.GetString("EXCEPTION_ProjectNull"));
				generateErrorMessage(exception);
				throw exception;
			}
			// Project names are normalised to carry the database prefix. Example: with Prefix "X",
			// both "Alpha" and "XAlpha" become "XAlpha".
			if (!project.StartsWith(this.Prefix))
			{
				project = this.Prefix + project;
			}
			// Unlike the parameterless overload, this one does not store the result in
			// `rootObject`, so every call loads the root from the database again.
			return this.initializeRootObject(server, project);
		}

		/// <summary>
		/// Inserts a already created object and its child objects into a new location
		/// </summary>
		/// <param name="insertableObject">The object to be inserted</param>
		/// <param name="targetParentObject">The object where the insertableObject should be residence after the insert operation</param>
		/// <param name="targetDataStructureType">The data structure type context</param>
		public void InsertObject(IDataStructureObject insertableObject, IDataStructureObject targetParentObject, EnumTypes.DataStructureType targetDataStructureType)
		{
			// Delegates with a null NSO guid, so the insert leaves the object's NSO guid for this
			// structure unchanged.
			this.InsertObject(insertableObject, targetParentObject, targetDataStructureType, null);
		}

		/// <summary>
		/// Links an existing object, and the children that come with it, under a parent in another
		/// structure type. The in-memory links are made first and the database rows afterwards;
		/// only a `SqlException` is caught, and it undoes the structure membership and the parent's
		/// child link before rethrowing.
		/// </summary>
		public void InsertObject(IDataStructureObject insertableObject, IDataStructureObject targetParentObject, EnumTypes.DataStructureType targetDataStructureType, string newNsoGuid)
		{
			try
			{
				// check for duplicates if the structuretype already is specified on the object
				if (((DataStructureObject)insertableObject).DataStructureTypeCollection.Contains(targetDataStructureType))
				{
					// An object may belong to each structure type at most once.
					throw new DuplicateDataStructureTypeOnObjectException(insertableObject, targetDataStructureType);
				}

				if (!this.SupportedStructures.Contains(targetDataStructureType))
				{
					throw new UnSupportedDataStructureTypeException(targetDataStructureType.ToString());
				}

				// ObjectInsertedPreEvent //
				if (this.ObjectInsertedPreEvent != null && !silentMode)
				{
					Delegate[] delegates = this.ObjectInsertedPreEvent.GetInvocationList();
					for (int i = 0; i < delegates.Length; i++)
					{
						try
						{
							delegates[i].DynamicInvoke(new object[] { this, new InsertObjectPreEventArgs(insertableObject, targetParentObject, targetDataStructureType, createMileStoneGuid(), this.localUpdate) });
						}
						catch (Exception ex)
						{
							generateGeneralMessage("ObjectInsertedPreEvent error: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " = " + ex.Message, MessageCategory.Error);
						}
					}
				}

				// set the parent before the insert operation because of the subsequent algorithm in the event handler
				((DataStructureObject)insertableObject).SetParent((DataStructureObject)targetParentObject, targetDataStructureType);
				((DataStructureObject)targetParentObject).AddChildNode((DataStructureObject)insertableObject, targetDataStructureType);

				// The first row places the object under the target parent, using the lineage and
				// partition owner of the target parent.
				List<SqlCommand> sqlCommandList = new List<SqlCommand>();
				sqlCommandList.Add(SqlCommandBuilder.STOREOBJECTTOSTRUCTURE(
					System.Enum.GetName(typeof(EnumTypes.DataStructureType), targetDataStructureType),
					insertableObject.GuidValue,
					targetParentObject.GuidValue,
					dataBaseBroker.GetLineage(targetParentObject.GuidValue, targetDataStructureType.ToString(), ((DataStructureObject)targetParentObject).Owner),
					((DataStructureObject)targetParentObject).Owner));

				// handle storing of IED and LD-object (not performance optimizable, cannot exploit the "Light" version of storing an object in the database)
				if ((targetParentObject.DataStructureObjectType == DataStructureObjectType.IED
						&& insertableObject.GuidValue.Equals(((DataStructureObject)insertableObject).Owner))
						|| (
								targetParentObject.DataStructureObjectType == DataStructureObjectType.IED
								&& insertableObject.DataStructureObjectType == DataStructureObjectType.LD
								&& targetDataStructureType == DataStructureType.COMMUNICATION
							)
					)
				{
					// When the inserted object heads its own partition under an IED, or is an LD
					// placed under an IED in the COMMUNICATION structure, a second row is written
					// to the inserted object's own partition with the fixed lineage "./001/".
					// According to the comment above, this case cannot use the light storing path.
					sqlCommandList.Add(SqlCommandBuilder.STOREOBJECTTOSTRUCTURE(
						System.Enum.GetName(typeof(EnumTypes.DataStructureType), targetDataStructureType),
						insertableObject.GuidValue,
						targetParentObject.GuidValue,
						"./001/",
						((DataStructureObject)insertableObject).Owner));
				}
				// An object of the partitioner's splitter type likewise gets a row in its own
				// partition with the fixed lineage.
				if (insertableObject.DataStructureObjectType == this.dataBaseBroker.tablePartitioner.SplitterObjectType)
				{
					sqlCommandList.Add(SqlCommandBuilder.STOREOBJECTTOSTRUCTURE(
						System.Enum.GetName(typeof(EnumTypes.DataStructureType), targetDataStructureType),
						insertableObject.GuidValue,
						targetParentObject.GuidValue,
						"./001/",
						((DataStructureObject)insertableObject).Owner));
				}

				((DataStructureObject)insertableObject).StructuresAdd(targetDataStructureType);

				// All structure rows are sent together after the in-memory structure list has been
				// updated; a `SqlException` here triggers the rollback in the catch block.
				this.dataBaseBroker.PerformImmediateSqlStatements(sqlCommandList);

				// nso
				if (newNsoGuid != null)
				{
					// `new Guid` throws `FormatException` for a malformed string. That exception
					// is not a `SqlException`, so it is not caught here.
					dataBaseBroker.SetNsoGuid(insertableObject.GuidValue, targetDataStructureType, new Guid(newNsoGuid));
				}

				// ObjectInsertedPostEvent //
				if (this.ObjectInsertedPostEvent != null && !silentMode)
				{
					Delegate[] delegates = this.ObjectInsertedPostEvent.GetInvocationList();
					for (int i = 0; i < delegates.Length; i++)
					{
						try
						{
							delegates[i].DynamicInvoke(new object[] { this, new InsertObjectPostEventArgs(insertableObject, targetParentObject, targetDataStructureType, createMileStoneGuid(), this.localUpdate) });
						}
						catch (Exception ex)
						{
							generateGeneralMessage("ObjectInsertedPostEvent error: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " = " + ex.Message, MessageCategory.Error);
						}
					}
				}
				// The order update runs last, after the post-event handlers have seen the insert.
				this.UpdateObjectOrder(insertableObject, targetDataStructureType, false);
			}
			catch (SqlException ex)
			{
				((DataStructureObject)insertableObject).RemoveFromStructure(targetDataStructureType);
				((DataStructureObject)targetParentObject).RemoveChildNode((DataStructureObject)insertableObject, targetDataStructureType);
				throw ex;
			}
		}

		/// <summary>
		/// Pass-through to the database broker; the NSO guid is stored per object and per structure
		/// type.
		/// </summary>
		public Guid GetNsoGuid(string dsoGuid, DataStructureType dataStructureType)
		{
			return this.dataBaseBroker.GetNsoGuid(dsoGuid, dataStructureType);
		}

		/// <summary>
		/// The broker takes the structure type before the new guid, so the arguments are reordered
		/// here.
		/// </summary>
		public void SetNsoGuid(string dsoGuid, Guid newNsoGuid, DataStructureType dataStructureType)
		{
			this.dataBaseBroker.SetNsoGuid(dsoGuid, dataStructureType, newNsoGuid);
		}

		/// <summary>
		/// Gets the currect project data version for the selected project. If the project does not contain scl data the version returned is null.
		/// </summary>
		public Version CurrentProjectVersion
		{
			get
			{
				return currentProjectVersion;
			}
		}

		/// <summary>
		/// Unlike most other helpers here, this one and `deleteObjPostEvent` pass only the event
		/// args and no sender, so their subscribers must take a single parameter or `DynamicInvoke`
		/// throws and the failure is logged.
		/// </summary>
		internal void deleteObjPreEvent(string dsoGuid, DataStructureObjectType dataStructureObjectType, ArrayList structuresCollection, string caption, int objCounter, int objCount)
		{
			if (this.ObjectDeletedPreEvent != null && !silentMode)
			{
				Delegate[] delegates = this.ObjectDeletedPreEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { new ObjectDeletedPreEventArgs(dsoGuid, dataStructureObjectType, structuresCollection, caption, objCounter, objCount, createMileStoneGuid(), this.localUpdate) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectDeleted.DeleteObjectPreEvent error. Reason: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}

		/// <summary>
		/// The counters let subscribers report progress, for example object 3 of 10 during a batch
		/// delete.
		/// </summary>
		internal void deleteObjPostEvent(string dsoGuid, DataStructureObjectType dataStructureObjectType, int objCounter, int objCount)
		{
			if (this.ObjectDeletedPostEvent != null && !silentMode)
			{
				Delegate[] delegates = this.ObjectDeletedPostEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { new ObjectDeletedPostEventArgs(dsoGuid, dataStructureObjectType, objCounter, objCount, createMileStoneGuid(), this.localUpdate) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectDeleted.ObjectDeletedPostEventArgs error. Reason: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}

		/// <summary>
		/// Raised after an object has left one structure type; it carries the parent, NSO guid and
		/// owner so subscribers can act without loading the object.
		/// </summary>
		internal void removedFromStructureEvent(string dsoGuid, DataStructureType dsType, string parentGuid, DataStructureObjectType dsoType, ArrayList dstCollection, string nsoGuid, long objectCounter, long objectCount, string caption, string dsoOwner)
		{
			if (this.ObjectRemovedFromStructure != null && !silentMode)
			{
				Delegate[] delegates = this.ObjectRemovedFromStructure.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { new ObjectRemovedFromStructureEventArgs(dsType, dsoGuid, dsoType, dstCollection, parentGuid, nsoGuid, objectCounter, objectCount, caption, createMileStoneGuid(), this.localUpdate,dsoOwner) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.DeleteObject(dst).ObjectRemovedFromStructure error. Reason: " + delegates[i].Target + "." + delegates[i].Method.Name + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}
		/// <summary>
		/// Same args type and sender-less invocation as `removedFromStructureEvent`, raised through
		/// the pre-event instead.
		/// </summary>
		internal void removedFromStructurePreEvent(string dsoGuid, DataStructureType dsType, string parentGuid, DataStructureObjectType dsoType, ArrayList dstCollection, string nsoGuid, long objectCounter, long objectCount, string caption, string dsoOwner)
		{
			if (this.ObjectRemovedFromStructurePreEvent != null && !silentMode)
			{
				Delegate[] delegates = this.ObjectRemovedFromStructurePreEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { new ObjectRemovedFromStructureEventArgs(dsType, dsoGuid, dsoType, dstCollection, parentGuid, nsoGuid, objectCounter, objectCount, caption, createMileStoneGuid(), this.localUpdate,dsoOwner) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.DeleteObject(dst).ObjectRemovedFromStructurePreEvent error. Reason: " + delegates[i].Target + "." + delegates[i].Method.Name + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}

		/// <summary>
		/// Copy events pass the server as sender plus the args, so copy subscribers take two
		/// parameters.
		/// </summary>
		internal void copyPreEvent(string sourceGuid, string targetParentGuid, EnumTypes.DataStructureType datastructureType, EnumTypes.DataStructureObjectType dataStructureObjectType, ArrayList structuresCollection, string caption, int objCounter, int objCount, string sourceNsoGuid)
		{
			if (this.CopyObjectPreEvent != null && !silentMode)
			{
				Delegate[] delegates = this.CopyObjectPreEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { this, new CopyObjectPreEventArgs(sourceGuid, targetParentGuid, dataStructureObjectType, datastructureType, structuresCollection, caption, objCounter, objCount, createMileStoneGuid(), this.localUpdate, sourceNsoGuid) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectCopied.CopyObjectPreEvent error. Reason: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}

		/// <summary>
		/// The post-event carries both source and target guids and NSO guids so subscribers can map
		/// the original to its copy.
		/// </summary>
		internal void copyPostEvent(string sourceGuid, string targetGuid, string targetParentGuid, EnumTypes.DataStructureType datastructureType, EnumTypes.DataStructureObjectType dataStructureObjectType, ArrayList structuresCollection, string caption, int objCounter, int objCount, string sourceNsoGuid, string targetNsoGuid, string targetParentNsoGuid)
		{
			if (this.CopyObjectPostEvent != null && !silentMode)
			{
				Delegate[] delegates = this.CopyObjectPostEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { this, new CopyObjectPostEventArgs(sourceGuid, targetGuid, targetParentGuid, dataStructureObjectType, datastructureType, structuresCollection, caption, objCounter, objCount, createMileStoneGuid(), this.localUpdate, sourceNsoGuid, targetNsoGuid, targetParentNsoGuid) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectCopied.CopyObjectPostEvent error. Reason: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}

		/// <summary>
		/// Announces how many objects a load will bring, before loading starts.
		/// </summary>
		internal void objectLoadBeginEvent(long objCount)
		{
			if (this.LoadObjectsBeginEvent != null && !silentMode)
			{
				Delegate[] delegates = this.LoadObjectsBeginEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { this, new LoadObjectsBeginEventArgs(objCount) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.LoadObjectsBeginEventEvent error. Reason: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}

		/// <summary>
		/// Reports progress while child objects are moved, with a counter, total and caption.
		/// </summary>
		internal void childObjectMoved(long objectCounter, long objectCount, string caption)
		{
			if (this.ChildObjectMovedEvent != null && !silentMode)
			{
				Delegate[] delegates = this.ChildObjectMovedEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { this, new MoveChildObjectEventArgs(objectCounter, objectCount, caption) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.MoveChildObject error. Reason: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}

		/// <summary>
		/// Move events take the milestone from the caller instead of calling `createMileStoneGuid`,
		/// so the pre-event and post-event of one move can share the same value.
		/// </summary>
		internal void movePreEvent(string dsoGuid, string targetParentGuid, EnumTypes.DataStructureType dataStructureType, string sourceParentGuid, EnumTypes.DataStructureObjectType dsoType, ArrayList dstCollection, string caption, string milestone)
		{
			if (this.ObjectMovedPreEvent != null && !silentMode)
			{
				Delegate[] delegates = this.ObjectMovedPreEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { this, new MoveObjectPreEventArgs(dsoGuid, targetParentGuid, sourceParentGuid, dataStructureType, dsoType, dstCollection, caption, milestone, this.localUpdate) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.MoveObject.ObjectMovedPreEvent error. Reason: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors `movePreEvent` with the same arguments, raised after the move.
		/// </summary>
		internal void movePostEvent(string dsoGuid, string targetParentGuid, EnumTypes.DataStructureType dataStructureType, string sourceParentGuid, EnumTypes.DataStructureObjectType dsoType, ArrayList dstCollection, string caption, string milestone)
		{
			if (this.ObjectMovedPostEvent != null && !silentMode)
			{
				Delegate[] delegates = this.ObjectMovedPostEvent.GetInvocationList();
				for (int i = 0; i < delegates.Length; i++)
				{
					try
					{
						delegates[i].DynamicInvoke(new object[] { this, new MoveObjectPostEventArgs(dsoGuid, targetParentGuid, sourceParentGuid, dataStructureType, dsoType, dstCollection, caption, milestone, this.localUpdate) });
					}
					catch (Exception ex)
					{
						generateGeneralMessage("ProjectDataServer.MoveObject.ObjectMovedPostEvent error. Reason: " + delegates[i].Target + "." + delegates[i].Method.ToString() + " failed. Exception message = " + ex.Message, MessageCategory.Error);
					}
				}
			}
		}

		/// <summary>
		/// Gets the object specified by the guid. The call to this method does not necessarily imply that the object is retrieved form the server. 
		/// </summary>
		/// <param name="Guid">The guid of the object to be retrieved</param>
		/// <returns></returns>
		public IDataStructureObject GetObject(string Guid)
		{
			// Lookup order: the root (loaded on demand), then the in-memory cache, then the
			// database. Example: the first call for guid A loads it from the database and caches
			// it; a second call for A returns the cached instance.
			if (rootObject == null)
			{
				rootObject = (DataStructureObject)this.GetRoot();
			}

			if (Guid == rootObject.GuidValue)
			{
				return rootObject;
			}

			DataStructureObject retVal = null;

			// eliminate selects on key violation
			if (objects.ContainsKey(Guid))
			{
				// The key check before indexing avoids an exception when the guid is missing from
				// the cache.
				retVal = objects[Guid];
			}
			if (retVal != null)
			{
				return retVal; // already loaded into memory
			}

			// On a cache miss the database broker loads the object.
			retVal = dataBaseBroker.LoadObject(Guid);
			if (retVal != null) // might be null, if Guid is e.g. SCL_SubNetworkStructure
			{
				// Cache writes go through `SyncRoot`.
				lock (objects.SyncRoot)
				{
					objects.Add(Guid, retVal);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Gets the object specified by the guid which can either be a regular Guid (isNsoGuid=false) or a NsoGuid (isNsoGuid=true). The call to this method does not necessarily imply that the object is retrieved form the server. 
		/// </summary>
		/// <param name="guid">The guid of the object to be retrieved</param>
		/// <param name="isNsoGuid">The flag whether the guid argument is a NsoGuid</param>
		/// <returns></returns>
		public IDataStructureObject GetObject(string guid, bool isNsoGuid)
		{
			// A lookup by NSO guid always goes to the database, because the cache is keyed by the
			// regular guid; the loaded object is then added to the cache only if its regular guid
			// is not already there.
			if (isNsoGuid)
			{
				DataStructureObject toReturn = dataBaseBroker.LoadObjectBasedOnNsoGuid(guid);
				if (toReturn != null)
				{
					lock (objects.SyncRoot)
					{
						if (!objects.ContainsKey(toReturn.GuidValue))
						{
							objects.Add(toReturn.GuidValue, toReturn);
						}
					}
				}
				return toReturn;
			}
			else
			{
				// A regular guid uses the cached lookup path.
				return GetObject(guid);
			}
		}

		private DataStructureObject initializeRootObject(string server, string project)
		{
			DataStructureObject retVal = null;

			try
			{
				// `tempProject` and `tempServer` are recorded only after the root loads
				// successfully.
				retVal = this.dataBaseBroker.LoadRootObject(server, project);
				this.tempProject = project;
				this.tempServer = server;
			}
			catch (DataBaseNotFoundException)
			{
				// A missing database is reported with a localized message and is not passed to
				// `generateErrorMessage`, unlike the other failures below.
				Exception exception = new Exception(this.resourceManager.GetString("MESSAGE_EXCEPTION_DatabaseNotFound"));
				throw exception;
			}
			catch (Exception exception)
			{
				// Other failures are wrapped with the method name prefixed to the message, logged,
				// and rethrown.
				Exception newException = new Exception("ProjectDataServer.initializeRootObject(): " + exception.Message);
				generateErrorMessage(newException);
				throw newException;
			}

			return retVal;
		}

		/// <summary>
		/// Builds, without running them, the commands that set up a new project database. Each
		/// structure table is created before it is altered, and its procedures follow. Example: two
		/// structure names give the base table commands, one signal table command, ten
		/// per-structure commands and three cross-table procedures.
		/// </summary>
		private List<SqlCommand> createDatabaseInitCommands(ArrayList structureList)
		{
			List<SqlCommand> sqlCommandList = new List<SqlCommand>();
			sqlCommandList.AddRange(SqlCommandBuilder.CREATETABLES(String.Empty));
			sqlCommandList.Add(SqlCommandBuilder.CREATESIGNALTABLE());
			foreach (string structureTable in structureList)
			{
				sqlCommandList.Add(SqlCommandBuilder.CREATESTRUCTURETABLE(structureTable, String.Empty));
				sqlCommandList.Add(SqlCommandBuilder.ALTERSTRUCTURETABLE(structureTable, String.Empty));
				sqlCommandList.Add(SqlCommandBuilder.CREATEPROCEDURE_GETLINEAGE(structureTable, string.Empty));
				sqlCommandList.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYSTRUCTURE(structureTable, string.Empty));
				sqlCommandList.Add(SqlCommandBuilder.CREATEPROCEDURE_GETSTRUCTUREDATA(structureTable, string.Empty));
			}

			//Proc's operating on more than one Table
			sqlCommandList.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYOBJECTS(String.Empty));
			sqlCommandList.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYPROPERTYTABLES(String.Empty));
			sqlCommandList.Add(SqlCommandBuilder.CREATEPROCEDURE_DELETEOBJECT(String.Empty));

			return sqlCommandList;
		}

		/// <summary>
		///  Identifies database instances without a corresponding entry in the Project List and attaches them to SQL Server.
		/// </summary>
		/// <param name="server">The SQL Server-instance</param>
		/// <returns>A list of the project names whose databases were attached</returns>
		private List<string> CheckForGhostDatabases(string server, List<string> projectList)
		{
			// Looks for project database files in the SQL Server data directory, using the
			// `prefix` field to select them.
			string sqlServerDataDirectory = dataBaseBroker.GetSQLServerDataLocation(server);
			string[] fileList = Directory.GetFiles(sqlServerDataDirectory, prefix + "*.mdf");
			List<string> checkedProjects = new List<string>();

			// A full scan runs only when there are more .mdf files than listed projects. Example:
			// three files and two listed projects trigger the scan; three of each skip it, even if
			// the names differ.
			if (fileList.Length > projectList.Count) // ghost databases exists
			{
				for (int i = 0; i < fileList.Length; i++)
				{
					string projectName = Path.GetFileNameWithoutExtension(fileList[i]);

					bool projectExists = false;

					foreach (string listedProjectName in projectList)
					{
						// File names carry the prefix, so each listed name is prefixed before
						// being compared.
						if (projectName.Equals(addPrefixToProjectName(listedProjectName)))
						{
							projectExists = true;
							break; ;
						}
					}
					if (!projectExists)
					{
						// checked project with no entry in the Project List instance, try to attach it (*.mdf and *_log.ldf)
						string currentPath = Path.GetDirectoryName(fileList[i]);
						// The attach expects the log file in the same directory, named after the
						// project with "_log.ldf".
						string mdfFullName = Path.Combine(currentPath, projectName) + ".mdf";
						string ldfFullName = Path.Combine(currentPath, projectName) + "_log.ldf";

						dataBaseBroker.AttachDatabase(server, projectName, mdfFullName, ldfFullName);
						// Names are returned without the prefix, to match the project list format.
						checkedProjects.Add(removePrefixFromProjectName(projectName));
					}
				}
			}
			return checkedProjects;
		}
		/// <summary>
		/// Cancelling an export deletes only the temporary export files at the target location; the
		/// source server and project are not touched here.
		/// </summary>
		private void cleanUpCancelledExport(string targetLocation, string sourceServer, string sourceProjectName)
		{
			this.deleteTemporaryExportFiles(targetLocation);
		}
	}
	#endregion
}
