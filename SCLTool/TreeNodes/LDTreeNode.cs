using System;

namespace DRAVEVIO.SCLTool.TreeNodes
{
    /// <summary>
    /// A logical device of the IED; its context menu opens the LN wizard
    /// </summary>
    public class LDTreeNode : CommonTreeNode
    {
        private string _ldCID = string.Empty;

        public event TreeNodeEventHandler LNWizardEvent;

        public LDTreeNode()
        {
            AddMenuItem("LN Wizard", new EventHandler(LNWizardMenuItem_Click));
        }

        /// <summary>
        /// SCL of the LDevice as imported
        /// </summary>
        public string LDCID { get { return _ldCID; } set { _ldCID = value; } }

        private void LNWizardMenuItem_Click(object sender, EventArgs e)
        {
            if (LNWizardEvent != null)
            {
                LNWizardEvent(this, e);
            }
        }
    }
}
