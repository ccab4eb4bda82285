using System.Globalization;

namespace DRAVEVIO.SCLTool.Utilities
{
    /// <summary>
    /// Language of the SCL Tool (en-US or it-IT): part of the names of its string resources
    /// </summary>
    public class LHClass
    {
        public static CultureInfo cul = new CultureInfo("en-US");
    }
}
