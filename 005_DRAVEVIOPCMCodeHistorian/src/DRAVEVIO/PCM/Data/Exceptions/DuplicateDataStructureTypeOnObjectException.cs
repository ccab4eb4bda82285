/*
 * Signals an attempt to insert an object under a structure type it already has, holding the object
 * and the target DataStructureType for a handler to inspect.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;
    using DRAVEVIO.PCM.Data;
    using DRAVEVIO.PCM.Data.EnumTypes;

    /// <summary>
    /// Exception: Exception thrown if the specified object already has the structure type that you are trying to insert.
    /// </summary>
    public class DuplicateDataStructureTypeOnObjectException : Exception
    {
        #region Fields (2) 

        /// <summary>
        /// Only the reference is held, so InsertableObject shows the object's state at the time it
        /// is read, not at the time of the throw.
        /// </summary>
        private IDataStructureObject insertableObject;
        private DataStructureType targetDataStructureType;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Message is not overridden, so the base Exception text is what gets reported and the
        /// details are reachable only through the two properties.
        /// </summary>
        public DuplicateDataStructureTypeOnObjectException(IDataStructureObject insertableObject, DataStructureType targetDataStructureType)
        {
            this.insertableObject = insertableObject;
            this.targetDataStructureType = targetDataStructureType;
        }

        #endregion Constructors 

        #region Properties (2) 

        public IDataStructureObject InsertableObject
        {
            get { return insertableObject; }
        }

        public DataStructureType TargetDataStructureType
        {
            get { return targetDataStructureType; }
        }

        #endregion Properties 
    }
}
