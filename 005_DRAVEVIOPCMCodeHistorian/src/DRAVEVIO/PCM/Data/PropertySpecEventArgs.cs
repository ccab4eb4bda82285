/*
 * Event data pairing a PropertySpec with a value. The value is settable, so
 * PropertyTable.OnGetValue can fill it in for the caller to read afterwards.
 */
using System;

namespace DRAVEVIO.PCM.Data
{
    public class PropertySpecEventArgs : EventArgs
    {
        private PropertySpec property;
        private object val;

        public PropertySpecEventArgs(PropertySpec property, object val)
        {
            this.property = property;
            this.val = val;
        }

        public PropertySpec Property
        {
            get { return this.property; }
        }
        public object Value
        {
            get { return this.val; }
            set { this.val = value; }
        }
    }
}
