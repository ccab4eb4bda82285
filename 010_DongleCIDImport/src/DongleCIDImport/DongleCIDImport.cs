using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using DockManager = WeifenLuo.WinFormsUI.DockManager;
using Content = WeifenLuo.WinFormsUI.Content;
using ContentWindow = WeifenLuo.WinFormsUI.ContentWindow;
using DRAVEVIO.SCLTool.Utilities;
using DRAVEVIO.SCLTool.TreeNodes;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Drawing;

namespace DongleCIDImport
{
    /// <summary>
    /// Summary description for DongleCIDImport.
    /// </summary>
    public partial class DongleCIDImport : Content
    {
        /// <summary>
        /// Instance name of the logical device chosen for import; button2_Click sets it to the
        /// first LDevice whose inst is not LD0, and comboBox1_SelectedIndexChanged overwrites it
        /// with the selected item.
        /// </summary>
        private string _sLdToImport = string.Empty;
        /// <summary>
        /// Set by ReadFile to the selected file's name without its folder, e.g. "Bay1.cid" for a
        /// file picked as C:\Projects\Bay1.cid.
        /// </summary>
        public string FileName = string.Empty;
        /// <summary>
        /// SCL namespace URI; it is bound to the prefix "scl" for XPath queries and spliced in as
        /// the default namespace of template report controls in nsoLN_DataSetWizardEvent.
        /// </summary>
        private const string _strNs = @"http://www.iec.ch/61850/2003/SCL";
        /// <summary>
        /// Created by ImportCID over the imported document's name table, with the scl prefix bound
        /// to _strNs.
        /// </summary>
        private XmlNamespaceManager _nsm;
        /// <summary>
        /// Document loaded by ReadFile in button2_Click; button1_Click passes the same instance to
        /// ImportCID again, and ReturnToInitializedState clears it.
        /// </summary>
        private XmlDocument _doc;
        /// <summary>
        /// First DataTypeTemplates element of the imported document; CreateDO,
        /// VerifyLdContentBeforeUpdate and ConvertFcDoDataToFcDaData each load a fresh XmlDocument
        /// from its OuterXml, so their lookups work on copies and not on this element.
        /// </summary>
        private XmlElement _xDataTypeTemplates;
        private bool _bIsDescriptorTool = true;
        /// <summary>
        /// When true, CreateLD skips collecting DataSet elements under the LD0 LLN0; in this file
        /// only ReturnToInitializedState writes it, resetting it to false.
        /// </summary>
        private bool _bDataSetAdded;
        /// <summary>
        /// When true, CreateLD skips collecting ReportControl elements under the LD0 LLN0; reset to
        /// false by ReturnToInitializedState.
        /// </summary>
        private bool _bRCBAdded;
        /// <summary>
        /// When true, CreateLD skips collecting GSEControl elements under the LD0 LLN0; reset to
        /// false by ReturnToInitializedState.
        /// </summary>
        private bool _bGSEAdded;
        /// <summary>
        /// Newline-separated list of "LN DO" entries built by CreateDO for data objects whose
        /// markup lacks their CDC; a non-empty value keeps the form open and shows the list in
        /// textBox1.
        /// </summary>
        private string _sNotImportedDOs = string.Empty;
        /// <summary>
        /// Upper-cased last three characters of the chosen path, such as "CID" or "ICD"; ReadFile
        /// sets it, ImportCID derives it again from the document's BaseURI, and both the IED node's
        /// ImportedFileType and SetReportEnabledProperties depend on it.
        /// </summary>
        private string _selectedFileType = string.Empty;

        // Dongle CID file
        private bool _bCIDFileFromDongle;
        /// <summary>
        /// Shows the error dialogs for exceptions caught in button2_Click and ActivateContent, and
        /// the warning raised by CheckDataSetSize.
        /// </summary>
        SCLToolException _sclToolMsgBox = new SCLToolException();
        /// <summary>
        /// Filled by CreateLD with the IED name mapped to "LD0"; Hashtable.Add throws
        /// ArgumentException if the same IED name is added twice on one instance of this form.
        /// </summary>
        Hashtable _htLDName = new Hashtable();
        /// <summary>
        /// Set in ImportCID to the IED-level Private elements that go to the function-block
        /// description, wrapped in a Privates root. Because ImportCID calls CreateLD before it
        /// assigns this field, VerifyLdContentBeforeUpdate only sees a value left by an earlier
        /// import on the same instance.
        /// </summary>
        string _strLDCID = string.Empty;

        /// <summary>
        /// Collects the UpdateRptId handler of every report control CreateRCB creates; ImportCID
        /// copies its updateRptId delegate to the new IED node and then clears the field, and the
        /// dataset wizard points it at an existing IED's properties so a new report control
        /// subscribes there directly.
        /// </summary>
        IEDProperties _tempIEDProperties;
        /// <summary>
        /// Supplies the assembly folder from which ReadFile, CreateTreeViewImageList and the
        /// dataset wizard build their file paths.
        /// </summary>
        CurrentAssembly _currentAssembly = new CurrentAssembly();

        /// <summary>
        /// Import button; InitializeComponent creates it hidden and disabled, so in the layout
        /// shown the whole import runs from button2_Click.
        /// </summary>
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBox1;
        /// <summary>
        /// Advanced by 5 for each logical node in CreateLN; with the default Maximum of 100 it is
        /// full after 20 logical nodes, and further increments are clamped at the maximum.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button button2;
        /// <summary>
        /// Hidden drop-down list; picking an item stores it in _sLdToImport.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;

        /// <summary>
        /// Builds the controls, then registers AdjustCulture on LHClass.delDongleCIDImport by plain
        /// assignment, which replaces any delegate registered there by an earlier form.
        /// </summary>
        public DongleCIDImport()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            LHClass.delDongleCIDImport = AdjustCulture;
            // Invoked at once with the current culture so the captions set by InitializeComponent
            // are replaced with localized strings before the form is shown.
            LHClass.delDongleCIDImport.Invoke(LHClass.cul);
        }

        /// <summary>
        /// Designer layout: a button to select the file, a hidden combo box and import button on
        /// top, a progress bar, and a multiline text box anchored on all sides that later shows the
        /// list of data objects that were not imported.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DongleCIDImport));
            this.button1 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.button2 = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.AutoSize = true;
            this.button1.Enabled = false;
            this.button1.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(254, 8);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(86, 28);
            this.button1.TabIndex = 0;
            this.button1.Text = "Import CID";
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(0, 88);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(349, 200);
            this.textBox1.TabIndex = 1;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(0, 64);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(362, 13);
            this.progressBar1.TabIndex = 2;
            // 
            // button2
            // 
            this.button2.AutoSize = true;
            this.button2.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button2.Location = new System.Drawing.Point(8, 8);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(102, 26);
            this.button2.TabIndex = 3;
            this.button2.Text = "Select SCL File";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBox1.Location = new System.Drawing.Point(127, 8);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(121, 23);
            this.comboBox1.TabIndex = 4;
            this.comboBox1.Visible = false;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // DongleCIDImport
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.ClientSize = new System.Drawing.Size(352, 286);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Text = "SCL Import";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region IContent Members
        /// <summary>
        /// Always false: this content does not claim exclusive use of the docking area.
        /// </summary>
        public bool IsExclusive
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Fixed caption "CID Import", which differs from the Name and window text "SCL Import".
        /// </summary>
        public string Caption
        {
            get
            {
                return "CID Import";
            }
        }

        /// <summary>
        /// Declared without override, so it hides the inherited Control.Name only when accessed
        /// through this type; code holding a Control or Form reference reads the inherited property
        /// instead.
        /// </summary>
        public string Name
        {
            get
            {
                return "SCL Import";
            }
        }

        /// <summary>
        /// Empty: the form keeps nothing that needs releasing when the host exits it.
        /// </summary>
        public void Exit()
        {
        }
        #endregion

        #region ReadFile
        /// <summary>
        /// Shows the open-file dialog, starting in the folder recorded in Folderpath.xml when that
        /// folder exists, and returns the loaded document; on cancel it closes the whole form and
        /// returns null.
        /// </summary>
        private XmlDocument ReadFile()
        {
            //1. Prepare for Open File Dialog

            openFileDialog1.Filter = "SCL Files (*.ICD; *.CID)|*.ICD; *.CID; *.icd; *.cid;";

            // Selects the only filter entry; RestoreDirectory puts the process working directory
            // back after the dialog closes.
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            string sFolderPath = string.Empty;
            // The settings folder is <assembly folder>\ApplicationFolders\GUIData.
            string sFolderPathFile = _currentAssembly.GetCurrentAssemblyPath();

            sFolderPathFile += "\\ApplicationFolders\\GUIData";

            //CHECK TO SEE IF sFolderPathFile is an existing directory
            if (System.IO.Directory.Exists(sFolderPathFile))
            {
                System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(sFolderPathFile);
                System.IO.FileInfo[] fileInfo = dirInfo.GetFiles("*.xml");
                // Folderpath.xml is only looked for when GUIData holds at least one .xml file.
                if (fileInfo.Length > 0)
                {
                    sFolderPathFile += "\\Folderpath.xml";
                    // check for existing FolderPath.xml
                    if (System.IO.File.Exists(sFolderPathFile))
                    {
                        System.Xml.XPath.XPathDocument xpdoc = new System.Xml.XPath.XPathDocument(sFolderPathFile);
                        System.Xml.XPath.XPathNavigator xpnav = xpdoc.CreateNavigator();
                        System.Xml.XPath.XPathNodeIterator xpIter = xpnav.Select("//FolderPath");
                        // Every FolderPath element is visited, so the Path attribute of the last
                        // one wins; if it lacks Path, GetAttribute returns an empty string,
                        // Directory.Exists then returns false and the dialog keeps its own start
                        // folder.
                        while (xpIter.MoveNext())
                        {
                            xpnav = xpIter.Current;
                            sFolderPath = xpnav.GetAttribute("Path", "");
                        }

                        //check if the directory exists
                        if (System.IO.Directory.Exists(sFolderPath))
                        {
                            openFileDialog1.InitialDirectory = sFolderPath;
                        }
                    }
                }
            }

            // Only an OK result proceeds; any other result falls through to Close and returns
            // null.
            if (openFileDialog1.ShowDialog() == DialogResult.OK) //Show the Dialog
                if (openFileDialog1.OpenFile() != null)//Confirm that a file has been selected 
                {//Start Processing and Reading
                    XmlDocument myXmlDocument = new XmlDocument();
                    // With no resolver, external DTDs or entities referenced by the file are not
                    // fetched while loading.
                    myXmlDocument.XmlResolver = null;
                    // The extension is taken as the last three characters upper-cased, e.g.
                    // "C:\Data\Bay1.cid" gives "CID".
                    _selectedFileType = openFileDialog1.FileName.Substring(openFileDialog1.FileName.Length - 3).ToUpper();
                    myXmlDocument.Load(openFileDialog1.FileName);

                    // remove the read only attribute of the file
                    string filepath = openFileDialog1.FileName;
                    System.IO.FileInfo fileInfo = new FileInfo(filepath);
                    // Setting Normal replaces every attribute flag of the file, clearing hidden or
                    // archive flags as well as read-only.
                    fileInfo.Attributes = FileAttributes.Normal;
                    filepath = fileInfo.Name;
                    FileName = fileInfo.Name;
                    return myXmlDocument;
                }

            // Reached on cancel, so cancelling the dialog closes the import window itself.
            Close();

            return null; //Return unsuccessfully
        }
        #endregion

        #region ImportCID
        /// <summary>
        /// Builds the IED tree node from the loaded document and attaches it to the docked tree;
        /// called from button2_Click and button1_Click. It throws when the header names another
        /// tool, and on missing elements it relies on, such as DataTypeTemplates, an IED with an
        /// LN0 in each LDevice, or at least four IED Private elements.
        /// </summary>
        public void ImportCID(XmlDocument doc)
        {
            // If the Importing CID file is from dongle, we should import all the nodes.
            // else take into LD for import
            if (doc != null)
            {
                // check if the CID file is from dongle to import all LD else import only one LD
                // check for version and ToolID from CID File

                XmlNode headerNode = doc.GetElementsByTagName("Header")[0];
                // Without a Header element the tool-ID check is skipped and the import goes on.
                if (headerNode != null)
                {
                    // The id attribute is required here: a Header without it throws
                    // NullReferenceException. The value is stored globally in
                    // SCLToolConstants.ImportedCIDID.
                    SCLToolConstants.ImportedCIDID = headerNode.Attributes.GetNamedItem("id").Value;
                    XmlNode nToolID = headerNode.Attributes.GetNamedItem("toolID");
                    XmlNode nVersion = headerNode.Attributes.GetNamedItem("version");
                    // The tool ID is only checked when both toolID and version exist; a header
                    // lacking either passes without setting _bCIDFileFromDongle.
                    if ((nToolID != null) && (nVersion != null))
                    {

                        // StartsWith is case-sensitive, so a tool ID that differs only in letter
                        // case from the expected prefix is rejected.
                        if (nToolID.InnerText.StartsWith("REF542plus SCL Tool"))
                        {
                            _bCIDFileFromDongle = true;
                        }
                        else
                        {
                            string message = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_MS_ES_8");//"The file selected for import is not a valid CID file. \nKindly select a valid CID file to Import";                            
                            throw new Exception(message);
                        }
                    }
                }
                // Fills ClientConverter.allvalues with client IED names before the tree is built;
                // the dataset wizard later copies those names into ClientLN elements.
                IEDName(doc);

                // Chck for the type of file Import. ICD or CID

                string fileName = string.Empty;
                fileName = doc.BaseURI;
                if (fileName != null && fileName != string.Empty)
                {
                    _selectedFileType = fileName.Substring(fileName.Length - 3).ToUpper();
                }
            }

            string sIDEName = string.Empty;

            // Each LDevice whose inst is "LD1" overwrites the name, so the last one wins; with
            // none, the IED node starts with empty text until CreateLD sets it from another
            // device's desc.
            XmlNodeList xnLDevices = doc.DocumentElement.GetElementsByTagName("LDevice");
            int i;

            if (xnLDevices.Count > 0)
            {
                for (i = 0; i < xnLDevices.Count; i++)
                {
                    // Every LDevice must carry inst, and an LD1 device must carry desc, or the
                    // attribute read throws NullReferenceException.
                    if (xnLDevices[i].Attributes["inst"].Value == "LD1")
                    {
                        sIDEName = xnLDevices[i].Attributes["desc"].Value;
                        SCLToolConstants.DeviceReferenceInCID = xnLDevices[i].Attributes["desc"].Value;
                    }                    
                    
                }
            }

            //IED Nodes creation
            IEDTreeNode iedNode = new IEDTreeNode();


            // The IED node's text and caption come from the LD1 description; CreateLD later
            // overwrites both with the desc of any LDevice that is not LD0.
            iedNode.Text = sIDEName;
            ((IEDProperties)iedNode.NodeProperties).IEDDesc = sIDEName;
            iedNode.Caption = sIDEName;
            // Passes the host's dock manager so the nodes can open their editors as docked
            // content.
            iedNode.ContentDockManager = DockManager;

            iedNode.ImportedFileType = _selectedFileType;

            XmlElement nSCL = doc.DocumentElement;
            XmlElement eDataTypeTemplates = (XmlElement)nSCL.GetElementsByTagName("DataTypeTemplates").Item(0);
            XmlNodeList eGSE = nSCL.GetElementsByTagName("GSE");
            XmlDocument localDoc = new XmlDocument();
            {
                // Must be assigned before CreateLD, because CreateDO reloads the templates from
                // this field; a document without DataTypeTemplates fails on the next line with
                // NullReferenceException.
                _xDataTypeTemplates = (XmlElement)nSCL.GetElementsByTagName("DataTypeTemplates").Item(0);

                iedNode.DataTypeTemplates = _xDataTypeTemplates.OuterXml;

                _nsm = new XmlNamespaceManager(doc.NameTable);
                _nsm.AddNamespace("scl", _strNs);


                XmlNodeList xnIED = doc.DocumentElement.GetElementsByTagName("IED");
                // The IED name comes from the first IED element even when the IED selected below
                // is a later one.
                iedNode.IEDName = ((XmlElement)xnIED[0]).GetAttribute("name");

                XmlNode xIED = null;

                // Picks the first IED whose type is not "SNPTClock"; an IED without a type
                // attribute throws, and if every IED has that type xIED stays null and CreateLD
                // fails on it.
                foreach (XmlNode xNode in xnIED)
                {
                    if (xNode.Attributes.GetNamedItem("type").Value.ToString() != "SNPTClock")
                    {
                        xIED = xNode;
                        string strIEDName = ((XmlElement)xNode).GetAttribute("type");
                        break;
                    }
                }

                // Used to look at the first child of the root SCL element for tool-specific header
                // data.
                XmlNodeList xnTypeOfFile = doc.GetElementsByTagName("SCL");

                //get the sld header info data
                if (xnTypeOfFile[0].FirstChild.Name == "Private")
                {
                    // XmlDocument drops insignificant whitespace by default, so FirstChild is the
                    // first element or comment under SCL, not a whitespace node.
                    iedNode.SLDHeaderInfo = xnTypeOfFile[0].FirstChild.OuterXml;
                }

                // Builds the logical device subtrees under the IED node; via CreateLN it also
                // removes DataSet, ReportControl and DOI children from every LN of this IED in the
                // loaded document.
                CreateLD(xIED, eGSE, iedNode);

                localDoc = new XmlDocument();

                // GetElementsByTagName returns Private elements at any depth; only those whose
                // parent is the IED itself are sorted below.
                XmlNodeList eeIED = ((XmlElement)xIED).GetElementsByTagName("Private");
                if (eeIED.Count > 0)
                {
                    string strSCL = string.Empty;
                    string strFBDescription = string.Empty;

                    foreach (XmlNode xx in eeIED)
                    {
                        if (xx.ParentNode.LocalName == "IED")
                        {
                            bool bPrivateScale = false;
                            // Sorts each IED-level Private by its type attribute: the object type
                            // name (as a renamed copy), function-block and function-list
                            // descriptions and any unknown type go to strFBDescription, while AE
                            // classes and the scale table go to strSCL.
                            switch (xx.Attributes.GetNamedItem("type").InnerText)
                            {
                                case "DRAVEVIO_PCMObjectTypeName":
                                    {   // test cases 430422
                                        // A deep clone is renamed so the type attribute of the
                                        // element in the loaded document stays unchanged.
                                        XmlNode xMyNode = xx.CloneNode(true);
                                        xMyNode.Attributes.GetNamedItem("type").InnerText = "DRAVEVIO_OriginalPCMObjectTypeName";
                                        strFBDescription += xMyNode.OuterXml;
                                    }
                                    break;
                                case "DRAVEVIO_CommonSA_FBDescription":
                                    strFBDescription += xx.OuterXml; break;
                                case "DRAVEVIO_CommonSA_FunctionListDescriptions":
                                    strFBDescription += xx.OuterXml; break;
                                case "DRAVEVIO_CommonSA_AEClasses": strSCL += xx.OuterXml; break;
                                case "Scales_for_the_type_conversion": bPrivateScale = true;
                                    strSCL += xx.OuterXml; //adding the below changes as strSCL to concider the sceale info
                                    AddScaleToTree(xx);
                                    break;
                                default:
                                    strFBDescription += xx.OuterXml; break;
                            }
                            // A type that merely contains "Scale" but is not the exact scale case
                            // was already added to strFBDescription by the default case, and is
                            // appended to strSCL as well, e.g. a type "Scale_X" ends up in both
                            // strings.
                            if (xx.Attributes.GetNamedItem("type").InnerText.IndexOf("Scale") != -1)
                            {
                                if (!bPrivateScale)
                                    strSCL += xx.OuterXml;	// assumed that there is only one scale 
                            }
                        }
                        // Reloaded for each Private element, so after the loop localDoc holds only
                        // the last one; it is replaced below when there is a function-block
                        // description.
                        localDoc.LoadXml(xx.OuterXml);
                    }

                    iedNode.PrivateSCL = "<Privates>" + strSCL + "</Privates>";
                    iedNode.PrivateSCL = strSCL;

                    if (strFBDescription != "")
                    {
                        bool Flag = false;

                        XmlDocument processingNodeDocument = new XmlDocument();
                        // Wrapping the fragments in a single Privates root lets LoadXml accept
                        // several sibling Private elements.
                        localDoc.LoadXml("<Privates>" + strFBDescription + "</Privates>");
                        foreach (XmlNode xChildNode in localDoc.GetElementsByTagName("Private"))
                        {
                            XmlNode imported = processingNodeDocument.ImportNode(xChildNode, true);
                        }


                        if (!Flag)
                        {
                            // This is where _strLDCID gets its value, after CreateLD has already
                            // run for this import.
                            _strLDCID = "<Privates>" + strFBDescription + "</Privates>";
                        }
                    }

                    // The first four Private descendants of the first IED are taken by position,
                    // not by type: SCL privates, FB description, function list descriptions and
                    // scales; with fewer than four, the cast yields null and OuterXml throws
                    // NullReferenceException.
                    if (doc.GetElementsByTagName("Private").Count > 0)
                    {
                        XmlElement xIEDElement = (XmlElement)doc.GetElementsByTagName("IED")[0];
                        XmlElement xSCLElement = (XmlElement)xIEDElement.GetElementsByTagName("Private")[0];
                        iedNode.PrivateSCL = xSCLElement.OuterXml;
                        xSCLElement = (XmlElement)xIEDElement.GetElementsByTagName("Private")[1];
                        iedNode.PrivateFBDescription = xSCLElement.OuterXml;
                        xSCLElement = (XmlElement)xIEDElement.GetElementsByTagName("Private")[2];
                        iedNode.PrivateFunctionListDescriptions = xSCLElement.OuterXml;
                        xSCLElement = (XmlElement)xIEDElement.GetElementsByTagName("Private")[3];
                        iedNode.PrivateScalesfortypeconversion = xSCLElement.OuterXml;
                    }

                    // Only the first Services element of the first IED is kept.
                    if (doc.GetElementsByTagName("Services").Count > 0)
                    {
                        XmlElement xIEDElement = (XmlElement)doc.GetElementsByTagName("IED")[0];
                        XmlElement xSCLElement = (XmlElement)xIEDElement.GetElementsByTagName("Services")[0];
                        iedNode.ServicesSCL = xSCLElement.OuterXml;

                    }

                    // Authentication is taken from the first Server of the first IED; an
                    // Authentication element elsewhere with no Server under that IED makes the
                    // lookup throw.
                    if (doc.GetElementsByTagName("Authentication").Count > 0)
                    {
                        XmlElement xIEDElement = (XmlElement)doc.GetElementsByTagName("IED")[0];
                        XmlElement xSCLElement = (XmlElement)xIEDElement.GetElementsByTagName("Server")[0];
                        xSCLElement = (XmlElement)xSCLElement.GetElementsByTagName("Authentication")[0];
                        iedNode.ServicesAuthentication = xSCLElement.OuterXml;
                    }
                    //Others IED
                    XmlNodeList xOtherIEDNodeList = doc.GetElementsByTagName("IED");
                    // Every IED whose type is not the fixed device type is appended as markup to
                    // OtherIEDSCL, so client and server IEDs travel with the node; an IED lacking
                    // type throws here.
                    for (i = 0; i < xOtherIEDNodeList.Count; i++)
                    {
                        if (xOtherIEDNodeList[i].Attributes["type"].Value != "REF542Plus")
                        {
                            iedNode.OtherIEDSCL += xOtherIEDNodeList[i].OuterXml;
                        }
                    }

                    //SubstationSCL
                    if (doc.GetElementsByTagName("Substation").Count > 0)
                    {
                        // The first Substation is stored whole; the properties below read it by
                        // position and expect a VoltageLevel whose first child holds a text value
                        // (the voltage) and whose second child is the bay carrying name.
                        XmlElement xelemSubstation = (XmlElement)doc.GetElementsByTagName("Substation")[0];
                        XmlNodeList xlstLNode = xelemSubstation.GetElementsByTagName("LNode");
                        iedNode.SubstationSCL = xelemSubstation.OuterXml;
                        ((IEDProperties)iedNode.NodeProperties).Substation_Name = xelemSubstation.GetAttribute("name");
                        ((IEDProperties)iedNode.NodeProperties).Voltage_Level_Designation = xelemSubstation["VoltageLevel"].GetAttribute("name");
                        ((IEDProperties)iedNode.NodeProperties).Voltage_Level_Value = xelemSubstation["VoltageLevel"].ChildNodes[0].ChildNodes[0].Value;
                        ((IEDProperties)iedNode.NodeProperties).Bay_Designation = xelemSubstation["VoltageLevel"].ChildNodes[1].Attributes["name"].Value;

                        //CommunicationSCL
                        if (doc.GetElementsByTagName("Communication").Count > 0)
                        {
                            // Communication is only read when a Substation exists, because this
                            // block sits inside the Substation branch.
                            XmlElement xelemCommunication = (XmlElement)doc.GetElementsByTagName("Communication")[0];
                            iedNode.CommunicationSCL = xelemCommunication.OuterXml;
                            //The following are added to check wether the Tool can add report client into IED
                            XmlNodeList xnl = doc.GetElementsByTagName("ConnectedAP");
                            if (xnl.Count > 0)
                            {
                                foreach (XmlNode node in xnl)
                                {
                                    //added the following to avoid clientprofile tool from adding report client in CID.
                                    //if satisfies the condition, it must be clientprofile and not descriptor tool
                                    if (node.Attributes["apName"].Value.ToString() == "S1" && node.Attributes["iedName"].Value.ToString() == "Dummy")
                                    {
                                        // A ConnectedAP with apName "S1" and iedName "Dummy" marks
                                        // the shared client communication node as added and copies
                                        // its IP, subnet and gateway from the P children of its
                                        // first child, which is expected to be the Address
                                        // element.
                                        Client5CommNode ibClClientComNode = Client5CommNode.GetInnstance();
                                        ibClClientComNode.IsAdded = true;

                                        foreach (XmlNode childNode in node.ChildNodes[0].ChildNodes)
                                        {
                                            if (childNode.Attributes["type"].Value == "IP")
                                            {
                                                ibClClientComNode.IPAddr = childNode.InnerText.ToString();
                                            }
                                            else if (childNode.Attributes["type"].Value == "IP-SUBNET")
                                            {
                                                ibClClientComNode.IPSubnetAddr = childNode.InnerText.ToString();
                                            }
                                            else if (childNode.Attributes["type"].Value == "IP-GATEWAY")
                                            {
                                                ibClClientComNode.IPGatewayAddr = childNode.InnerText.ToString();
                                            }
                                        }
                                    }

                                }
                            }
                            // Second pass over all ConnectedAP elements: the access point name
                            // selects device settings and the IED name selects single-value
                            // settings.
                            XmlNodeList xnlConnectedAPNode = doc.GetElementsByTagName("ConnectedAP");
                            foreach (XmlNode xnConnectedAPNode in xnlConnectedAPNode)
                            {
                                XmlElement xelemConnectedAPNode = (XmlElement)xnConnectedAPNode;

                                string sIEDName = xelemConnectedAPNode.GetAttribute("iedName");
                                ((IEDProperties)iedNode.NodeProperties).IEDName = iedNode.IEDName;
                                string sApName = xelemConnectedAPNode.GetAttribute("apName");
                                // Only apName "LD0" is handled; its P elements give IP and subnet,
                                // and its Private elements give time-zone and daylight-saving
                                // settings.
                                switch (sApName)
                                {

                                    case "LD0":
                                        {
                                            // A copy in its own document keeps
                                            // GetElementsByTagName limited to this ConnectedAP.
                                            XmlDocument localCommDoc = new XmlDocument();
                                            localCommDoc.LoadXml(xelemConnectedAPNode.OuterXml);
                                            XmlNodeList ltstP = localCommDoc.GetElementsByTagName("P");
                                            foreach (XmlNode xnP in ltstP)
                                            {
                                                XmlElement xelemP = (XmlElement)xnP;
                                                if (xelemP.HasAttribute("type") && xelemP.GetAttribute("type") == "IP")
                                                {
                                                    ((IEDProperties)iedNode.NodeProperties).IPAddress = xelemP.InnerText;
                                                }
                                                else if (xelemP.HasAttribute("type") && xelemP.GetAttribute("type") == "IP-SUBNET")
                                                {
                                                    ((IEDProperties)iedNode.NodeProperties).SubNetMask = xelemP.InnerText;
                                                }
                                                // The Private scan sits inside the P loop, so it
                                                // runs once per P element and assigns the same
                                                // values each time.
                                                localDoc = new XmlDocument();
                                                localDoc.LoadXml(xelemConnectedAPNode.OuterXml);
                                                XmlNodeList lstPrivate = localDoc.GetElementsByTagName("Private");
                                                foreach (XmlNode xnPrivate in lstPrivate)
                                                {
                                                    XmlElement xelemPrivate = (XmlElement)xnPrivate;
                                                    // Each recognised Private type fills one
                                                    // IEDProperties field with its text; types are
                                                    // matched exactly and case-sensitively.
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "TimeZoneCorrection")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).TimeZoneCorrection = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "DstCorrection")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).DSTCorrection = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "StartOfDSTwDay")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).StartOfDSTWeekDay = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "StartOfDSTmDay")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).StartOfDSTMonthDay = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "StartOfDSTmonth")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).StartOfDSTMonth = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "StartOfDSThour")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).StartOfDSTHour = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "StartOfDSTmin")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).StartOfDSTMinute = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "StartOfDSTsec")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).StartOfDSTSecond = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "EndOfDSTwDay")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).EndOfDSTWeekDay = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "EndOfDSTmDay")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).EndOfDSTMonthDay = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "EndOfDSTmonth")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).EndOfDSTMonth = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "EndOfDSThour")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).EndOfDSTHour = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "EndOfDSTmin")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).EndOfDSTMinute = xelemPrivate.InnerText;
                                                    }
                                                    if (xelemPrivate.HasAttribute("type") && xelemPrivate.GetAttribute("type") == "EndOfDSTsec")
                                                    {
                                                        ((IEDProperties)iedNode.NodeProperties).EndOfDSTSecond = xelemPrivate.InnerText;
                                                        // Stops the scan at EndOfDSTsec, so time-zone
                                                        // Privates that come after it in document order are
                                                        // not read in that pass.
                                                        break;
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                }
                                // Here the iedName itself is a setting key and the element's
                                // InnerText carries the value.
                                switch (sIEDName)
                                {
                                    case "SNTPMode":
                                        ((IEDProperties)iedNode.NodeProperties).SNTPMode = xelemConnectedAPNode.InnerText; break;
                                    // The suppress flag is set to true only around the assignment
                                    // and reset to false right after, so it covers just this
                                    // import-time write.
                                    case "SNTPServerIP1":
                                        ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = true;
                                        ((IEDProperties)iedNode.NodeProperties).SNTPServer1 = xelemConnectedAPNode.InnerText;
                                        ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = false;
                                        break;
                                    case "SNTPServerIP2": ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = true;
                                        ((IEDProperties)iedNode.NodeProperties).SNTPServer2 = xelemConnectedAPNode.InnerText;
                                        ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = false;
                                        break;
                                    case "SNTPServerIP3": ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = true;
                                        ((IEDProperties)iedNode.NodeProperties).SNTPServer3 = xelemConnectedAPNode.InnerText;
                                        ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = false;
                                        break;
                                    case "SNTPServerIP4": ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = true;
                                        ((IEDProperties)iedNode.NodeProperties).SNTPServer4 = xelemConnectedAPNode.InnerText;
                                        ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = false;
                                        break;
                                    // Fills IP, subnet and gateway from the client1 entry with the
                                    // suppress flag held for the whole loop; these share fields
                                    // with the LD0 case, so whichever ConnectedAP comes later in
                                    // the document wins.
                                    case "client1":
                                        {
                                            XmlDocument xclientDocument = new XmlDocument();
                                            xclientDocument.LoadXml(xelemConnectedAPNode.OuterXml);
                                            XmlNodeList xclientNodeList = xclientDocument.GetElementsByTagName("P");
                                            ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = true;
                                            foreach (XmlNode xNode in xclientNodeList)
                                            {
                                                XmlElement MyElement = (XmlElement)xNode;
                                                if (MyElement.HasAttribute("type") && MyElement.GetAttribute("type") == "IP")
                                                {
                                                    ((IEDProperties)iedNode.NodeProperties).IPAddress = MyElement.InnerText;
                                                }
                                                if (MyElement.HasAttribute("type") && MyElement.GetAttribute("type") == "IP-SUBNET")
                                                {
                                                    ((IEDProperties)iedNode.NodeProperties).SubNetMask = MyElement.InnerText;
                                                }
                                                if (MyElement.HasAttribute("type") && MyElement.GetAttribute("type") == "IP-GATEWAY")
                                                {
                                                    ((IEDProperties)iedNode.NodeProperties).DefaultGateway = MyElement.InnerText;
                                                }
                                            }
                                            ((IEDProperties)iedNode.NodeProperties).SuppressValidationOnIPOnImport = false;
                                        break;}
                                }
                            }
                        }

                        //connectivity triplet start
                        Hashtable htLNode = new Hashtable();
                        // Keys built by CreateHTName for the bay's LNode and ConductingEquipment
                        // children; Hashtable.Add throws ArgumentException if two children give
                        // the same key.
                        Hashtable htEqp = new Hashtable();
                        XmlDocument xTmpBayElement = new XmlDocument();
                        xTmpBayElement.LoadXml(xelemSubstation.OuterXml);

                        XmlNamespaceManager nsm = new XmlNamespaceManager(doc.NameTable);
                        // An empty prefix only sets the manager's default namespace, while XPath
                        // 1.0 treats unprefixed names as namespace-less, which is why the queries
                        // spell out scl:.
                        nsm.AddNamespace("", _strNs);
                        nsm.AddNamespace("scl", _strNs);
                        nsm.AddNamespace("commonSA", "commonSA.dravevio.com");
                        // The first Bay of the first VoltageLevel of the first Substation in the
                        // loaded document.
                        XmlNode xnFullBay = doc.SelectSingleNode("/scl:SCL/scl:Substation/scl:VoltageLevel/scl:Bay", nsm);
                        if (xnFullBay != null && xnFullBay.ChildNodes.Count > 0)
                        {
                            foreach (XmlNode xChildNode in xnFullBay.ChildNodes)
                            {
                                if (xChildNode.Name == "LNode")
                                {
                                    // LNode keys, e.g. prefix "CB", class "XCBR", inst "1" and LD
                                    // "LD1" give "CBXCBR1LD1".
                                    htLNode.Add(CreateHTName(xChildNode, true), xChildNode);
                                }
                                else if (xChildNode.Name == "ConductingEquipment")
                                {
                                    htEqp.Add(CreateHTName(xChildNode, false), xChildNode);
                                }
                            }
                        }

                        // A separate copy of the substation is iterated so nodes can be inserted
                        // into the live substation without disturbing this loop; a Substation
                        // without VoltageLevel/Bay leaves localXmlNode null and the loop throws.
                        XmlDocument localXmlDoc = new XmlDocument();
                        localXmlDoc.LoadXml(xelemSubstation.OuterXml);
                        XmlNode localXmlNode = localXmlDoc.SelectSingleNode("/scl:Substation/scl:VoltageLevel/scl:Bay", nsm);

                        foreach (XmlNode xChildNode in localXmlNode.ChildNodes)
                        {
                            bool bShift = false;
                            XmlNode eToBeImported = null;
                            if (xChildNode.Name == "LNode")
                            {
                                // An LNode missing from the keys is prepended to the target node
                                // (bShift false), while missing equipment is appended (bShift
                                // true).
                                if (htLNode.ContainsKey(CreateHTName(xChildNode, true)) == false)
                                {
                                    eToBeImported = xChildNode;
                                    bShift = false;
                                }
                            }
                            else if (xChildNode.Name == "ConductingEquipment")
                            {
                                if (htEqp.ContainsKey(CreateHTName(xChildNode, false)) == false)
                                {
                                    eToBeImported = xChildNode;
                                    bShift = true;
                                }
                            }

                            if (eToBeImported != null)
                            {
                                // ImportNode copies the node into the loaded document so it can be
                                // inserted there.
                                XmlNode nodeToBeImported = doc.ImportNode(eToBeImported, true);
                                XmlNode testNode = xelemSubstation;
                                // The insertion target is the second child of the Substation's
                                // first child, e.g. with VoltageLevel children Voltage then Bay,
                                // it is the Bay.
                                testNode = xelemSubstation.ChildNodes[0].ChildNodes[1];
                                if (bShift)
                                {
                                    testNode.AppendChild(nodeToBeImported);
                                }
                                else
                                {
                                    testNode.PrependChild(nodeToBeImported);
                                }
                            }
                            else if (null == eToBeImported && xChildNode.Name == "ConductingEquipment")
                            {
                                // Equipment already present: the children of a fresh copy are
                                // moved into the first ConductingEquipment in the substation with
                                // the same name, or into the Substation itself if no name matches.
                                eToBeImported = xChildNode;
                                XmlNode nodeToBeImported = doc.ImportNode(eToBeImported, true);
                                XmlNode testNode = xelemSubstation;
                                foreach (XmlNode eqNode in ((XmlElement)testNode).GetElementsByTagName("ConductingEquipment"))
                                {
                                    if (eqNode.Attributes.GetNamedItem("name").Value.ToString() == xChildNode.Attributes.GetNamedItem("name").Value.ToString())
                                    {
                                        testNode = eqNode;
                                        break;
                                    }
                                }

                                XmlNodeList first = nodeToBeImported.ChildNodes;
                                // ChildNodes is live and AppendChild moves each node out of the
                                // copy, so taking the last child each time appends in reverse,
                                // e.g. children A, B, C are appended as C, B, A.
                                for (int j = first.Count; j > 0; j--)
                                {
                                    XmlNode childNodeToBeImported = first[j - 1];
                                    testNode.AppendChild(childNodeToBeImported);
                                }
                            }
                        }
                    }

                    // Hands over the report-ID handlers that CreateRCB attached while this import
                    // built its report controls.
                    if (_tempIEDProperties != null)
                    {
                        ((IEDProperties)iedNode.NodeProperties).updateRptId = _tempIEDProperties.updateRptId;
                    }
                    // Cleared so the next import or wizard call starts a new collection.
                    _tempIEDProperties = null;

                    // Only a file with the CID type keeps IsCID; an ICD file switches it off.
                    if (iedNode.ImportedFileType != "CID")
                    {
                        ((IEDProperties)iedNode.NodeProperties).IsCID = false;
                    }
                }

                // Attaches the finished IED node to the docked tree view.
                AddDockManager(iedNode);

                //show which DOs are not imported
                if (_sNotImportedDOs != "")
                {
                    // The localized heading is followed by the entries collected in
                    // _sNotImportedDOs.
                    string msgImport = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_MS_IM_6");//"Following DO(s) are not imported. \nReason:Individual DOs not supported"
                    textBox1.Text = msgImport + _sNotImportedDOs;
                }
            }
        }

        #endregion

        #region AddDockManager
        /// <summary>
        /// Adds the node under the first root of every TreeView among the controls of the first
        /// docked content; without a dock manager nothing is attached.
        /// </summary>
        private void AddDockManager(TreeNode treeNode)
        {
            if (DockManager != null)
            {
                // Add the node to tree
                Content iedContent = DockManager.Contents[0];
                // Contents[0] is expected to be the tree content; every TreeView found there
                // receives the node.
                for (int i = 0; i < iedContent.Controls.Count; i++)
                {
                    if (iedContent.Controls[i].GetType() == typeof(TreeView))
                    {
                        TreeView temptv = (TreeView)iedContent.Controls[i];

                        // Each call adds another ItemDrag subscription, so repeated imports into
                        // the same tree add the handler again.
                        temptv.ItemDrag += new ItemDragEventHandler(treeView1_ItemDrag);

                        // The tree must already have a root node, or Nodes[0] throws
                        // ArgumentOutOfRangeException.
                        TreeNode ttn = temptv.Nodes[0];
                        ImageList treeImageList = temptv.ImageList;
                        // The seven icons are appended on every call, so their indexes depend on
                        // how many images the list already holds.
                        CreateTreeViewImageList(treeImageList);
                        ttn.Nodes.Add(treeNode);
                    }
                }
            }
        }
        #endregion

        #region CreateTreeViewImageList
        /// <summary>
        /// Appends the LD, LN, dataset, report control, report-enabled, report client and DPS icons
        /// from &lt;assembly folder&gt;\Images\TreeNodeIcons; without that folder nothing is added,
        /// and a missing icon file makes Image.FromFile throw.
        /// </summary>
        private void CreateTreeViewImageList(ImageList imageList)
        {
            string sFolder = string.Empty;
            sFolder = _currentAssembly.GetCurrentAssemblyPath();
            sFolder += "\\Images\\TreeNodeIcons\\";
            //CHECK TO SEE IF sFolder is an existing directory
            if (System.IO.Directory.Exists(sFolder))
            {
                imageList.Images.Add(Image.FromFile(sFolder + "LD.ico"));
                imageList.Images.Add(Image.FromFile(sFolder + "LN.ico"));
                imageList.Images.Add(Image.FromFile(sFolder + "DS.ico"));
                imageList.Images.Add(Image.FromFile(sFolder + "RCB.ico"));
                imageList.Images.Add(Image.FromFile(sFolder + "ReportEnabled.ico"));
                imageList.Images.Add(Image.FromFile(sFolder + "ReportClient.ico"));
                imageList.Images.Add(Image.FromFile(sFolder + "DPS.ico"));
            }
        }
        #endregion

        #region getBool
        /// <summary>
        /// Maps an SCL boolean attribute: "" gives the default, exactly "true" gives true, and
        /// anything else, such as "1" or "True", gives false.
        /// </summary>
        private bool getBool(string s, bool bVal)
        {
            if (s == "")
            {
                return bVal;
            }
            else if (s == "true")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion


        #region ActivateContent
        /// <summary>
        /// Shows newContent: it activates a content whose text equals the title, or else docks
        /// newContent into the window of the first content that is not a DO Wizard or DOI Editor,
        /// or else into a new document window.
        /// </summary>
        private void ActivateContent(Content newContent, string thisContentTitle)
        {

            // If argument is null return
            if ((newContent == null) || (thisContentTitle == null) || (newContent.DockManager == null))
                return;

            DockManager dockManager = newContent.DockManager;
            // The two excluded titles are localized, so the comparison uses the current culture's
            // strings.
            string dowizard = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_MT_CM_4");//"DO Wizard";
            string doiEditor = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_MT_CM_5");//"DOI Editor";
            ContentWindow contentWindow = null;
            bool bFound = false;
            bool bConEx = false;

            try
            {
                // An existing content with the same title is activated and the new one is not
                // docked.
                foreach (Content tempContent in dockManager.Contents)
                {
                    if (tempContent.Text == thisContentTitle)
                    {
                        tempContent.Activate();
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    // The first content that is not one of the two editors lends its window, so
                    // new editors share a tab group with it.
                    foreach (Content tempContent in dockManager.Contents)
                    {
                        if (tempContent.Text != dowizard && tempContent.Text != doiEditor)
                        {
                            contentWindow = tempContent.ContentWindow;
                            bConEx = true;
                            break;
                        }
                    }
                    if (bConEx)
                    {
                        // Associate with existing ContentWindow
                        newContent.ContentWindow = contentWindow;
                    }
                    else
                    {
                        // The ContentWindow constructor docks the content in Document state.
                        contentWindow = new WeifenLuo.WinFormsUI.ContentWindow(newContent, WeifenLuo.WinFormsUI.DockState.Document);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported in a dialog and not rethrown.
                this._sclToolMsgBox.SCLToolErrorMessage(ex.Message);
            }
        }

        #endregion

        #region CheckIfRowExists
        /// <summary>
        /// Returns true when the dataset already holds an FCDA equal to the candidate on ldInst,
        /// fc, lnClass, lnInst, prefix, doName and daName. Each attribute matches when both have it
        /// with the same value or neither has it, e.g. ldInst "LD0", fc "ST", lnClass "XCBR",
        /// lnInst "1", doName "Pos", daName "stVal" on both is a duplicate, but a prefix on only
        /// one side is not.
        /// </summary>
        private bool CheckIfRowExists(XmlElement existingDataSet, XmlElement toBeImportedFcda)
        {
            //DAName, LNClass, DOName, FC, LNPrefix, LNInst, LDInst
            bool bDANameMatched = false,
                bLNInstMatched = false,
                bLNPrefixMatched = false,
                bDONameMatched = false,
                bDANameNullMatched = false,
                bFCMatched = false,
                bLNClassMatched = false,
                bLDInstMatched = false;
            // The flags are reset for each existing FCDA, so all seven attributes must match on
            // the same element.
            foreach (XmlNode xChildNodeOfDataSet in existingDataSet.GetElementsByTagName("FCDA"))
            {
                bDANameMatched = false;
                bLNInstMatched = false;
                bLNPrefixMatched = false;
                bDONameMatched = false;
                bDANameNullMatched = false;
                bFCMatched = false;
                bLNClassMatched = false;
                bLDInstMatched = false;

                if ((xChildNodeOfDataSet.Attributes.GetNamedItem("ldInst") != null) &&
                    (toBeImportedFcda.Attributes.GetNamedItem("ldInst") != null))
                {
                    if (xChildNodeOfDataSet.Attributes.GetNamedItem("ldInst").Value ==
                        toBeImportedFcda.Attributes.GetNamedItem("ldInst").Value)
                    {
                        bLDInstMatched = true;
                    }
                }
                else if ((xChildNodeOfDataSet.Attributes.GetNamedItem("ldInst") == null) &&
                         (toBeImportedFcda.Attributes.GetNamedItem("ldInst") == null))
                {
                    bLDInstMatched = true;
                }

                if (bLDInstMatched)
                {
                    if ((xChildNodeOfDataSet.Attributes.GetNamedItem("fc") != null) &&
                        (toBeImportedFcda.Attributes.GetNamedItem("fc") != null))
                    {
                        if (xChildNodeOfDataSet.Attributes.GetNamedItem("fc").Value ==
                            toBeImportedFcda.Attributes.GetNamedItem("fc").Value)
                        {
                            bFCMatched = true;
                        }
                    }
                    else if (xChildNodeOfDataSet.Attributes.GetNamedItem("fc") == null &&
                             toBeImportedFcda.Attributes.GetNamedItem("fc") == null)
                    {
                        bFCMatched = true;
                    }

                    if (bFCMatched)
                    {
                        if ((xChildNodeOfDataSet.Attributes.GetNamedItem("lnClass") != null) &&
                            (toBeImportedFcda.Attributes.GetNamedItem("lnClass") != null))
                        {
                            if (xChildNodeOfDataSet.Attributes.GetNamedItem("lnClass").Value ==
                                toBeImportedFcda.Attributes.GetNamedItem("lnClass").Value)
                            {
                                bLNClassMatched = true;
                            }
                        }
                        else if ((xChildNodeOfDataSet.Attributes.GetNamedItem("lnClass") == null) &&
                                 (toBeImportedFcda.Attributes.GetNamedItem("lnClass") == null))
                        {
                            bLNClassMatched = true;
                        }

                        if (bLNClassMatched)
                        {

                            if ((xChildNodeOfDataSet.Attributes.GetNamedItem("lnInst") != null) &&
                                (toBeImportedFcda.Attributes.GetNamedItem("lnInst") != null))
                            {
                                if (xChildNodeOfDataSet.Attributes.GetNamedItem("lnInst").Value ==
                                    toBeImportedFcda.Attributes.GetNamedItem("lnInst").Value)
                                {
                                    bLNInstMatched = true;
                                }
                            }
                            else if ((xChildNodeOfDataSet.Attributes.GetNamedItem("lnInst") == null) &&
                                     (toBeImportedFcda.Attributes.GetNamedItem("lnInst") == null))
                            {
                                bLNInstMatched = true;
                            }
                            if (xChildNodeOfDataSet.Attributes.GetNamedItem("prefix") != null &&
                                toBeImportedFcda.Attributes.GetNamedItem("prefix") != null)
                            {
                                if (xChildNodeOfDataSet.Attributes.GetNamedItem("prefix").Value ==
                                    toBeImportedFcda.Attributes.GetNamedItem("prefix").Value)
                                {
                                    bLNPrefixMatched = true;
                                }
                            }
                            else if ((xChildNodeOfDataSet.Attributes.GetNamedItem("prefix") == null) &&
                                     (toBeImportedFcda.Attributes.GetNamedItem("prefix") == null))
                            {
                                bLNPrefixMatched = true;
                            }

                            if (bLNInstMatched)
                            {
                                if (bLNPrefixMatched)
                                {
                                    if (xChildNodeOfDataSet.Attributes.GetNamedItem("doName") != null &&
                                        toBeImportedFcda.Attributes.GetNamedItem("doName") != null)
                                    {
                                        if (xChildNodeOfDataSet.Attributes.GetNamedItem("doName").Value ==
                                            toBeImportedFcda.Attributes.GetNamedItem("doName").Value)
                                        {
                                            bDONameMatched = true;
                                        }
                                    }
                                    else if ((xChildNodeOfDataSet.Attributes.GetNamedItem("doName") == null) &&
                                             (toBeImportedFcda.Attributes.GetNamedItem("doName") == null))
                                    {
                                        bDONameMatched = true;
                                    }

                                    if (bDONameMatched)
                                    {
                                        if (xChildNodeOfDataSet.Attributes.GetNamedItem("daName") != null &&
                                            toBeImportedFcda.Attributes.GetNamedItem("daName") != null)
                                        {
                                            if (xChildNodeOfDataSet.Attributes.GetNamedItem("daName").Value ==
                                                toBeImportedFcda.Attributes.GetNamedItem("daName").Value)
                                            {
                                                bDANameMatched = true;
                                            }
                                        }
                                        else if ((xChildNodeOfDataSet.Attributes.GetNamedItem("daName") == null) &&
                                                 (toBeImportedFcda.Attributes.GetNamedItem("daName") == null))
                                        {
                                            bDANameMatched = true;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                // This means that every parameter got matched
                if (bDANameMatched && bDONameMatched && bFCMatched && bLNPrefixMatched && bLNInstMatched && bLDInstMatched && bLNClassMatched)
                {
                    // Reused as the found marker; the loop stops at the first full match.
                    bDANameNullMatched = true;
                    break;
                }
            }
            if (!bDANameNullMatched)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region CheckIEDs
        /// <summary>
        /// True only when exactly one IED has the fixed device type; zero or two give false, and
        /// button2_Click then stops without a message. An IED without a type attribute throws.
        /// </summary>
        private bool CheckIEDs(XmlNodeList xNods)
        {
            int IEDCount = 0;
            foreach (XmlNode xIED in xNods)
            {
                if (xIED.Attributes.GetNamedItem("type").Value.ToString() == "REF542Plus")
                {
                    IEDCount += 1;
                }
            }
            if (IEDCount == 1)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region AddScaleToTree
        private void AddScaleToTree(XmlNode xScaleNode)
        {
            XmlElement xeNode = (XmlElement)xScaleNode;
            foreach (XmlNode xnRefLNodeType in xeNode.GetElementsByTagName("commonSA:Object"))
            {
                XmlElement xRefLNodeType = (XmlElement)xnRefLNodeType;
                foreach (XmlNode xDO in xRefLNodeType.GetElementsByTagName("commonSA:Name"))
                {
                    string name = xDO.InnerText.ToString();
                    break;
                }
                foreach (XmlNode xDA in xRefLNodeType.GetElementsByTagName("commonSA:Parameter"))
                {
                }
            }
        }
        #endregion

        #region CheckDataSetSize
        /// <summary>
        /// Bug 307529: Refer Scenario 6 to avoid tool hang
        /// </summary>
        /// <param name="ds"></param>
        private void CheckDataSetSize(XmlElement ds)
        {

            // Only FCDA elements that have a daName attribute are counted.
            int iTotalDAFound = 0;
            foreach (XmlNode tempNode in ds.GetElementsByTagName("FCDA"))
            {
                if (tempNode.Attributes.GetNamedItem("daName") != null)
                {
                    iTotalDAFound++;
                }
            }

            // More than 250 triggers the warning, e.g. 251 warns and 250 does not; the count is
            // appended after the localized message text.
            if (iTotalDAFound > 250)
            {
                string msg = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_MS_WM_7");//"Dataset {0} is having {1} data attributes.\n" + "For performance reasons REF projects are supporting LNs having a maximum of 25 datasets, with a total of 250 data attributes.\n" + "Tool might hang if there are more attributes.\n" + "Please review the SCL file or kindly modify it using the 'OR610 Descriptor Tool'.";
                _sclToolMsgBox.SCLToolWarningMessage(msg + iTotalDAFound);
            }
        }
        #endregion


        #region VerifyLdContentBeforeUpdate
        /// <summary>
        /// Returns the given LDevice element unchanged on both paths. When _strLDCID holds markup
        /// it first loads that markup and the templates and builds a key table of the device's LN
        /// and LN0 elements, so malformed markup or a duplicate key throws.
        /// </summary>
        private XmlElement VerifyLdContentBeforeUpdate(XmlNode lDevice, bool bDeleteNonExisting)
        {
            XmlDocument doc = new XmlDocument();

            XmlDocument xOldLdDocument = new XmlDocument();
            XmlElement xNewLDNode = (XmlElement)lDevice;

            XmlDocument xldDocumentNode = new XmlDocument();

            string xOldLDNode = _strLDCID;

            // With no stored private markup the element is returned at once.
            if (xOldLDNode == "" || xOldLDNode == null)
            {
                return xNewLDNode;
            }

            xOldLdDocument.LoadXml(_xDataTypeTemplates.OuterXml);

            doc.LoadXml(xOldLDNode);
            XmlDocument lNewLDNodeOwnerDocument = xNewLDNode.OwnerDocument;

            //
            // create the XmlNamespaceManager to handle the namespaces when finding nodes
            //
            XmlNamespaceManager nsm = new XmlNamespaceManager(doc.NameTable);
            nsm.AddNamespace(string.Empty, _strNs);
            nsm.AddNamespace("scl", _strNs);
            nsm.AddNamespace("commonSA", "commonSA.dravevio.com");

            XmlNodeList lnNodes = null;
            XmlNodeList Ln0Nodes = null;
            Hashtable htOldNodes = new Hashtable();

            Hashtable ht1 = new Hashtable();
            Hashtable ht2 = new Hashtable();
            Hashtable ht3 = new Hashtable();

            htOldNodes.Clear();

            // Keys are prefix + lnClass + inst, e.g. "CB" + "XCBR" + "1" gives "CBXCBR1", and LLN0
            // with neither prefix nor inst gives "LLN0".
            lnNodes = ((XmlElement)lDevice).GetElementsByTagName("LN");
            Ln0Nodes = ((XmlElement)lDevice).GetElementsByTagName("LN0");
            foreach (XmlElement lNode in lnNodes)
            {
                string sLnClass = "";
                string sLnInst = "";
                string sPrefix = "";
                if (lNode.Attributes.GetNamedItem("prefix") != null)
                {
                    sPrefix = lNode.Attributes.GetNamedItem("prefix").Value;
                }
                if (lNode.Attributes.GetNamedItem("lnClass") != null)
                {
                    sLnClass = lNode.Attributes.GetNamedItem("lnClass").Value;
                }
                if (lNode.Attributes.GetNamedItem("inst") != null)
                {
                    sLnInst = lNode.Attributes.GetNamedItem("inst").Value;
                }

                string sLNIdentifier = sPrefix + sLnClass + sLnInst;
                // Hashtable.Add throws ArgumentException when two logical nodes give the same key.
                htOldNodes.Add(sLNIdentifier, lNode);
            }

            foreach (XmlElement LlnNode in Ln0Nodes)
            {
                string sLnClass = "";
                string sLnInst = "";
                string sPrefix = "";
                if (LlnNode.Attributes.GetNamedItem("prefix") != null)
                {
                    sPrefix = LlnNode.Attributes.GetNamedItem("prefix").Value;
                }
                if (LlnNode.Attributes.GetNamedItem("lnClass") != null)
                {
                    sLnClass = LlnNode.Attributes.GetNamedItem("lnClass").Value;
                }
                if (LlnNode.Attributes.GetNamedItem("inst") != null)
                {
                    sLnInst = LlnNode.Attributes.GetNamedItem("inst").Value;
                }

                string sLnod0Identifier = sPrefix + sLnClass + sLnInst;
                htOldNodes.Add(sLnod0Identifier, LlnNode);
            }
            return xNewLDNode;
        }
        #endregion

        #region ReturnToInitializedState
        /// <summary>
        /// Resets the per-import fields: selected LD, loaded document, the three collection flags,
        /// the tool flag and the list of data objects that were not imported.
        /// </summary>
        private void ReturnToInitializedState()
        {
            _sLdToImport = null;
            _doc = null;
            _bDataSetAdded = false;
            _bRCBAdded = false;
            _bGSEAdded = false;
            _bIsDescriptorTool = true;
            _bCIDFileFromDongle = false;
            _sNotImportedDOs = "";
        }
        #endregion

        #region KillEventListeners
        /// <summary>
        /// Uses reflection to set the document's private node-inserted, inserting, removing,
        /// removed, changing and changed handler fields to null, detaching every change listener
        /// from the owner document. If a field is not found, SetValue on null throws, and any
        /// exception goes on to the caller.
        /// </summary>
        private void KillEventListeners(XmlNode killThis)
        {
            try
            {
                XmlDocument killingDoc = killThis.OwnerDocument;
                Type tInfo = killingDoc.GetType();
                // Get the field information.
                System.Reflection.FieldInfo fInfo = tInfo.GetField("onNodeInsertedDelegate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // Set the value.
                fInfo.SetValue(killingDoc, null);

                fInfo = tInfo.GetField("onNodeInsertingDelegate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                fInfo.SetValue(killingDoc, null);

                fInfo = tInfo.GetField("onNodeRemovingDelegate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                fInfo.SetValue(killingDoc, null);

                fInfo = tInfo.GetField("onNodeRemovedDelegate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                fInfo.SetValue(killingDoc, null);

                fInfo = tInfo.GetField("onNodeChangingDelegate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                fInfo.SetValue(killingDoc, null);

                fInfo = tInfo.GetField("onNodeChangedDelegate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                fInfo.SetValue(killingDoc, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Imports the document already loaded by button2_Click; the form closes when every data
        /// object was imported, otherwise both buttons are disabled so the list in textBox1 stays
        /// on screen.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            button1.Enabled = false;
            comboBox1.Enabled = false;
            ImportCID(_doc);
            if (_sNotImportedDOs == "")
            {
                this.Close();
            }
            else
            {
                button1.Enabled = false;
                button2.Enabled = false;
            }
        }

        /// <summary>
        /// Runs the whole import: loads a file, rejects files whose header names another tool,
        /// requires exactly one IED of the fixed type and at least one LDevice, then calls
        /// ImportCID. Every exception thrown along the way, including those from ImportCID, is
        /// shown in an error dialog.
        /// </summary>
        private void button2_Click(object sender, System.EventArgs e)
        {
            comboBox1.Items.Clear();
            try
            {
                _doc = ReadFile();
                if (_doc != null)
                {
                    // check if the CID file is from dongle to import all LD else import only one LD
                    // check for version and ToolID from CID File

                    XmlNode headerNode = _doc.GetElementsByTagName("Header")[0];
                    if (headerNode != null)
                    {
                        SCLToolConstants.ImportedCIDID = headerNode.Attributes.GetNamedItem("id").Value;
                        XmlNode nToolID = headerNode.Attributes.GetNamedItem("toolID");
                        XmlNode nVersion = headerNode.Attributes.GetNamedItem("version");
                        if ((nToolID != null) && (nVersion != null))
                        {

                            if (nToolID.InnerText.StartsWith("REF542plus SCL Tool"))
                            {
                                _bCIDFileFromDongle = true;
                            }
                            else
                            {
                                string message = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_MS_ES_8");//"The file selected for import is not a valid CID file. \nKindly select a valid CID file to Import";
                                throw new Exception(message);
                            }
                        }
                    }

                    XmlNodeList xnIED = _doc.GetElementsByTagName("IED");
                    // Only a file with exactly one IED of the fixed type goes on; otherwise
                    // nothing further happens.
                    if (CheckIEDs(xnIED))
                    {
                        string message = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_MS_ES_9");//"Tool could not find any LDevice in CID. \nKindly select another CID file or re-Import with OPC Server.";  
                        // Zero LDevices is rejected; every other count takes the same branch.
                        switch (_doc.GetElementsByTagName("LDevice").Count)
                        {
                            // case 0: throw error message as Tool cannot find LDevice elements in CID
                            case 0:
                                throw new Exception(message);
                            // any other count: if the CID is from dongle all LD's are imported and the LD which is not LD0 is taken for LDToImport
                            // otherwise the file is reported as not valid
                            case 1:
                            case 2:
                            default:
                                {
                                    XmlNodeList xnLDevices;
                                    // The flag is only set when the header has both toolID and
                                    // version with the expected prefix, so a file with no such
                                    // header lands in the rejecting branch.
                                    if (_bCIDFileFromDongle)
                                    {
                                        xnLDevices = _doc.GetElementsByTagName("LDevice");
                                        foreach (XmlNode xnLDevice in xnLDevices)
                                        {
                                            // Takes the first LDevice whose inst is not LD0; every
                                            // LDevice before it must carry inst, or the read
                                            // throws.
                                            if (xnLDevice.Attributes.GetNamedItem("inst").InnerText != "LD0")
                                            {
                                                _sLdToImport = xnLDevice.Attributes.GetNamedItem("inst").InnerText;
                                                break;
                                            }
                                        }

                                        // ImportCID repeats the header check on the same document
                                        // before building the tree.
                                        ImportCID(_doc);
                                    }
                                    else
                                    {
                                        string msg = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_MS_ES_8");//"The file selected for import is not a valid CID file. \nKindly select a valid CID file to Import";
                                        throw new Exception(msg);
                                    }
                                }
                                break;
                        }
                        // An empty list means everything was imported and the form closes.
                        if (_sNotImportedDOs == "")
                        {
                            Close();
                        }
                        else
                        {
                            button1.Enabled = false;
                            button2.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Error messages from any step, including the localized rejection messages, end
                // here.
                this._sclToolMsgBox.SCLToolErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Stores the picked LD instance name; SelectedItem must not be null when the event fires.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            _sLdToImport = comboBox1.SelectedItem.ToString();
        }
        #endregion
        #region IEDName
        /// <summary>
        /// Writes the names of IEDs of type "OPCServer" or "General Client" into
        /// ClientConverter.allvalues at indexes 0, 1, 2, … in document order; entries past the last
        /// match are not touched here, and an IED without type or name throws.
        /// </summary>
        private void IEDName(XmlDocument doc)
        {
            XmlNodeList xnIED = doc.GetElementsByTagName("IED");
            int count = 0;
            foreach (XmlNode xChildNode in xnIED)
            {
                if (xChildNode.Attributes.GetNamedItem("type").Value.ToString() == "OPCServer" || xChildNode.Attributes.GetNamedItem("type").Value.ToString() == "General Client")
                {
                    ClientConverter.allvalues[count] = xChildNode.Attributes["name"].Value;
                    count++;
                }
            }
        }
        #endregion
        #region TreeView1_ItemDrag Event
        /// <summary>
        /// Starts a Link drag for a dataset node dragged with the left button, but only while some
        /// content window's active content has a title containing "DATASET" in any letter case.
        /// </summary>
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && ((CommonTreeNode)e.Item).TreeNodeType == TreeNodeTypes.TSDataSet)
            {
                CommonTreeNode node = (CommonTreeNode)e.Item;
                if (node.ContentDockManager != null)
                {
                    foreach (ContentWindow contentWindow in node.ContentDockManager.ContentWindows)
                    {
                        if (contentWindow.ActiveContent.Text.ToUpper().Contains("DATASET") == true)
                        {
                            ((Control)sender).DoDragDrop(e.Item, DragDropEffects.Link);
                            break;
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Builds the key used to match bay children. LLN0 and LPHD use lnClass + ldInst, e.g.
        /// "LLN0LD1"; other LNodes use prefix + lnClass + lnInst + ldInst, e.g. "CBXCBR1LD1";
        /// equipment uses name + desc + type. Any missing attribute throws NullReferenceException.
        /// </summary>
        private string CreateHTName(XmlNode xNode, bool bIsLN)
        {
            string result = "";

            if (bIsLN == true)
            {
                //To differentiate Names with LLN0 & LPHD are added.
                if (xNode.Attributes.GetNamedItem("lnClass").Value == "LLN0"
                    || xNode.Attributes.GetNamedItem("lnClass").Value == "LPHD")
                {
                    result = xNode.Attributes.GetNamedItem("lnClass").Value.ToString() + xNode.Attributes.GetNamedItem("ldInst").Value.ToString();
                }

                else
                {
                    result = xNode.Attributes.GetNamedItem("prefix").Value.ToString()
                        + xNode.Attributes.GetNamedItem("lnClass").Value.ToString()
                        + xNode.Attributes.GetNamedItem("lnInst").Value.ToString()
                        + xNode.Attributes.GetNamedItem("ldInst").Value.ToString();
                }

            }
            else
            {
                result = xNode.Attributes.GetNamedItem("name").Value.ToString()
                        + xNode.Attributes.GetNamedItem("desc").Value.ToString()
                        + xNode.Attributes.GetNamedItem("type").Value.ToString();
            }
            return result;
        }


        #region CreateLD
        /// <summary>
        /// Creates one LD tree node per LDevice of the IED, fills it with its logical nodes, adds
        /// dataset and report control nodes for LD0, stores the stripped LDevice markup on the node
        /// and adds it under the IED node.
        /// </summary>
        private void CreateLD(XmlNode iedNode, XmlNodeList xGSEList, IEDTreeNode bayRootNode)
        {
            XmlElement xeLD = (XmlElement)iedNode;
            string name = xeLD.GetAttribute("name");
            int iLDCount = 0;
            // iLDCount is 0, so the IED name is always mapped to "LD0".
            _htLDName.Add(name, "LD" + iLDCount.ToString());
            foreach (XmlElement xePrivate in xeLD.GetElementsByTagName("Private"))
            {
                string type = xePrivate.Attributes.GetNamedItem("type").Value.ToString();
            }
            foreach (XmlElement xeLDevice in xeLD.GetElementsByTagName("LDevice"))
            {
                LDTreeNode lDTreeNode = new LDTreeNode();
                lDTreeNode.Text = xeLDevice.GetAttribute("inst");
                lDTreeNode.Caption = xeLDevice.GetAttribute("inst");
                lDTreeNode.ContentDockManager = DockManager;
                // Lets the LD node open the LN wizard through rootLDNode_LNWizardEvent.
                lDTreeNode.LNWizardEvent += new TreeNodeEventHandler(rootLDNode_LNWizardEvent);
                lDTreeNode.NodeProperties.Description = "REF542plus Logical Device";

                XmlElement lDoc = null;
                // A non-LD0 device with a desc renames the IED node; with several such devices the
                // last one wins.
                if (xeLDevice.GetAttribute("inst") != "LD0" && xeLDevice.HasAttribute("desc"))
                {
                    bayRootNode.Text = xeLDevice.GetAttribute("desc");
                    bayRootNode.Caption = xeLDevice.GetAttribute("desc");
                }

                // The element returned is the same LDevice, so lDoc.OuterXml below reflects the
                // changes CreateLN makes to it.
                lDoc = VerifyLdContentBeforeUpdate(xeLDevice, false);

                XmlDocument xDtts = new XmlDocument();

                // CreateDO reloads this document from _xDataTypeTemplates on each call, so the
                // content loaded here is replaced at the first DOI.
                xDtts.LoadXml(bayRootNode.DataTypeTemplates);

                // Each LDevice needs an LN0: with none, Item(0) is null and CreateLN throws on the
                // cast element.
                XmlNode lln0Node = xeLDevice.GetElementsByTagName("LN0").Item(0);

                CreateLN(lln0Node, xDtts, lDTreeNode);

                XmlNodeList lnNodes = xeLDevice.GetElementsByTagName("LN");

                foreach (XmlNode lnNode in lnNodes)
                {
                    // After each LN the owner document's change listeners are detached through
                    // KillEventListeners.
                    CreateLN(lnNode, xDtts, lDTreeNode);

                    // remove all eventlisteners for performance problem
                    KillEventListeners(xeLDevice);
                }

                // LD0 gets its own description and the control blocks found under its LLN0.
                if (xeLDevice.GetAttribute("inst") == "LD0")
                {
                    lDTreeNode.NodeProperties.Description = "REF542plus Ethernet Board Logical Device";

                    ArrayList arlDataSets = new ArrayList();
                    ArrayList arlReport = new ArrayList();
                    ArrayList arlGSE = new ArrayList();

                    // During merging we are not checking for duplicates
                    if (!_bDataSetAdded)
                    {
                        // Searches the whole IED for DataSet elements under an LLN0 of LD0; since
                        // CreateLN has already stripped DataSet and ReportControl children from
                        // each LN it processed, these searches only see elements still present at
                        // this point.
                        foreach (XmlElement xeDataSet in ((XmlElement)iedNode).GetElementsByTagName("DataSet"))
                        {
                            if (xeDataSet.ParentNode.Attributes.GetNamedItem("lnClass").InnerText == "LLN0" && xeDataSet.ParentNode.ParentNode.Attributes.GetNamedItem("inst").InnerText == "LD0")
                            {
                                arlDataSets.Add(xeDataSet);
                            }
                        }
                    }

                    if (!_bRCBAdded)
                    {
                        foreach (XmlElement xeRCB in ((XmlElement)iedNode).GetElementsByTagName("ReportControl"))
                        {
                            if (xeRCB.ParentNode.Attributes.GetNamedItem("lnClass").InnerText == "LLN0" && xeRCB.ParentNode.ParentNode.Attributes.GetNamedItem("inst").InnerText == "LD0")
                            {
                                arlReport.Add(xeRCB);
                            }
                        }
                    }

                    if (!_bGSEAdded)
                    {
                        foreach (XmlElement xeGSEControl in ((XmlElement)iedNode).GetElementsByTagName("GSEControl"))
                        {
                            if (xeGSEControl.ParentNode.Attributes.GetNamedItem("lnClass").InnerText == "LLN0" && xeGSEControl.ParentNode.ParentNode.Attributes.GetNamedItem("inst").InnerText == "LD0")
                            {
                                arlGSE.Add(xeGSEControl);
                            }
                        }
                    }

                    // ToArray copies the list before iterating; each dataset is size-checked
                    // before its node is created.
                    if (arlDataSets.Count > 0)
                    {
                        foreach (XmlNode xnDataSet in arlDataSets.ToArray())
                        {
                            //Bug 307529: Refer Scenario 6 to avoid tool hang
                            CheckDataSetSize((XmlElement)xnDataSet);
                            CreateDataSet(xnDataSet, lDTreeNode);
                        }
                    }

                    if (arlReport.Count > 0)
                    {
                        foreach (XmlNode xnRCB in arlReport.ToArray())
                        {
                            CreateRCB(xnRCB, lDTreeNode);
                        }
                    }

                    if (arlGSE.Count > 0)
                    {
                        foreach (XmlNode xnGCB in arlGSE.ToArray())
                        {
                        }
                    }
                }
                // Stores the LDevice markup after CreateLN removed its DataSet, ReportControl and
                // DOI children.
                lDTreeNode.LDCID = lDoc.OuterXml;
                bayRootNode.Nodes.Add(lDTreeNode);
            }
        }
        #endregion

        /// <summary>
        /// Opens or activates the LN wizard for the LD node that raised the event; its title is
        /// "&lt;LD text&gt; : LN Wizard", e.g. "LD0 : LN Wizard", and that title is what the
        /// duplicate check compares.
        /// </summary>
        private void rootLDNode_LNWizardEvent(object sender, EventArgs myArgs)
        {
            LDTreeNode nsoLD = (LDTreeNode)sender;
            if (nsoLD.ContentDockManager == null) return;

            LNWizard.LNWizard LNWizard = null;
            LNWizard = new LNWizard.LNWizard();
            string contentName = nsoLD.Text + " : " + "LN Wizard";
            LNWizard.Text = contentName;
            bool bFound = false;
            // Find if the LNWizard is already opened, if so activate it
            for (int i = 0; i < nsoLD.ContentDockManager.Contents.Count; i++)
            {
                if (nsoLD.ContentDockManager.Contents[i].Text == contentName)
                {
                    bFound = true;
                    foreach (Content tempContent in nsoLD.ContentDockManager.Contents)
                    {
                        if (tempContent.Text == contentName)
                        {
                            tempContent.Activate();
                            break;
                        }
                    }
                }
            }

            if (!bFound)
            {
                LNWizard.MyLDTreeNode = nsoLD;
                LNWizard.Visible = true;
                LNWizard.DockManager = nsoLD.ContentDockManager;
                ActivateContent(LNWizard, contentName);
            }

        }

        #region CreateLN
        /// <summary>
        /// Creates the LN tree node with its DO, dataset and report control children, then removes
        /// DataSet, ReportControl and DOI elements from the LN in the loaded document and adds the
        /// node under rootNode. DoEvents after each child keeps the form painting during long
        /// imports.
        /// </summary>
        private void CreateLN(XmlNode lnNode, XmlDocument xDtts, TreeNode rootNode)
        {
            // Each logical node advances the progress bar by 5, e.g. the tenth node brings it to
            // 50 of the default 100.
            progressBar1.Increment(5);
            XmlElement xeLN = (XmlElement)lnNode;
            string name = string.Empty;
            bool isLLN0 = false;
            bool bholdsLD0 = false;
            string name0 = string.Empty;
            if (xeLN.GetAttribute("lnClass") == "LLN0")
            {
                isLLN0 = true;
                name0 = lnNode.Attributes.GetNamedItem("lnClass").Value.ToString();
            }
            else
            {
                if (lnNode.Attributes.GetNamedItem("prefix") != null)
                {
                    name0 = lnNode.Attributes.GetNamedItem("prefix").Value.ToString();
                }
                name0 += lnNode.Attributes.GetNamedItem("lnClass").Value.ToString();
                name0 += lnNode.Attributes.GetNamedItem("inst").Value.ToString();
            }

            if (rootNode.Text == "LD0")
            {
                bholdsLD0 = true;
            }

            // Display name is prefix + lnClass + inst, e.g. "CB" + "XCBR" + "1" gives "CBXCBR1";
            // GetAttribute yields "" for missing attributes, so LLN0 usually shows as "LLN0".
            name = xeLN.GetAttribute("prefix") + xeLN.GetAttribute("lnClass") + xeLN.GetAttribute("inst");
            LNTreeNode lnTreeNode = new LNTreeNode();
            lnTreeNode.Text = name;
            lnTreeNode.LNType = xeLN.GetAttribute("lnType");
            lnTreeNode.Caption = xeLN.GetAttribute("prefix") + xeLN.GetAttribute("lnClass") + xeLN.GetAttribute("inst");
            lnTreeNode.LNClass = xeLN.GetAttribute("lnClass");
            lnTreeNode.ContentDockManager = DockManager;
            lnTreeNode.DOWizardEvent += new TreeNodeEventHandler(nsoLN_DOWizardEvent);
            if (!isLLN0)
            {
                lnTreeNode.Prefix = xeLN.GetAttribute("prefix");
                lnTreeNode.Inst = xeLN.GetAttribute("inst");
                if (xeLN.HasAttribute("desc"))
                {
                    lnTreeNode.Description = xeLN.GetAttribute("desc");
                }
            }


            // GetElementsByTagName finds DOI elements at any depth; each one goes through
            // CreateDO, which may record it as not imported.
            XmlNodeList dois = xeLN.GetElementsByTagName("DOI");
            // Create DO's present in this LN both LLN0 and LN
            foreach (XmlElement xeDOI in dois)
            {
                CreateDO(xeDOI, lnTreeNode, xDtts);
                System.Windows.Forms.Application.DoEvents();
            }

            XmlNodeList dataSets = xeLN.GetElementsByTagName("DataSet");
            foreach (XmlElement xeDataSet in dataSets)
            {
                //Bug 307529: Refer Scenario 6 to avoid tool hang
                CheckDataSetSize(xeDataSet);

                System.Windows.Forms.Application.DoEvents();
                CreateDataSet(xeDataSet, lnTreeNode);
                System.Windows.Forms.Application.DoEvents();
            }
            // Only the LLN0 under the LD0 node gets the dataset menu and the dataset wizard
            // handler.
            if (bholdsLD0 && isLLN0)
            {
                lnTreeNode.UpdateDataSetMenu();
                lnTreeNode.DataSetWizardEvent += new TreeNodeEventHandler(nsoLN_DataSetWizardEvent);
            }

            XmlNodeList reportControls = xeLN.GetElementsByTagName("ReportControl");
            foreach (XmlElement xeRC in reportControls)
            {
                CreateRCB(xeRC, lnTreeNode);
                System.Windows.Forms.Application.DoEvents();
            }

            // The removal loops rely on these elements being direct children of the LN, since
            // RemoveChild throws ArgumentException for a deeper descendant.
            while (xeLN.GetElementsByTagName("DataSet").Count != 0)
            {
                xeLN.RemoveChild(xeLN.GetElementsByTagName("DataSet").Item(0));
            }

            while (xeLN.GetElementsByTagName("ReportControl").Count != 0)
            {
                xeLN.RemoveChild(xeLN.GetElementsByTagName("ReportControl").Item(0));
            }
            // this is really not required but will help in case of GOOSEs coming in
            while (xeLN.GetElementsByTagName("DOI").Count != 0)
            {
                xeLN.RemoveChild(xeLN.GetElementsByTagName("DOI").Item(0));
            }
            // The node is added only after all its children exist.
            rootNode.Nodes.Add(lnTreeNode);
            System.Windows.Forms.Application.DoEvents();
        }
        #endregion

        #region CreateTreeView Methods
        /// <summary>
        /// Opens or activates the DO wizard for the LN node; the title is "&lt;LN text&gt; : DO
        /// Wizard", e.g. "CBXCBR1 : DO Wizard".
        /// </summary>
        private void nsoLN_DOWizardEvent(object sender, EventArgs myArgs)
        {
            LNTreeNode nsoLN = (LNTreeNode)sender;
            if (nsoLN.ContentDockManager == null) return;

            DOWizard.DOWizard DOWizard = null;
            DOWizard = new DOWizard.DOWizard();
            string contentName = nsoLN.Text + " : " + "DO Wizard";
            DOWizard.Text = contentName;
            bool bFound = false;
            // Find if the DOWizard is already opened, if so activate it
            for (int i = 0; i < nsoLN.ContentDockManager.Contents.Count; i++)
            {
                if (nsoLN.ContentDockManager.Contents[i].Text == contentName)
                {
                    bFound = true;
                    foreach (Content tempContent in nsoLN.ContentDockManager.Contents)
                    {
                        if (tempContent.Text == contentName)
                        {
                            tempContent.Activate();
                            break;
                        }
                    }
                }
            }

            if (!bFound)
            {
                DOWizard.MyLNTreeNode = nsoLN;
                DOWizard.Visible = true;
                DOWizard.DockManager = nsoLN.ContentDockManager;
                ActivateContent(DOWizard, contentName);
            }
        }

        //nsoLN_DataSetWizardEvent, for wizard implementation.
        private void nsoLN_DataSetWizardEvent(object sender, EventArgs myArgs)
        {
            // Creates a dataset named nsoLN.NewDataSet, then builds its report control from the
            // template file, copying settings from any existing report control on the LN whose
            // dataset name contains "StatUrg", and adds it with CreateRCB.
            XmlDocument xReportControlsLDO = new XmlDocument();
            LNTreeNode nsoLN = (LNTreeNode)sender;
            XmlNode xNewLDO_CB_Dataset = (XmlNode)xReportControlsLDO.CreateNode(XmlNodeType.Element, "DataSet", null);
            XmlNode xLDOAttr = (XmlNode)xReportControlsLDO.CreateNode(XmlNodeType.Attribute, "desc", null);
            xLDOAttr.Value = "Primary Switch and General Status";
            xNewLDO_CB_Dataset.Attributes.SetNamedItem(xLDOAttr);
            xLDOAttr = (XmlNode)xReportControlsLDO.CreateNode(XmlNodeType.Attribute, "name", null);
            xLDOAttr.Value = nsoLN.NewDataSet;
            xNewLDO_CB_Dataset.Attributes.SetNamedItem(xLDOAttr);

            // The form's DockManager is switched to the LN's dock manager so the nodes created
            // here open editors in the right place.
            DockManager = nsoLN.ContentDockManager;
            CreateDataSet(xNewLDO_CB_Dataset, nsoLN);


            string strReportControl = string.Empty;
            XmlDocument xRoot = new XmlDocument();
            CurrentAssembly ca = new CurrentAssembly();
            // Template file: <assembly folder>\ApplicationFolders\61850 XML File Pool\Report
            // Control Block.xml.
            string sFile = ca.GetCurrentAssemblyPath() + "\\ApplicationFolders\\61850 XML File Pool\\Report Control Block.xml";
            xRoot.Load(sFile);

            // The unprefixed path matches because the template elements are expected to be in no
            // namespace.
            string xpath = "/SCL/ReportControl[@datSet='" + nsoLN.NewDataSet + "']";
            XmlElement root = xRoot.DocumentElement;
            XmlNodeList xnlRC = root.SelectNodes(xpath);
            string test = " xmlns = \"http://www.iec.ch/61850/2003/SCL\" ";
            strReportControl = xnlRC[0].OuterXml;
            // "<ReportControl" is 14 characters long, so the SCL default namespace declaration is
            // inserted right after the element name.
            strReportControl = strReportControl.Insert(14, test);
            if (strReportControl != string.Empty)
            {
                XmlDocument localDoc = new XmlDocument();
                localDoc.LoadXml(strReportControl);

                // Default client count; it drops only when a matching report control has a smaller
                // max.
                int maxValue = 4;
                for (int iCounter = nsoLN.Nodes.Count - 1; iCounter >= 0; iCounter--)
                {
                    if (nsoLN.Nodes[iCounter] is RCBTreeNode)
                    {
                        RCBTreeNode childRCBTreeNode = nsoLN.Nodes[iCounter] as RCBTreeNode;
                        // Nodes are walked from last to first, so among several matching report
                        // controls the first in tree order is applied last and wins.
                        if (((RCBProperties)childRCBTreeNode.NodeProperties).DataSetName.Contains("StatUrg"))
                        {
                            XmlNode RCP = localDoc.GetElementsByTagName("ReportControl")[0];
                            // bool.ToString gives "True" or "False", so ToLower produces the
                            // "true"/"false" form SCL uses.
                            RCP.Attributes["buffered"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).Buffered.ToString().ToLower();
                            RCP.Attributes["bufTime"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).BufferTime.ToString();
                            RCP.ChildNodes[0].Attributes["dchg"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).DataChange.ToString().ToLower();
                            // The template's children are read by position: TrgOps first,
                            // OptFields second, RptEnabled third.
                            XmlNode TRGOPS = RCP.ChildNodes[1];
                            if (TRGOPS.Name == "OptFields")
                            {
                                TRGOPS.Attributes["seqNum"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).SequenceNumber.ToString().ToLower();
                                TRGOPS.Attributes["timeStamp"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).TimeStamp.ToString().ToLower();
                                TRGOPS.Attributes["dataSet"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).DataSet.ToString().ToLower();
                                TRGOPS.Attributes["reasonCode"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).ReasonCode.ToString().ToLower();
                                TRGOPS.Attributes["dataRef"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).DataRef.ToString().ToLower();
                                TRGOPS.Attributes["entryID"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).EntryID.ToString().ToLower();
                                TRGOPS.Attributes["configRef"].Value = ((RCBProperties)childRCBTreeNode.NodeProperties).ConfigReference.ToString().ToLower();
                            }
                            // The first child of a report control node is expected to be its
                            // ReportEnabled node.
                            maxValue = ((ReportEnabledProperties)((ReportEnabledTreeNode)childRCBTreeNode.Nodes[0]).NodeProperties).Max;
                            if (maxValue < 4)
                            {
                                XmlNode RptEnabled = RCP.ChildNodes[2];
                                RptEnabled.Attributes["max"].Value = maxValue.ToString();
                            }
                        }
                    }
                }

                // The LN node's parent is the LD node and its grandparent the IED node, whose
                // IsCID decides how clients are filled.
                if (((IEDProperties)(nsoLN.Parent.Parent as IEDTreeNode).NodeProperties).IsCID)
                {

                    // The template must hold at least four ClientLN elements; they receive the
                    // first four collected client names.
                    for (int a = 0; a < 4; a++)
                    {
                        XmlNode clientLN = localDoc.GetElementsByTagName("ClientLN")[a];
                        clientLN.Attributes["iedName"].Value = ClientConverter.allvalues[a];
                    }
                    if (maxValue < 4)
                    {
                        XmlNodeList clientlist = localDoc.GetElementsByTagName("ClientLN");
                        // Removal runs backwards over the live list, e.g. maxValue 2 with four
                        // ClientLN removes indexes 3 and 2, leaving two.
                        for (int i = clientlist.Count - 1; i >= maxValue; i--)
                        {
                            XmlNode remove = clientlist[i];
                            remove.ParentNode.RemoveChild(remove);
                        }
                    }
                    XmlNode report = localDoc.GetElementsByTagName("ReportControl")[0];
                    string name_rptId = report.Attributes["rptID"].Value;
                    string iedName= ((IEDProperties)(nsoLN.Parent.Parent as IEDTreeNode).NodeProperties).IEDName;
                    // The fixed prefix in the template rptID is replaced with the IED name.
                    name_rptId = name_rptId.Replace("REF542plus_", iedName);

                    report.Attributes["rptID"].Value = name_rptId;
                }
                else
                {
                    // For non-CID imports every ClientLN is removed and the fixed prefix is simply
                    // stripped from rptID.
                    XmlNodeList clientlist = localDoc.GetElementsByTagName("ClientLN");
                    for (int i = clientlist.Count - 1; i >= 0; i--)
                    {
                        XmlNode remove = clientlist[i];
                        remove.ParentNode.RemoveChild(remove);
                    }
                    XmlNode report = localDoc.GetElementsByTagName("ReportControl")[0];
                    string name_rptId = report.Attributes["rptID"].Value;
                    string iedName = ((IEDProperties)(nsoLN.Parent.Parent as IEDTreeNode).NodeProperties).IEDName;
                    name_rptId = name_rptId.Replace("REF542plus_", "");

                    report.Attributes["rptID"].Value = name_rptId;

                }

                XmlElement xReports = (XmlElement)localDoc.GetElementsByTagName("ReportControl")[0];
                // Pointing the shared field at the IED's own properties makes CreateRCB subscribe
                // the new report control to that IED's updateRptId delegate.
                _tempIEDProperties = (nsoLN.Parent.Parent as IEDTreeNode).NodeProperties as IEDProperties;

                CreateRCB(xReports, nsoLN);
            }
        }

        /// <summary>
        /// Opens or activates the DOI editor; the title is "&lt;LN text&gt;-&lt;DO text&gt; : DOI
        /// Editor", e.g. "CBXCBR1-Pos : DOI Editor".
        /// </summary>
        private void nsoDO_DOIEditorEvent(object sender, EventArgs myArgs)
        {
            DOITreeNode nsoDOI = (DOITreeNode)sender;
            if (nsoDOI.ContentDockManager == null) return;

            DOIEdit.DOIEdit DOIEdit = null;
            DOIEdit = new DOIEdit.DOIEdit();
            string contentName = nsoDOI.Parent.Text + "-" + nsoDOI.Text + " : " + "DOI Editor";
            DOIEdit.Text = contentName;
            bool bFound = false;
            // Find if the DOIEdit is already opened, if so activate it
            for (int i = 0; i < nsoDOI.ContentDockManager.Contents.Count; i++)
            {
                if (nsoDOI.ContentDockManager.Contents[i].Text == contentName)
                {
                    bFound = true;
                    foreach (Content tempContent in nsoDOI.ContentDockManager.Contents)
                    {
                        if (tempContent.Text == contentName)
                        {
                            tempContent.Activate();
                            break;
                        }
                    }
                }
            }

            if (!bFound)
            {
                DOIEdit.MyDOITreeNode = nsoDOI;
                DOIEdit.Visible = true;
                DOIEdit.DockManager = nsoDOI.ContentDockManager;
                ActivateContent(DOIEdit, contentName);
            }
        }

        /// <summary>
        /// Opens or activates the dataset editor; the title is "&lt;dataset text&gt; : DataSet
        /// Editor".
        /// </summary>
        private void nsoDataSet_DataSetEditorEvent(object sender, EventArgs myArgs)
        {
            DSTreeNode nsoDataSet = (DSTreeNode)sender;
            if (nsoDataSet.ContentDockManager == null) return;

            DatasetEdit.DatasetEdit DatsetEdit = null;
            DatsetEdit = new DatasetEdit.DatasetEdit();
            string contentName = nsoDataSet.Text + " : " + "DataSet Editor";
            DatsetEdit.Text = contentName;
            bool bFound = false;
            // Find if the DatsetEdit is already opened, if so activate it
            for (int i = 0; i < nsoDataSet.ContentDockManager.Contents.Count; i++)
            {
                if (nsoDataSet.ContentDockManager.Contents[i].Text == contentName)
                {
                    bFound = true;
                    foreach (Content tempContent in nsoDataSet.ContentDockManager.Contents)
                    {
                        if (tempContent.Text == contentName)
                        {
                            tempContent.Activate();
                            break;
                        }
                    }
                }
            }

            if (!bFound)
            {
                DatsetEdit.MyDSTreeNode = nsoDataSet;
                DatsetEdit.Visible = true;
                DatsetEdit.DockManager = nsoDataSet.ContentDockManager;
                ActivateContent(DatsetEdit, contentName);
            }
        }
        #endregion

        #region CreateRCB
        /// <summary>
        /// Creates a report control node from a ReportControl element, copying its attributes and
        /// trigger and optional-field flags into RCBProperties, adds a ReportEnabled child with its
        /// clients when RptEnabled exists, and subscribes the node to _tempIEDProperties.
        /// </summary>
        private void CreateRCB(XmlNode rcbNode, TreeNode nsoLN)
        {
            XmlElement xeRCBNode = (XmlElement)rcbNode;
            RCBTreeNode nsoRCB = null;
            nsoRCB = new RCBTreeNode();
            nsoRCB.Text = xeRCBNode.GetAttribute("name");
            nsoRCB.Caption = xeRCBNode.GetAttribute("name");
            nsoRCB.ContentDockManager = DockManager;
            nsoRCB.ReportControlBlockSCL = xeRCBNode.OuterXml;
            nsoRCB.rptID = xeRCBNode.GetAttribute("rptID");
            ((RCBProperties)nsoRCB.NodeProperties).DataSetName = xeRCBNode.GetAttribute("datSet");
            ((RCBProperties)nsoRCB.NodeProperties).ConfigurationRevision = xeRCBNode.GetAttribute("confRev");
            ((RCBProperties)nsoRCB.NodeProperties).BufferTime = xeRCBNode.GetAttribute("bufTime");
            ((RCBProperties)nsoRCB.NodeProperties).Buffered = getBool(xeRCBNode.GetAttribute("buffered"), true);
            // Read back after getBool so the entryID default below follows the resolved value,
            // e.g. a missing buffered attribute counts as buffered.
            bool isBuffered = ((RCBProperties)nsoRCB.NodeProperties).Buffered;
            ((RCBProperties)nsoRCB.NodeProperties).IntegrityPeriod = xeRCBNode.GetAttribute("intgPd");
            // TrgOps and OptFields are required; a missing one is null and the GetAttribute calls
            // below throw NullReferenceException.
            XmlElement xeTrgOps = (XmlElement)xeRCBNode.GetElementsByTagName("TrgOps").Item(0);
            XmlElement xeOptFields = (XmlElement)xeRCBNode.GetElementsByTagName("OptFields").Item(0);
            XmlElement xeRptEnabled = (XmlElement)xeRCBNode.GetElementsByTagName("RptEnabled").Item(0);
            ((RCBProperties)nsoRCB.NodeProperties).DataChange = getBool(xeTrgOps.GetAttribute("dchg"), true);
            ((RCBProperties)nsoRCB.NodeProperties).QualityChange = getBool(xeTrgOps.GetAttribute("qchg"), true);
            ((RCBProperties)nsoRCB.NodeProperties).DataUpdate = getBool(xeTrgOps.GetAttribute("dupd"), true);
            ((RCBProperties)nsoRCB.NodeProperties).Period = getBool(xeTrgOps.GetAttribute("period"), false);
            // A missing entryID defaults to true for buffered and false for unbuffered reports.
            if (isBuffered)
            {
                ((RCBProperties)nsoRCB.NodeProperties).EntryID = getBool(xeOptFields.GetAttribute("entryID"), true);
            }
            else
            {
                ((RCBProperties)nsoRCB.NodeProperties).EntryID = getBool(xeOptFields.GetAttribute("entryID"), false);
            }

            ((RCBProperties)nsoRCB.NodeProperties).SequenceNumber = getBool(xeOptFields.GetAttribute("seqNum"), true);
            ((RCBProperties)nsoRCB.NodeProperties).ReasonCode = getBool(xeOptFields.GetAttribute("reasonCode"), true);
            ((RCBProperties)nsoRCB.NodeProperties).TimeStamp = getBool(xeOptFields.GetAttribute("timeStamp"), false);
            ((RCBProperties)nsoRCB.NodeProperties).DataSet = getBool(xeOptFields.GetAttribute("dataSet"), false);
            ((RCBProperties)nsoRCB.NodeProperties).DataRef = getBool(xeOptFields.GetAttribute("dataRef"), false);
            //dsreport[0].OptFields.configRef - should be false as it is enabled only for GOOSE reports
            ((RCBProperties)nsoRCB.NodeProperties).ConfigReference = getBool(xeOptFields.GetAttribute("configRef"), false);
            //ClientLN

            ReportEnabledTreeNode nsoRCBEnabled = new ReportEnabledTreeNode();
            nsoRCBEnabled.Text = "ReportEnabled";
            nsoRCBEnabled.Caption = "ReportEnabled";
            nsoRCBEnabled.ContentDockManager = DockManager;
            // Without RptEnabled the report control gets no ReportEnabled child and no clients.
            if (xeRptEnabled != null)
            {
                SetReportEnabledProperties(xeRptEnabled, nsoRCBEnabled);
                XmlNodeList xnlClientLN0s = xeRptEnabled.GetElementsByTagName("ClientLN");
                foreach (XmlNode xnClientLN0 in xnlClientLN0s)
                {
                    CreateReportClient(xnClientLN0, nsoRCBEnabled);
                }
                nsoRCB.Nodes.Add(nsoRCBEnabled);
            }

            nsoLN.Nodes.Add(nsoRCB);

            // Created on demand so handlers can collect before ImportCID hands them to the IED
            // node.
            if (_tempIEDProperties == null)
            {
                _tempIEDProperties = new IEDProperties();
            }

            IEDProperties iedProp = _tempIEDProperties;
            // Adds the node's UpdateRptId to the delegate, so later rptID updates through those
            // IED properties reach this report control.
            iedProp.updateRptId += new IEDProperties.UpdateReportClientID(((RCBProperties)nsoRCB.NodeProperties).UpdateRptId);

        }
        #endregion

        #region CreateTreeView Methods


        #region CreateDO Method
        /// <summary>
        /// Looks up the DOI's type through the parent LN's lnType and the DataTypeTemplates, then
        /// either adds a DOI node under nsoLN or records the data object as not imported.
        /// </summary>
        private void CreateDO(XmlNode doNode, TreeNode nsoLN, XmlDocument xDtts)
        {
            XmlElement xeDONode = (XmlElement)doNode;
            // Reloads the templates into the passed document on every call, so any earlier changes
            // to xDtts are discarded.
            xDtts.LoadXml(_xDataTypeTemplates.OuterXml);
            XmlNodeList lNodeTypes = xDtts.GetElementsByTagName("LNodeType");
            foreach (XmlElement lNodeType in lNodeTypes)
            {
                // The DOI's parent LN supplies lnType, which must equal an LNodeType id for
                // anything to happen; with no match the DOI is silently skipped.
                if (lNodeType.GetAttribute("id") == ((XmlElement)xeDONode.ParentNode).GetAttribute("lnType"))
                {
                    XmlNodeList doNodes = lNodeType.GetElementsByTagName("DO");
                    string sDoType = null;
                    foreach (XmlElement dONode in doNodes)
                    {
                        if (dONode.GetAttribute("name") == xeDONode.GetAttribute("name"))
                        {
                            sDoType = dONode.GetAttribute("type");
                            break;
                        }
                    }

                    XmlNodeList DOTypes = xDtts.GetElementsByTagName("DOType");
                    foreach (XmlElement DOType in DOTypes)
                    {
                        if (DOType.GetAttribute("id") == sDoType)
                        {
                            // The test is a substring search for the CDC name over the whole DOI
                            // markup, e.g. CDC "DPC" passes if "DPC" appears anywhere, including
                            // in an sAddr value.
                            if (xeDONode.OuterXml.IndexOf(DOType.GetAttribute("cdc")) != -1)
                            {
                                DOITreeNode nsoDO = null;
                                nsoDO = new DOITreeNode();
                                nsoDO.DOIEditorEvent += new TreeNodeEventHandler(nsoDO_DOIEditorEvent);
                                nsoDO.Text = xeDONode.GetAttribute("name");
                                nsoDO.Caption = xeDONode.GetAttribute("name");
                                nsoLN.Nodes.Add(nsoDO);
                                nsoDO.ContentDockManager = DockManager;
                                nsoDO.DOType = sDoType;
                                // For DPC objects the subtype comes from the second
                                // comma-separated part of the first DAI's sAddr, e.g. "a,b,c"
                                // gives "b"; the DOI needs a DAI and sAddr needs at least two
                                // parts.
                                if (((DOIProperties)nsoDO.NodeProperties).CommonDataClass == "DPC")
                                {
                                    XmlDocument iDoc = new XmlDocument();
                                    string xMyNode = xeDONode.OuterXml;
                                    if (xMyNode != "")
                                    {

                                        //test case 400341
                                        iDoc.LoadXml(xMyNode);
                                        XmlElement x = (XmlElement)iDoc.DocumentElement.GetElementsByTagName("DAI").Item(0);
                                        string str = x.GetAttribute("sAddr");
                                        string[] strArr = str.Split(",".ToCharArray());

                                        DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.DPCDOTypeSubType tmpSubtype = TreeNodeProperties.ConvertEnumTypes.GetDPCDOTypeSubType(strArr[1]);
                                        nsoDO.DPCSubType = tmpSubtype;

                                    }
                                }
                                //test case 400341
                                nsoDO.DOISCL = xeDONode.OuterXml;
                                break;
                            }
                            else
                            {
                                // Entries are "<newline><LN node Name> <DO name>"; the first entry
                                // also starts with a newline, so the message heading stands on its
                                // own line.
                                if (_sNotImportedDOs == "")
                                {
                                    _sNotImportedDOs = Environment.NewLine + nsoLN.Name + " " + doNode.Attributes.GetNamedItem("name").Value;
                                }
                                else
                                {
                                    _sNotImportedDOs = _sNotImportedDOs + Environment.NewLine + nsoLN.Name + " " + doNode.Attributes.GetNamedItem("name").Value;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates a report client node named by iedName; IsImport is true only while the
        /// properties are written and is set back to false once they are all set.
        /// </summary>
        private void CreateReportClient(XmlNode rclientNode, TreeNode nsoRCB)
        {
            XmlElement xeClientNode = (XmlElement)rclientNode;
            RCBClientTreeNode nsoRCBClient = new RCBClientTreeNode();
            nsoRCBClient.Text = xeClientNode.GetAttribute("iedName");
            nsoRCBClient.Caption = xeClientNode.GetAttribute("iedName");
            nsoRCBClient.ContentDockManager = DockManager;
            ((RCBClientProperties)nsoRCBClient.NodeProperties).IsImport = true;
            ((RCBClientProperties)nsoRCBClient.NodeProperties).IEDName = xeClientNode.GetAttribute("iedName");
            ((RCBClientProperties)nsoRCBClient.NodeProperties).LDInstanceName = xeClientNode.GetAttribute("ldInst");
            ((RCBClientProperties)nsoRCBClient.NodeProperties).LogicalNodeClass = xeClientNode.GetAttribute("lnClass");
            ((RCBClientProperties)nsoRCBClient.NodeProperties).LogicalNodeInstance = xeClientNode.GetAttribute("lnInst");
            ((RCBClientProperties)nsoRCBClient.NodeProperties).LogicalNodePrefix = xeClientNode.GetAttribute("prefix");
            ((RCBClientProperties)nsoRCBClient.NodeProperties).IsImport = false;
            nsoRCB.Nodes.Add(nsoRCBClient);
        }

        /// <summary>
        /// Copies max into the ReportEnabled properties and marks them as CID when the file type is
        /// "CID"; int.Parse throws FormatException when max is missing or not a number.
        /// </summary>
        private void SetReportEnabledProperties(XmlNode rptEnabledNode, ReportEnabledTreeNode nsoRCBEnabled)
        {
            XmlElement xeRptEnabledNode = (XmlElement)rptEnabledNode;

            // 189880
            //test cases 430422
            ((ReportEnabledProperties)nsoRCBEnabled.NodeProperties).Max = int.Parse(xeRptEnabledNode.GetAttribute("max"));
            if (_selectedFileType.ToUpper() == "CID")
            {
                ((ReportEnabledProperties)nsoRCBEnabled.NodeProperties).IsCID = true;
            }
            else
            {
                ((ReportEnabledProperties)nsoRCBEnabled.NodeProperties).IsCID = false;
            }

        }

        /// <summary>
        /// Returns a new DataSet with the same name in which each FCDA that has no daName (or an
        /// empty one) is replaced by one FCDA per leaf data attribute with the same fc, found
        /// through the templates; FCDAs with a daName are deep-copied. For example, an FCDA for
        /// doName "Pos", fc "ST" whose DOType has ST attributes stVal and q yields two FCDAs
        /// differing only in daName.
        /// </summary>
        private XmlElement ConvertFcDoDataToFcDaData(XmlElement dataSetElement)
        {
            // Created in the source dataset's owner document so clones of its FCDAs can be
            // appended; only the name attribute is copied.
            XmlElement convertedDataSet = dataSetElement.OwnerDocument.CreateElement(null, "DataSet", _strNs);
            convertedDataSet.SetAttribute("name", dataSetElement.GetAttribute("name"));

            XmlDocument dttDoc = new XmlDocument();
            dttDoc.LoadXml(_xDataTypeTemplates.OuterXml);

            // The count is taken once; the source dataset is not changed, since output goes to the
            // separate element.
            int iFCDACount = dataSetElement.GetElementsByTagName("FCDA").Count;
            for (int i = 0; i < iFCDACount; i++)
            {
                XmlElement xeFCDA = dataSetElement.GetElementsByTagName("FCDA")[i] as XmlElement;

                bool bFCDoDataFound = false;
                // Check whether FCDO to FCDA is required
                if (xeFCDA.Attributes.GetNamedItem("daName") != null)
                {
                    if (xeFCDA.Attributes.GetNamedItem("daName").Value == "")
                    {
                        bFCDoDataFound = true;
                    }
                }
                else
                {
                    bFCDoDataFound = true;
                }

                if (bFCDoDataFound)
                {
                    // Get IED element
                    XmlElement eLDevice = xeFCDA;
                    // Walks up from the FCDA to the enclosing IED; the dataset must sit inside an
                    // IED element.
                    do
                    {
                        eLDevice = eLDevice.ParentNode as XmlElement;
                    } while (eLDevice.LocalName != "IED");


                    XmlElement ldInstElement;

                    string ldInst = string.Empty;
                    string lnInst = string.Empty;
                    string lnClass = string.Empty;
                    string prefix = string.Empty;
                    string doName = string.Empty;
                    string fc = string.Empty;

                    #region Get Values from FCDO Element
                    if (xeFCDA.Attributes.GetNamedItem("fc") != null)
                    {
                        fc = xeFCDA.Attributes.GetNamedItem("fc").Value;
                        // An FCDA with an empty fc produces no output at all.
                        if (fc == "")
                            continue;
                    }
                    if (xeFCDA.Attributes.GetNamedItem("ldInst") != null)
                    {
                        ldInst = xeFCDA.Attributes.GetNamedItem("ldInst").Value;
                    }

                    if (xeFCDA.Attributes.GetNamedItem("prefix") != null)
                    {
                        prefix = xeFCDA.Attributes.GetNamedItem("prefix").Value;
                    }
                    if (xeFCDA.Attributes.GetNamedItem("lnClass") != null)
                    {
                        lnClass = xeFCDA.Attributes.GetNamedItem("lnClass").Value;
                    }
                    if (xeFCDA.Attributes.GetNamedItem("lnInst") != null)
                    {
                        lnInst = xeFCDA.Attributes.GetNamedItem("lnInst").Value;
                    }
                    if (xeFCDA.Attributes.GetNamedItem("doName") != null)
                    {
                        doName = xeFCDA.Attributes.GetNamedItem("doName").Value;
                    }
                    #endregion

                    for (int i1 = 0; i1 < eLDevice.GetElementsByTagName("LDevice").Count; i1++)
                    {

                        ldInstElement = eLDevice.GetElementsByTagName("LDevice")[i1] as XmlElement;
                        // Only the LDevice whose inst equals the FCDA's ldInst is searched; with
                        // no ldInst that is a device whose inst is "" or missing.
                        if (ldInstElement.GetAttribute("inst") == ldInst)
                        {
                            foreach (XmlNode xObjectChild in ldInstElement.ChildNodes)
                            {
                                string childLnPrefix = string.Empty;
                                string childLnClass = string.Empty;
                                string childLnInst = string.Empty;

                                bool bLnSelected = false;
                                if (xObjectChild.LocalName == "LN0" || xObjectChild.LocalName == "LN")
                                {
                                    childLnClass = xObjectChild.Attributes.GetNamedItem("lnClass").Value;
                                    if (xObjectChild.Attributes.GetNamedItem("prefix") != null)
                                    {
                                        childLnPrefix = xObjectChild.Attributes.GetNamedItem("prefix").Value;
                                    }
                                    if (xObjectChild.Attributes.GetNamedItem("inst") != null)
                                    {
                                        childLnInst = xObjectChild.Attributes.GetNamedItem("inst").Value;
                                    }
                                    // With no lnClass on the FCDA, every LN0 and LN of the device
                                    // is expanded for all its data objects.
                                    if (lnClass == "")
                                    {
                                        XmlElement ldInstReplicaFcda = xeFCDA.CloneNode(false) as XmlElement;
                                        if (childLnInst != "")
                                            ldInstReplicaFcda.SetAttribute("lnInst", childLnInst);
                                        if (childLnPrefix != "")
                                            ldInstReplicaFcda.SetAttribute("prefix", childLnPrefix);
                                        ldInstReplicaFcda.SetAttribute("lnClass", childLnClass);
                                        GetDaDataForLn(xObjectChild.Attributes.GetNamedItem("lnType").Value, fc, ldInstReplicaFcda, dttDoc, convertedDataSet);
                                        continue;
                                    }
                                    else if (xObjectChild.LocalName == "LN0"
                                        && childLnClass == lnClass)
                                    {
                                        bLnSelected = true;
                                    }
                                    else if (xObjectChild.LocalName == "LN"
                                        && childLnClass == lnClass
                                        && childLnPrefix == prefix
                                        && childLnInst == lnInst)
                                    {
                                        // LN0 is matched on class alone, while LN needs class,
                                        // prefix and inst to match.
                                        bLnSelected = true;
                                    }

                                    if (bLnSelected)
                                    {
                                        XmlElement eReplicaFcda = xeFCDA.CloneNode(false) as XmlElement;
                                        if (childLnInst != "")
                                            eReplicaFcda.SetAttribute("lnInst", childLnInst);
                                        if (childLnPrefix != "")
                                            eReplicaFcda.SetAttribute("prefix", childLnPrefix);
                                        eReplicaFcda.SetAttribute("lnClass", childLnClass);

                                        XmlElement fcdaDAElement = xeFCDA.CloneNode(false) as XmlElement;

                                        // With no doName, all data objects of the LN's type are
                                        // expanded.
                                        if (doName == "")
                                        {
                                            GetDaDataForLn(xObjectChild.Attributes.GetNamedItem("lnType").Value, fc, fcdaDAElement, dttDoc, convertedDataSet);
                                            break;
                                        }

                                        bool bDONameSelected = false;
                                        XmlElement fcdaDONameElement = fcdaDAElement;

                                        // The LNodeType is looked up in the source document, not
                                        // in the template copy.
                                        foreach (XmlNode xnLNodeType in xObjectChild.OwnerDocument.GetElementsByTagName("LNodeType"))
                                        {
                                            // Found the proper LNodeType
                                            if (xnLNodeType.Attributes.GetNamedItem("id").Value == xObjectChild.Attributes.GetNamedItem("lnType").Value)
                                            {
                                                foreach (XmlNode xnDoNode in xnLNodeType.ChildNodes)
                                                {
                                                    if (xnDoNode.LocalName == "DO")
                                                    {
                                                        if (xnDoNode.Attributes.GetNamedItem("name").Value == doName)
                                                        {
                                                            fcdaDONameElement.SetAttribute("doName", doName);
                                                            GetDaDataForDo(xnDoNode.Attributes.GetNamedItem("type").Value,
                                                                        fc, fcdaDONameElement,
                                                                        dttDoc, convertedDataSet);
                                                            bDONameSelected = true;
                                                        }
                                                    }
                                                    if (bDONameSelected)
                                                        break;
                                                }
                                            }
                                            if (bDONameSelected)
                                                break;
                                        }
                                        // Only the first matching LN is expanded.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Entries that already name a data attribute are copied as they are.
                    convertedDataSet.AppendChild(xeFCDA.CloneNode(true));
                }
            }
            return convertedDataSet;
        }

        /// <summary>
        /// Expands every DO of the LNodeType whose id equals sLnType through GetDaDataForDo, all
        /// sharing the same FCDA pattern.
        /// </summary>
        private void GetDaDataForLn(string sLnType, string sFc, XmlElement fcdaElement, XmlDocument dttDoc,
                                    XmlElement convertedDataSet)
        {
            foreach (XmlElement LnTypeNode in dttDoc.GetElementsByTagName("LNodeType"))
            {
                if (LnTypeNode.Attributes.GetNamedItem("id").InnerText == sLnType)
                {
                    foreach (XmlNode DONode in LnTypeNode.GetElementsByTagName("DO"))
                    {
                        GetDaDataForDo(DONode.Attributes.GetNamedItem("type").Value, sFc, fcdaElement,
                                       dttDoc, convertedDataSet);
                    }
                }
            }
        }


        /// <summary>
        /// Sets the button and combo box captions from the resources of the current culture;
        /// cultName itself is not read.
        /// </summary>
        private void AdjustCulture(CultureInfo cultName)
        {
            button1.Text = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_CT_BT_2");//"Import CID";
            button2.Text = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_CT_BT_1");//"Select SCL File"
            comboBox1.Text = GetStringFromResourceFile("DongleCIDImport_DongleCIDImport_CT_CB_3");//"Select LD to Import";
        }

        private string GetStringFromResourceFile(string id)
        {
            System.Resources.ResourceManager resMan;
            // The base name is "DongleCIDImport.DongleCIDImportResources-" plus the culture name,
            // e.g. "...-de-DE"; GetString returns null for an unknown id, and
            // MissingManifestResourceException is thrown when no such resource set is found.
            resMan = new System.Resources.ResourceManager("DongleCIDImport.DongleCIDImportResources-" + LHClass.cul.Name, typeof(DongleCIDImport).Assembly);
            string theString = resMan.GetString(id);
            // A new ResourceManager is made and released on every call, so nothing is cached
            // between lookups.
            resMan.ReleaseAllResources();
            return theString;
        }

        /// <summary>
        /// Adds an FCDA for each DA with the requested fc of the DOType whose id equals sDoType:
        /// struct attributes are expanded by GetDaDataForDaType, others are cloned with daName set,
        /// and duplicates are skipped via CheckIfRowExists.
        /// </summary>
        private void GetDaDataForDo(string sDoType, string sFc, XmlElement fcdaElement, XmlDocument dttDoc,
                                   XmlElement convertedDataSet)
        {
            foreach (XmlElement DoTypeNode in dttDoc.GetElementsByTagName("DOType"))
            {
                if (DoTypeNode.Attributes.GetNamedItem("id").InnerText == sDoType)
                {
                    // Each SDO is expanded with its own name as the first segment of the generated
                    // daName.
                    foreach (XmlNode xmlSdoNode in DoTypeNode.GetElementsByTagName("SDO"))
                    {
                        GetDaDataForSdo(xmlSdoNode.Attributes.GetNamedItem("name").Value,
                            xmlSdoNode.Attributes.GetNamedItem("type").Value, sFc, fcdaElement,
                                        dttDoc, convertedDataSet);
                    }

                    foreach (XmlNode daNode in DoTypeNode.GetElementsByTagName("DA"))
                    {
                        // Every DA must carry fc and bType; only attributes whose fc matches are
                        // used.
                        if (daNode.Attributes.GetNamedItem("fc").InnerText == sFc)
                        {
                            if (daNode.Attributes.GetNamedItem("bType").Value == "Struct")
                            {
                                // A struct attribute passes its name as the first segment, e.g. DA
                                // "origin" with members orCat and orIdent gives "origin.orCat" and
                                // "origin.orIdent".
                                GetDaDataForDaType(daNode.Attributes.GetNamedItem("name").Value,
                                    daNode.Attributes.GetNamedItem("type").Value,
                                                   fcdaElement, dttDoc, convertedDataSet);
                            }
                            else
                            {
                                XmlElement daReplicaFcda = fcdaElement.CloneNode(false) as XmlElement;
                                daReplicaFcda.SetAttribute("daName", daNode.Attributes.GetNamedItem("name").Value);
                                //Check if row already exists
                                if (CheckIfRowExists(convertedDataSet, daReplicaFcda) == false)
                                {
                                    convertedDataSet.AppendChild(daReplicaFcda);
                                }
                            }
                        }
                    }
                    // Stops after the first DOType with a matching id.
                    break;
                }
            }
        }

        /// <summary>
        /// Expands a sub data object: attributes of its DOType get daName "&lt;SDO name&gt;.&lt;DA
        /// name&gt;", e.g. "phsA.cVal" for SDO phsA, and any SDOs nested in it are handed to
        /// GetDaDataForDo.
        /// </summary>
        private void GetDaDataForSdo(string sDaNameToCreate, string sDoType, string sFc, XmlElement fcdaElement,
                                     XmlDocument dttDoc, XmlElement convertedDataSet)
        {
            foreach (XmlElement DoTypeNode in dttDoc.GetElementsByTagName("DOType"))
            {
                if (DoTypeNode.Attributes.GetNamedItem("id").InnerText == sDoType)
                {
                    foreach (XmlNode xmlSdoNode in DoTypeNode.GetElementsByTagName("SDO"))
                    {
                        GetDaDataForDo(xmlSdoNode.Attributes.GetNamedItem("type").Value, sFc, fcdaElement,
                                       dttDoc, convertedDataSet);
                    }

                    foreach (XmlNode daNode in DoTypeNode.GetElementsByTagName("DA"))
                    {
                        if (daNode.Attributes.GetNamedItem("fc").InnerText == sFc)
                        {
                            if (daNode.Attributes.GetNamedItem("bType").Value == "Struct")
                            {
                                GetDaDataForDaType(sDaNameToCreate + "." +
                                    daNode.Attributes.GetNamedItem("name").Value,
                                    daNode.Attributes.GetNamedItem("type").Value, fcdaElement,
                                                    dttDoc, convertedDataSet);
                            }
                            else
                            {
                                XmlElement daReplicaFcda = fcdaElement.CloneNode(false) as XmlElement;

                                daReplicaFcda.SetAttribute("daName", sDaNameToCreate + "." +
                                                                     daNode.Attributes.GetNamedItem("name").Value);
                                //Check if row already exists
                                if (CheckIfRowExists(convertedDataSet, daReplicaFcda) == false)
                                {
                                    convertedDataSet.AppendChild(daReplicaFcda);
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Walks the BDAs of the DAType whose id equals sDaType, extending the dotted name one
        /// level per struct, e.g. "origin" with struct member "x" holding "y" gives "origin.x.y";
        /// leaves become FCDAs unless CheckIfRowExists finds them already.
        /// </summary>
        private void GetDaDataForDaType(string sDaNameToCreate, string sDaType, XmlElement fcdaElement,
                                        XmlDocument dttDoc, XmlElement convertedDataSet)
        {
            foreach (XmlNode DoTypeNode in dttDoc.GetElementsByTagName("DAType"))
            {
                if (DoTypeNode.Attributes.GetNamedItem("id").Value == sDaType)
                {
                    // Only direct BDA children are read, so members of nested structs are reached
                    // through the recursive call.
                    foreach (XmlNode xnBdaNode in DoTypeNode.ChildNodes)
                    {
                        if (xnBdaNode.LocalName == "BDA")
                        {
                            if (xnBdaNode.Attributes.GetNamedItem("bType").Value == "Struct")
                            {
                                GetDaDataForDaType(sDaNameToCreate + "." +
                                    xnBdaNode.Attributes.GetNamedItem("name").Value,
                                    xnBdaNode.Attributes.GetNamedItem("type").Value, fcdaElement,
                                                   dttDoc, convertedDataSet);
                            }
                            else
                            {
                                XmlElement daReplicaFcda = fcdaElement.CloneNode(false) as XmlElement;
                                daReplicaFcda.SetAttribute("daName", sDaNameToCreate + "." +
                                                                     xnBdaNode.Attributes.GetNamedItem("name").Value);
                                //Check if row already exists
                                if (CheckIfRowExists(convertedDataSet, daReplicaFcda) == false)
                                {
                                    convertedDataSet.AppendChild(daReplicaFcda);
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }
        #endregion
    }
}
