/*
 * Internal event data that hands a PropertyBag to INTERNAL_PropertyBagUpdated handlers.
 * PropertyTable subscribes its own dispatcher to that event and re-raises it as a table update.
 */
using System;

namespace DRAVEVIO.PCM.Data
{
    internal class INTERNAL_PropertyBagUpdatedEventArgs : EventArgs
    {
        #region fields

        private PropertyBag propertyBag;

        #endregion

        #region constructors

        internal INTERNAL_PropertyBagUpdatedEventArgs(PropertyBag propertyBag)
        {
            this.propertyBag = propertyBag;
        }

        #endregion

        #region properties

        internal PropertyBag PropertyBag
        {
            get
            {
                return this.propertyBag;
            }
        }

        #endregion
    }
}
