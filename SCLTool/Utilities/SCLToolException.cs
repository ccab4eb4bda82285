/*
 * Shows an OK-only message box for an error or a warning; GetCaption titles each box with a
 * resource string fetched through SCLToolConstants, which builds a new ResourceManager on every
 * call.
 */
using System.Windows.Forms;

namespace DRAVEVIO.SCLTool.Utilities
{
    /// <summary>
    /// Shows the SCL Tool's error and warning messages
    /// </summary>
    public class SCLToolException
    {
        public void SCLToolErrorMessage(string message)
        {
            MessageBox.Show(message, GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void SCLToolWarningMessage(string message)
        {
            MessageBox.Show(message, GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private string GetCaption()
        {
            return new SCLToolConstants().GetStringToolCaptionFromResourceFile("Utilities_SCLToolException_MS_IM_1");
        }
    }
}
