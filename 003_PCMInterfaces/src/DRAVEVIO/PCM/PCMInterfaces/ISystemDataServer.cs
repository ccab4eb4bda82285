using System;
using DRAVEVIO.PCM.Data;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// GetObject and GetRoot document a null result when nothing matches, so callers must check for
    /// null. CopyObject returns the new copy; MoveObject returns nothing, so the moved object keeps
    /// its identity.
    /// </summary>
    public interface ISystemDataServer
    {
        /// <summary>
        /// Gets an object with the specified guid. Returns null if no object found.
        /// </summary>
        /// <param name="Guid">Guid of object.</param>
        /// <returns>Requested object.</returns>
        IDataStructureObject GetObject(string Guid);        

        /// <summary>
        /// Creates a new empty object.
        /// </summary>
        /// <param name="ParentObject">The object the child should be inserted into.</param>
        /// <returns>The new data object</returns>
        IDataStructureObject CreateObject(IDataStructureObject ParentObject);

        /// <summary>
        /// Deletes an object.
        /// </summary>
        /// <param name="dataStructureObject">Object to be deleted.</param>
        void DeleteObject(IDataStructureObject dataStructureObject);

        /// <summary>
        /// Copies an object including it´s children.
        /// </summary>
        /// <param name="sourceObject">The object that is to be copied.</param>
        /// <param name="targetParentObject">Target parent for copied object and it's children.</param>
        /// <returns>The new copy.</returns>
        IDataStructureObject CopyObject(IDataStructureObject sourceObject, IDataStructureObject targetParentObject);

        /// <summary>
        /// Moves an object including it's children.
        /// </summary>
        /// <param name="toBeMoved">The object that is to be moved.</param>
        /// <param name="targetParentObject">The new parent to which the object will be pasted.</param>
        void MoveObject(IDataStructureObject toBeMoved, IDataStructureObject targetParentObject);

        /// <summary>
        /// Returns the parent of dataStructureObject.
        /// </summary>
        /// <param name="dataStructureObject">A child object.</param>
        /// <returns>Parent of dataStructureObject.</returns>
        IDataStructureObject GetParent(IDataStructureObject dataStructureObject);

        /// <summary>
        /// Returns the root object of the specified tool, null if not found.
        /// </summary>
        /// <param name="toolName">Tool name.</param>
        /// <returns>Root object of tool</returns>
        IDataStructureObject GetRoot(string toolName);
    }
}
