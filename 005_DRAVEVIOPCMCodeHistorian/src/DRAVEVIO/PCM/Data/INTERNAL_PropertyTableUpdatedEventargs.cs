/*
 * Internal event data naming the PropertyTable that changed.
 * PropertyTable.INTERNAL_PropertyBagUpdatedEventDispatcher builds it with the table itself and
 * raises INTERNAL_PropertyTableUpdated.
 */
using System;

namespace DRAVEVIO.PCM.Data
{
    internal class INTERNAL_PropertyTableUpdatedEventArgs : EventArgs
    {
        #region fields

        private PropertyTable propertyTable;

        #endregion

        #region constructors

        internal INTERNAL_PropertyTableUpdatedEventArgs(PropertyTable propertyTable)
        {
            this.propertyTable = propertyTable;
        }

        #endregion

        #region properties

        internal PropertyTable PropertyTable
        {
            get
            {
                return this.propertyTable;
            }
        }

        #endregion

    }
}
