/*
 * Attribute that holds one flag, passed to its constructor, marking a property as not to be
 * overridden. Yes returns that flag and No returns its negation, so exactly one of the two reads
 * true.
 */
using System;
using System.Windows.Forms;


namespace DRAVEVIO.PCM.PCMInterfaces
{
    public class PCMPropertyNoOverride : System.Attribute
    {
        bool propertyNoOverride;
        
        public PCMPropertyNoOverride(bool propertyNoOverride)
        {
            this.propertyNoOverride = propertyNoOverride;
        }

        public bool Yes
        {
            get { return propertyNoOverride; }
            set { propertyNoOverride = true; }
        }

        public bool No
        {
            get { return !propertyNoOverride; }
            set { propertyNoOverride = false; }
        }
    }
}
