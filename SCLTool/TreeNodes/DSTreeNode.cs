using System;

namespace DRAVEVIO.SCLTool.TreeNodes
{
    /// <summary>
    /// A data set; its context menu opens the data-set editor
    /// </summary>
    public class DSTreeNode : CommonTreeNode
    {
        private string _dataSetSCL = string.Empty;

        public event TreeNodeEventHandler DataSetEditorEvent;

        public DSTreeNode()
        {
            AddMenuItem("DataSet Editor", new EventHandler(DataSetEditorMenuItem_Click));
        }

        /// <summary>
        /// SCL of the data set, one FCDA per data attribute
        /// </summary>
        public string DataSetSCL { get { return _dataSetSCL; } set { _dataSetSCL = value; } }

        private void DataSetEditorMenuItem_Click(object sender, EventArgs e)
        {
            if (DataSetEditorEvent != null)
            {
                DataSetEditorEvent(this, e);
            }
        }
    }
}
