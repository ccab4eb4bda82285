using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI;

namespace DRAVEVIO.SCLTool.TreeNodes
{
    /// <summary>
    /// Node of the project tree: its kind, its properties (shown in the property grid), the DockManager
    /// that its tool windows open in, and the context menu that raises its events
    /// </summary>
    public class CommonTreeNode : TreeNode
    {
        private TreeNodeTypes _treeNodeType = TreeNodeTypes.COMMON_NODE;
        private DockManager _contentDockManager;
        private TreeNodeProperties _nodeProperties = new TreeNodeProperties();

        public TreeNodeTypes TreeNodeType
        {
            get { return _treeNodeType; }
            set { _treeNodeType = value; }
        }

        public DockManager ContentDockManager
        {
            get { return _contentDockManager; }
            set { _contentDockManager = value; }
        }

        /// <summary>
        /// Name of the SCL element of the node (e.g. the ldInst of an LD, the name of a data set)
        /// </summary>
        public string Caption
        {
            get { return Name; }
            set { Name = value; }
        }

        public TreeNodeProperties NodeProperties
        {
            get { return _nodeProperties; }
            set { _nodeProperties = value; }
        }

        /// <summary>
        /// Adds an entry to the node's context menu
        /// </summary>
        protected MenuItem AddMenuItem(string text, EventHandler onClick)
        {
            if (ContextMenu == null)
            {
                ContextMenu = new ContextMenu();
            }
            MenuItem menuItem = new MenuItem(text, onClick);
            ContextMenu.MenuItems.Add(menuItem);
            return menuItem;
        }
    }
}
