using System.Resources;

namespace DRAVEVIO.SCLTool.Utilities
{
    /// <summary>
    /// Texts shared by the parts of the SCL Tool
    /// </summary>
    public class SCLToolConstants
    {
        public static string ExceptionCaptionATString = "REF542plus SCL Tool: ";

        public string GetStringToolCaptionFromResourceFile(string id)
        {
            ResourceManager rm = new ResourceManager("DRAVEVIO.SCLTool.Utilities.UtilitiesResources-" + LHClass.cul.Name, typeof(SCLToolConstants).Assembly);
            string caption = rm.GetString(id);
            rm.ReleaseAllResources();
            return caption;
        }
    }
}
