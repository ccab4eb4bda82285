/*
 * Holds one property's descriptive strings, its current and default value pair, and the key that
 * orders its last change. A spec is bound to a PropertyTable only through
 * PropertySpecCollection.Add. Once bound, setModifiedKey draws each key from the table's shared
 * counter, so keys across the table's specs rise in change order, which is the order
 * PropertyBag.GetSortedPropertySpecCollection sorts by. An unbound spec counts on its own instead.
 */
using System;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// Describes one property of a PropertyTable: its name, type and display texts, and
    /// holds its values.
    /// </summary>
    [Serializable]
    public class PropertySpec
    {
        private string name;
        private string typeName;
        private string category;
        private string description;
        private string displayName;
        private string editorTypeName;
        private string converterTypeName;
        private string owner;
        private long modifiedKey;
        private int checkSum;
        /// <summary>
        /// Each spec starts with its own value pair, with both values null, so PropertySpecValues
        /// is never null unless a caller sets it to null.
        /// </summary>
        private PropertySpecValues propertySpecValues = new PropertySpecValues();
        /// <summary>
        /// Stays null unless the spec was added to a collection whose bag is a PropertyTable, and
        /// that decides which branch setModifiedKey takes.
        /// </summary>
        private PropertyTable propertyTable;

        /// <summary>
        /// Attributes are not serialized, so after deserialization this is null even if it was set
        /// before.
        /// </summary>
        [NonSerialized]
        private Attribute[] attributes;

        /// <summary>
        /// A null type throws NullReferenceException here, when AssemblyQualifiedName is read.
        /// </summary>
        public PropertySpec(string name, Type type)
            : this(name, type.AssemblyQualifiedName)
        {
        }

        /// <summary>
        /// Nothing is checked. The name cannot be changed later, and PropertySpecCollection finds
        /// specs by exact match on it.
        /// </summary>
        public PropertySpec(string name, string typeName)
        {
            this.name = name;
            this.typeName = typeName;
        }

        public string Name
        {
            get { return name; }
        }

        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public string EditorTypeName
        {
            get { return editorTypeName; }
            set { editorTypeName = value; }
        }

        public string ConverterTypeName
        {
            get { return converterTypeName; }
            set { converterTypeName = value; }
        }

        public Attribute[] Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        public PropertySpecValues PropertySpecValues
        {
            get { return propertySpecValues; }
            set { propertySpecValues = value; }
        }

        /// <summary>
        /// The order key of the last change of this spec within its table.
        /// </summary>
        public long ModifiedKey
        {
            get { return modifiedKey; }
        }

        public int CheckSum
        {
            get { return checkSum; }
            set { checkSum = value; }
        }

        public string Owner
        {
            get { return owner; }
        }

        internal void setOwner(string owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Marks the spec as the latest one changed in its table.
        /// </summary>
        internal void setModifiedKey()
        {
            // Example: if the table's counter is 7, the counter becomes 8 and this spec gets key
            // 8, and the next spec changed in the table gets 9.
            if (propertyTable != null)
            {
                propertyTable.setNewModifiedKeyID(propertyTable.getModifiedKeyID() + 1);
                modifiedKey = propertyTable.getModifiedKeyID();
            }
            else
            {
                // Unbound, the key only counts this spec's own changes, for example from 0 to 1,
                // so it cannot be compared with other specs' keys.
                modifiedKey++;
            }
        }

        /// <summary>
        /// Sets the key directly and does not advance the table's counter.
        /// </summary>
        internal void setModifiedKey(long modifiedKey)
        {
            this.modifiedKey = modifiedKey;
        }

        internal void setPropertyTable(PropertyTable propertyTable)
        {
            this.propertyTable = propertyTable;
        }
    }

    /// <summary>
    /// The current and the default value of a PropertySpec.
    /// </summary>
    [Serializable]
    public class PropertySpecValues : ICloneable
    {
        private object currentValue;
        private object defaultValue;

        public object CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; }
        }

        public object DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the copy refers to the same current and default
        /// value objects and does not copy them.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
