using System.Resources;

namespace DRAVEVIO.SCLTool.Utilities
{
    /// <summary>
    /// Texts shared by the parts of the SCL Tool
    /// </summary>
    public class SCLToolConstants
    {
        public static string ExceptionCaptionATString = "REF542plus SCL Tool: ";

        /// <summary>
        /// Header/@id of the CID file imported last
        /// </summary>
        public static string ImportedCIDID = string.Empty;

        /// <summary>
        /// Device reference (LDevice LD1/@desc) of the CID file imported last
        /// </summary>
        public static string DeviceReferenceInCID = string.Empty;

        public string GetStringToolCaptionFromResourceFile(string id)
        {
            ResourceManager rm = new ResourceManager("DRAVEVIO.SCLTool.Utilities.UtilitiesResources-" + LHClass.cul.Name, typeof(SCLToolConstants).Assembly);
            string caption = rm.GetString(id);
            rm.ReleaseAllResources();
            return caption;
        }
    }
}
