/*
 * A string-keyed dictionary of DataStructureObject whose initial capacity and key comparer the
 * caller chooses. It also carries a private lock object that callers can synchronize on.
 */
using System.Collections.Generic;

namespace DRAVEVIO.PCM.Data
{
    public class DataStructureObjectCollection : Dictionary<string, DataStructureObject>
    {
        private object lockObject = new object();

        public DataStructureObjectCollection(int capacity, IEqualityComparer<string> comparer)
            : base(capacity, comparer)
        {
        }

        public object SyncRoot
        {
            get { return lockObject; }
        }
    }
}
