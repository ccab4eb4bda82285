using System;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI;
using DRAVEVIO.SCLTool.Core.Interfaces;
using DRAVEVIO.SCLTool.Utilities;

namespace DRAVEVIO.SCLTool
{
    /// <summary>
    /// Main window of the REF542plus SCL Tool: the project tree and the ICD/CID generation
    /// </summary>
    public class SCLToolMain : System.Windows.Forms.Form
    {
        private WeifenLuo.WinFormsUI.DockManager dockManager;
        private WeifenLuo.WinFormsUI.Content projectContent;
        private System.Windows.Forms.TreeView projectTreeView;
        private System.Windows.Forms.ImageList treeImageList;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem fileMenuItem;
        private System.Windows.Forms.MenuItem generateICDMenuItem;
        private System.Windows.Forms.MenuItem generateCIDMenuItem;
        private System.Windows.Forms.MenuItem separatorMenuItem;
        private System.Windows.Forms.MenuItem exitMenuItem;
        private string _caption;

        public SCLToolMain()
        {
            InitializeComponent();
            _caption = new SCLToolConstants().GetStringToolCaptionFromResourceFile("Utilities_SCLToolException_MS_IM_1");
            this.Text = _caption;
            projectContent.DockManager = dockManager;
            new ContentWindow(projectContent, DockState.Document);
        }

        private void InitializeComponent()
        {
            this.dockManager = new WeifenLuo.WinFormsUI.DockManager();
            this.projectContent = new WeifenLuo.WinFormsUI.Content();
            this.projectTreeView = new System.Windows.Forms.TreeView();
            this.treeImageList = new System.Windows.Forms.ImageList();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.fileMenuItem = new System.Windows.Forms.MenuItem();
            this.generateICDMenuItem = new System.Windows.Forms.MenuItem();
            this.generateCIDMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem = new System.Windows.Forms.MenuItem();
            this.exitMenuItem = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // projectTreeView
            // 
            this.projectTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectTreeView.ImageList = this.treeImageList;
            this.projectTreeView.Name = "projectTreeView";
            this.projectTreeView.Nodes.Add(new System.Windows.Forms.TreeNode("Project"));
            // 
            // projectContent
            // 
            this.projectContent.Controls.Add(this.projectTreeView);
            this.projectContent.Text = "Project";
            // 
            // dockManager
            // 
            this.dockManager.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockManager.Name = "dockManager";
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.fileMenuItem });
            this.fileMenuItem.Text = "&File";
            this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.generateICDMenuItem, this.generateCIDMenuItem, this.separatorMenuItem, this.exitMenuItem });
            this.generateICDMenuItem.Text = "Generate &ICD...";
            this.generateICDMenuItem.Click += new System.EventHandler(this.generateICDMenuItem_Click);
            this.generateCIDMenuItem.Text = "Generate &CID...";
            this.generateCIDMenuItem.Click += new System.EventHandler(this.generateCIDMenuItem_Click);
            this.separatorMenuItem.Text = "-";
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // SCLToolMain
            // 
            this.ClientSize = new System.Drawing.Size(800, 560);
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
            if (openDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            try
            {
                XmlDocument userXmlDoc = new XmlDocument();
                userXmlDoc.Load(openDialog.FileName);
                string deviceReference = SelectDeviceReference(userXmlDoc);
                if (deviceReference == null)
                {
                    return;
                }
                XmlDocument sclDoc = sclFactory.GetSCLGenerate().GenerateSCL(deviceReference, ref userXmlDoc);
                SaveFileDialog saveDialog = new SaveFileDialog();
                saveDialog.Filter = extension.ToUpper() + " file (*." + extension + ")|*." + extension;
                saveDialog.FileName = deviceReference + "." + extension;
                if (saveDialog.ShowDialog(this) == DialogResult.OK)
                {
                    sclDoc.Save(saveDialog.FileName);
                }
            }
            catch (Exception ex)
            {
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
