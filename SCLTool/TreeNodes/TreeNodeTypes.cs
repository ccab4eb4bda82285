namespace DRAVEVIO.SCLTool.TreeNodes
{
    /// <summary>
    /// Kinds of the nodes of the project tree
    /// </summary>
    public enum TreeNodeTypes
    {
        COMMON_NODE,
        DOI_NODE,
        // a DOI node is the one that is dragged from the tree into a data set ...
        TSDataSet = DOI_NODE,
        // ... and the one among which the DO wizard puts a new DOI in order
        FodaiTreeNode = DOI_NODE
    }

    /// <summary>
    /// Handles the events that the nodes raise from their context menus
    /// </summary>
    public delegate void TreeNodeEventHandler(object sender, System.EventArgs e);
}
