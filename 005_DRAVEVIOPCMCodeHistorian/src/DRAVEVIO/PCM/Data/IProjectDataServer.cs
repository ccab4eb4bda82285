using System;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data
{
    public interface IProjectDataServer
    {
        /// <summary>
        /// Returns the object being indexed by the specified guid.
        /// </summary>
        /// <param name="Guid">Object to retrieve.</param>
        /// <returns>IDataStructureObject or null.</returns>
        IDataStructureObject GetObject(string Guid);

        /// <summary>
        /// Creates a new IDataStructureObject in the CurrentProject.
        /// </summary>
		/// <param name="ObjectType">The DataStructureObjectType of the new object.</param>
		/// <param name="ParentObject">The IDataStructureObject that will be the parent of the new object.</param>
        /// <returns>The created IDataStructureObject.</returns>
        IDataStructureObject CreateObject(DataStructureType dataStructureType, DataStructureObjectType ObjectType, IDataStructureObject ParentObject);

        /// <summary>
        /// "Recursively" copies a DataStructureObject and all its contents. 
		/// NOTE: The target ParentObject must already contain the object to copy.
        /// </summary>
        /// <param name="sourceObject">The object to copy.</param>
		/// <param name="targetParentObject">The objects new parent node.</param>
		/// <param name="dataStructureType">DataStructureType to copy.</param>
        /// <returns>The copied object.</returns>
        IDataStructureObject CopyObject(IDataStructureObject sourceObject, IDataStructureObject targetParentObject,
				DataStructureType dataStructureType);

        /// <summary>
        /// Deletes a DataStructureObject from the project.
        /// </summary>
        /// <param name="dataStructureObject">The object to delete.</param>
        void DeleteObject(IDataStructureObject dataStructureObject);

        /// <summary>
        /// Moves a DataStructureObject, fine to run also on objects that are within the project tree.
        /// </summary>
        /// <param name="toBeMoved">Object to be moved</param>
        /// <param name="targetParentObject">The new parent to the toBeMoved object</param>
        void MoveObject(IDataStructureObject toBeMoved, IDataStructureObject targetParentObject, DataStructureType dataStructureType);

		/// <summary>
		/// Moves a DataStructureObject, fine to run also on objects that are within the project tree.
		/// </summary>
		/// <param name="objectToBeMoved">
		/// The object to be moved.
		/// </param>
		/// <param name="targetObject">
		/// The object to position objectToBeMoved next to.
		/// </param>
		/// <param name="dataStructureType">
		/// The DataStructureType used to move.
		/// </param>
		/// <param name="placeInFront">
		/// Specifies whether the object to be moved should be placed in front of or after the target
		/// object. True for in front. False for after.
		/// </param>
		void MoveObjectWithinSiblings(IDataStructureObject objectToBeMoved, IDataStructureObject targetObject,
			DataStructureType dataStructureType, bool placeInFront);

        /// <summary>
        /// Gets the parent for a specified object according to the current 
        /// <see cref="DataStructureType"/>. If no object or parent is found,
        /// null is returned. 
        /// </summary>
        /// <param name="dataStructureObject"></param>
        /// <param name="dataStructureType"></param>
        /// <returns></returns>
        IDataStructureObject GetParent(IDataStructureObject dataStructureObject, 
            DataStructureType dataStructureType);
            
        /// <summary>
        /// Returns the root.
        /// </summary>
        /// <returns>The root.</returns>
        IDataStructureObject GetRoot();
		
		/// <summary>
		/// Inserts an IDataStructureObject into the project on an arbitrary position.
		/// </summary>
		/// <param name="insertableObject"></param>
		/// <param name="targetParentObject"></param>
		/// <param name="targetDataStructureType"></param>
		void InsertObject(IDataStructureObject insertableObject, IDataStructureObject targetParentObject, DataStructureType targetDataStructureType);

        /// <summary>
        /// Has the same name and type as IProjectManagement.IsProjectOpen, so a class implementing
        /// both interfaces satisfies both with one property.
        /// </summary>
        bool IsProjectOpen
        {
            get;
        }

        /// <summary>
        /// System.Version compares component by component, so 2.10 is newer than 2.9; compare
        /// Version objects, not their strings.
        /// </summary>
        Version CurrentProjectVersion
        {
            get;
        }
        
    }
}
