using System;
using System.Collections;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Exceptions;
using DRAVEVIO.PCM.Data.Resources;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// The handler gets the args only, with no sender, so the args must identify the object
    /// concerned.
    /// </summary>
    public delegate void DataStructureObjectTypeUpdatedEventHandler(DataStructureObjectTypeUpdatedEventArgs e);

    public delegate void GenericAttributeChangedEventHandler(GenericAttributeChangedEventArgs e);

    /// <summary>
    /// Interface for all DataStructureObjects.
    /// </summary>
    public interface IDataStructureObject
    {
        /// <summary>
        /// Property specifying the type of this object. For instance, if this object instance
        /// represents a Substation, this property will be set to 
        /// 'DataStructureObjectType.SUBSTATION'
        /// </summary>
        DataStructureObjectType DataStructureObjectType
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only property that provides a unique and deterministic identifier for each 
        /// data structure object. This identifier is in the form of a 32-character 
        /// hexadecimal string.
        /// </summary>
        string GuidValue
        {
            get;
        }

        /// <summary>
        /// Read-only property referring to the parent ProjectDataServer object to the object.
        /// </summary>
        IProjectDataServer ProjectDataServer
        {
            get;
        }

        /// <summary>
        /// Event that occurs whenever the content of a PropertyTable contained in this 
        /// DataStructureObject instance, or the content of a PropertyTable contained within 
        /// a PropertyTable contained in this DataStructureObject instance is modified.
        /// </summary>
        event PropertyTableUpdatedEventHandler PropertyTableUpdated;

        /// <summary>
        /// PropertyTable.OnGetValue reads IsDisposed on its owner and supplies no value once it is
        /// true.
        /// </summary>
        bool IsDisposed
        {
            get;
        }

        DataStructureTypeCollectionArray DataStructureTypeCollection
        {
            get;
        }

        #region PropertyTable methods

        /// <summary>
        /// Create a new PropertyTable and add it to this DataStructureObject instance. 
        /// PropertyTables should be used to store all information that relates to a 
        /// DataStructureObject instance, but that does not need to be known in all contexts 
        /// in which the DataStructureObject is used. For instance, general attributes that 
        /// apply to a device (like user supplied caption text, vendor, etc.) should be 
        /// stored in one PropertyTable, since they need to be accessed whenever the device 
        /// instance is used in any context. Device function parameters should be stored in 
        /// a separate PropertyTable. Other device-related information that should be stored 
        /// in separate PropertyTables are device ports and port configuration set(s).
        /// </summary>
        /// <param name="tableName"></param>
        void CreatePropertyTable(string tableName);

        /// <summary>
        /// Adds an already built table instead of creating an empty one by name.
        /// </summary>
        void CreatePropertyTable(PropertyTable propertyTable);

        /// <summary>
        /// Get a PropertyTable from the container based on table name.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        PropertyTable GetPropertyTable(string tableName);

        /// <summary>
        /// Get all PropertyTables from the container.
        /// </summary>
        /// <returns></returns>
        PropertyTable GetPropertyTable();

		void DeletePropertyTable( string tableName );

        void SyncPropertyTables(string targetTableName, PropertyTable sourceTable);

        /// <summary>
        /// This method provides a list of the currently defined PropertyTables contained 
        /// in the container.
        /// </summary>
        /// <returns></returns>
        string[] GetPropertyTableNames();

        #endregion

        #region PropertySpec methods

        /// <summary>
        /// Get a PropertySpec from the container based on property name and table name.
        /// </summary>
        /// <param name="propertySpecName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        PropertySpec GetPropertySpec(string propertySpecName, string tableName);

        /// <summary>
        /// Get a PropertySpec from the container based on property name. This method will 
        /// throw an exception if more than one table contains a PropertySpec with the named 
        /// name.
        /// </summary>
        /// <param name="propertySpecName"></param>
        /// <returns></returns>
        PropertySpec GetPropertySpec(string propertySpecName);

        /// <summary>
        /// Creates a new PropertySpec and adds it to the PropertyTable, or to a PropertyTable 
        /// that is a child of the current PropertyTable and uniqueley identified via the 
        /// tableName.
        /// </summary>
        /// <param name="propertySpec"></param>
        /// <param name="tableName"></param>
        /// <param name="propertyValue"></param>
        void CreatePropertySpec(PropertySpec propertySpec, string tableName, Object propertyValue);

        /// <summary> 
        /// Creates a new PropertySpec and adds it to the PropertyTable, or to a PropertyTable 
        /// that is a child of the current PropertyTable and uniqueley identified via the 
        /// tableName. No value is assigned to the CurrentValue of the PropertySpec
        /// </summary>
        /// <param name="propertySpec"></param>
        /// <param name="tableName"></param>
        void CreatePropertySpec(PropertySpec propertySpec, string tableName);

        /// <summary> 
        /// Creates a new PropertySpec and adds it to the default PropertyTable for the 
        /// object, accessed via GetPropertyTable. 
        /// No value is assigned to the CurrentValue of the PropertySpec
        /// </summary>
        /// <param name="propertySpec"></param>
        void CreatePropertySpec(PropertySpec propertySpec);

        /// <summary>
        /// Delete a PropertySpec from the container based on property name and table name.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="tableName"></param>
        void DeletePropertySpec(string propertyName, string tableName);

        /// <summary>
        /// Delete a PropertySpec from the container based on property name. This method will 
        /// throw an exception if more than one table contains a PropertySpec with the named 
        /// name.
        /// </summary>
        /// <param name="propertyName"></param>
        void DeletePropertySpec(string propertyName);

        /// <summary>
        /// Get PropertySpec value from container based on property name and table name.
        /// </summary>
        /// <param name="propertySpecName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        Object GetPropertyValue(string propertySpecName, string tableName);

        /// <summary>
        /// Get PropertySpec value from container based on property name. This method will 
        /// throw an exception if more than one table contains a PropertySpec with the named 
        /// name.
        /// </summary>
        /// <param name="propertySpecName"></param>
        /// <returns></returns>
        Object GetPropertyValue(string propertySpecName);

        /// <summary>
        /// Set value of PropertySpec within container based on property name and table name.
        /// </summary>
        /// <param name="propertySpecName"></param>
        /// <param name="tableName"></param>
        /// <param name="newValue"></param>
        void SetPropertyValue(string propertySpecName, string tableName, Object newValue);
        
        /// <summary>
        ///  Set value of PropertySpec within container based on property name. This method will 
        /// throw an exception if more than one table contains a PropertySpec with the named 
        /// name, the table will be selected randomly.
        /// </summary>
        /// <param name="propertySpecName"></param>
        /// <param name="newValue"></param>
        void SetPropertyValue(string propertySpecName, Object newValue);

        /// <summary>
        /// Check if a specific attribute is available in a table. This method will  
		/// throw an exception if property name is unknown, regardless of table name exists or not
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        bool HasProperty(string propertyName, string tableName);
        
        /// <summary>
        /// Check if a specific attribute is available. This is done by checking all tables
	    /// starting by the one with a table name equal to the class name.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        bool HasProperty(string propertyName);

        /// <summary>
        /// Check if a specific PropertyTable is available.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        bool HasPropertyTable(string tableName);

        #endregion

        /// <summary>
        /// Gets the number of the child objects to this. If there are different 
        /// DataStructures, a specific one can be defined for the search. If no 
        /// DataStructureType is given, the child count will represent all data 
        /// structures.
        /// </summary>
        /// <param name="dataStructureType">The DataStructureType theat should be 
        /// used to count with. If omitted, the child count will represent all
        /// DataStructures within the current DataStructureObject.</param>
        /// <returns></returns>
        int GetChildCount(DataStructureType dataStructureType);

        /// <summary>
        /// returns all nodes of the current object (SHALLOW copies! ) 
        /// </summary>
        /// <returns></returns>
        ArrayList GetAllNodesOnObject();

        /// <summary>
        /// Returns all nodes on object of the specified 
        /// DataStructureType
        /// </summary>
        /// <param name="dataStructureType">DataStructureType to search for</param>
        /// <returns>SHALLOW copies of the nodes. </returns>
        ArrayList GetAllNodesOnObject(DataStructureType dataStructureType);

        /// <summary>
        /// Returns all nodes of the specified DataStructureObjectType
        /// </summary>
        /// <param name="dataStructureObjectType">DataStructureObjectType to search for</param>
        /// <returns>SHALLOW copies of the nodes. </returns>
        ArrayList GetAllNodesOnObject(DataStructureObjectType dataStructureObjectType);

        /// <summary>
        /// Return all nodes of the specified  DataStructureType
        /// and DataStructureObjectType.
        /// </summary>
        /// <param name="dataStructureType">DataStructureType to search for</param>
        /// <param name="dataStructureObjectType">DataStructureObjectType to search for</param>
        /// <returns>SHALLOW copies of the nodes. </returns>
        ArrayList GetAllNodesOnObject(DataStructureType dataStructureType, DataStructureObjectType dataStructureObjectType);

        /// <summary>
        /// Filters by any of several DataStructureObjectTypes; traverse selects whether the search
        /// goes below the direct children.
        /// </summary>
        ArrayList GetAllNodesOnObject(DataStructureObjectType[] dataStructureObjectType, bool traverse);

        /// <summary>
        /// Same as above, restricted to one DataStructureType.
        /// </summary>
        ArrayList GetAllNodesOnObject(DataStructureType dataStructureType, DataStructureObjectType[] dataStructureObjectType, bool traverse);

        /// <summary>
        /// IProjectDataServer.GetParent returns null when no parent is found, so callers should
        /// expect null at the root.
        /// </summary>
        IDataStructureObject GetParent();

        IDataStructureObject GetParent(DataStructureType dataStructureType);

        IDataStructureObject GetRoot();
    }
}
