#region Using Directives

using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Resources;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Lifetime;
using System.Xml.XPath;
using System.Xml.Schema;

using DRAVEVIO.PCM.Data.Exceptions;
using DRAVEVIO.PCM.Data.Events;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Authorization;
using DRAVEVIO.PCM.Data.Messages;
using DRAVEVIO.Database;
using DRAVEVIO.Database.Helpers;
using DRAVEVIO.PCM.Configuration;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using Microsoft.Win32;

#endregion

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// Provides server side data management facilities such as object identification and data storage.
    /// </summary>
    public partial class ProjectDataServer : IProjectDataServer, IDisposable, IProjectManagement
    {
        /// <summary>
        /// Update event for other core update handlers.
        /// </summary>
        /// <param name="objectGuid">Guid of the object in question.</param>
        /// <param name="newParentGuid">The guid of the new parent.</param>
        /// <param name="oldParentGuid">The guid of the old parent.</param>        
        /// <param name="structure">Structure where move was performed.</param>        
        public void UpdateObject_ObjectMoved(string objectGuid, string newParentGuid, string oldParentGuid, DataStructureType structure)
        {
            // Applies a move already made elsewhere to this instance's cache. localUpdate stays
            // false while that happens, so event arguments built meanwhile mark the change as
            // non-local. The finally block always resets it to true, including when an exception
            // is thrown.
            try
            {
                this.localUpdate = false;

                if (this.objects.ContainsKey(objectGuid))
                {
                    DataStructureObject newParentObject;
                    DataStructureObject oldParentObject;

                    // The root is checked by GUID before the cache lookup, so it resolves even
                    // without an entry in objects.
                    if (newParentGuid == this.rootObject.GuidValue)
                    {
                        newParentObject = this.rootObject;
                    }
                    else
                    {
                        if (objects.ContainsKey(newParentGuid))
                        {
                            newParentObject = this.objects[newParentGuid];
                        }
                        else
                        {
                            // A parent not yet cached is loaded from the database into objects. A
                            // null result aborts the update before any event is raised.
                            newParentObject = this.dataBaseBroker.loadNewObject(newParentGuid, this.objects, structure);
                            if (newParentObject == null)
                            {
                                throw new Exception("Unexpected method call on UpdateObject_ObjectMoved. The designated parent object '" + newParentGuid + "' does not exist in this instance of " + this.GetType().ToString() + ". No update done.");
                            }
                        }
                    }
                    
                    if (oldParentGuid == this.rootObject.GuidValue)
                    {
                        oldParentObject = this.rootObject;
                    }
                    else
                    {
                        if (objects.ContainsKey(oldParentGuid))
                        {
                            oldParentObject = this.objects[oldParentGuid];
                        }
                        else
                        {
                            oldParentObject = this.dataBaseBroker.loadNewObject(oldParentGuid, this.objects, structure);
                            if (oldParentObject == null)
                            {
                                throw new Exception("Unexpected method call on UpdateObject_ObjectMoved. The designated old parent object '" + oldParentGuid + "' does not exist in this instance of " + this.GetType().ToString() + ". No update done.");
                            }
                        }
                    }

                    DataStructureObject childObject = this.objects[objectGuid];

                    // The pre event fires before any cache change. The post event fires only after
                    // the whole move has been applied.
                    movePreEvent(childObject.GuidValue,
                                newParentObject.GuidValue,
                                structure,
                                oldParentObject.GuidValue,
                                childObject.DataStructureObjectType,
                                childObject.DataStructureTypeCollection,
                                childObject.Caption,
                                null);

                    // The child takes the new parent's owner only when the two parents differ in
                    // owner. A child that owns itself (Owner equals its own GUID) keeps its
                    // ownership.
                    if (oldParentObject.Owner != newParentObject.Owner && childObject.Owner != childObject.GuidValue)
                    {
                        childObject.Owner = newParentObject.Owner;
                    }

                    // Only call if RelationShips are loaded
                    if (oldParentObject.RelationShipsLoaded)
                    {
                        // Objects whose relationships are not loaded yet are left alone; they read
                        // the current links from the database when they load.
                        oldParentObject.RemoveChildNode(childObject, structure);
                    }

                    // Only call if RelationShips are loaded
                    if (childObject.RelationShipsLoaded)
                    {
                        childObject.SetParent(newParentObject, structure);
                    }

                    // Only call if RelationShips are loaded
                    if (newParentObject.RelationShipsLoaded)
                    {
                        newParentObject.AddChildNode(childObject, structure);
                    }

                    movePostEvent(childObject.GuidValue,
                                newParentObject.GuidValue,
                                structure,
                                oldParentObject.GuidValue,
                                childObject.DataStructureObjectType,
                                childObject.DataStructureTypeCollection,
                                childObject.Caption,
                                null);
                }
                else
                {
                    throw new Exception("Unexpected method call on UpdateObject_ObjectMoved. The object '" + objectGuid + "' does not exist in this instance of " + this.GetType().ToString() + ". No update done.");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            { this.localUpdate = true; }
        }

        /// <summary>
        /// Insert event from other core in multi core environment.
        /// </summary>
        /// <param name="dsoGuid">Guid for child that was inserted.</param>
        /// <param name="newParentGuid">Guid for parent where child was inserted.</param>        
        /// <param name="newStructure">The type of the structure where the object was inserted.</param>
        public void UpdateObject_ObjectInserted(string dsoGuid,
                                                string newParentGuid,
                                                DataStructureType newStructure)
        {
            // Applies an insert made elsewhere to this instance's cache. localUpdate is false
            // during the update and always reset to true in finally.
            try
            {
                this.localUpdate = false;

                if (this.objects.ContainsKey(dsoGuid))
                {
                    DataStructureObject childObject = null;
                    DataStructureObject newParentObject = null;

                    // If the current clientsession already has this object loaded it shouldn't be loaded again.
                    if (this.objects.ContainsKey(dsoGuid))
                    {
                        childObject = this.objects[dsoGuid];
                    }
                    else
                    {
                        // Otherwise it should be loaded from backend
                        this.dataBaseBroker.loadNewObject(dsoGuid, this.objects, newStructure);
                    }

                    // If the current clientsession already has the parent object loaded it shouldn't be loaded again.
                    if (this.objects.ContainsKey(newParentGuid))
                    {
                        newParentObject = this.objects[newParentGuid];
                    }
                    else
                    {
                        // Otherwise it should be loaded from backend
                        newParentObject = this.dataBaseBroker.loadNewObject(newParentGuid, this.objects, newStructure);
                    }
                    
                    // If there is an objectInsertedPreEvent defined we call that first
                    if ((this.ObjectInsertedPreEvent != null) && !this.silentMode)
                    {
                        // Each handler is invoked on its own, so a handler that throws is reported
                        // as an error message and the rest still run. silentMode suppresses the
                        // events entirely.
                        Delegate[] delArray = this.ObjectInsertedPreEvent.GetInvocationList();
                        for (int index = 0; index < delArray.Length; index++)
                        {
                            try
                            {
                                delArray[index].DynamicInvoke(new object[] { this, new InsertObjectPreEventArgs(childObject, newParentObject, newStructure, null, localUpdate) });
                            }
                            catch (Exception objPreException)
                            {
                                this.generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectInserted.ObjectInsertedPreEvent error. Reason: " + delArray[index].Target + "." + delArray[index].Method.ToString() + " failed. Exception message = " + objPreException.Message, MessageCategory.Error);
                            }
                        }
                    }

                    // Update cache on affected objects
                    childObject.SetParent(newParentObject, newStructure);
                    // Parent, child list and structure membership are updated together, so the
                    // child is linked in newStructure from both sides.
                    newParentObject.AddChildNode(childObject, newStructure);
                    childObject.StructuresAdd(newStructure);

                    #region Update nsoOwnerLookupTable
                    
                    // Each non-empty generic attribute is mapped to the child's owner. Keys
                    // already present are kept, so the first owner recorded for an attribute
                    // stays.
                    for (int iGenericAttribute = 0; iGenericAttribute < childObject.GenericAttribute.Length; iGenericAttribute++)
                    {
                        if (childObject.GenericAttribute[iGenericAttribute] != string.Empty &&
                            !this.dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.ContainsKey(childObject.GenericAttribute[iGenericAttribute]))
                        {
                            this.dataBaseBroker.tablePartitioner.NsoOwnerLookupTable.Add(childObject.GenericAttribute[iGenericAttribute], childObject.Owner);
                        }
                    }

                    #endregion
                    
                    // Reset so that the relationships are reloaded into the cache below.
                    childObject.RelationShipsLoaded = false;
                    
                    #region Load all Relationships for the child object
                    
                    // The flag was cleared just above so this reload goes through. It is set again
                    // afterwards to mark the cache as complete for this child.
                    this.loadRelationships(childObject);
                    
                    #endregion

                    childObject.RelationShipsLoaded = true;

                    // When the object has been inserted, we release all events
                    if ((this.ObjectInsertedPostEvent != null) && !this.silentMode)
                    {
                        // Same per-handler isolation as the pre event: one failing handler does
                        // not stop the others.
                        Delegate[] delArray = this.ObjectInsertedPostEvent.GetInvocationList();					
                        for (int index = 0; index < delArray.Length; index++)
                        {
                            try
                            {
                                delArray[index].DynamicInvoke(new object[] {this, 
                                                                          new InsertObjectPostEventArgs(childObject,
                                                                                                        newParentObject, 
                                                                                                        newStructure, 
                                                                                                        null, 
                                                                                                        localUpdate)});
                            }
                            catch (Exception objPostException)
                            {
                                this.generateGeneralMessage("ProjectDataServer.UpdateObject_ObjectInserted.ObjectInsertedPostEvent error. Reason: " + delArray[index].Target + "." + delArray[index].Method.ToString() + " failed. Exception message = " + objPostException.Message, MessageCategory.Error);
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Unexpected method call on UpdateObjects_ObjectInserted.  The object '" + dsoGuid + "' does not exist in this instance of " + this.GetType().ToString() + ". No update done.");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            { this.localUpdate = true; }
        }

        /// <summary>
        /// Gets the localized string which matches the string ID from the resource DLL.
        /// </summary>
        /// <returns>A string matching the string ID from the resource DLL.</returns>
        public string GetLocalizedString(string stringId)
        {
            return this.resourceManager.GetString(stringId);
        }

        /// <summary>
        /// Reads the export INI out of a zip archive and returns its header values. Returns null
        /// when the file does not exist. Returns an empty FileInformation when the archive holds no
        /// matching entry.
        /// </summary>
        public FileInformation GetFileInformation(string filePath)
        { 
            FileInformation fileInfo = new FileInformation();
            string iniPath = null;

            // A fresh GUID subfolder keeps concurrent calls from writing the same temp file.
            string tempDir = Path.Combine(serverDirectory, Guid.NewGuid().ToString());

            if (!File.Exists(filePath))
            {
                return null;
            }

            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            try
            {
                ZipInputStream zipOutput = new ZipInputStream(File.OpenRead(filePath));
                ZipEntry entry;
                while ((entry = zipOutput.GetNextEntry()) != null)
                {                    
                    // Check the file name only, not have directory. 
                    // Directory string is not allow to use in this position  
                    if (Path.GetFileName(entry.Name).EndsWith(INIFILENAME))
                    {
                        iniPath = Path.Combine(tempDir, Path.GetFileName(entry.Name));

                        FileStream streamWriter = File.Create(iniPath);
                        Int32 size = 2048;
                        byte[] data = new byte[2048];

                        while (true)
                        {
                            // Read returns 0 at the end of the current entry, which ends the copy.
                            size = zipOutput.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                            
                        }

                        streamWriter.Close(); 

                        break;
                    }                    
                }
                zipOutput.Close();
            }
            catch (ZipException)
            {
                // Not a Zip file
                throw new FileTypeIncorrectException(filePath);
            }
            
            // If no entry matched, iniPath is still null and File.Exists returns false, so parsing
            // is skipped.
            if (File.Exists(iniPath))
            {
                StreamReader iniFile = new StreamReader(iniPath);
                string line;
                while ((line = iniFile.ReadLine()) != null)
                {
                    // Lines have the form KEY=value; the value is everything after the first '='.
                    // new Version throws on a value it cannot parse, for example "2.1" parses but
                    // "abc" throws.
                    if (line.StartsWith(PCM.Data.Helpers.ImportExportConstants.IniFileConstants.GeneralItems.PRODUCT_VERSION))
                    {
                        fileInfo.ProductVersion = new Version(line.Substring(line.IndexOf("=") + 1));
                    }
                    if (line.StartsWith(PCM.Data.Helpers.ImportExportConstants.IniFileConstants.GeneralItems.DB_VERSION))
                    {
                        fileInfo.DatabaseVersion = new Version(line.Substring(line.IndexOf("=") + 1));
                    }
                    if (line.StartsWith(PCM.Data.Helpers.ImportExportConstants.IniFileConstants.GeneralItems.PRODUCT_ID))
                    {
                        fileInfo.ProductId = line.Substring(line.IndexOf("=") + 1);
                    }
                    if (line.StartsWith(PCM.Data.Helpers.ImportExportConstants.IniFileConstants.GeneralItems.PRODUCT_TITLE))
                    {
                        fileInfo.ProductTitle = line.Substring(line.IndexOf("=") + 1);
                    }
                    if (line.StartsWith(PCM.Data.Helpers.ImportExportConstants.IniFileConstants.GeneralItems.EXPORT_TYPE))
                    {
                        // Any value other than the name of ExportType.Project is treated as an
                        // object export.
                        if (line.Substring(line.IndexOf("=") + 1).Equals(ExportType.Project.ToString()))
			{
                            fileInfo.ExportFileType = ExportType.Project;
			}
			else
			{
                            fileInfo.ExportFileType = ExportType.Object;
			}
                    }
                }
                iniFile.Close();

                // Remove temp file.
                File.Delete(iniPath);
            }

            // Remove temp directory.
            Directory.Delete(tempDir);
            
            return fileInfo;
        }
        
        /// <summary>
        /// Dispose the ProjectDataServer, only transactions are now in focus.
        /// </summary>
        public void Dispose() 
        {
            // An active transaction first gets its thread woken, then the method waits up to 20
            // seconds (20000 ms) for it to report ready. After a timeout, disposal continues
            // anyway.
            if (this.transaction)
            {
                // Stop the async thread responsible for committing the transaction
                this.eStartTransactionThread.Set();
                this.eTransactionThreadReady.WaitOne(20000, true);
            }

            // Subscribers are dropped before the thread is told to stop, so nothing is notified
            // while it shuts down.
            TransactionCommited = null;
            
            this.eStopTransactionThread.Set();
        }

        /// <summary>
        /// Updates child order in target table.
        /// Sets unpositioned objects as potential candidates for updates among the GUI-nodes (sets position from -2 and counting negatively).
        /// In this case, the ProjectDataServer-object has been already modified before calling this method.
        /// </summary>
        internal void UpdateChildOrder(string parentGuid, DataStructureType dataStructureType)
        {
            // Load parent from table by parent guid.
            IDataStructureObject parentObject = this.GetObject(parentGuid, false);
            // Passes the object from GetObject straight through, so the parent must exist.
            this.UpdateChildOrder(parentObject, dataStructureType);
        }

        /// <summary>
        /// Updates child order in table target table.
        /// </summary>
        /// <param name="parentObject">The parent object which is the parent.</param>
        /// <param name="dataStructureType">The type of the structure in which this is done.</param>
        internal void UpdateChildOrder(IDataStructureObject parentObject, DataStructureType dataStructureType)
        {
            // Get all child nodes from map table.
            ArrayList allChildNodes = parentObject.GetAllNodesOnObject(dataStructureType);

            // Gives every child with a negative base a distinct number of -2 minus its index in
            // the list. Children with non-negative bases keep them but still use up a number.
            // Example: bases [5,-1,-1] become [5,-3,-4]. Numbering starts at -2, so no renumbered
            // child keeps -1.
            int updatePositionNumber = -2;
            int currentPosition;
            foreach (IDataStructureObject childObject in allChildNodes)
            {
                // Get current child position from map table.
                currentPosition = ((DataStructureObject)childObject).GetPosition(dataStructureType).BasePosition;

                // Renumber unpositioned objects, counting negatively from -2.
                if (currentPosition != updatePositionNumber && currentPosition <=-1)
                {
                    // Set and Update position to map table.
                    ((DataStructureObject)childObject).SetPosition(dataStructureType, new Position(updatePositionNumber));
                }

                updatePositionNumber--;
            }
        }

        /// <summary>
        /// Update the order of the object. Called for example after delete or move.
        /// </summary>
        /// <param name="objectToBeUpdated">The object to be updated.</param>
        /// <param name="dataStructureType">The type of the structure in which this is done. </param>
        internal void UpdateObjectOrder(IDataStructureObject objectToBeUpdated, DataStructureType dataStructureType, bool forceUpdate)
        {
            // Do nothing for these DataStructureObjectTypes, because the order is irrelevant and it takes a long time to update!
            if (objectToBeUpdated.DataStructureObjectType != DataStructureObjectType.SUBROOT && objectToBeUpdated.DataStructureObjectType != DataStructureObjectType.PROJECT)
            {
                Position objectPosition = ((DataStructureObject)objectToBeUpdated).GetPosition(dataStructureType);
                // If any child node of the parent has positive sort order, we need to give this one also
                // positive sort order.
                // If all child nodes has negative sort order, this one also keeps negative and
                // gets the next number.
                
                if (objectPosition.BasePosition > -1)
                {
                    return;
                }

                IDataStructureObject parentObject = objectToBeUpdated.GetParent(dataStructureType);

                // Go through all child nodes and see what is the lowest unique sort number.
                ArrayList allChildNodes = parentObject.GetAllNodesOnObject(dataStructureType);
                // The new number is one more than the highest sibling base, and never less than 0.
                // Example: sibling bases 0, 3 and -2 give 4; all-negative siblings give 0.
                int updatePositionNumber = -1;
                bool childNodeCountIsMoreThanZero = false;
                bool existsNodeWithTheSameOrder = false;
                bool anyNodeWithPositions = false;
                Position current;
                foreach (IDataStructureObject childObject in allChildNodes)
                {
                    current = ((DataStructureObject)childObject).GetPosition(dataStructureType);
                    if (childObject != objectToBeUpdated)
                    {
                        if (current.BasePosition > -1)
                        {
                            anyNodeWithPositions = true;
                            if (objectPosition == current)
                            {
                                existsNodeWithTheSameOrder = true;
                            }
                            childNodeCountIsMoreThanZero = true;
                        }

                        if (current.BasePosition > updatePositionNumber)
                        {
                            updatePositionNumber = current.BasePosition;
                        }
                    }
                }
                updatePositionNumber++;

                // For an object at exactly -1, this places it after the highest sibling when some
                // sibling already holds a non-negative position. Otherwise it keeps -1. Objects
                // already renumbered to -2 or lower are not changed.
                if (objectPosition.BasePosition == -1 && childNodeCountIsMoreThanZero != false && anyNodeWithPositions ||
                    objectPosition.BasePosition > -1 && existsNodeWithTheSameOrder != false && !anyNodeWithPositions ||
                    objectPosition.BasePosition > -1 && !existsNodeWithTheSameOrder && forceUpdate != false && objectToBeUpdated.DataStructureObjectType != DataStructureObjectType.FUNCTION && objectToBeUpdated.DataStructureObjectType != DataStructureObjectType.FUNCTIONGROUP && !anyNodeWithPositions)
                {
                    ((DataStructureObject)objectToBeUpdated).SetPosition(dataStructureType, new Position(updatePositionNumber));
                }
            }
        }

        /// <summary>
        /// Moves an object within its siblings, to a new position.
        /// Siblings are nodes with the same parent. 
        /// </summary>
        public void MoveObjectWithinSiblings(
            IDataStructureObject objectToBeMoved,
            IDataStructureObject targetObject,
            DataStructureType dataStructureType,
            bool placeInFront
            )
        {
            // Reorders within one parent only: objectToBeMoved and targetObject must both be
            // children of that parent in this structure.
            IDataStructureObject parentObject = objectToBeMoved.GetParent(dataStructureType);

            ArrayList dsoList = parentObject.GetAllNodesOnObject(dataStructureType);

            #region Updates all unset positions so that they do not share the number 0

            // Overwrites every sibling's base, including non-negative ones, with -2, -3, ... in
            // list order. Every base is then distinct, and earlier list entries hold higher
            // numbers. Offsets are kept.
            int idx = -2;

            Position current;
            foreach (IDataStructureObject dso in dsoList)
            {
                current = ((DataStructureObject)dso).GetPosition(dataStructureType);
                current.BasePosition = idx;
                ((DataStructureObject)dso).SetPosition(dataStructureType, current);
                --idx;
            }
            #endregion

            // These are copies taken after renumbering, so changes made to the live positions in
            // the loop below cannot shift the bounds being compared against.
            Position targetP = new
                    Position(((DataStructureObject)targetObject).GetPosition(dataStructureType).BasePosition, 
                             ((DataStructureObject)targetObject).GetPosition(dataStructureType).Offset);

            Position moveP = new
                    Position(((DataStructureObject)objectToBeMoved).GetPosition(dataStructureType).BasePosition,
                             ((DataStructureObject)objectToBeMoved).GetPosition(dataStructureType).Offset);

            // Same position as the target means nothing to do.
            if (targetP.CompareTo(moveP) == 0)
            {
                return;
            }

            foreach (IDataStructureObject dso in dsoList)
            {
                current = ((DataStructureObject)dso).GetPosition(dataStructureType);
                #region Target is below object to be moved

                // The moved object comes earlier in the list than the target. Example: A,B,C,D
                // hold -2..-5; moving A to D with placeInFront false gives B -2, C -3, D -4, A -5.
                // With placeInFront true, A takes -4 and D keeps -5.
                if (moveP.CompareTo(targetP) > 0)
                {
                    if (current.CompareTo(moveP) == 0)
                    {
                        if (placeInFront)
                        {
                            ((DataStructureObject)dso).SetPosition(dataStructureType, new Position((targetP.BasePosition + 1)));
                        }
                        else
                        {
                            ((DataStructureObject)dso).SetPosition(dataStructureType, new Position(targetP.BasePosition));
                        }
                    }
                    else if (current.CompareTo(targetP) == 0 && placeInFront == false)
                    {
                        current.BasePosition += 1;
                        ((DataStructureObject)dso).SetPosition(dataStructureType, current);
                    }
                    else if (current.CompareTo(moveP) < 0 && current.CompareTo(targetP) > 0)
                    {
                        current.BasePosition += 1;
                        ((DataStructureObject)dso).SetPosition(dataStructureType, current);
                    }
                }
                #endregion
                #region Target is above object to be moved

                else
                {
                    // The moved object comes later in the list than the target. Example: moving D
                    // (-5) to A (-2) with placeInFront true gives D -2, A -3, B -4, C -5. With
                    // placeInFront false, D takes -3 and A keeps -2.
                    if (current.CompareTo(moveP) == 0)
                    {
                        if (placeInFront)
                        {
                            ((DataStructureObject)dso).SetPosition(dataStructureType, targetP);
                        }
                        else
                        {
                            ((DataStructureObject)dso).SetPosition(dataStructureType, new Position((targetP.BasePosition - 1)));
                        }
                    }
                    else if (current.CompareTo(targetP) == 0 && placeInFront != false)
                    {
                        current.BasePosition -= 1;
                        ((DataStructureObject)dso).SetPosition(dataStructureType, current);
                    }
                    else if (current.CompareTo(targetP) < 0 && current.CompareTo(moveP) > 0)
                    {
                        current.BasePosition -= 1;
                        ((DataStructureObject)dso).SetPosition(dataStructureType, current);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Moves an object and his subtree to a new position.
        /// </summary>
        public void MoveObject(IDataStructureObject toBeMoved,
                               IDataStructureObject targetParentObject,
                               DataStructureType dataStructureType)
        {
            // Moving to the current parent does nothing and raises no events.
            if (toBeMoved.GetParent(dataStructureType).GuidValue != targetParentObject.GuidValue)
            {
                try
                {
                    DataStructureObject oldParentObject = (DataStructureObject)toBeMoved.GetParent(dataStructureType);
                    if (toBeMoved == this.rootObject)
                    {
                        throw new RootObjectCannotBeMovedException();
                    }

                    // Check that destination structure is supported by the moved object
                    bool found = false;
                    // The object must already belong to the structure it is being moved in.
                    foreach (DataStructureType dataStructure in ((DataStructureObject)toBeMoved).DataStructureTypeCollection)
                    {
                        if (dataStructure == dataStructureType)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        throw new DataStructureTypeNotFoundException((DataStructureObject)toBeMoved, dataStructureType);
                    }

                    // Raise movePreEvent
                    this.ForceCommandPoolDraining();

                    // Queued commands are drained first, so the pre event and the changes below
                    // come after every earlier command has completed.
                    this.movePreEvent(toBeMoved.GuidValue, 
                                      targetParentObject.GuidValue, 
                                      dataStructureType, 
                                      oldParentObject.GuidValue, 
                                      toBeMoved.DataStructureObjectType, 
                                      toBeMoved.DataStructureTypeCollection, 
                                      ((DataStructureObject)toBeMoved).Caption,
                                      this.createMileStoneGuid());

                    #region Local changes.

                    #region Move in cache.
                    
                    // Detach, then renumber unpositioned children of both parents, then attach.
                    // The moved object is not in the new parent's list during renumbering, so it
                    // keeps its own position for UpdateObjectOrder below.
                    DataStructureObject oldParent = (DataStructureObject)toBeMoved.GetParent(dataStructureType);
                    oldParent.RemoveChildNode((DataStructureObject)toBeMoved, dataStructureType);
                    this.UpdateChildOrder(oldParent, dataStructureType);
                    this.UpdateChildOrder(targetParentObject, dataStructureType);
                    ((DataStructureObject)toBeMoved).SetParent((DataStructureObject)targetParentObject, dataStructureType);
                    ((DataStructureObject)targetParentObject).AddChildNode((DataStructureObject)toBeMoved, dataStructureType);

                    // Update createOrder.
                    object indexerKeySpec = targetParentObject.GetPropertyValue("indexerKeySpec", "General");
                    // createOrder is copied from the new parent's indexerKeySpec, tying the object
                    // to its new parent's ordering key.
                    toBeMoved.SetPropertyValue("createOrder", "General", indexerKeySpec);

                    #endregion

                    #region Move in database

                    // The database move runs after the cache has been updated.
                    this.dataBaseBroker.MoveObject(toBeMoved, targetParentObject, dataStructureType);

                    #endregion

                    #endregion

                    #region Local client changes.

                    // Update order.
                    this.UpdateObjectOrder(toBeMoved, dataStructureType, true);

                    #endregion

                    // Raise objectMovedPostEvent
                    this.movePostEvent(toBeMoved.GuidValue, 
                                       targetParentObject.GuidValue, 
                                       dataStructureType, 
                                       oldParentObject.GuidValue,
                                       toBeMoved.DataStructureObjectType, 
                                       toBeMoved.DataStructureTypeCollection, 
                                       ((DataStructureObject)toBeMoved).Caption,
                                       this.createMileStoneGuid());
                }
                catch (Exception e)
                {
                    // Any failure is rethrown with the localized move-failed message as prefix,
                    // and the original exception kept as inner.
                    throw new Exception(this.resourceManager.GetString("MESSAGE_EXCEPTION_MoveFailed") + ": " + e.Message, e);
                }
            }
        }

        /// <summary>
        /// Deletes an object and all objects in his subtree, but not the one on top which is dataStructureObject.
        /// </summary>
        /// <param name="dataStructureObject">The branch to delete.</param>
        public void DeleteObject(IDataStructureObject dataStructureObject)
        {
            // Deleting root node is not allowed since it will cause unexpected results.
            if (dataStructureObject.Equals(this.rootObject))
            {
                #region Exception on root node

                // The project root can be removed only through DeleteProject.
                throw new System.ApplicationException("Exception occurred in ProjectDataServer.DeleteObject(). Reason: Project Object cannot be deleted through this method. In case you want to delete the whole project, use DeleteProject-method.");

                #endregion
            }
            else
            {
                // Iterates a copy because deletion can shrink the structure collection. The
                // IsDisposed and Contains checks skip structures already removed by an earlier
                // pass.
                ArrayList copyList = (ArrayList)dataStructureObject.DataStructureTypeCollection.Clone();
                foreach (DataStructureType structure in copyList)
                {
                    if (dataStructureObject != null && !dataStructureObject.IsDisposed)
                    {
                        if (dataStructureObject.DataStructureTypeCollection.Contains(structure))
                        {
                            this.DeleteObject(dataStructureObject, structure);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes an object and all objects in his subtree, but not the one on top which is dataStructureObject, in the given structure.
        /// </summary>
        /// <param name="dataStructureObject">The branch to delete.</param>
        /// <param name="dataStructureType">The structure in which the object should be deleted.</param>
        public void DeleteObject(IDataStructureObject dataStructureObject, DataStructureType dataStructureType)
        {
            // Deleting root node is not allowed since it will cause unexpected results.
            if (dataStructureObject.Equals(this.rootObject))
            {
                #region Exception on root node

                throw new System.ApplicationException("Exception occurred in ProjectDataServer.DeleteObject(). Reason: Project Object cannot be deleted through this method. In case you want to delete the whole project, use DeleteProject-method.");

                #endregion
            }
            else
            {
                #region Update Remote client.

                IDataStructureObject parent = dataStructureObject.GetParent(dataStructureType);

                // Pending commands must finish before the structure row is deleted.
                this.ForceCommandPoolDraining();

                #endregion

                #region Local changes.

                dataBaseBroker.DeleteObjectFromStructure(dataStructureObject.GuidValue, dataStructureType, false);
                
                #endregion
            }
        }

        /// <summary>
        /// Copies an object and all objects in his subtree in the same structure. 
        /// </summary>
        /// <param name="sourceObject">The branch to copy.</param>
        /// <param name="targetParentObject">The new parent object.</param>
        /// <param name="dataStructureType">The structure in which the CopyObject move will be done.</param>
        /// <returns>The DataStructureObject copy.</returns>
        public IDataStructureObject CopyObject(IDataStructureObject sourceObject,
                                               IDataStructureObject targetParentObject,
                                               DataStructureType dataStructureType)
        {
            // Position -1 means none given, so the copy is placed by UpdateObjectOrder.
            return this.CopyObject(sourceObject, targetParentObject, dataStructureType, null, -1, -1);
        }

        /// <summary>
        /// Copies an object and all objects in his subtree, to position and offset specified. 
        /// </summary>
        /// <param name="sourceObject">The branch to copy.</param>
        /// <param name="targetParentObject">The new parent object.</param>
        /// <param name="dataStructureType">The structure in which the CopyObject move will be done.</param>
        /// <param name="position">The position number.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>The DataStructureObject copy.</returns>
        public IDataStructureObject CopyObject(IDataStructureObject sourceObject,
                                               IDataStructureObject targetParentObject,
                                               DataStructureType dataStructureType,
                                               int position,
                                               int offset)
        {
            return this.CopyObject(sourceObject, targetParentObject, dataStructureType, null, position, offset);
        }

        /// <summary>
        /// Copies an object and all objects in his subtree, to position and offset specified. 
        /// </summary>
        /// <param name="sourceObject">The branch to copy.</param>
        /// <param name="targetParentObject">The new parent object.</param>
        /// <param name="dataStructureType">The structure in which the CopyObject move will be done.</param>
        /// <param name="newNsoGuid">The Guid for the new object.</param>
        /// <returns>The DataStructureObject copy.</returns>
        public IDataStructureObject CopyObject(IDataStructureObject sourceObject,
            IDataStructureObject targetParentObject,
            DataStructureType dataStructureType,
            string newNsoGuid)
        {
            return this.CopyObject(sourceObject, targetParentObject, dataStructureType, newNsoGuid, -1, -1);
        }

        /// <summary>
        /// Copies an object and all objects in his subtree, to position and offset specified. 
        /// </summary>
        /// <param name="sourceObject">The branch to copy.</param>
        /// <param name="targetParentObject">The new parent object.</param>
        /// <param name="dataStructureType">The structure in which the CopyObject move will be done.</param>
        /// <param name="position">The position number.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>The DataStructureObject copy.</returns>
        public IDataStructureObject CopyObject(IDataStructureObject sourceObject,
                                               IDataStructureObject targetParentObject,
                                               DataStructureType dataStructureType,
                                               string newNsoGuid,
                                               int position,
                                               int offset)
        {
            // Checks if dataStructureType is of the types supported. Throw an exception if not. 
            if (!this.SupportedStructures.Contains(dataStructureType))
            {
                // Checks run in this order: supported structure, not the root, target not inside
                // the source's subtree, then source and target not the same object.
                throw new UnSupportedDataStructureTypeException(dataStructureType.ToString());
            }

            if (sourceObject == this.rootObject)
            {
                throw new RootObjectCannotBeCopiedException();
            }

            if (this.verifyCopyObjectCohesion(sourceObject, targetParentObject, dataStructureType))
            {
                throw new TargetIsAChildOfSourceException();
            }

            if (sourceObject.GuidValue == targetParentObject.GuidValue)
            {
                throw new SourceAndTargetAreTheSameCopyObjectException();
            }

            // Checks to ensure data integrity.
            if (this.objects.ContainsKey(sourceObject.GuidValue))
            {
                // The target parent is accepted when cached or when it is the root, which need not
                // be in objects.
                if (this.objects.ContainsKey(targetParentObject.GuidValue) || targetParentObject.GuidValue == this.GetRoot().GuidValue)
                {
                    // Check that destination structure is supported by the copied object
                    bool found = false;
                    foreach (DataStructureType dataStructure in ((DataStructureObject)sourceObject).DataStructureTypeCollection)
                    {
                        if (dataStructure == dataStructureType)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        throw new DataStructureTypeNotFoundException((DataStructureObject)sourceObject, dataStructureType);
                    }

                    // Check that destination structure is supported by the target parent object
                    found = false;
                    foreach (DataStructureType dataStructure in ((DataStructureObject)targetParentObject).DataStructureTypeCollection)
                    {
                        if (dataStructure == dataStructureType)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        throw new DataStructureTypeNotFoundException((DataStructureObject)targetParentObject, dataStructureType);
                    }

                    // Do checks to see if CopyObject can be done.
                    this.invokeCreateEvents = false;
                    try
                    {
                        this.ForceCommandPoolDraining();

                        // The database performs the copy of the whole subtree. The cache is linked
                        // to the result afterwards.
                        string objectCopiedGuid = this.dataBaseBroker.CopyObject(sourceObject.GuidValue, targetParentObject.GuidValue, dataStructureType, false, newNsoGuid);

                        // Update CachedView.
                        DataStructureObject parentObject = (DataStructureObject)targetParentObject;
                        DataStructureObject childObject = (DataStructureObject)this.GetObject(objectCopiedGuid);
                    
                        // An explicit position is used together with its offset as given. Only
                        // position -1 hands placement to UpdateObjectOrder.
                        if (position != -1)
                        {
                            childObject.SetPosition(dataStructureType, new Position(position, offset));
                        }
                        else
                        {
                            this.UpdateObjectOrder(childObject, dataStructureType, true);
                        }

                        parentObject.AddChildNode(childObject, dataStructureType);
                        childObject.SetParent(parentObject, dataStructureType);

                        // The lock guards the add against other threads using the object map. The
                        // ContainsKey check keeps an entry GetObject may already have cached.
                        lock (this.objects.SyncRoot)
                        {
                            if (!this.objects.ContainsKey(childObject.GuidValue))
                            {
                                this.objects.Add(childObject.GuidValue, childObject);
                            }
                        }

                        #region Create events

                        this.invokeCreateEvents = true;

                        #endregion

                        return childObject;
                    }
                    finally
                    {
                        this.invokeCreateEvents = true;
                    }
                }
                throw new DataStructureObjectNotFoundException(targetParentObject.GuidValue, "parent");
            }
            throw new DataStructureObjectNotFoundException(sourceObject.GuidValue, "source");
        }

        /// <summary>
        /// Method to be used when a specific command must complete, before proceeding with anything else.
        /// An example of this is the CopyObject().
        /// </summary>
        internal void ForceCommandPoolDraining()
        {
            // Polls every 50 ms until the active transaction ends, giving the transaction thread
            // time to run.
            while (this.dataBaseBroker.TransactionState == TransactionState.ACTIVE)
            {
                Thread.Sleep(50); // Wait, and leave control to transaction thread
            }

            // When the tick handler is not already running, the timer is stopped and one tick runs
            // synchronously to flush queued commands.
            if (!executingTickHandler)
            {
                this.transactionTimer.Stop();
                this.transactionTimer_Tick(this, null);
            }

            // Wait for either the TransactionThread or the TimerHandler to finish, and then proceed
            WaitHandle[] waitHandles = new ManualResetEvent[2] { this.eTransactionFinished, this.eTimerHandlerReady };

            // Returns once either event is signalled. With an infinite timeout it blocks until one
            // of them is set. The timer is restarted only after that.
            WaitHandle.WaitAny(waitHandles, Timeout.Infinite, true);

            this.transactionTimer.Start();
        }

        /// <summary>
        /// Creates an object and returns it.
        /// </summary>
        /// <param name="dataStructureType">The structure the object is in.</param>
        /// <param name="dataStructureObjectType">The type of object.</param>
        /// <param name="parentObject">The parent object of the new one.</param>
        /// <returns>The DataStructureObject that has been created.</returns>
        public IDataStructureObject CreateObject(DataStructureType dataStructureType,
                                                 DataStructureObjectType dataStructureObjectType,
                                                 IDataStructureObject parentObject)
        {
            // Every overload forwards to the nine-argument form with defaults: Guid.Empty, a null
            // property table and caption, no forced partition, and -1 for position and offset.
            return this.CreateObject(dataStructureType, dataStructureObjectType, parentObject, Guid.Empty, null, null, false, -1, -1);
        }

        /// <summary>
        /// Creates an object and returns it.
        /// </summary>
        /// <param name="dataStructureType">The structure the object is in.</param>
        /// <param name="dataStructureObjectType">The type of object.</param>
        /// <param name="parentObject">The parent object of the new one.</param>
        /// <param name="positionNumber">The position number.</param>
        /// <returns>The DataStructureObject that has been created.</returns>
        public IDataStructureObject CreateObject(DataStructureType dataStructureType,
                                                 DataStructureObjectType dataStructureObjectType,
                                                 IDataStructureObject parentObject,
                                                 int positionNumber)
        {
            // The offset is -1 here, so only the base position is fixed.
            return this.CreateObject(dataStructureType, dataStructureObjectType, parentObject, Guid.Empty, null, null, false, positionNumber, -1);
        }

        /// <summary>
        /// Creates an object and returns it.
        /// </summary>
        /// <param name="dataStructureType">The structure the object is in.</param>
        /// <param name="dataStructureObjectType">The type of object.</param>
        /// <param name="parentObject">The parent object of the new one.</param>
        /// <param name="positionNumber">The position number.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>The DataStructureObject that has been created.</returns>
        public IDataStructureObject CreateObject(DataStructureType dataStructureType,
                                                 DataStructureObjectType dataStructureObjectType,
                                                 IDataStructureObject parentObject,
                                                 int positionNumber,
                                                 int offset)
        {
            return this.CreateObject(dataStructureType, dataStructureObjectType, parentObject, Guid.Empty, null, null, false, positionNumber, offset);
        }

        /// <summary>
        /// Creates an object and returns it.
        /// </summary>
        /// <param name="dataStructureType">The structure the object is in.</param>
        /// <param name="dataStructureObjectType">The type of object.</param>
        /// <param name="parentObject">The parent object of the new one.</param>
        /// <param name="newNsoGuid">The GUID for the new object.</param>
        /// <returns>The DataStructureObject that has been created.</returns>
        public IDataStructureObject CreateObject(DataStructureType dataStructureType,
                                                 DataStructureObjectType dataStructureObjectType,
                                                 IDataStructureObject parentObject,
                                                 Guid newNsoGuid)
        {
            return this.CreateObject(dataStructureType, dataStructureObjectType, parentObject, newNsoGuid, null, null, false, -1, -1);
        }

        /// <summary>
        /// Creates an object and returns it.
        /// </summary>
        /// <param name="dataStructureType">The structure the object is in.</param>
        /// <param name="dataStructureObjectType">The type of object.</param>
        /// <param name="parentObject">The parent object of the new one.</param>
        /// <param name="newNsoGuid">The GUID for the new object.</param>
        /// <param name="positionNumber">The ordering.</param>
        /// <returns>The DataStructureObject that has been created.</returns>
        public IDataStructureObject CreateObject(DataStructureType dataStructureType,
                                                 DataStructureObjectType dataStructureObjectType,
                                                 IDataStructureObject parentObject,
                                                 Guid newNsoGuid,
                                                 int positionNumber)
        {
            return this.CreateObject(dataStructureType, dataStructureObjectType, parentObject, newNsoGuid, null, null, false, positionNumber, -1);
        }

        /// <summary>
        /// Creates an object and returns it.
        /// </summary>
        /// <param name="dataStructureType">The structure the object is in.</param>
        /// <param name="dataStructureObjectType">The type of object.</param>
        /// <param name="parentObject">The parent object of the new one.</param>
        /// <param name="newNsoGuid">The GUID for the new object.</param>
        /// <param name="positionNumber">The ordering.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>The DataStructureObject that has been created.</returns>
        public IDataStructureObject CreateObject(DataStructureType dataStructureType,
                                                 DataStructureObjectType dataStructureObjectType,
                                                 IDataStructureObject parentObject,
                                                 Guid newNsoGuid,
                                                 int positionNumber,
                                                 int offset)
        {
            return this.CreateObject(dataStructureType, dataStructureObjectType, parentObject, newNsoGuid, null, null, false, positionNumber, offset);
        }

        /// <summary>
        /// Creates an object and returns it.
        /// </summary>
        /// <param name="dataStructureType">The structure the object is in.</param>
        /// <param name="dataStructureObjectType">The type of object.</param>
        /// <param name="parentObject">The parent object of the new one.</param>
        /// <param name="newNsoGuid">The GUID for the new object.</param>
        /// <param name="generalPropertyTable">The list of general properties.</param>
        /// <param name="caption">The caption</param>
        /// <returns>The DataStructureObject that has been created.</returns>
        public IDataStructureObject CreateObject(DataStructureType dataStructureType,
                                                 DataStructureObjectType dataStructureObjectType,
                                                 IDataStructureObject parentObject,
                                                 Guid newNsoGuid,
                                                 PropertyTable generalPropertyTable,
                                                 string caption)
        {
            // A property table and caption are given, but position and offset stay -1.
            return this.CreateObject(dataStructureType, dataStructureObjectType, parentObject, newNsoGuid, generalPropertyTable, caption, false, -1, -1);
        }

        /// <summary>
        /// Creates an object and returns it.
        /// </summary>
        /// <param name="dataStructureType">The structure the object is in.</param>
        /// <param name="dataStructureObjectType">The type of object.</param>
        /// <param name="parentObject">The parent object of the new one.</param>
        /// <param name="newNsoGuid">The GUID for the new object.</param>
        /// <param name="generalPropertyTable">The list of general properties.</param>
        /// <param name="caption">The caption</param>
        /// <param name="forceToNewPartition">Set to true if object should be created in its own partition. Normally set to false.</param>
        /// <returns>The DataStructureObject that has been created.</returns>
        public IDataStructureObject CreateObject(DataStructureType dataStructureType,
                                                 DataStructureObjectType dataStructureObjectType,
                                                 IDataStructureObject parentObject,
                                                 Guid newNsoGuid,
                                                 PropertyTable generalPropertyTable,
                                                 string caption,
                                                 bool forceToNewPartition)
        {
            // forceToNewPartition is the only value this overload adds; position and offset stay
            // -1.
            return this.CreateObject(dataStructureType, dataStructureObjectType, parentObject, newNsoGuid, generalPropertyTable, caption, forceToNewPartition, -1, -1);
        }

        /// <summary>
        /// Creates an object and returns it.
        /// </summary>
        /// <param name="dataStructureType">The structure the object is in.</param>
        /// <param name="dataStructureObjectType">The type of object.</param>
        /// <param name="parentObject">The parent object of the new one.</param>
        /// <param name="newNsoGuid">The GUID for the new object.</param>
        /// <param name="generalPropertyTable">The list of general properties.</param>
        /// <param name="caption">The caption</param>
        /// <param name="forceToNewPartition">Set to true if object should be created in its own partition. Normally set to false.</param>
        /// <param name="positionNumber">The position number.</param>
        /// <returns>The DataStructureObject that has been created.</returns>
        public IDataStructureObject CreateObject(DataStructureType dataStructureType,
                                                 DataStructureObjectType dataStructureObjectType,
                                                 IDataStructureObject parentObject,
                                                 Guid newNsoGuid,
                                                 PropertyTable generalPropertyTable,
                                                 string caption,
                                                 bool forceToNewPartition,
                                                 int positionNumber)
        {
            return this.CreateObject(dataStructureType, dataStructureObjectType, parentObject, newNsoGuid, generalPropertyTable, caption, forceToNewPartition, positionNumber, -1);
        }

    }
}
