/*
 * Keeps PropertySpecs in a CollectionBase list and finds them by index or, through a linear scan,
 * by name. Add binds a spec to the owning bag when that bag is a PropertyTable. A collection built
 * with a null bag, as GetSortedPropertySpecCollection does, leaves its specs unbound.
 */
using System;
using System.Collections;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// The PropertySpecs of a PropertyBag, reachable by index and by name.
    /// </summary>
    [Serializable]
    public class PropertySpecCollection : CollectionBase
    {
        private PropertyBag propertyBag;

        internal PropertySpecCollection(PropertyBag propertyBag)
        {
            this.propertyBag = propertyBag;
        }

        public PropertySpec this[int index]
        {
            get { return (PropertySpec)List[index]; }
        }

        public PropertySpec this[string name]
        {
            get
            {
                int index = IndexOf(name);
                // An unknown name gives null, while an index out of range throws.
                return index < 0 ? null : (PropertySpec)List[index];
            }
        }

        /// <summary>
        /// Duplicate specs or names are accepted. Name lookups then reach only the first match.
        /// </summary>
        public int Add(PropertySpec value)
        {
            if (propertyBag is PropertyTable)
            {
                value.setPropertyTable((PropertyTable)propertyBag);
            }
            return List.Add(value);
        }

        public bool Contains(PropertySpec value)
        {
            return List.Contains(value);
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        public void Remove(PropertySpec value)
        {
            List.Remove(value);
        }

        public void Remove(string name)
        {
            // Only the first spec with this name is removed, and a missing name does nothing.
            int index = IndexOf(name);
            if (index >= 0)
            {
                List.RemoveAt(index);
            }
        }

        private int IndexOf(string name)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (((PropertySpec)List[i]).Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
