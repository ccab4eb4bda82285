namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;
    using System.Data.SqlClient;
    using System.Resources;
    using DRAVEVIO.PCM.Data.EnumTypes;

    /// <summary>
    /// Exception: an error reported by the database server; Number is the server's error number.
    /// </summary>
    public class DataBaseException : Exception
    {
        private int number;

        /// <summary>
        /// GetText runs before the base constructor, so Message already carries the localized
        /// prefix. Both this constructor and GetText dereference sqlException, so it must not be
        /// null.
        /// </summary>
        public DataBaseException(SqlException sqlException, ResourceManager resourceManager)
            : base(GetText(sqlException, resourceManager), sqlException)
        {
            this.number = sqlException.Number;
        }

        public int Number
        {
            get { return number; }
        }

        /// <summary>
        /// resourceManager is read only for the two numbers checked below; for any other number it
        /// is not touched.
        /// </summary>
        private static string GetText(SqlException sqlException, ResourceManager resourceManager)
        {
            // 1205 is the server's deadlock error number. The localized text goes in front of the
            // server's own message, separated by a space.
            if (sqlException.Number == 1205)
                return resourceManager.GetString("EXCEPTION_Deadlock") + " " + sqlException.Message;
            // Number -1 is given the server-not-found text in front of the server's message.
            if (sqlException.Number == -1)
                return resourceManager.GetString("EXCEPTION_ServerNotFound") + " " + sqlException.Message;
            // Any other error number keeps the server's message unchanged.
            return sqlException.Message;
        }
    }

    /// <summary>
    /// Exception: the structure is not one the project supports.
    /// </summary>
    public class UnSupportedDataStructureTypeException : Exception
    {
        public UnSupportedDataStructureTypeException(string dataStructureType)
            : base("The data structure type '" + dataStructureType + "' is not supported.")
        {
        }
    }

    /// <summary>
    /// Exception: no structure is listed in config.xml.
    /// </summary>
    public class NoSupportedStructuresFoundException : Exception
    {
        public NoSupportedStructuresFoundException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Exception: DataStructureType.ALL was given for an object that is not the project.
    /// </summary>
    public class IllegalUsageOfDataStructureTypeArgumentALLException : Exception
    {
        public IllegalUsageOfDataStructureTypeArgumentALLException()
            : base("DataStructureType.ALL can only be used for the project object.")
        {
        }
    }

    /// <summary>
    /// Exception: the type of the project or a subroot object cannot be changed.
    /// </summary>
    public class IllegalDataStructureObjectTypeChangeRequestException : Exception
    {
        /// <summary>
        /// The message reads GuidValue, so dataStructureObject must not be null.
        /// </summary>
        public IllegalDataStructureObjectTypeChangeRequestException(DataStructureObject dataStructureObject, DataStructureObjectType requestedType)
            : base("The object '" + dataStructureObject.GuidValue + "' cannot be changed to the type " + requestedType + ".")
        {
        }
    }

    /// <summary>
    /// Exception: the object is not in the structure.
    /// </summary>
    public class DataStructureTypeNotFoundException : Exception
    {
        /// <summary>
        /// The message reads GuidValue, so dataStructureObject must not be null; the structure
        /// appears by its enum name.
        /// </summary>
        public DataStructureTypeNotFoundException(DataStructureObject dataStructureObject, DataStructureType dataStructureType)
            : base("The object '" + dataStructureObject.GuidValue + "' is not in the structure " + dataStructureType + ".")
        {
        }
    }

    /// <summary>
    /// Exception: the object still has children in the structure.
    /// </summary>
    public class DataStructureObjectInstanceHasChildrenException : Exception
    {
        /// <summary>
        /// The message reads GuidValue, so dataStructureObject must not be null.
        /// </summary>
        public DataStructureObjectInstanceHasChildrenException(DataStructureObject dataStructureObject)
            : base("The object '" + dataStructureObject.GuidValue + "' has children.")
        {
        }
    }

    /// <summary>
    /// Exception: the target of a copy is inside the copied branch.
    /// </summary>
    public class TargetIsAChildOfSourceException : Exception
    {
        public TargetIsAChildOfSourceException()
            : base("The target object is a child of the source object.")
        {
        }
    }

    /// <summary>
    /// Exception: the root object of the structure is not the project's root.
    /// </summary>
    public class InconsistentDataStructureEncounteredException : Exception
    {
        /// <summary>
        /// The three values are joined into the message as given; a null value appears as an empty
        /// string.
        /// </summary>
        public InconsistentDataStructureEncounteredException(string dataStructureType, string rootGuid, string foundGuid)
            : base("Inconsistent structure " + dataStructureType + ": the root is '" + rootGuid + "', found '" + foundGuid + "'.")
        {
        }
    }

    /// <summary>
    /// Exception: the object already has an NSO guid in the structure.
    /// </summary>
    public class NsoGuidExistsException : Exception
    {
        /// <summary>
        /// The message is followed by the object guid, the NSO guid and the structure, separated by
        /// commas.
        /// </summary>
        public NsoGuidExistsException(string message, string dsoGuid, string nsoGuid, DataStructureType dataStructureType)
            : base(message + " " + dsoGuid + ", " + nsoGuid + ", " + dataStructureType)
        {
        }
    }

    /// <summary>
    /// Exception: a spec of this name already exists in the table.
    /// </summary>
    public class DuplicatePropertySpecNameException : Exception
    {
        public DuplicatePropertySpecNameException(string dsoGuid, string propertySpecName, string tableName)
            : base("The PropertySpec '" + propertySpecName + "' already exists in the PropertyTable '" + tableName + "' of '" + dsoGuid + "'.")
        {
        }
    }

    /// <summary>
    /// Exception: a table of this name already exists on the object.
    /// </summary>
    public class DuplicatePropertyTableException : Exception
    {
        public DuplicatePropertyTableException(string dsoGuid, string tableName)
            : base("The PropertyTable '" + tableName + "' already exists on '" + dsoGuid + "'.")
        {
        }
    }

    /// <summary>
    /// Exception: no spec of this name in the table.
    /// </summary>
    public class PropertySpecNotFoundException : Exception
    {
        /// <summary>
        /// owner may be null; the message then ends after the table name, with no object guid.
        /// </summary>
        public PropertySpecNotFoundException(string propertySpecName, string tableName, IDataStructureObject owner)
            : base("The PropertySpec '" + propertySpecName + "' was not found in the PropertyTable '" + tableName + "'" + (owner == null ? "." : " of '" + owner.GuidValue + "'."))
        {
        }
    }

    /// <summary>
    /// Exception: no such table on the object, or no table with this guid.
    /// </summary>
    public class PropertyTableNotFoundException : Exception
    {
        /// <summary>
        /// Any of the three values may be null and then appears empty in the comma-separated list.
        /// </summary>
        public PropertyTableNotFoundException(string tableName, string dsoGuid, string propertyTableGuid)
            : base("The PropertyTable was not found: " + tableName + ", " + dsoGuid + ", " + propertyTableGuid)
        {
        }
    }

    /// <summary>
    /// Exception: a stored value names a type that cannot be loaded.
    /// </summary>
    public class TypeNotFoundException : Exception
    {
        public TypeNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
