namespace DRAVEVIO.SCLTool.TreeNodes
{
    /// <summary>
    /// A report control block
    /// </summary>
    public class RCBTreeNode : CommonTreeNode
    {
        private string _reportControlBlockSCL = string.Empty;
        private string _rptID = string.Empty;

        public RCBTreeNode()
        {
            NodeProperties = new RCBProperties(this);
        }

        public string ReportControlBlockSCL { get { return _reportControlBlockSCL; } set { _reportControlBlockSCL = value; } }
        public string rptID { get { return _rptID; } set { _rptID = value; } }
    }

    /// <summary>
    /// The RptEnabled part of a report control block
    /// </summary>
    public class ReportEnabledTreeNode : CommonTreeNode
    {
        public ReportEnabledTreeNode()
        {
            NodeProperties = new ReportEnabledProperties();
        }
    }

    /// <summary>
    /// A client (ClientLN) of a report control block
    /// </summary>
    public class RCBClientTreeNode : CommonTreeNode
    {
        public RCBClientTreeNode()
        {
            NodeProperties = new RCBClientProperties();
        }
    }
}
