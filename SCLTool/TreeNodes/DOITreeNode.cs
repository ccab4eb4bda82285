using System;

namespace DRAVEVIO.SCLTool.TreeNodes
{
    /// <summary>
    /// A DOI of a logical node; its context menu opens the DOI editor, and it can be dragged into a data set
    /// </summary>
    public class DOITreeNode : CommonTreeNode
    {
        private string _doType = string.Empty;
        private string _doiSCL = string.Empty;
        private string _wyeSubType = string.Empty;
        private TreeNodeProperties.DPCDOTypeSubType _dpcSubType;

        public event TreeNodeEventHandler DOIEditorEvent;

        public DOITreeNode()
        {
            TreeNodeType = TreeNodeTypes.DOI_NODE;
            NodeProperties = new DOIProperties();
            AddMenuItem("DOI Editor", new EventHandler(DOIEditorMenuItem_Click));
        }

        /// <summary>
        /// Id of the DOType; its first part (up to '_') is the common data class
        /// </summary>
        public string DOType
        {
            get { return _doType; }
            set
            {
                _doType = value;
                string sCdc = value.Split('_')[0];
                DOIProperties doiProperties;
                if (sCdc.StartsWith("SPS"))
                {
                    doiProperties = new TreeNodeProperties.SPSDOIProperties();
                }
                else if (sCdc.StartsWith("INS"))
                {
                    doiProperties = new TreeNodeProperties.INSDOIProperties();
                }
                else if (sCdc.StartsWith("INC"))
                {
                    doiProperties = new TreeNodeProperties.INCDOIProperties();
                }
                else
                {
                    doiProperties = new DOIProperties();
                }
                doiProperties.CommonDataClass = sCdc;
                doiProperties.Description = NodeProperties.Description;
                NodeProperties = doiProperties;
            }
        }

        /// <summary>
        /// SCL of the DOI
        /// </summary>
        public string DOISCL { get { return _doiSCL; } set { _doiSCL = value; } }
        public string WYESubType { get { return _wyeSubType; } set { _wyeSubType = value; } }
        public TreeNodeProperties.DPCDOTypeSubType DPCSubType { get { return _dpcSubType; } set { _dpcSubType = value; } }

        private void DOIEditorMenuItem_Click(object sender, EventArgs e)
        {
            if (DOIEditorEvent != null)
            {
                DOIEditorEvent(this, e);
            }
        }
    }
}
