/*
 * Holds partitioning state: two owner lookup tables mapping an object's id to its owner's id, a
 * list of recently used table names, and fixed settings for the splitting object type and owner
 * ordering. Reset starts the lookups afresh.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data
{
    internal class TablePartitioner
    {
        #region member variables

        public const int RECENT_TABLES_CACHE_SIZE = 5;
        public const DataStructureObjectType splitterObjectType = DataStructureObjectType.IED;

        /// <summary>
        /// A constant exposed read-only through IsOwnerFirst, so no caller can change it.
        /// </summary>
        private const bool isOwnerFirst = false;

        // lookup tables for owner id of an object i.e. application to IED or project owner into an application
        private Dictionary<string, string> nsoOwnerLookupTable = new Dictionary<string, string>();
        private Dictionary<string, string> dsoOwnerLookupTable = new Dictionary<string, string>();

        // cache of last updated tables, not to be committed 
        // right now
        public List<String> RecentlyUsedTables = new List<String>();


        /// <summary>
        /// The setter takes the caller's dictionary itself, so the partitioner and that caller then
        /// share it.
        /// </summary>
        public Dictionary<string, string> DsoOwnerLookupTable
        {
            get { return dsoOwnerLookupTable; }
            set { dsoOwnerLookupTable = value; }
        }

        public Dictionary<string, string> NsoOwnerLookupTable
        {
            get { return nsoOwnerLookupTable; }
            set { nsoOwnerLookupTable = value; }
        }

        public DataStructureObjectType SplitterObjectType
        {
            get { return splitterObjectType; }
        }

        public bool IsOwnerFirst
        {
            get { return isOwnerFirst; }
        }
        #endregion member variables

        /// <summary>
        /// Assigns new empty dictionaries instead of clearing the old ones, so dictionaries handed
        /// out earlier keep their contents. RecentlyUsedTables is left as is.
        /// </summary>
        internal void Reset()
        {
            this.dsoOwnerLookupTable = new Dictionary<string, string>();
            this.nsoOwnerLookupTable = new Dictionary<string, string>();
        }
    }
}
