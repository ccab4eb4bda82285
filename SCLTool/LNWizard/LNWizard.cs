/*
 * Adds logical-node tree nodes under one logical-device node. On load it reads every LNodeType of
 * the parent IED node's DataTypeTemplates, except LLN0, into a table bound to the type combo box;
 * picking a type copies its lnClass into the read-only class box. The add button checks the prefix
 * and the instance, rejects a prefix, class and instance already present under the LD, and then
 * AddLN builds the node, whose DO wizard event opens or reactivates a DOWizard window.
 * MyLDTreeNode must be set before the window loads.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI;
using DRAVEVIO.SCLTool.TreeNodes;
using DRAVEVIO.SCLTool.Utilities;

namespace LNWizard
{
    /// <summary>
    /// This LNWizard is created for adding Logical Nodes to the selected Logical Device.
    /// User will select one of the LN types of the IED's DataTypeTemplates, enter the
    /// prefix and the instance and click on 'Add LN'.
    /// </summary>
    public class LNWizard : Content
    {
        /// <summary>
        /// The LD node that new LNs are added to; Load casts its Parent to IEDTreeNode to read the
        /// templates, so that parent must be an IEDTreeNode.
        /// </summary>
        public LDTreeNode MyLDTreeNode
        {
            get { return this._myLDTreeNode; }
            set { this._myLDTreeNode = value; }
        }
        public bool IsExclusive
        {
            get { return false; }
        }
        public string Caption
        {
            get { return "LN Wizard"; }
        }
        public string Name
        {
            get { return "LNWizard"; }
        }

        #region Private Variables
        private LDTreeNode _myLDTreeNode;
        /// <summary>
        /// One row per LNodeType other than LLN0, with its id in "type" and its class in "lnClass";
        /// it is the combo box's data source.
        /// </summary>
        private DataTable dt;
        private SCLToolException _sclToolMsgBox = new SCLToolException();
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbLNType;
        private System.Windows.Forms.TextBox txtLNClass;
        private System.Windows.Forms.TextBox txtPrefix;
        private System.Windows.Forms.TextBox txtInst;
        private System.Windows.Forms.Button button1;
        #endregion

        #region Constructor & InitializeComponent
        public LNWizard()
        {
            InitializeComponent();
            // The stored delegate is replaced by each new LNWizard, so SetLanguage in the main
            // window relabels only the latest one.
            LHClass.delLNWizard = new LHClass.ChangeCulture(AdjustCulture);
            // Sets the texts for the culture already chosen.
            LHClass.delLNWizard(LHClass.cul);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbLNType = new System.Windows.Forms.ComboBox();
            this.txtLNClass = new System.Windows.Forms.TextBox();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.txtInst = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(27, 3);
            this.label1.Size = new System.Drawing.Size(180, 21);
            this.label2.Location = new System.Drawing.Point(215, 3);
            this.label2.Size = new System.Drawing.Size(80, 21);
            this.label3.Location = new System.Drawing.Point(305, 3);
            this.label3.Size = new System.Drawing.Size(80, 21);
            this.label4.Location = new System.Drawing.Point(395, 3);
            this.label4.Size = new System.Drawing.Size(80, 21);
            this.cmbLNType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLNType.Location = new System.Drawing.Point(30, 27);
            this.cmbLNType.Size = new System.Drawing.Size(177, 23);
            this.cmbLNType.SelectedIndexChanged += new System.EventHandler(this.cmbLNType_SelectedIndexChanged);
            this.txtLNClass.Enabled = false;
            this.txtLNClass.ReadOnly = true;
            this.txtLNClass.Location = new System.Drawing.Point(215, 27);
            this.txtLNClass.Size = new System.Drawing.Size(80, 22);
            this.txtPrefix.Location = new System.Drawing.Point(305, 27);
            this.txtPrefix.MaxLength = 7;
            this.txtPrefix.Size = new System.Drawing.Size(80, 22);
            this.txtInst.Location = new System.Drawing.Point(395, 27);
            this.txtInst.MaxLength = 3;
            this.txtInst.Size = new System.Drawing.Size(80, 22);
            this.button1.Location = new System.Drawing.Point(30, 62);
            this.button1.Size = new System.Drawing.Size(107, 28);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.ClientSize = new System.Drawing.Size(500, 98);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbLNType);
            this.Controls.Add(this.txtLNClass);
            this.Controls.Add(this.txtPrefix);
            this.Controls.Add(this.txtInst);
            this.Controls.Add(this.button1);
            this.Load += new System.EventHandler(this.LNWizard_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Event Handlers
        private void LNWizard_Load(object sender, System.EventArgs e)
        {
            XmlDocument xDtts = new XmlDocument();
            xDtts.LoadXml(((IEDTreeNode)this._myLDTreeNode.Parent).DataTypeTemplates);
            dt = new DataTable("LN Type");
            dt.Columns.Add("type");
            dt.Columns.Add("lnClass");
            foreach (XmlElement lNodeType in xDtts.GetElementsByTagName("LNodeType"))
            {
                // an LD holds one LLN0 only
                if (lNodeType.GetAttribute("lnClass") != "LLN0")
                {
                    DataRow newType = dt.NewRow();
                    newType["type"] = lNodeType.GetAttribute("id");
                    newType["lnClass"] = lNodeType.GetAttribute("lnClass");
                    dt.Rows.Add(newType);
                }
            }
            this.cmbLNType.DataSource = dt;
            this.cmbLNType.DisplayMember = "type";
            this.cmbLNType.ValueMember = "type";
            // Called directly so the class box matches the row shown first; with an empty table
            // SelectedItem is null and the box stays empty.
            this.cmbLNType_SelectedIndexChanged(this.cmbLNType, new EventArgs());
        }

        private void cmbLNType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (cmbLNType.SelectedItem != null)
            {
                // The items are DataRowViews because the combo box is bound to a DataTable.
                txtLNClass.Text = ((DataRowView)cmbLNType.SelectedItem)["lnClass"].ToString();
            }
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            string prefix = txtPrefix.Text.Trim();
            string inst = txtInst.Text.Trim();
            try
            {
                // Only letters, digits and '_' are allowed, and an empty prefix passes: "Q_1"
                // passes, "Q-1" throws.
                for (int i = 0; i < prefix.Length; i++)
                {
                    if (!char.IsLetterOrDigit(prefix[i]) && prefix[i] != '_')
                    {
                        throw new Exception(Caption + GetStringFromResourceFile("LNWizard_LNWizard_MS_ES_6"));
                    }
                }
                int iInst;
                // The instance must parse as a non-negative integer, but the text is what gets
                // stored and compared, so "1" and "01" both pass and count as different instances.
                if (!int.TryParse(inst, out iInst) || iInst < 0)
                {
                    throw new Exception(Caption + GetStringFromResourceFile("LNWizard_LNWizard_MS_ES_7"));
                }
                // Only direct children of the LD are checked, and the as-cast skips nodes that are
                // not LN nodes.
                foreach (TreeNode node in this._myLDTreeNode.Nodes)
                {
                    LNTreeNode lnNode = node as LNTreeNode;
                    if (lnNode != null && lnNode.Prefix == prefix && lnNode.LNClass == txtLNClass.Text && lnNode.Inst == inst)
                    {
                        throw new Exception(Caption + GetStringFromResourceFile("LNWizard_LNWizard_MS_ES_8"));
                    }
                }
                AddLN(cmbLNType.SelectedValue.ToString(), txtLNClass.Text, prefix, inst, this._myLDTreeNode);
            }
            catch (Exception myEx)
            {
                // Each failed check ends here with its message (Caption plus resource text), and
                // no node is added.
                this._sclToolMsgBox.SCLToolErrorMessage(myEx.Message);
            }
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// This function is to create a new LN node of the given LN type and add it to the LDTreeNode
        /// </summary>
        public void AddLN(string lnType, string lnClass, string prefix, string inst, LDTreeNode ldNode)
        {
            LNTreeNode newLNTreeNode = new LNTreeNode();
            // The text joins the three parts, e.g. prefix "Q", class "XCBR", inst "1" give
            // "QXCBR1".
            newLNTreeNode.Text = prefix + lnClass + inst;
            newLNTreeNode.Caption = prefix + lnClass + inst;
            newLNTreeNode.LNClass = lnClass;
            newLNTreeNode.LNType = lnType;
            newLNTreeNode.Prefix = prefix;
            newLNTreeNode.Inst = inst;
            newLNTreeNode.ContentDockManager = ldNode.ContentDockManager;
            newLNTreeNode.DOWizardEvent += new TreeNodeEventHandler(newLNTreeNode_DOWizardEvent);
            ldNode.Nodes.Add(newLNTreeNode);
            // TreeView is only set once the node is in a tree, so this has to come after
            // Nodes.Add.
            newLNTreeNode.TreeView.Focus();
            newLNTreeNode.TreeView.SelectedNode = newLNTreeNode;
        }

        public void Exit()
        {
            Dispose();
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Launch the DO Wizard of the new LN
        /// </summary>
        private void newLNTreeNode_DOWizardEvent(object sender, EventArgs myArgs)
        {
            LNTreeNode lnTreeNode = (LNTreeNode)sender;
            // Without a dock manager there is nowhere to show the wizard.
            if (lnTreeNode.ContentDockManager == null) return;
            string curCaption = lnTreeNode.Text + " : DO Wizard";
            // A DO wizard is found by its caption, so each LN text has at most one such window; an
            // open one is brought forward.
            foreach (Content existingContent in lnTreeNode.ContentDockManager.Contents)
            {
                if (existingContent.Text == curCaption)
                {
                    existingContent.Activate();
                    return;
                }
            }
            DOWizard.DOWizard doWizard = new DOWizard.DOWizard();
            doWizard.Text = curCaption;
            doWizard.MyLNTreeNode = lnTreeNode;
            doWizard.Visible = true;
            doWizard.DockManager = lnTreeNode.ContentDockManager;
            // shown as the DO wizard shows its DOI editor: with the first tool window
            doWizard.ContentWindow = lnTreeNode.ContentDockManager.Contents[0].ContentWindow;
        }

        /// <summary>
        /// The argument goes unused; the texts follow LHClass.cul through
        /// GetStringFromResourceFile.
        /// </summary>
        private void AdjustCulture(System.Globalization.CultureInfo cultName)
        {
            button1.Text = GetStringFromResourceFile("LNWizard_LNWizard_CT_BT_1");
            label1.Text = GetStringFromResourceFile("LNWizard_LNWizard_CT_LT_2");
            label2.Text = GetStringFromResourceFile("LNWizard_LNWizard_CT_LT_3");
            label3.Text = GetStringFromResourceFile("LNWizard_LNWizard_CT_LT_4");
            label4.Text = GetStringFromResourceFile("LNWizard_LNWizard_CT_LT_5");
        }

        /// <summary>
        /// Builds the base name from the current culture, e.g. "LNWizard.LNWizardResources-it-IT",
        /// creating and releasing a new ResourceManager on each call.
        /// </summary>
        private string GetStringFromResourceFile(string id)
        {
            System.Resources.ResourceManager rMan =
                new System.Resources.ResourceManager("LNWizard.LNWizardResources-" + LHClass.cul.Name, typeof(LNWizard).Assembly);
            string captionValue = rMan.GetString(id);
            rMan.ReleaseAllResources();
            return captionValue;
        }
        #endregion
    }
}
