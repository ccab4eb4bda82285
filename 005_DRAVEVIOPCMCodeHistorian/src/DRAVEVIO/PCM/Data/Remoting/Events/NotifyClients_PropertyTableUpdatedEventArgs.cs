/*
 * Event data telling remote listeners that a property table changed. It identifies the table by
 * its GUID string and the owning data structure object by its GUID, and adds a milestone string.
 * All three are set once in the constructor and exposed read-only, and nothing here checks them
 * for null.
 */
using System;

namespace DRAVEVIO.PCM.Data.Remoting.Events
{
    public class NotifyRemoteListeners_PropertyTableUpdatedEventArgs : EventArgs
    {
        #region fields

        private string mileStone;

        private string propertyTableGuid;

        private string dataStructureObjectGuid;

        #endregion

        #region constructors

        /// <summary>
        /// Arguments come in the order table GUID, milestone, object GUID, which differs from the
        /// order of the properties below.
        /// </summary>
        public NotifyRemoteListeners_PropertyTableUpdatedEventArgs(string propertyTableGuid,string mileStone,
            string dataStructureObjectGuid)
        {
            this.propertyTableGuid = propertyTableGuid;

            this.mileStone = mileStone;

            this.dataStructureObjectGuid = dataStructureObjectGuid;
        }

        #endregion

        #region properties

        public string PropertyTableGuid
        {
            get
            {
                return this.propertyTableGuid;
            }
        }

        public string MileStone
        {
            get
            {
                return this.mileStone;
            }
        }

        public string DataStructureObjectGuid
        {
            get
            {
                return this.dataStructureObjectGuid;
            }
        }

        #endregion
    }
}
