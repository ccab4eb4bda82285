/*
 * Runs the main window. The project tree and the property grid share one docked content, and the
 * other tool windows go to a shared document window. The constructor wraps the tree in its own
 * window and watches it for added controls, and any other content that lands there is moved to the
 * document window once the current message is done. A language change sets LHClass.cul and calls
 * the windows' registered delegates. Generation loads a user configuration, asks for a device
 * reference, has the chosen factory's generator build the SCL document and saves it.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI;
using DRAVEVIO.SCLTool.Core.Interfaces;
using DRAVEVIO.SCLTool.TreeNodes;
using DRAVEVIO.SCLTool.Utilities;

namespace DRAVEVIO.SCLTool
{
    /// <summary>
    /// Main window of the REF542plus SCL Tool: the project tree with the selected node's properties,
    /// the CID import, the ICD/CID generation and the language
    /// </summary>
    public class SCLToolMain : System.Windows.Forms.Form
    {
        private WeifenLuo.WinFormsUI.DockManager dockManager;
        private WeifenLuo.WinFormsUI.Content projectContent;
        private System.Windows.Forms.TreeView projectTreeView;
        private System.Windows.Forms.Splitter propertySplitter;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.Windows.Forms.ImageList treeImageList;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem fileMenuItem;
        private System.Windows.Forms.MenuItem importCIDMenuItem;
        private System.Windows.Forms.MenuItem separatorMenuItem2;
        private System.Windows.Forms.MenuItem generateICDMenuItem;
        private System.Windows.Forms.MenuItem generateCIDMenuItem;
        private System.Windows.Forms.MenuItem separatorMenuItem;
        private System.Windows.Forms.MenuItem exitMenuItem;
        private System.Windows.Forms.MenuItem languageMenuItem;
        private System.Windows.Forms.MenuItem englishMenuItem;
        private System.Windows.Forms.MenuItem italianMenuItem;
        private WeifenLuo.WinFormsUI.ContentWindow projectWindow;
        private WeifenLuo.WinFormsUI.ContentWindow documentWindow;
        private string _caption;

        /// <summary>
        /// Lets ShowDocument be queued through BeginInvoke.
        /// </summary>
        private delegate void ShowDocumentHandler(Content content);

        public SCLToolMain()
        {
            InitializeComponent();
            // The caption is both the title and the title of the error boxes.
            _caption = new SCLToolConstants().GetStringToolCaptionFromResourceFile("Utilities_SCLToolException_MS_IM_1");
            this.Text = _caption;
            projectContent.DockManager = dockManager;
            projectWindow = new ContentWindow(projectContent, DockState.Document);
            // Subscribes after the window exists, so the tree's own content never comes through
            // this handler.
            projectWindow.ControlAdded += new ControlEventHandler(projectWindow_ControlAdded);
        }

        private void InitializeComponent()
        {
            this.dockManager = new WeifenLuo.WinFormsUI.DockManager();
            this.projectContent = new WeifenLuo.WinFormsUI.Content();
            this.projectTreeView = new System.Windows.Forms.TreeView();
            this.propertySplitter = new System.Windows.Forms.Splitter();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.treeImageList = new System.Windows.Forms.ImageList();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.fileMenuItem = new System.Windows.Forms.MenuItem();
            this.importCIDMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem2 = new System.Windows.Forms.MenuItem();
            this.generateICDMenuItem = new System.Windows.Forms.MenuItem();
            this.generateCIDMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem = new System.Windows.Forms.MenuItem();
            this.exitMenuItem = new System.Windows.Forms.MenuItem();
            this.languageMenuItem = new System.Windows.Forms.MenuItem();
            this.englishMenuItem = new System.Windows.Forms.MenuItem();
            this.italianMenuItem = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // projectTreeView
            // 
            this.projectTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectTreeView.ImageList = this.treeImageList;
            this.projectTreeView.Name = "projectTreeView";
            this.projectTreeView.Nodes.Add(new System.Windows.Forms.TreeNode("Project"));
            this.projectTreeView.HideSelection = false;
            this.projectTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.projectTreeView_AfterSelect);
            this.projectTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.projectTreeView_MouseDown);
            // 
            // propertySplitter, propertyGrid
            // 
            this.propertySplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.propertyGrid.Height = 260;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.ToolbarVisible = false;
            // 
            // projectContent
            // 
            this.projectContent.Controls.Add(this.projectTreeView);
            this.projectContent.Controls.Add(this.propertySplitter);
            this.projectContent.Controls.Add(this.propertyGrid);
            this.projectContent.Text = "Project";
            // 
            // dockManager
            // 
            this.dockManager.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockManager.Name = "dockManager";
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.fileMenuItem, this.languageMenuItem });
            this.fileMenuItem.Text = "&File";
            this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.importCIDMenuItem, this.separatorMenuItem2, this.generateICDMenuItem, this.generateCIDMenuItem, this.separatorMenuItem, this.exitMenuItem });
            this.importCIDMenuItem.Text = "I&mport CID...";
            this.importCIDMenuItem.Click += new System.EventHandler(this.importCIDMenuItem_Click);
            this.separatorMenuItem2.Text = "-";
            this.generateICDMenuItem.Text = "Generate &ICD...";
            this.generateICDMenuItem.Click += new System.EventHandler(this.generateICDMenuItem_Click);
            this.generateCIDMenuItem.Text = "Generate &CID...";
            this.generateCIDMenuItem.Click += new System.EventHandler(this.generateCIDMenuItem_Click);
            this.separatorMenuItem.Text = "-";
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            this.languageMenuItem.Text = "&Language";
            this.languageMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.englishMenuItem, this.italianMenuItem });
            this.englishMenuItem.Text = "&English";
            this.englishMenuItem.RadioCheck = true;
            this.englishMenuItem.Checked = true;
            this.englishMenuItem.Click += new System.EventHandler(this.englishMenuItem_Click);
            this.italianMenuItem.Text = "&Italiano";
            this.italianMenuItem.RadioCheck = true;
            this.italianMenuItem.Click += new System.EventHandler(this.italianMenuItem_Click);
            // 
            // SCLToolMain
            // 
            this.ClientSize = new System.Drawing.Size(1200, 760);
            this.Controls.Add(this.dockManager);
            this.Menu = this.mainMenu;
            this.Name = "SCLToolMain";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new SCLToolMain());
        }

        private void importCIDMenuItem_Click(object sender, EventArgs e)
        {
            DongleCIDImport.DongleCIDImport cidImport = new DongleCIDImport.DongleCIDImport();
            cidImport.DockManager = dockManager;
            ShowDocument(cidImport);
        }

        private void englishMenuItem_Click(object sender, EventArgs e)
        {
            SetLanguage("en-US");
        }

        private void italianMenuItem_Click(object sender, EventArgs e)
        {
            SetLanguage("it-IT");
        }

        /// <summary>
        /// Sets the language of the SCL Tool and of its open windows
        /// </summary>
        private void SetLanguage(string cultureName)
        {
            // Set before the delegates run, because their resource lookups read LHClass.cul and
            // not the argument.
            LHClass.cul = new CultureInfo(cultureName);
            englishMenuItem.Checked = cultureName == "en-US";
            italianMenuItem.Checked = cultureName == "it-IT";
            // Each delegate stays null until its window type has been created once, so the null
            // checks skip windows never opened.
            if (LHClass.delDongleCIDImport != null)
            {
                LHClass.delDongleCIDImport(LHClass.cul);
            }
            if (LHClass.delDOWizard != null)
            {
                LHClass.delDOWizard(LHClass.cul);
            }
            if (LHClass.delLNWizard != null)
            {
                LHClass.delLNWizard(LHClass.cul);
            }
        }

        private void projectTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            CommonTreeNode node = e.Node as CommonTreeNode;
            // Only CommonTreeNodes have properties to show, so other nodes, such as the root
            // "Project", clear the grid.
            propertyGrid.SelectedObject = node == null ? null : node.NodeProperties;
        }

        private void projectTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            // a right click selects the node whose context menu it opens
            if (e.Button == MouseButtons.Right)
            {
                TreeNode node = projectTreeView.GetNodeAt(e.X, e.Y);
                if (node != null)
                {
                    projectTreeView.SelectedNode = node;
                }
            }
        }

        /// <summary>
        /// Shows a tool window in the document window, on the right of the project tree
        /// </summary>
        private void ShowDocument(Content content)
        {
            // The document window is reused while it has tabs. When it has none, or was never
            // made, a new one is built around this content and the tree window is narrowed to 400.
            if (documentWindow != null && documentWindow.TabPages.Count > 0)
            {
                content.ContentWindow = documentWindow;
            }
            else
            {
                documentWindow = new ContentWindow(content, DockState.Document);
                projectWindow.Width = 400;
            }
        }

        /// <summary>
        /// The tool windows join the window of the first content, the project tree's; the tree keeps its
        /// window to itself, so that its nodes can be dragged into a data-set editor: a window put there
        /// goes on to the document window.
        /// </summary>
        private void projectWindow_ControlAdded(object sender, ControlEventArgs e)
        {
            // Assumes every control added to this window carries its Content in Tag; a control
            // without one makes the cast throw.
            Content content = (Content)e.Control.Tag;
            if (content != projectContent)
            {
                // Deferred with BeginInvoke so the content is moved only after the add that raised
                // this event has finished.
                BeginInvoke(new ShowDocumentHandler(ShowDocument), new object[] { content });
            }
        }

        private void generateICDMenuItem_Click(object sender, EventArgs e)
        {
            GenerateSCL(new DRAVEVIO.SCLTool.ICDGenerate.ICDGenerateFactory(), "icd");
        }

        private void generateCIDMenuItem_Click(object sender, EventArgs e)
        {
            GenerateSCL(new DRAVEVIO.SCLTool.CIDGenerate.CIDGenerateFactory(), "cid");
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Asks for a user configuration and one of its devices, generates the SCL file and saves it
        /// </summary>
        private void GenerateSCL(ISCLFactory sclFactory, string extension)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "User configuration (*.xml)|*.xml";
            // Cancelling the open dialog ends the command with nothing loaded.
            if (openDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            try
            {
                XmlDocument userXmlDoc = new XmlDocument();
                userXmlDoc.Load(openDialog.FileName);
                // Null means the file has no device references or the user cancelled; no file is
                // generated then.
                string deviceReference = SelectDeviceReference(userXmlDoc);
                if (deviceReference == null)
                {
                    return;
                }
                XmlDocument sclDoc = sclFactory.GetSCLGenerate().GenerateSCL(deviceReference, ref userXmlDoc);
                SaveFileDialog saveDialog = new SaveFileDialog();
                // For "cid" this gives the filter "CID file (*.cid)|*.cid" and the default name
                // "<device reference>.cid".
                saveDialog.Filter = extension.ToUpper() + " file (*." + extension + ")|*." + extension;
                saveDialog.FileName = deviceReference + "." + extension;
                if (saveDialog.ShowDialog(this) == DialogResult.OK)
                {
                    sclDoc.Save(saveDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                // Any failure in loading, generating or saving lands here, and nothing is saved.
                MessageBox.Show(this, ex.Message, _caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Lets the user pick one of the device references of the user configuration
        /// </summary>
        private string SelectDeviceReference(XmlDocument userXmlDoc)
        {
            ComboBox deviceComboBox = new ComboBox();
            deviceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            deviceComboBox.SetBounds(12, 12, 260, 21);
            // Takes the devicereference attributes of the root Substation's children, in document
            // order, listing each value once.
            foreach (XmlNode node in userXmlDoc.SelectNodes("/Substation/*/@devicereference"))
            {
                if (!deviceComboBox.Items.Contains(node.Value))
                {
                    deviceComboBox.Items.Add(node.Value);
                }
            }
            if (deviceComboBox.Items.Count == 0)
            {
                return null;
            }
            // The first entry is preselected, so OK always returns a value.
            deviceComboBox.SelectedIndex = 0;
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(116, 44, 75, 23);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(197, 44, 75, 23);
            Form deviceForm = new Form();
            deviceForm.Text = "Device reference";
            deviceForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            deviceForm.StartPosition = FormStartPosition.CenterParent;
            deviceForm.ClientSize = new System.Drawing.Size(284, 79);
            deviceForm.Controls.AddRange(new Control[] { deviceComboBox, okButton, cancelButton });
            deviceForm.AcceptButton = okButton;
            deviceForm.CancelButton = cancelButton;
            if (deviceForm.ShowDialog(this) != DialogResult.OK)
            {
                return null;
            }
            return (string)deviceComboBox.SelectedItem;
        }
    }
}
