/*
 * Drives the tool's windows through the real main window as a user would. Each test shows a fresh
 * main form, imports a CID through the Import CID window, and opens wizards and editors from the
 * tree nodes' context menus. Private fields and handlers are reached by reflection, and Pump
 * processes queued window messages after each step. ModalDriver answers the modal file dialog and
 * message boxes on a timer, keeping every message text. The tests then check the tree, the
 * property objects and the SCL XML the nodes hold.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DRAVEVIO.SCLTool;
using DRAVEVIO.SCLTool.CIDGenerate;
using DRAVEVIO.SCLTool.TreeNodes;
using DRAVEVIO.SCLTool.Utilities;
using WeifenLuo.WinFormsUI;
using Xunit;

namespace SCLTool.Tests
{
    // The tool windows as the main window opens them: Import CID, then each job from the nodes' context menus
    public class SCLToolWindowsTests : IDisposable
    {
        /// <summary>
        /// Folder of the test assembly, from which the sample configuration and the hand-made CID
        /// are read.
        /// </summary>
        static readonly string TestFolder = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// xUnit creates the class once per test, so every test gets its own main window and an
        /// empty project tree.
        /// </summary>
        readonly SCLToolMain _main = new SCLToolMain();
        readonly DockManager _docks;
        readonly TreeView _tree;
        /// <summary>
        /// One folder shared by every test; files written here replace those of the same name.
        /// </summary>
        readonly string _tempFolder = Path.Combine(Path.GetTempPath(), "SCLToolWindowsTests");
        /// <summary>
        /// Its timer starts on construction, so modal windows are answered from the first step of
        /// every test.
        /// </summary>
        readonly ModalDriver _modal = new ModalDriver();

        public SCLToolWindowsTests()
        {
            // The window is shown and its messages processed before its private docking manager
            // and tree are read.
            _main.Show();
            Pump();
            _docks = (DockManager)Field(_main, "dockManager");
            _tree = (TreeView)Field(_main, "projectTreeView");
            Directory.CreateDirectory(_tempFolder);
        }

        public void Dispose()
        {
            // The Italian test changes this static culture, and static state outlives a test, so
            // English is restored for the next one.
            LHClass.cul = new System.Globalization.CultureInfo("en-US");
            _modal.Dispose();
            _main.Close();
            _main.Dispose();
        }

        /// <summary>
        /// Walks up the base types because GetField with NonPublic does not return private fields
        /// declared on a base class; a name found on no type ends with a null type and an
        /// exception.
        /// </summary>
        static object Field(object o, string name)
        {
            Type type = o.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null)
            {
                type = type.BaseType;
            }
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Invokes a non-public instance method found by name on the object's runtime type; event
        /// handlers are called directly with a null sender.
        /// </summary>
        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>
        /// Five rounds of DoEvents process messages that the previous step posted, including ones
        /// posted while handling an earlier round.
        /// </summary>
        static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
            }
        }

        // Opens Import CID from the main window and imports the file through its Select SCL File button
        DongleCIDImport.DongleCIDImport Import(string path)
        {
            // The menu handler docks a new Import CID window, which becomes the last entry of the
            // docking manager's contents.
            Call(_main, "importCIDMenuItem_Click", null, EventArgs.Empty);
            Pump();
            DongleCIDImport.DongleCIDImport cidImport = (DongleCIDImport.DongleCIDImport)_docks.Contents[_docks.Contents.Count - 1];
            // The driver answers the next modal file dialog with this path, so the Select SCL File
            // click returns with the file chosen.
            _modal.Dialog = (FileDialog)Field(cidImport, "openFileDialog1");
            _modal.Path = path;
            Call(cidImport, "button2_Click", null, EventArgs.Empty);
            Pump();
            return cidImport;
        }

        string GeneratedCid()
        {
            XmlDocument user = new XmlDocument();
            user.Load(Path.Combine(TestFolder, "SampleConfiguration.xml"));
            string path = Path.Combine(_tempFolder, "E01.cid");
            // Generates the SCL for IED E01 from the sample configuration and saves it as a CID,
            // giving a file the tool itself produced.
            new CIDGenerateFactory().GetSCLGenerate().GenerateSCL("E01", ref user).Save(path);
            return path;
        }

        /// <summary>
        /// Imports the hand-made CID, fails the test on any message box, and returns the IED, the
        /// first child of the tree's first root.
        /// </summary>
        IEDTreeNode ImportHandmade()
        {
            Import(Path.Combine(TestFolder, "HandmadeBay.cid"));
            Assert.Empty(_modal.Messages);
            return (IEDTreeNode)_tree.Nodes[0].Nodes[0];
        }

        // The hand-made CID as XML, its namespace under the prefix scl
        static XmlDocument Handmade(out XmlNamespaceManager ns)
        {
            XmlDocument handmade = new XmlDocument();
            handmade.Load(Path.Combine(TestFolder, "HandmadeBay.cid"));
            ns = new XmlNamespaceManager(handmade.NameTable);
            // XPath has no default namespace, so the SCL elements are matched only through this
            // prefix.
            ns.AddNamespace("scl", "http://www.iec.ch/61850/2003/SCL");
            return handmade;
        }

        /// <summary>
        /// Follows a slash-separated path of node texts from parent and fails naming the missing
        /// text; when several children share a text the last is taken. "LD1/GSGGIO1" gives the
        /// GSGGIO1 node under LD1.
        /// </summary>
        static CommonTreeNode Node(TreeNode parent, string path)
        {
            foreach (string text in path.Split('/'))
            {
                TreeNode found = null;
                foreach (TreeNode child in parent.Nodes)
                {
                    if (child.Text == text)
                    {
                        found = child;
                    }
                }
                Assert.True(found != null, text + " not under " + parent.Text);
                parent = found;
            }
            return (CommonTreeNode)parent;
        }

        /// <summary>
        /// Joins the texts of the direct children in tree order with single spaces, for example
        /// "LD0 LD1".
        /// </summary>
        static string Texts(TreeNode parent)
        {
            StringBuilder texts = new StringBuilder();
            foreach (TreeNode child in parent.Nodes)
            {
                texts.Append(texts.Length > 0 ? " " : "").Append(child.Text);
            }
            return texts.ToString();
        }

        // Clicks the entry of the node's context menu, then returns the tool window it opened (the newest)
        Content Menu(CommonTreeNode node, string entry)
        {
            // Every entry with the given text is clicked; the window returned is the last one
            // docked, which is the one just opened unless the click docked none.
            foreach (MenuItem item in node.ContextMenu.MenuItems)
            {
                if (item.Text == entry)
                {
                    item.PerformClick();
                }
            }
            Pump();
            return _docks.Contents[_docks.Contents.Count - 1];
        }

        [Fact]
        public void ImportsAGeneratedCidIntoTheTreeWithTheIedProperties()
        {
            DongleCIDImport.DongleCIDImport cidImport = Import(GeneratedCid());

            // The generated file raises no message box.
            Assert.Empty(_modal.Messages);
            IEDTreeNode ied = (IEDTreeNode)_tree.Nodes[0].Nodes[0];
            Assert.Equal("E01", ied.Text);
            Assert.Equal("LD0 LD1", Texts(ied));
            Assert.Equal("LLN0 LPHD1 OCPTOC1 EFPTOC2 UIMMXU1 CBCILO201 CBCSWI201 CBXCBR201 DCOCSWI202 DCOXSWI202 GSGGIO1", Texts(ied.Nodes[1]));
            Assert.Equal("Ind1 SPCSO1", Texts(Node(ied, "LD1/GSGGIO1")));
            // the IED's properties in the property grid
            _tree.SelectedNode = ied;
            IEDProperties properties = (IEDProperties)((PropertyGrid)Field(_main, "propertyGrid")).SelectedObject;
            Assert.Equal("E01_REF542plus", properties.IEDName);
            Assert.Equal("10.10.0.11 255.255.255.0", properties.IPAddress + " " + properties.SubNetMask);
            Assert.Equal("10.10.0.250 10.10.0.251 10.10.0.252 10.10.0.253", properties.SNTPServer1 + " " + properties.SNTPServer2 + " " + properties.SNTPServer3 + " " + properties.SNTPServer4);
            Assert.Equal("60 60 3 31 2 10 3", properties.TimeZoneCorrection + " " + properties.DSTCorrection + " " + properties.StartOfDSTMonth + " " + properties.StartOfDSTMonthDay + " " + properties.StartOfDSTHour + " " + properties.EndOfDSTMonth + " " + properties.EndOfDSTHour);
            Assert.Equal("Riverside E1 20 Feeder E01", properties.Substation_Name + " " + properties.Voltage_Level_Designation + " " + properties.Voltage_Level_Value + " " + properties.Bay_Designation);
            Assert.True(properties.IsCID);
            // data sets with one FCDA per data attribute, report controls with their clients
            DSTreeNode statNrmlB = (DSTreeNode)Node(ied, "LD0/LLN0/StatNrmlB");
            XmlDocument dataSet = new XmlDocument();
            dataSet.LoadXml(statNrmlB.DataSetSCL);
            // Six children under the DataSet element: one FCDA per data attribute, the first
            // naming daName general.
            Assert.Equal(6, dataSet.DocumentElement.ChildNodes.Count);
            Assert.Equal("general", ((XmlElement)dataSet.DocumentElement.FirstChild).GetAttribute("daName"));
            RCBTreeNode rcbStatUrg = (RCBTreeNode)Node(ied, "LD0/LLN0/rcbStatUrg");
            Assert.Equal("100 True", ((RCBProperties)rcbStatUrg.NodeProperties).BufferTime + " " + ((RCBProperties)rcbStatUrg.NodeProperties).Buffered);
            Assert.Equal("HMI1 GW1", Texts(rcbStatUrg.Nodes[0]));
            // ClientConverter.allvalues is static and lists the known clients followed by empty
            // slots: two names and three empty entries here.
            Assert.Equal("HMI1,GW1,,,", string.Join(",", ClientConverter.allvalues));
            // the DOIs that do not hold the cdc of their DOType are listed, and the window stays open
            Assert.Contains("UIMMXU1 Mod", ((TextBox)Field(cidImport, "textBox1")).Text);
            Assert.False(cidImport.IsDisposed);
        }

        [Fact]
        public void ImportsAHandMadeCidAndClosesWhenEveryDOIsImported()
        {
            DongleCIDImport.DongleCIDImport cidImport = Import(Path.Combine(TestFolder, "HandmadeBay.cid"));

            Assert.Empty(_modal.Messages);
            // With every DO imported the import window disposes itself, leaving only one docked
            // content.
            Assert.True(cidImport.IsDisposed);
            Assert.Single(_docks.Contents);
            IEDTreeNode ied = (IEDTreeNode)_tree.Nodes[0].Nodes[0];
            Assert.Equal("Bay7", ied.Text);
            Assert.Equal("AnIn1 Ind1", Texts(Node(ied, "LD1/GSGGIO1")));
            IEDProperties properties = (IEDProperties)ied.NodeProperties;
            Assert.Equal("Bay7_REF542plus 192.168.7.20 120 192.168.7.250 Northgate 110", properties.IEDName + " " + properties.IPAddress + " " + properties.TimeZoneCorrection + " " + properties.SNTPServer1 + " " + properties.Substation_Name + " " + properties.Voltage_Level_Value);
            // Import also sets these two static constants to the IED's name.
            Assert.Equal("Bay7 Bay7", SCLToolConstants.ImportedCIDID + " " + SCLToolConstants.DeviceReferenceInCID);
            // the controlled switch position, the client IED and its report client
            DOITreeNode pos = (DOITreeNode)Node(ied, "LD1/CBCSWI201/Pos");
            // Pos of the controlled switch is typed as DPC with the control subtype.
            Assert.Equal(TreeNodeProperties.DPCDOTypeSubType.DPC_CONTROL, pos.DPCSubType);
            Assert.Equal("DPC", ((DOIProperties)pos.NodeProperties).CommonDataClass);
            Assert.Equal("SCADA", ClientConverter.allvalues[0]);
            ReportEnabledTreeNode enabled = (ReportEnabledTreeNode)Node(ied, "LD0/LLN0/rcbStatUrg/ReportEnabled");
            // The report control enables one client, whose properties come from the SCADA client
            // IED.
            Assert.Equal(1, ((ReportEnabledProperties)enabled.NodeProperties).Max);
            RCBClientProperties client = (RCBClientProperties)((CommonTreeNode)enabled.Nodes[0]).NodeProperties;
            Assert.Equal("SCADA LD0 IHMI 1", client.IEDName + " " + client.LDInstanceName + " " + client.LogicalNodeClass + " " + client.LogicalNodeInstance);
        }

        [Fact]
        public void AFileThatIsNotAValidCidIsRefused()
        {
            XmlNamespaceManager ns;
            XmlDocument handmade = Handmade(out ns);
            // The driver's list itself, so the counts below include every message shown since the
            // test began.
            List<string> messages = _modal.Messages;

            // another tool's file
            XmlDocument other = (XmlDocument)handmade.Clone();
            ((XmlElement)other.SelectSingleNode("//scl:Header", ns)).SetAttribute("toolID", "Other Tool");
            other.Save(Path.Combine(_tempFolder, "other.cid"));
            Import(Path.Combine(_tempFolder, "other.cid"));
            // no logical device
            XmlDocument noLD = (XmlDocument)handmade.Clone();
            XmlNode server = noLD.SelectSingleNode("//scl:Server", ns);
            // RemoveAll drops the Server's children and attributes, so no LDevice is left.
            server.RemoveAll();
            noLD.Save(Path.Combine(_tempFolder, "noLD.cid"));
            Import(Path.Combine(_tempFolder, "noLD.cid"));
            // not XML
            File.WriteAllText(Path.Combine(_tempFolder, "text.cid"), "no SCL");
            // Plain text fails XML parsing, and the parser's message is shown unchanged.
            Import(Path.Combine(_tempFolder, "text.cid"));
            Assert.Equal(3, messages.Count);
            Assert.Equal("The file selected for import is not a valid CID file.\nKindly select a valid CID file to import.", messages[0]);
            Assert.Equal("Tool could not find any LDevice in CID.\nKindly select another CID file or re-import with OPC Server.", messages[1]);
            Assert.StartsWith("Data at the root level is invalid", messages[2]);

            // two REF542plus IEDs: nothing is imported
            XmlDocument twoIEDs = (XmlDocument)handmade.Clone();
            XmlNode ied = twoIEDs.SelectSingleNode("//scl:IED", ns);
            ied.ParentNode.InsertAfter(ied.Clone(), ied);
            twoIEDs.Save(Path.Combine(_tempFolder, "twoIEDs.cid"));
            Import(Path.Combine(_tempFolder, "twoIEDs.cid"));
            // Two IEDs of the tool's kind add no message, yet nothing is imported: the project
            // root stays without children.
            Assert.Equal(3, messages.Count);
            Assert.Empty(_tree.Nodes[0].Nodes);
        }

        [Fact]
        public void ACidWithAnotherIedBeforeItsClientAndNoReportControlIsImported()
        {
            XmlNamespaceManager ns;
            XmlDocument handmade = Handmade(out ns);
            // A copy of the SCADA client renamed Meter is placed before it, and the only
            // ReportControl is removed; the import must still pick SCADA as client and leave LLN0
            // with only its data set.
            XmlElement client = (XmlElement)handmade.SelectSingleNode("//scl:IED[@name='SCADA']", ns);
            XmlElement meter = (XmlElement)client.CloneNode(true);
            meter.SetAttribute("name", "Meter");
            meter.SetAttribute("type", "Energy meter");
            client.ParentNode.InsertBefore(meter, client);
            XmlNode report = handmade.SelectSingleNode("//scl:ReportControl", ns);
            report.ParentNode.RemoveChild(report);
            handmade.Save(Path.Combine(_tempFolder, "meter.cid"));

            Import(Path.Combine(_tempFolder, "meter.cid"));

            Assert.Empty(_modal.Messages);
            Assert.Equal("StatUrg", Texts(Node(_tree.Nodes[0], "Bay7/LD0/LLN0")));
            Assert.Equal("SCADA", ClientConverter.allvalues[0]);
        }

        [Fact]
        public void ADOIIsSkippedWhenItDoesNotHoldTheCdcOfItsDOType()
        {
            XmlNamespaceManager ns;
            XmlDocument handmade = Handmade(out ns);
            ((XmlElement)handmade.SelectSingleNode("//scl:DOI[@name='Ind1']/scl:DAI", ns)).SetAttribute("sAddr", "BIN,21,5");
            handmade.Save(Path.Combine(_tempFolder, "skipped.cid"));

            DongleCIDImport.DongleCIDImport cidImport = Import(Path.Combine(_tempFolder, "skipped.cid"));

            Assert.Equal("AnIn1", Texts(Node(_tree.Nodes[0], "Bay7/LD1/GSGGIO1")));
            Assert.False(cidImport.IsDisposed);
            // The import window stays open and lists the skipped DO under its reason, as LN and
            // DOI name on one line.
            Assert.Equal("Following DO(s) are not imported.\nReason: Individual DOs not supported" + Environment.NewLine + "GSGGIO1 Ind1", ((TextBox)Field(cidImport, "textBox1")).Text);
        }

        // DO wizard: a new DOI in order, in the tree and in the LN type; the DOI editor edits its values
        [Fact]
        public void TheDOWizardAddsADOIAndTheDOIEditorEditsItsValues()
        {
            IEDTreeNode ied = ImportHandmade();
            LNTreeNode ggio = (LNTreeNode)Node(ied, "LD1/GSGGIO1");
            Content wizard = Menu(ggio, "DO Wizard");
            // The wizard's title joins the LN's text and the wizard name.
            Assert.Equal("GSGGIO1 : DO Wizard", wizard.Text);
            AddDOI(wizard, "Ind", "2");
            AddDOI(wizard, "SPCSO", "1");

            // The new DOIs are placed among the existing ones: SPCSO1 comes before Ind1, and Ind2
            // after it.
            Assert.Equal("AnIn1 SPCSO1 Ind1 Ind2", Texts(ggio));
            XmlDocument templates = new XmlDocument();
            templates.LoadXml(ied.DataTypeTemplates);
            XmlNamespaceManager ns = new XmlNamespaceManager(templates.NameTable);
            ns.AddNamespace("scl", "http://www.iec.ch/61850/2003/SCL");
            // The wizard also adds the DO to the LN's type in the IED's DataTypeTemplates, with
            // SPS as its type.
            Assert.Equal("SPS", ((XmlElement)templates.SelectSingleNode("//scl:LNodeType[@id='GGIO_1']/scl:DO[@name='Ind2']", ns)).GetAttribute("type"));
            DOITreeNode ind2 = (DOITreeNode)Node(ggio, "Ind2");
            // A new DOI holds one DAI per attribute: stVal without Val and d with an empty Val.
            Assert.Equal("<DOI xmlns=\"http://www.iec.ch/61850/2003/SCL\" name=\"Ind2\"><DAI name=\"stVal\" valKind=\"Set\" /><DAI name=\"d\" valKind=\"Set\"><Val /></DAI></DOI>", ind2.DOISCL);
            // opened again, the wizard is found by its title
            Assert.Same(wizard, Menu(ggio, "DO Wizard"));
            // an LLN0 that holds data sets and report controls too
            LNTreeNode lln0 = (LNTreeNode)Node(ied, "LD0/LLN0");
            AddDOI(Menu(lln0, "DO Wizard"), "Ind", "1");
            // On LLN0 the new DOI comes after the data set and the report control.
            Assert.Equal("StatUrg rcbStatUrg Ind1", Texts(lln0));

            // DOI editor: the value of a DAI without Val, of one with Val, and of a data attribute without DAI
            Content editor = Menu(ind2, "DOI Editor");
            Assert.Equal("GSGGIO1-Ind2 : DOI Editor", editor.Text);
            DataGridView grid = (DataGridView)Field(editor, "dataGridView1");
            // Four rows: the DOI's two DAIs first, then the DOType attributes that have no DAI, so
            // row 2 is q.
            Assert.Equal(4, grid.Rows.Count);
            EditVal(grid, 0, "true");
            EditVal(grid, 1, "Door open");
            EditVal(grid, 2, "good");
            // Moving the current cell to another row commits the edited row to the table. Each
            // EditVal on a new row commits the previous one, and this move commits row 2; every
            // commit rewrites the DOI's SCL.
            grid.CurrentCell = grid.Rows[3].Cells[2];
            Pump();
            Assert.Empty(_modal.Messages);
            // stVal gains a Val, d's empty Val gets its text, and q, which had no DAI, gets a new
            // one with valKind Set.
            Assert.Equal("<DOI xmlns=\"http://www.iec.ch/61850/2003/SCL\" name=\"Ind2\"><DAI name=\"stVal\" valKind=\"Set\"><Val>true</Val></DAI><DAI name=\"d\" valKind=\"Set\"><Val>Door open</Val></DAI>"
                + "<DAI name=\"q\" valKind=\"Set\"><Val>good</Val></DAI></DOI>", ind2.DOISCL);

            // a DOI without SCL: its first edited value makes its DOI
            DOITreeNode ind1 = (DOITreeNode)Node(ggio, "Ind1");
            // With the DOI's SCL emptied, storing starts a new DOI element named after the node's
            // text.
            ind1.DOISCL = "";
            grid = (DataGridView)Field(Menu(ind1, "DOI Editor"), "dataGridView1");
            EditVal(grid, 0, "true");
            // Only row 0 was edited, so only stVal appears in the new DOI.
            grid.CurrentCell = grid.Rows[1].Cells[2];
            Pump();
            Assert.Equal("<DOI xmlns=\"http://www.iec.ch/61850/2003/SCL\" name=\"Ind1\"><DAI name=\"stVal\" valKind=\"Set\"><Val>true</Val></DAI></DOI>", ind1.DOISCL);
        }

        /// <summary>
        /// Picks the DOI name in the combo box by its bound row's name column, types the number and
        /// clicks Add; if several items match, the last one is selected.
        /// </summary>
        static void AddDOI(Content wizard, string name, string number)
        {
            ComboBox names = (ComboBox)Field(wizard, "cmbDOIName");
            for (int i = 0; i < names.Items.Count; i++)
            {
                if (((DataRowView)names.Items[i])["name"].ToString() == name)
                {
                    names.SelectedIndex = i;
                }
            }
            ((TextBox)Field(wizard, "txtDOINumber")).Text = number;
            Call(wizard, "button1_Click", null, EventArgs.Empty);
            Pump();
        }

        /// <summary>
        /// Edits column 2, the Val column, through the grid's editing control and ends the cell
        /// edit; the row itself is committed when the current cell leaves it.
        /// </summary>
        static void EditVal(DataGridView grid, int row, string value)
        {
            grid.CurrentCell = grid.Rows[row].Cells[2];
            grid.BeginEdit(true);
            grid.EditingControl.Text = value;
            grid.EndEdit();
            Pump();
        }

        [Fact]
        public void TheDOWizardRefusesAWrongNameADuplicateAndAMissingDOType()
        {
            Content wizard = Menu(Node(ImportHandmade(), "LD1/GSGGIO1"), "DO Wizard");
            // Ind1 already exists, so this first add is refused.
            AddDOI(wizard, "Ind", "1");
            // "3-" breaks the name rule and is refused as well.
            AddDOI(wizard, "Ind", "3-");
            ((TextBox)Field(wizard, "txtDOINumber")).Text = "3";
            ((TextBox)Field(wizard, "txtDOType")).Text = "SPS_missing";
            // A DOType missing from the templates gives the third message.
            Call(wizard, "button1_Click", null, EventArgs.Empty);
            Pump();
            Assert.Equal(new string[]
            {
                "DO Wizard: the logical node already holds a DOI of this name.",
                "DO Wizard: the DOI name may contain only letters, digits and '_'.",
                "The DOType of the DOI is not in the data type templates of the IED."
            }, _modal.Messages.ToArray());
            // None of the three adds changed the LN.
            Assert.Equal("AnIn1 Ind1", Texts(Node(_tree.Nodes[0], "Bay7/LD1/GSGGIO1")));
        }

        // Data-set editor: a DOI dropped from the tree adds its ST or MX data attributes, expanded through
        // the DataTypeTemplates, once
        [Fact]
        public void TheDataSetEditorTakesTheDataAttributesOfADroppedDOI()
        {
            Import(GeneratedCid());
            IEDTreeNode ied = (IEDTreeNode)_tree.Nodes[0].Nodes[0];
            DSTreeNode statNrmlB = (DSTreeNode)Node(ied, "LD0/LLN0/StatNrmlB");
            Content editor = Menu(statNrmlB, "DataSet Editor");
            Assert.Equal("StatNrmlB : DataSet Editor", editor.Text);
            // The editor's FCDA table starts with six rows, matching the six FCDAs of the data
            // set.
            DataTable fcda = (DataTable)Field(editor, "dataTableFCDA");
            Assert.Equal(6, fcda.Rows.Count);

            DataObject phV = new DataObject(Node(ied, "LD1/UIMMXU1/PhV"));
            // DragOver on a DOI node offers a Link effect.
            DragEventArgs over = new DragEventArgs(phV, 0, 0, 0, DragDropEffects.Link, DragDropEffects.None);
            Call(editor, "dataGrid1_DragOver", null, over);
            Assert.Equal(DragDropEffects.Link, over.Effect);
            Drop(editor, Node(ied, "LD1/UIMMXU1/PhV"));
            Drop(editor, Node(ied, "LD1/GSGGIO1/Ind1"));
            Drop(editor, Node(ied, "LD1/UIMMXU1/PhV"));

            // Six existing rows, plus four MX attributes of PhV (phsA at index 6 through neut at
            // index 9), plus the three ST attributes of Ind1 (stVal, q, t) make 13; the second PhV
            // drop adds nothing.
            Assert.Equal(13, fcda.Rows.Count);
            XmlDocument dataSet = new XmlDocument();
            dataSet.LoadXml(statNrmlB.DataSetSCL);
            XmlElement first = (XmlElement)dataSet.DocumentElement.ChildNodes[6];
            // Prefix, class and instance are split out of the LN name UIMMXU1, and the attribute
            // path runs down to the leaf through the templates, as in phsA.cVal.mag.f.
            Assert.Equal("LD1 UI MMXU 1 PhV phsA.cVal.mag.f MX", first.GetAttribute("ldInst") + " " + first.GetAttribute("prefix") + " " + first.GetAttribute("lnClass") + " " + first.GetAttribute("lnInst") + " " + first.GetAttribute("doName") + " " + first.GetAttribute("daName") + " " + first.GetAttribute("fc"));
            Assert.Equal("neut.cVal.mag.f", ((XmlElement)dataSet.DocumentElement.ChildNodes[9]).GetAttribute("daName"));
            Assert.Equal("stVal q t", ((XmlElement)dataSet.DocumentElement.ChildNodes[10]).GetAttribute("daName") + " " + ((XmlElement)dataSet.DocumentElement.ChildNodes[11]).GetAttribute("daName") + " " + ((XmlElement)dataSet.DocumentElement.ChildNodes[12]).GetAttribute("daName"));

            // an LN is not taken
            DragEventArgs lnOver = new DragEventArgs(new DataObject(Node(ied, "LD1/UIMMXU1")), 0, 0, 0, DragDropEffects.Link, DragDropEffects.None);
            // An LN node gets no drop effect.
            Call(editor, "dataGrid1_DragOver", null, lnOver);
            Assert.Equal(DragDropEffects.None, lnOver.Effect);
        }

        [Fact]
        public void TheDataSetEditorTakesADOIOfLLN0Once()
        {
            IEDTreeNode ied = ImportHandmade();
            LNTreeNode lln0 = (LNTreeNode)Node(ied, "LD0/LLN0");
            AddDOI(Menu(lln0, "DO Wizard"), "Ind", "1");
            Content editor = Menu((DSTreeNode)Node(lln0, "StatUrg"), "DataSet Editor");
            DataTable fcda = (DataTable)Field(editor, "dataTableFCDA");
            int rows = fcda.Rows.Count;

            Drop(editor, Node(lln0, "Ind1"));
            Drop(editor, Node(lln0, "Ind1"));
            // Ind1 of LLN0 adds three rows on the first drop and none on the second.
            Assert.Equal(rows + 3, fcda.Rows.Count);
        }

        /// <summary>
        /// Calls the editor's drop handler directly with the node packed in a DataObject, then
        /// processes messages.
        /// </summary>
        static void Drop(Content editor, CommonTreeNode node)
        {
            Call(editor, "dataGrid1_DragDrop", null, new DragEventArgs(new DataObject(node), 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
            Pump();
        }

        [Fact]
        public void ADataSetTakesAtMost250DataAttributes()
        {
            IEDTreeNode ied = ImportHandmade();
            DSTreeNode statUrg = (DSTreeNode)Node(ied, "LD0/LLN0/StatUrg");
            StringBuilder scl = new StringBuilder("<DataSet xmlns=\"http://www.iec.ch/61850/2003/SCL\" name=\"StatUrg\">");
            // 249 FCDAs, one short of the limit, are set as the data set's SCL before the editor
            // opens.
            for (int i = 0; i < 249; i++)
            {
                scl.Append("<FCDA ldInst=\"LD1\" prefix=\"GS\" lnClass=\"GGIO\" lnInst=\"1\" doName=\"Ind" + (i + 10) + "\" daName=\"stVal\" fc=\"ST\" />");
            }
            statUrg.DataSetSCL = scl.Append("</DataSet>").ToString();
            Content editor = Menu(statUrg, "DataSet Editor");
            DataTable fcda = (DataTable)Field(editor, "dataTableFCDA");

            Drop(editor, Node(ied, "LD1/GSGGIO1/Ind1"));
            // Ind1 brings three attributes: 249 + 3 = 252 exceeds 250, so the drop is refused
            // whole and the count stays 249; AnIn1 brings one, reaching exactly 250.
            Assert.Equal(new string[] { "A data set may hold at most 250 data attributes. With the data attributes of the dropped object it would hold: 252" }, _modal.Messages.ToArray());
            Assert.Equal(249, fcda.Rows.Count);
            Drop(editor, Node(ied, "LD1/GSGGIO1/AnIn1"));
            Assert.Equal(250, fcda.Rows.Count);
            Assert.Contains("doName=\"AnIn1\" daName=\"mag.f\" fc=\"MX\"", statUrg.DataSetSCL);
        }

        // Data-set wizard on LLN0 of LD0: a data set and its report control, set as the StatUrg one
        [Fact]
        public void TheDataSetWizardAddsADataSetAndItsReportControl()
        {
            IEDTreeNode ied = ImportHandmade();
            LNTreeNode lln0 = (LNTreeNode)Node(ied, "LD0/LLN0");
            // The second context menu entry is the data set wizard, whose submenu lists the data
            // sets not yet present.
            MenuItem dataSetWizard = lln0.ContextMenu.MenuItems[1];
            Assert.Equal("StatNrmlA StatNrmlB MeasFlt StatIedA StatIedB", MenuTexts(dataSetWizard));
            // Adding StatNrmlA also adds its report control and removes the name from the submenu.
            dataSetWizard.MenuItems[0].PerformClick();
            Pump();

            Assert.Equal("StatUrg rcbStatUrg StatNrmlA rcbStatNrmlA", Texts(lln0));
            Assert.Equal("StatNrmlB MeasFlt StatIedA StatIedB", MenuTexts(lln0.ContextMenu.MenuItems[1]));
            RCBTreeNode rcb = (RCBTreeNode)Node(lln0, "rcbStatNrmlA");
            RCBProperties properties = (RCBProperties)rcb.NodeProperties;
            // The report ID joins the IED name with the data set name; buffered, buffer time 50,
            // data change and sequence number are on, and configuration reference is off.
            Assert.Equal("Bay7_REF542plusStatNrmlA StatNrmlA True 50 True True False", rcb.rptID + " " + properties.DataSetName + " " + properties.Buffered + " " + properties.BufferTime + " " + properties.DataChange + " " + properties.SequenceNumber + " " + properties.ConfigReference);
            Assert.Contains("buffered=\"true\" bufTime=\"50\"><TrgOps dchg=\"true\"", rcb.ReportControlBlockSCL);
            // SCADA is the only client in the CID, so it becomes the report's client.
            Assert.Equal("SCADA", Texts(rcb.Nodes[0]));

            // the new data set, empty, takes a DOI with one MX data attribute
            Content editor = Menu((CommonTreeNode)Node(lln0, "StatNrmlA"), "DataSet Editor");
            // The empty new data set takes AnIn1, whose only attribute is mag.f with fc MX.
            Drop(editor, Node(ied, "LD1/GSGGIO1/AnIn1"));
            Assert.Contains("doName=\"AnIn1\" daName=\"mag.f\" fc=\"MX\"", ((DSTreeNode)Node(lln0, "StatNrmlA")).DataSetSCL);
        }

        static string MenuTexts(MenuItem menu)
        {
            StringBuilder texts = new StringBuilder();
            foreach (MenuItem item in menu.MenuItems)
            {
                texts.Append(texts.Length > 0 ? " " : "").Append(item.Text);
            }
            return texts.ToString();
        }

        [Fact]
        public void TheLNWizardAddsAnLNToTheLD()
        {
            IEDTreeNode ied = ImportHandmade();
            LDTreeNode ld1 = (LDTreeNode)Node(ied, "LD1");
            Content wizard = Menu(ld1, "LN Wizard");
            Assert.Equal("LD1 : LN Wizard", wizard.Text);
            ComboBox types = (ComboBox)Field(wizard, "cmbLNType");
            // The first LN type, GGIO_1, is preselected.
            Assert.Equal("GGIO_1", types.SelectedValue);
            ((TextBox)Field(wizard, "txtPrefix")).Text = "GS";
            ((TextBox)Field(wizard, "txtInst")).Text = "2";
            Call(wizard, "button1_Click", null, EventArgs.Empty);
            // The second click repeats prefix, class and instance and is refused with the one
            // message.
            Call(wizard, "button1_Click", null, EventArgs.Empty);
            Pump();
            Assert.Equal(new string[] { "LN Wizard: the logical device already holds an LN of this prefix, class and instance." }, _modal.Messages.ToArray());

            Assert.Equal("LLN0 GSGGIO1 CBCSWI201 GSGGIO2", Texts(ld1));
            LNTreeNode ggio2 = (LNTreeNode)Node(ld1, "GSGGIO2");
            // The new LN takes class and type from the chosen LN type, and prefix and instance
            // from the text boxes.
            Assert.Equal("GGIO GGIO_1 GS 2", ggio2.LNClass + " " + ggio2.LNType + " " + ggio2.Prefix + " " + ggio2.Inst);
            Content doWizard = Menu(ggio2, "DO Wizard");
            AddDOI(doWizard, "Alm", "1");
            Assert.Equal("Alm1", Texts(ggio2));
        }

        [Fact]
        public void ItalianChangesTheTextsOfTheOpenWindows()
        {
            IEDTreeNode ied = ImportHandmade();
            Content doWizard = Menu(Node(ied, "LD1/GSGGIO1"), "DO Wizard");
            Content lnWizard = Menu(Node(ied, "LD1"), "LN Wizard");
            // Import CID opens a third window without importing anything.
            Call(_main, "importCIDMenuItem_Click", null, EventArgs.Empty);
            Content cidImport = _docks.Contents[_docks.Contents.Count - 1];

            ((Menu)Field(_main, "mainMenu")).MenuItems[1].MenuItems[1].PerformClick();

            // The second entry of the second main menu switched the static culture to Italian and
            // every open window took the new texts; the first entry switches back.
            Assert.Equal("it-IT", LHClass.cul.Name);
            Assert.Equal("Aggiungi DOI Numero DOI", ((Button)Field(doWizard, "button1")).Text + " " + ((Label)Field(doWizard, "label4")).Text);
            Assert.Equal("Aggiungi LN Istanza", ((Button)Field(lnWizard, "button1")).Text + " " + ((Label)Field(lnWizard, "label4")).Text);
            Assert.Equal("Seleziona file SCL", ((Button)Field(cidImport, "button2")).Text);

            ((Menu)Field(_main, "mainMenu")).MenuItems[1].MenuItems[0].PerformClick();
            Assert.Equal("Add DOI", ((Button)Field(doWizard, "button1")).Text);
        }

        // Answers the modal windows that the code opens: the open-file dialog gets the file, a message box's
        // text is kept and the box closed
        class ModalDriver : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread and keeps ticking inside a modal
            /// dialog's message loop, which lets it answer windows that the code under test waits
            /// on.
            /// </summary>
            readonly Timer _timer = new Timer();
            /// <summary>
            /// Set by Import to the file dialog to answer; Path is the file it receives.
            /// </summary>
            public FileDialog Dialog;
            public string Path;
            public readonly List<string> Messages = new List<string>();

            public ModalDriver()
            {
                _timer.Interval = 100;
                _timer.Tick += new EventHandler(Tick);
                _timer.Start();
            }

            /// <summary>
            /// Handles at most one modal form per tick, the first found in OpenForms. The file
            /// dialog, recognised through its private form field, gets Path in its file name box
            /// and its Open button clicked. Any other modal form is taken for a message box: its
            /// text is read from a private field and the form closed.
            /// </summary>
            void Tick(object sender, EventArgs e)
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!form.Modal)
                    {
                        continue;
                    }
                    if (Dialog != null && form == Field(Dialog, "form"))
                    {
                        ((ComboBox)Field(Dialog, "fileNameComboBox")).Text = Path;
                        ((Button)Field(Dialog, "openSaveButton")).PerformClick();
                    }
                    else
                    {
                        Messages.Add((string)Field(form, "msgbox_text"));
                        form.Close();
                    }
                    break;
                }
            }

            public void Dispose()
            {
                // Disposing the timer stops answering dialogs once the test ends.
                _timer.Dispose();
            }
        }
    }
}
