using System;
using DRAVEVIO.PCM.Data.Exceptions;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// A named collection of PropertySpecs with their values, bound to the DataStructureObject
    /// that owns it. Base class of PropertyTable.
    /// </summary>
    [Serializable]
    public class PropertyBag
    {
        protected string tableName;

        /// <summary>
        /// Not serialized, so after deserialization the owner is null and Owner throws until
        /// setOwner binds the bag again.
        /// </summary>
        [NonSerialized]
        protected DataStructureObject owner;

        private string guid;
        private string defaultProperty;
        private long specModifiedOrderKey;
        private bool requiresUpdating;
        private bool requiresStoringInDataBase = true;
        private PropertySpecCollection properties;

        internal bool hasCaptionChanged;

        [NonSerialized]
        internal PropertyTableValueUpdatedEventHandler PropertyTableUpdated;

        [NonSerialized]
        internal INTERNAL_PropertyBagUpdatedEventHandler INTERNAL_PropertyBagUpdated;

        public PropertyBag()
        {
            // Passing this bag lets Add bind every spec to it when the bag is a PropertyTable.
            properties = new PropertySpecCollection(this);
        }

        public string TableName
        {
            get { return tableName; }
        }

        /// <summary>
        /// The DataStructureObject this bag belongs to.
        /// </summary>
        /// <exception cref="OwnerPropertyNotSetException">The bag is bound to no object.</exception>
        public IDataStructureObject Owner
        {
            get
            {
                // Owner never returns null; an unbound bag raises OwnerPropertyNotSetException
                // instead.
                if (owner == null)
                {
                    throw new OwnerPropertyNotSetException(this);
                }
                return owner;
            }
        }

        internal void setOwner(DataStructureObject owner)
        {
            this.owner = owner;
        }

        public PropertySpecCollection Properties
        {
            get { return properties; }
        }

        public string GUID
        {
            get { return guid; }
            set { guid = value; }
        }

        public string DefaultProperty
        {
            get { return defaultProperty; }
            set { defaultProperty = value; }
        }

        /// <summary>
        /// The highest modified key handed out to the specs of this bag.
        /// </summary>
        public long SpecModifiedOrderKey
        {
            get { return specModifiedOrderKey; }
            set { specModifiedOrderKey = value; }
        }

        /// <summary>
        /// Set to true when a value has changed and the bag must be written to the database;
        /// this notifies the owner.
        /// </summary>
        public bool RequiresUpdating
        {
            get { return requiresUpdating; }
            set
            {
                requiresUpdating = value;
                // The field is set before the event fires, so handlers read true. Setting false
                // raises nothing.
                if (value && INTERNAL_PropertyBagUpdated != null)
                {
                    INTERNAL_PropertyBagUpdated(new INTERNAL_PropertyBagUpdatedEventArgs(this));
                }
            }
        }

        /// <summary>
        /// True until the bag has been inserted into the database.
        /// </summary>
        public bool RequiresStoringInDataBase
        {
            get { return requiresStoringInDataBase; }
            set { requiresStoringInDataBase = value; }
        }

        internal long getModifiedKeyID()
        {
            return specModifiedOrderKey;
        }

        internal void setNewModifiedKeyID(long modifiedKeyID)
        {
            specModifiedOrderKey = modifiedKeyID;
        }

        /// <summary>
        /// The specs in the order they were last modified.
        /// </summary>
        internal PropertySpecCollection GetSortedPropertySpecCollection()
        {
            // Keys are copied into a parallel array so Array.Sort can reorder the specs by them.
            PropertySpec[] specs = new PropertySpec[properties.Count];
            long[] keys = new long[properties.Count];
            for (int i = 0; i < specs.Length; i++)
            {
                specs[i] = properties[i];
                keys[i] = specs[i].ModifiedKey;
            }
            // Sorts ascending by ModifiedKey, so keys 5, 2, 9 give the specs in order 2, 5, 9.
            // Array.Sort is not stable, so specs with equal keys may come out in any order.
            Array.Sort(keys, specs);
            // A null bag keeps Add from rebinding the specs, so they stay attached to their own
            // table.
            PropertySpecCollection sorted = new PropertySpecCollection(null);
            foreach (PropertySpec spec in specs)
            {
                sorted.Add(spec);
            }
            return sorted;
        }

        /// <summary>
        /// These are hooks for subclasses; the base bag does nothing on get or set.
        /// </summary>
        internal virtual void OnGetValue(PropertySpecEventArgs e)
        {
        }

        internal virtual void OnSetValue(PropertySpecEventArgs e)
        {
        }
    }
}
