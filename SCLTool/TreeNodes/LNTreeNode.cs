/*
 * A logical-node tree entry whose context menu raises events for wizards to handle. The
 * constructor adds only the DO Wizard entry; the Data Set Wizard entry appears when
 * UpdateDataSetMenu first runs. Picking a data set stores its name in NewDataSet, raises
 * DataSetWizardEvent, and then rebuilds the menu.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using DRAVEVIO.SCLTool.Utilities;

namespace DRAVEVIO.SCLTool.TreeNodes
{
    /// <summary>
    /// A logical node; its context menu opens the DO wizard and, on LLN0 of LD0, the data-set wizard
    /// </summary>
    public class LNTreeNode : CommonTreeNode
    {
        private string _lnClass = string.Empty;
        private string _lnType = string.Empty;
        private string _prefix = string.Empty;
        private string _inst = string.Empty;
        private string _newDataSet = string.Empty;
        /// <summary>
        /// Null until the first UpdateDataSetMenu call; keeping it lets later calls refill one
        /// entry instead of appending another.
        /// </summary>
        private MenuItem _dataSetMenuItem;

        public event TreeNodeEventHandler DOWizardEvent;
        public event TreeNodeEventHandler DataSetWizardEvent;

        public LNTreeNode()
        {
            AddMenuItem("DO Wizard", new EventHandler(DOWizardMenuItem_Click));
        }

        public string LNClass { get { return _lnClass; } set { _lnClass = value; } }
        public string LNType { get { return _lnType; } set { _lnType = value; } }
        public string Prefix { get { return _prefix; } set { _prefix = value; } }
        public string Inst { get { return _inst; } set { _inst = value; } }

        /// <summary>
        /// Forwards to NodeProperties, so grid and node share one value; replacing NodeProperties
        /// drops the old description.
        /// </summary>
        public string Description
        {
            get { return NodeProperties.Description; }
            set { NodeProperties.Description = value; }
        }

        /// <summary>
        /// Name of the data set picked from the data-set wizard's menu
        /// </summary>
        public string NewDataSet { get { return _newDataSet; } set { _newDataSet = value; } }

        /// <summary>
        /// Fills the data-set wizard's menu with the data sets of the report control blocks
        /// (Report Control Block.xml) that the node does not hold yet
        /// </summary>
        public void UpdateDataSetMenu()
        {
            // Created only once, so every rebuild reuses the same menu entry.
            if (_dataSetMenuItem == null)
            {
                _dataSetMenuItem = AddMenuItem("Data Set Wizard", null);
            }
            _dataSetMenuItem.MenuItems.Clear();
            XmlDocument rcbDoc = new XmlDocument();
            // Reloaded from the tool's folder on every call, so edits to the file appear at the
            // next rebuild; a missing file makes Load throw.
            rcbDoc.Load(new CurrentAssembly().GetCurrentAssemblyPath() + "\\ApplicationFolders\\61850 XML File Pool\\Report Control Block.xml");
            // Each datSet attribute of a ReportControl directly under the root SCL element; a name
            // listed twice yields two entries.
            foreach (XmlNode datSet in rcbDoc.SelectNodes("/SCL/ReportControl/@datSet"))
            {
                bool bExists = false;
                // Only direct DSTreeNode children count, matched on Caption (the node's Name);
                // with a child captioned "DS1", datSet "DS1" is left out.
                foreach (TreeNode child in Nodes)
                {
                    if (child is DSTreeNode && ((DSTreeNode)child).Caption == datSet.Value)
                    {
                        bExists = true;
                        break;
                    }
                }
                if (!bExists)
                {
                    _dataSetMenuItem.MenuItems.Add(datSet.Value, new EventHandler(DataSetMenuItem_Click));
                }
            }
            // With every data set already present, the entry stays visible but disabled.
            _dataSetMenuItem.Enabled = _dataSetMenuItem.MenuItems.Count > 0;
        }

        private void DOWizardMenuItem_Click(object sender, EventArgs e)
        {
            if (DOWizardEvent != null)
            {
                DOWizardEvent(this, e);
            }
        }

        private void DataSetMenuItem_Click(object sender, EventArgs e)
        {
            // The item's text is the datSet value; it is stored before the event fires so handlers
            // can read NewDataSet.
            NewDataSet = ((MenuItem)sender).Text;
            if (DataSetWizardEvent != null)
            {
                DataSetWizardEvent(this, e);
            }
            // Runs after the handlers, so a data set they added as a child drops out of the menu.
            UpdateDataSetMenu();
        }
    }
}
