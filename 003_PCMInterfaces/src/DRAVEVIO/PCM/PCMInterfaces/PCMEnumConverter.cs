using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// A type converter that can be used to display and convert enums using
    /// a resource manager.
    /// 
    /// To use it, create one and pass it a type of the enum and resource manager 
    /// that will be used to look up the users friendly name.
    /// To use with any enum, extend this class and add a static that points to 
    /// the new class with the specific string resource manager. 
    /// Example at the bottom of this file.
    /// 
    /// To use it with an enum, annotate the enum definition with the following:
    /// [TypeConverterAttribute(typeof(PCMEnumConverter))]
    /// </summary>
    /// 
    public class PCMEnumConverter : EnumConverter
    {
        private ResourceManager resMgr;

        /// <summary>
        /// Create an enum converter.
        /// </summary>
        /// <param name="type">The type of the enum.</param>
        /// <param name="resourceManager">The resource manager that will be used to look up user friendly names.</param>
        public PCMEnumConverter(System.Type type, ResourceManager resourceManager)
            : base(type)
        {
            resMgr = resourceManager;
        }

        /// <summary>
        /// This method is overridden to also look up the user friendly names of the enumeration values.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Text is first matched against the translated text of each enum value, so text shown
            // in a property grid converts back to its value.
            if (value is string)
            {
                string stringValue = value as string;

                object returnValue = null;
                try
                {
                    foreach (object obj in this.GetStandardValues())
                    {
                        // ConvertToString goes through ConvertTo below in the same culture. The
                        // comparison is exact and case-sensitive.
                        if (ConvertToString(null, culture, obj) == stringValue) { returnValue = obj; break; }
                    }
                    // If no translated text matches, the base converter parses the member name
                    // itself, e.g. "MyValue".
                    if (returnValue == null)
                        returnValue = base.ConvertFrom(context, culture, value);
                }
                catch { }
                // Any exception along the way gives null instead of being thrown.
                return returnValue;
            }
            else
                return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given object to another type.  
        /// The most common types to convert are to and from a string object.  
        /// The default implementation will make a call to ToString on the object 
        /// if the object is valid and if the destination type is string.  
        /// If this cannot convert to the destination type, 
        /// this will throw a NotSupportedException.
        /// 
        /// Enums are converted into strings using the resource manager.
        /// 
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            string returnString = null;
            // Only conversion to string is translated. A null value or any other target type goes
            // to the base converter.
            if (value != null && destinationType == typeof(System.String))
            {
                System.Type type = value.GetType();
                
                // The resource key is the member name, e.g. MyValue is looked up as "MyValue" in
                // the given culture.
                returnString = resMgr.GetString((value.ToString()), culture);

                // A missing key shows the plain member name.
                if (returnString == null)
                    returnString = value.ToString();
            }
            else
                return base.ConvertTo(context, culture, value, destinationType);

            return returnString;
        }
    }

    /// <summary>
    /// To use this type converter to convert an enum you must annotate the enum
    /// with the following:
    /// 
    /// [TypeConverterAttribute(typeof(PCMInterfacesEnumConverter))]
    /// public enum MyEnumType
    /// {
    ///     MyValue,
    ///     . . .
    /// } 
    /// </summary>
    internal class PCMInterfacesEnumConverter : PCMEnumConverter
    {
        /// <summary>
        /// One static manager is shared by all instances. It reads the same Dyn_PCMInterfaces
        /// resources from this assembly.
        /// </summary>
        internal static ResourceManager resourceManager
            = new ResourceManager("DRAVEVIO.PCM.PCMInterfaces.Dyn_PCMInterfaces", System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// TypeConverterAttribute creates the converter through a constructor that takes only the
        /// enum type, so this signature must stay.
        /// </summary>
        public PCMInterfacesEnumConverter(Type type)
            : base(type, resourceManager)
        {
        }
    }
}
