/*
 * Records one value change: the table, the spec whose value changed, and the value before the
 * change. PropertyTable creates one for each change, either queuing it in the owner's eventBuffer
 * or passing it straight to PropertyTableUpdated handlers. SendEvents copies these three fields
 * into a new instance for each handler.
 */
using System;

namespace DRAVEVIO.PCM.Data
{
    internal class PropertyTableValueUpdatedEventArgs : EventArgs
    {
        #region fields

        private PropertyTable propertyTable;
        private PropertySpec propertySpec;
        /// <summary>
        /// Only the old value is stored; the new value is the spec's current value at the time the
        /// event is read.
        /// </summary>
        private object oldValue;

        #endregion

        #region constructors

        internal PropertyTableValueUpdatedEventArgs(PropertyTable propertyTable, PropertySpec propertySpec, object oldValue)
        {
            this.propertyTable = propertyTable;
            this.propertySpec = propertySpec;
            this.oldValue = oldValue;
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

        internal PropertySpec PropertySpec
        {
            get
            {
                return propertySpec;
            }
        }

        internal object OldValue
        {
            get
            {
                return this.oldValue;
            }
        }

        #endregion
    }
}
