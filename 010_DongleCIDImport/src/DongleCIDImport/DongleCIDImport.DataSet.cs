using System.Windows.Forms;
using System.Xml;
using DRAVEVIO.SCLTool.TreeNodes;

namespace DongleCIDImport
{
    /// <summary>
    /// The rest of DongleCIDImport: the data-set nodes of the tree
    /// </summary>
    public partial class DongleCIDImport
    {
        #region CreateDataSet
        /// <summary>
        /// Adds a data-set node to the tree: its FCDAs each name one data attribute, and its
        /// data-set editor opens from the node's menu
        /// </summary>
        private void CreateDataSet(XmlNode dataSetNode, TreeNode nsoLN)
        {
            XmlElement xeDataSet = (XmlElement)dataSetNode;
            DSTreeNode nsoDataSet = new DSTreeNode();
            nsoDataSet.Text = xeDataSet.GetAttribute("name");
            nsoDataSet.Caption = xeDataSet.GetAttribute("name");
            nsoDataSet.ContentDockManager = DockManager;
            nsoDataSet.NodeProperties.Description = xeDataSet.GetAttribute("desc");
            nsoDataSet.DataSetSCL = ConvertFcDoDataToFcDaData(xeDataSet).OuterXml;
            nsoDataSet.DataSetEditorEvent += new TreeNodeEventHandler(nsoDataSet_DataSetEditorEvent);
            nsoLN.Nodes.Add(nsoDataSet);
        }
        #endregion
    }
}
