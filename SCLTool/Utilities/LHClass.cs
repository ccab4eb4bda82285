using System.Globalization;

namespace DRAVEVIO.SCLTool.Utilities
{
    /// <summary>
    /// Language of the SCL Tool (en-US or it-IT): part of the names of its string resources
    /// </summary>
    public class LHClass
    {
        public static CultureInfo cul = new CultureInfo("en-US");

        /// <summary>
        /// Sets the texts of a window in the language given
        /// </summary>
        public delegate void ChangeCulture(CultureInfo cultureInfo);

        public static ChangeCulture delDOWizard;
        public static ChangeCulture delDongleCIDImport;
        public static ChangeCulture delLNWizard;
    }
}
