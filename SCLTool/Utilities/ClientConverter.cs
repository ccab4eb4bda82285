using System.ComponentModel;

namespace DRAVEVIO.SCLTool.Utilities
{
    /// <summary>
    /// Offers the client IEDs of the imported CID as the IED name of a report client
    /// </summary>
    public class ClientConverter : StringConverter
    {
        /// <summary>
        /// Names of the client IEDs of the imported CID (at most five)
        /// </summary>
        public static string[] allvalues = new string[5];

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(allvalues);
        }
    }
}
