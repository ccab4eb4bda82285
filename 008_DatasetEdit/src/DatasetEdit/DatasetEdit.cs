/*
 * A dockable editor for the FCDA entries of one data set tree node. On Load it writes the node's
 * SCL text to a temp file, reads it into a new DataSet against a schema file beside the assembly,
 * and binds the resulting FCDA table to both grids. Dropping a DOI tree node does four things: it
 * resolves a functional constraint from the parent IED's data type templates, expands the DO into
 * dotted attribute names, applies a 250-entry cap and appends only rows not already present. After
 * any successful drop, and on Exit, the table is serialised back into the node's DataSetSCL as an
 * SCL DataSet element. MyDSTreeNode must be set before the form loads, since Load reads it.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.Drawing;
using System.Xml;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using WeifenLuo.WinFormsUI;
using DRAVEVIO.SCLTool.TreeNodes;
using DRAVEVIO.SCLTool.Utilities;
using System.IO;

namespace DatasetEdit
{
    public class DatasetEdit : WeifenLuo.WinFormsUI.Content
	{
		/// <summary>
		/// Parsed copy of the node's SCL text, filled in loadDatasetFromProperty; its resolver is
		/// cleared in the constructor so no external entities are fetched.
		/// </summary>
		private System.Xml.XmlDocument _datasetElement;
		/// <summary>
		/// A point 4 pixels inside cell (0,0) of dataGrid1, computed in Load; TopRow hit-tests this
		/// fixed point to find which row currently sits at the top after scrolling.
		/// </summary>
		private System.Drawing.Point _pointInCell00;
		private DRAVEVIO.SCLTool.TreeNodes.DSTreeNode _myDSTreeNode;
		private DRAVEVIO.SCLTool.Utilities.SCLToolException _sclToolMsgBox = new DRAVEVIO.SCLTool.Utilities.SCLToolException();
		private System.Data.DataSet dataSet1;
		public System.Windows.Forms.DataGrid dataGrid1;
		/// <summary>
		/// The FCDA table of dataSet1, shared by both grids; every row added here reaches the node
		/// only through storeDatasetToProperty, which serialises all of dataSet1.
		/// </summary>
		private System.Data.DataTable dataTableFCDA;
		/// <summary>
		/// View over the first loaded table that allows deletion only; it is bound to dataGrid1
		/// during loading, and Load then rebinds that grid straight to dataTableFCDA.
		/// </summary>
		public System.Data.DataView dv;
		public System.Windows.Forms.DataGridView dataGridView1;
        private System.ComponentModel.Container components;
        private CurrentAssembly _currentAssembly = new CurrentAssembly();

        public DatasetEdit()
		{
			Trace.WriteLine("DataSetEdit Constructor");
			_datasetElement = new XmlDocument();
			// Cleared before any LoadXml call so parsing never resolves external references.
			_datasetElement.XmlResolver = null;
			InitializeComponent();
            // Runs after InitializeComponent because it configures the grid instance created
            // there.
            this.SetCommonPropertiesOfDGV(this.dataGridView1);
		}

        /// <summary>
        /// Puts the grid into a fixed, display-only layout: no user sorting, adding, deleting,
        /// resizing or reordering, sizes that fit the content, and clipboard copies without
        /// headers.
        /// </summary>
        private void SetCommonPropertiesOfDGV(DataGridView dataGridView)
        {
            dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.Sunken;
            dataGridView.BorderStyle = BorderStyle.FixedSingle;
            // Only columns present at call time are affected; from the constructor the grid is not
            // yet bound, so this loop and the freezes below find nothing.
            for (int i = 0; i < dataGridView.Columns.Count; i++)
            {
                dataGridView.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            dataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridView.RowHeadersVisible = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.TopCenter;
            dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised;
            dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // With no blank new-row line, Rows.Count equals the number of data rows, which the
            // selection arithmetic in DoPostDragDropAction relies on.
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeColumns = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.AllowUserToOrderColumns = false;
            // The count guards keep an unbound, empty grid from being indexed.
            if (dataGridView.Columns.Count >= 1)
            {
                dataGridView.Columns[0].Frozen = true;
            }
            if (dataGridView.Rows.Count >= 1)
            {
                dataGridView.Rows[0].Frozen = true;
            }
            dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridView.Refresh();
        }		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatasetEdit));
            this.dataSet1 = new System.Data.DataSet();
            this.dataGrid1 = new System.Windows.Forms.DataGrid();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "NewDataSet";
            this.dataSet1.Locale = new System.Globalization.CultureInfo("fi-FI");
            // 
            // dataGrid1
            // 
            this.dataGrid1.AllowDrop = true;
            this.dataGrid1.DataMember = "";
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(31, 12);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new System.Drawing.Size(230, 35);
            this.dataGrid1.TabIndex = 1;
            this.dataGrid1.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGrid1_DragOver);
            this.dataGrid1.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGrid1_DragDrop);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowDrop = true;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(292, 158);
            this.dataGridView1.TabIndex = 2;
            this.dataGridView1.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGrid1_DragOver);
            this.dataGridView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.dataGridView1_DragEnter);
            this.dataGridView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGrid1_DragDrop);
            // 
            // DatasetEdit
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.ClientSize = new System.Drawing.Size(292, 158);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.dataGrid1);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Load += new System.EventHandler(this.DatasetEdit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Run standalone, no DSTreeNode is assigned, so Load has no SCL text to read.
			Application.Run(new DatasetEdit());
		}

		/// <summary>
		/// Draws zero-based row numbers at x = 12 down the visible rows of dataGrid1, starting from
		/// the row TopRow reports and stepping one row height per line.
		/// </summary>
		private void dataGrid1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int rowNum = TopRow();
			
			// Calculate the row height
			Rectangle r = this.dataGrid1.GetCellBounds(rowNum, 0);
			// One pixel is added for the grid line, e.g. a 17-pixel cell gives an 18-pixel step.
			int rowHeight = r.Height + 1;
			
			// Calculate Y for the first row
			int y = this.dataGrid1.GetCellBounds(rowNum,0).Top +2;
			
			// Iterate through each visible row in the DataGrid
			//	to calculate and draw a row number.
			System.Windows.Forms.CurrencyManager cm =(System.Windows.Forms.CurrencyManager)this.BindingContext[dataGrid1.DataSource,dataGrid1.DataMember ];
			
			string s;

			// Stops when the next label would not fit above the grid's bottom edge or when the
			// bound list runs out of rows.
			for(;y<this.dataGrid1.Height-rowHeight && rowNum <cm.Count ; y += rowHeight, rowNum++)
			{
				s = String.Format(rowNum.ToString());
				e.Graphics.DrawString(s, this.dataGrid1.Font, new SolidBrush(Color.Black),12,y);
			}
		}
        public int TopRow()
        {
            // Because the point is fixed in client coordinates, the row found there changes as the
            // grid scrolls.
            DataGrid.HitTestInfo hitInfo = dataGrid1.HitTest(_pointInCell00);

            // Return the row index
            return hitInfo.Row;
        }
		/// <value>
		/// Return the Data Set treenode
		/// </value>
		public DRAVEVIO.SCLTool.TreeNodes.DSTreeNode MyDSTreeNode
		{
			get
			{
				return this._myDSTreeNode;
			}
			set
			{
				_myDSTreeNode = value;
			}
		}

		//load dataset from property
		private void loadDatasetFromProperty()
		{
			try
			{
				// The SCL text is written to import.xml in the TEMP folder, replacing any earlier
				// copy, so it can be read back through an XmlReader with restricted settings.
				string importFile = System.Environment.GetEnvironmentVariable("TEMP") + "\\import.xml";
				FileInfo fi=new FileInfo(importFile);
				StreamWriter st = fi.CreateText();
				st.WriteLine(_myDSTreeNode.DataSetSCL);
				st.Close();

				//import xmlschema from SCL schema file pool\dataset.xsd
				string sFileName=_currentAssembly.GetCurrentAssemblyPath();
				// The schema is loaded before the data so ReadXml fills the tables the schema
				// defines instead of inferring new ones from the text.
				sFileName += "\\SCL schema file pool\\dataset.xsd";
				
				dataSet1.ReadXmlSchema(sFileName);

				// A malformed SCL string throws here, before any data is read, and control passes
				// to the catch below.
				_datasetElement.LoadXml(_myDSTreeNode.DataSetSCL);
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// DTDs are ignored and no resolver is set, so the temp file cannot pull in outside
				// content.
				readerSettings.DtdProcessing = DtdProcessing.Ignore;
				readerSettings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create(importFile, readerSettings))
				{
					dataSet1.ReadXml(reader);
				}
				dv = new DataView(dataSet1.Tables[0]);
				dv.AllowNew=false;
				dv.AllowDelete=true;
				dv.AllowEdit=false;

				dataGrid1.SetDataBinding(dv,null);
			}
			catch(Exception e)
			{
				// Load errors are only traced, and the form carries on with whatever dataSet1
				// holds at that point.
				Trace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Gives every read-only column a Gainsboro background; because Load marks each FCDA column
		/// read-only before this call, the bound columns all take this colour.
		/// </summary>
		private void SetColor(DataGridView dv)
		{
			if(dv!=null)
            {
                if (dv.Columns.Count > 0)
                {
                    for (int i = 0; i < dv.Columns.Count; i++)
                    {
                        if (dv.Columns[i].ReadOnly)
                        {
                            // Each column gets its own style object, so changing one column's
                            // style leaves the others alone.
                            DataGridViewCellStyle st = new DataGridViewCellStyle();
                            st.BackColor = Color.Gainsboro;
                            dv.Columns[i].DefaultCellStyle = st;
                        }
                    }
				}
			}
		}

		//store dataset to property
		//from datagrid1 to xml file
		private void storeDatasetToProperty()
		{
			try
			{
				// GetXml serialises the whole DataSet, and the FCDA elements are then collected at
				// any depth.
				XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(dataSet1.GetXml());

				XmlNodeList xlistNode = xDoc.DocumentElement.GetElementsByTagName("FCDA");
				XmlDocument retDoc = new XmlDocument();
				// The result is wrapped in a DataSet element in the SCL namespace whose name
				// attribute is the tree node's caption.
				retDoc.LoadXml("<DataSet xmlns=\"http://www.iec.ch/61850/2003/SCL\" ></DataSet>");
                retDoc.DocumentElement.SetAttribute("name", _myDSTreeNode.Caption);
				foreach(XmlElement fcdaelement in xlistNode)
				{
					// Only FCDA elements carrying at least one attribute are copied; one with none
					// holds no reference and is dropped.
					if(fcdaelement.Attributes.Count!=0)
					{
						retDoc.DocumentElement.AppendChild(retDoc.ImportNode(fcdaelement, true) );
					}
				}
								
				// Written back only after the whole document is built, so a failure above leaves
				// DataSetSCL unchanged.
				_myDSTreeNode.DataSetSCL= retDoc.OuterXml;
			}
			catch
			{
			}
		}
		
		//Gets DataSet Size
		private int getDataSetSize(XmlDocument xdoc)
		{
			// Counts the entries a data set expands to: an FCDA with a daName counts as one, and
			// one without counts each DA of its DO type whose fc matches.
			int DatasetSize = 0;

			XmlDocument dttDoc = new XmlDocument();

			foreach ( XmlElement FCDA_NODE in xdoc.DocumentElement.GetElementsByTagName("FCDA"))
			{
				string doName = FCDA_NODE.GetAttribute("doName");
				string fc = FCDA_NODE.GetAttribute("fc");

				//ln0 node have no child element
				string sDoType=String.Empty;

				string daName= String.Empty;
				// A missing daName attribute leaves daName empty, which selects the expansion
				// branch below.
				if(FCDA_NODE.Attributes.GetNamedItem("daName")!=null)
 				{
					daName=FCDA_NODE.Attributes.GetNamedItem("daName").Value;
				}

				Trace.WriteLine("FCDA: " + doName);
				if(daName=="")
				{
					XmlNodeList xlistChildNodesDT = dttDoc.DocumentElement.GetElementsByTagName("DOType");
					XmlNodeList xlistChildNodesDO = dttDoc.DocumentElement.GetElementsByTagName("DO");
					foreach (XmlElement DOXmlElement in xlistChildNodesDO)
					{
						Trace.WriteLine("DO: " + DOXmlElement.GetAttribute("name"));
						// The first DO whose name matches supplies the DOType id to search for.
						if(doName==DOXmlElement.GetAttribute("name"))
						{
							sDoType = DOXmlElement.GetAttribute("type");
							break;
						}
					}
					foreach ( XmlElement dtElement in xlistChildNodesDT)
					{
						Trace.WriteLine("DOType : " + dtElement.GetAttribute("id") + "? " + sDoType);
						if(dtElement.GetAttribute("id")==sDoType)
						{
							foreach( XmlElement DAXmlElement in dtElement.GetElementsByTagName("DA"))
							{
								Trace.WriteLine("DA : " + DAXmlElement.GetAttribute("fc"));
                                if (DAXmlElement.GetAttribute("fc") == fc)
                                {
                                    // E.g. a DOType holding three DAs with fc ST and one with fc
                                    // CF adds 3 for an FCDA with fc ST.
                                    DatasetSize += 1;
                                }
							}
						}
					}
				}
				else
				{
					DatasetSize += 1;
				}
			}
			return DatasetSize;
		}

        /// <value>
        /// Return an Exclusive/Nonexclusive flag
        /// </value>
        public bool IsExclusive
        {
            get
            {
                // Always non-exclusive.
                return false;
            }
        }

        /// <value>
        /// Return an caption which shows in the tab of document
        /// </value>
        public string Caption
        {
            get
            {
                return "Dataset Editor";
            }
        }

        /// <value>
        /// Return an name to DatasetEdit Form
        /// </value>
        public string Name
        {
            get
            {
                // This property hides the inherited Control.Name, so the fixed string is returned
                // only when the object is used through a DatasetEdit reference.
                return "DatasetEdit";
            }
        }

		/// <value>
		/// Exit DatasetEdit
		/// </value>
		public void Exit()
		{
			// Saves first so the node holds the current rows before disposal; the size check with
			// 0 only shows a warning when the table already exceeds 250 and does not stop the
			// exit.
			storeDatasetToProperty();
			this.CheckDataSetSize(0);
			this.Dispose();		
		}

		//set data in datagridview from property
		private void DatasetEdit_Load(object sender, System.EventArgs e)
		{
			Trace.WriteLine("DatasetEdit.Load");
        
			// A fresh DataSet named "data" replaces the designer instance, so the schema and data
			// go into this object and the designer's name and locale no longer apply.
			dataSet1 = new System.Data.DataSet("data");
		
			loadDatasetFromProperty();
			dataTableFCDA = dataSet1.Tables["FCDA"];
            foreach (DataColumn dc in dataTableFCDA.Columns)
            {
                // Every column is made read-only, so rows reach the table only through code.
                dc.ReadOnly = true;
            }

			// Both grids share one table, so rows added from either drop appear in both.
			dataGrid1.DataSource = dataTableFCDA;
			dataGridView1.DataSource = dataTableFCDA;

			// Computed after binding, since the cell bounds depend on the bound rows.
			_pointInCell00 = new Point(this.dataGrid1.GetCellBounds(0, 0).X + 4, this.dataGrid1.GetCellBounds(0 , 0).Y +4 );

			// Colouring must follow binding because the grid's columns are generated by it.
			SetColor(dataGridView1);

		}

		/// <summary>
		/// Shows a link cursor only when the dragged data holds a DOITreeNode whose node type is
		/// DOI_NODE; any other payload gives no effect.
		/// </summary>
		private void dataGrid1_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			CommonTreeNode temp = null;
			
			// GetData returns null when the drag carries no DOITreeNode, which the null check
			// turns into no effect.
			temp = (CommonTreeNode)e.Data.GetData(typeof(DRAVEVIO.SCLTool.TreeNodes.DOITreeNode));

			if(temp==null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			if(temp.TreeNodeType == TreeNodeTypes.DOI_NODE)
			{
				e.Effect = DragDropEffects.Link;		
				return;
			}
			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Applies the same DOI-only test on entry into dataGridView1, which also shares the
		/// DragOver and DragDrop handlers.
		/// </summary>
		private void dataGridView1_DragEnter(object sender, DragEventArgs e)
		{
			CommonTreeNode temp = null;

			temp = (CommonTreeNode)e.Data.GetData(typeof(DRAVEVIO.SCLTool.TreeNodes.DOITreeNode));

			if (temp == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			if (temp.TreeNodeType == TreeNodeTypes.DOI_NODE)
			{
				e.Effect = DragDropEffects.Link;
				return;
			}
			e.Effect = DragDropEffects.None;
		}

		private void dataGrid1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			CommonTreeNode temp = null;

			temp = (CommonTreeNode)e.Data.GetData(typeof(DRAVEVIO.SCLTool.TreeNodes.DOITreeNode));
			
			if(temp==null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			
			if (temp.TreeNodeType == TreeNodeTypes.DOI_NODE)
			{
				// Pending messages are processed so the window repaints before the wait cursor
				// appears and the template lookup starts.
				Application.DoEvents();
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				this.DoPostDragDropAction((DOITreeNode)e.Data.GetData(typeof(DRAVEVIO.SCLTool.TreeNodes.DOITreeNode)));
				e.Effect = DragDropEffects.None;
				this.Cursor = System.Windows.Forms.Cursors.Default;
				this.Refresh();
				return;
			}
			e.Effect = DragDropEffects.None;
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Refresh();
		}

		//for DO node 
		private void DoPostDragDropAction(DOITreeNode doi)
		{
			// Expects the tree shape IED > LD > LN > DOI: the casts of Parent and Parent.Parent
			// here, and of the LD's parent in GetFC, throw if the node sits elsewhere.
			DOITreeNode doitn = doi;
			if(doitn!=null && doitn.TreeNodeType == TreeNodeTypes.DOI_NODE)
			{
				LNTreeNode ln = (LNTreeNode)doitn.Parent;
				LDTreeNode ld = (LDTreeNode)doitn.Parent.Parent;
				string sFC = GetFC(ln, ld, doitn);
				// An empty FC means no ST or MX attribute was found, so nothing is added.
				if (sFC != "")
				{
					ArrayList alDaNames = GetDaNamesForDo(ld, doitn, sFC);
					bool blRowAdded = false;
					// The cap counts every expanded name, including any that later prove to be
					// duplicates; e.g. 245 rows plus 8 names gives 253, so a warning is shown and
					// nothing is added.
					if (CheckDataSetSize(alDaNames.Count))
					{
						foreach (string sDaName in (String[])alDaNames.ToArray(typeof(String)))
						{
							DataRow row = dataTableFCDA.NewRow();
							switch (ln.LNClass)
							{
								// LLN0 rows carry no prefix or instance, so those columns stay
								// null.
								case "LLN0":
									row["ldInst"] = ld.Caption;
									row["prefix"] = null;
									row["lnClass"] = ln.LNClass;
									row["lnInst"] = null;
									row["doName"] = doitn.Text;
									row["daName"] = sDaName;
									row["fc"] = sFC;
									break;
								default:
									row["ldInst"] = ld.Caption;
									row["prefix"] = ln.Prefix;
									row["lnClass"] = ln.LNClass;
									row["lnInst"] = ln.Inst;
									row["doName"] = doitn.Text;
									row["daName"] = sDaName;
									row["fc"] = sFC;
									break;
							}
							Boolean blFoundMatch = false;

							DataView dv = this.dataTableFCDA.DefaultView;
							StringBuilder strSearch = new StringBuilder();
							// Single quotes are doubled so values are read as literals in the
							// filter expression, e.g. a'b becomes 'a''b'.
							strSearch.Append("ldInst = '" + row["ldInst"].ToString().Replace("'", "''") + "' and ");
							// ISNULL maps a null prefix or lnInst to the empty string, which
							// matches the empty string that ToString yields for DBNull on the new
							// row.
							strSearch.Append("ISNULL(prefix, '') = '" + row["prefix"].ToString().Replace("'", "''") + "' and ");
							strSearch.Append("lnClass = '" + row["lnClass"].ToString().Replace("'", "''") + "' and ");
							strSearch.Append("ISNULL(lnInst, '') = '" + row["lnInst"].ToString().Replace("'", "''") + "' and ");
							strSearch.Append("doName = '" + row["doName"].ToString().Replace("'", "''") + "' and ");
							strSearch.Append("fc = '" + row["fc"].ToString().Replace("'", "''") + "' and ");
							strSearch.Append("daName = '" + row["daName"].ToString().Replace("'", "''") + "'");
							dv.RowFilter = strSearch.ToString();
							if (dv.Count > 0)
							{
								blFoundMatch = true;
							}
							// The filter is cleared at once because the grids bound to the table
							// display this same default view.
							dv.RowFilter = "";
							if (blFoundMatch == false)
							{
								dataTableFCDA.Rows.Add(row);
								// If the first row has nulls in its first four columns it is
								// treated as an empty placeholder and removed once a real row
								// exists.
								if (dataTableFCDA.Rows[0].ItemArray[0] == DBNull.Value 
									&& dataTableFCDA.Rows[0].ItemArray[1] == DBNull.Value 
									&& dataTableFCDA.Rows[0].ItemArray[2] == DBNull.Value
									&& dataTableFCDA.Rows[0].ItemArray[3] == DBNull.Value
									)
								{									
									dataTableFCDA.Rows.RemoveAt(0);
								}

								blRowAdded = true;
							}
						}
						if(blRowAdded == true)
						{
							// Changes are committed before the table is written back to the node.
							dataTableFCDA.AcceptChanges();
							storeDatasetToProperty();
							dataGridView1.ClearSelection();
							dataGridView1.Select();
							// Selects the newest rows, e.g. with 12 grid rows and 3 names the
							// current cell is row 9 and rows 11, 10 and 9 are selected.
							dataGridView1.CurrentCell = this.dataGridView1.Rows[this.dataGridView1.Rows.Count - alDaNames.Count].Cells[0];
							for (int i = 0; i < alDaNames.Count; i++)
							{
								dataGridView1.Rows[this.dataGridView1.Rows.Count - i -1].Selected = true;
							}
						}
					}
				}
			}			
		}

		/// <summary>
		/// Allows up to 250 entries in total; e.g. 249 rows plus 2 gives 251, so the resource text
		/// plus the number 251 is shown as a warning and false is returned.
		/// </summary>
		private Boolean CheckDataSetSize(int p_iToAddFCDACount)
		{
			int iDataSetSize = dataTableFCDA.Rows.Count + p_iToAddFCDACount;
			if(iDataSetSize > 250)
			{
				string p_strDatasetSizeWarning = this.GetStringFromResourceFile("DatasetEdit_DatasetEdit_MS_IM_1");
				_sclToolMsgBox.SCLToolWarningMessage(p_strDatasetSizeWarning+ iDataSetSize);
				return false;
			}
			return true;
		}

        private void OnColumnChanged(object sender, DataColumnChangeEventArgs args)
        {
            Trace.WriteLine("Datatable: onColumnChanged");
        }

        private void OnColumnChanging(object sender, DataColumnChangeEventArgs args)
        {
            Trace.WriteLine("Datatable: onColumnChanging");
        }

        private void OnRowChanged(object sender, DataRowChangeEventArgs args)
        {
            Trace.WriteLine("Datatable: onRowChanged");
        }

        private void OnRowChanging(object sender, DataRowChangeEventArgs args)
        {
            Trace.WriteLine("Datatable: onRowChanging");
        }

        private void RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            Trace.WriteLine("Datatable: onRowDeleted");
            // Committing right after a delete removes the row from the table instead of leaving it
            // in the Deleted state.
            this.dataTableFCDA.AcceptChanges();
        }

        private void RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            Trace.WriteLine("Datatable: onRowDeleting");
        }

		//Get Functional constraint for a Data Object
		private string GetFC(DRAVEVIO.SCLTool.TreeNodes.LNTreeNode lnDso, DRAVEVIO.SCLTool.TreeNodes.LDTreeNode ldNode, DRAVEVIO.SCLTool.TreeNodes.DOITreeNode doDso)
		{
			// Picks the FC from the DO's type: if that DOType has an SDO, the search moves to the
			// first SDO's type, otherwise the first DA with fc ST or MX decides, e.g. DAs [CF, ST]
			// give "ST".
			XmlDocument dttDoc = new XmlDocument();
			dttDoc.XmlResolver = null;
			string sDTT = "";
			sDTT = ((DRAVEVIO.SCLTool.TreeNodes.IEDTreeNode)ldNode.Parent).DataTypeTemplates;
			dttDoc.LoadXml(sDTT);
			string sDoType = doDso.DOType;


			foreach (XmlElement dtElement in dttDoc.GetElementsByTagName("DOType"))
			{
				if (dtElement.Attributes.GetNamedItem("id").InnerText == sDoType)
				{
					if (dtElement.GetElementsByTagName("SDO").Count > 0)
					{
						sDoType = dtElement.GetElementsByTagName("SDO")[0].Attributes.GetNamedItem("type").InnerText;
						break;
					}
					else
					{
						foreach (XmlNode ch in dtElement.GetElementsByTagName("DA"))
						{
							if (ch.Attributes.GetNamedItem("fc").InnerText == "ST")
							{
								return "ST";
							}
							else if (ch.Attributes.GetNamedItem("fc").InnerText == "MX")
							{
								return "MX";
							}
						}
					}
				}
			}
			// The second pass runs only when the type was switched to an SDO type, and it does not
			// descend any further.
			if (sDoType != doDso.DOType)
			{
				foreach (XmlElement dtElement in dttDoc.GetElementsByTagName("DOType"))
				{
					if (dtElement.Attributes.GetNamedItem("id").InnerText == sDoType)
					{
						foreach (XmlNode ch in dtElement.GetElementsByTagName("DA"))
						{
							if (ch.Attributes.GetNamedItem("fc").InnerText == "ST")
							{
								return "ST";
							}
							else if (ch.Attributes.GetNamedItem("fc").InnerText == "MX")
							{
								return "MX";
							}
						}
					}
				}
			}
			return "";

		}

		//Get DataAttribute nodes belonging to Data Object node.
		private ArrayList GetDaNamesForDo(DRAVEVIO.SCLTool.TreeNodes.LDTreeNode ldDso, DRAVEVIO.SCLTool.TreeNodes.DOITreeNode doDso, string sFc)
		{
			// Collects the dotted names of every attribute with the given FC under the DO's type,
			// using the parent IED's data type templates.
			ArrayList alDaNames = new ArrayList();
			XmlDocument dttDoc = new XmlDocument();
			dttDoc.XmlResolver = null;

			string sDTT = "";
			DRAVEVIO.SCLTool.TreeNodes.IEDTreeNode IED = (DRAVEVIO.SCLTool.TreeNodes.IEDTreeNode)ldDso.Parent;

			sDTT = IED.DataTypeTemplates;

			dttDoc.LoadXml(sDTT);
			string sDoType = doDso.DOType;

			GetDaDataForDo(sDoType, sFc, dttDoc, ref alDaNames);
			return alDaNames;
		}

		/// <summary>
		/// For the DOType with a matching id, each SDO is expanded with its name as prefix, then
		/// each DA with the given fc is added or, if Struct, expanded through its DAType; the name
		/// list skips repeats, and the search stops after the first matching type.
		/// </summary>
		private void GetDaDataForDo(string sDoType, string sFc, XmlDocument dttDoc, ref ArrayList alDaNames)
		{
			foreach (XmlElement dtElement in dttDoc.GetElementsByTagName("DOType"))
			{
				if (dtElement.Attributes.GetNamedItem("id").InnerText == sDoType)
				{
					foreach (XmlNode sdo in dtElement.GetElementsByTagName("SDO"))
					{
						GetDaDataForSdo(sdo.Attributes.GetNamedItem("name").Value, sdo.Attributes.GetNamedItem("type").Value, sFc, dttDoc, alDaNames);
					}
					foreach (XmlNode ch in dtElement.GetElementsByTagName("DA"))
					{
						if (ch.Attributes.GetNamedItem("fc").InnerText == sFc)
						{
							if (ch.Attributes.GetNamedItem("bType").Value == "Struct")
							{
								GetDaDataForDaType(ch.Attributes.GetNamedItem("name").Value, ch.Attributes.GetNamedItem("type").Value, dttDoc, alDaNames);
							}
							else
							{
								if (!alDaNames.Contains(ch.Attributes.GetNamedItem("name").Value))
								{
									alDaNames.Add(ch.Attributes.GetNamedItem("name").Value);
								}
							}
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Works like GetDaDataForDo but prefixes each name with the dotted SDO path, recursing
		/// through nested SDOs; e.g. SDO phsA with DA cVal gives phsA.cVal.
		/// </summary>
		private void GetDaDataForSdo(string sDaNameToCreate, string sDoType, string sFc, XmlDocument dttDoc, ArrayList alDaNames)
		{
			foreach (XmlElement dtElement in dttDoc.GetElementsByTagName("DOType"))
			{
				if (dtElement.Attributes.GetNamedItem("id").InnerText == sDoType)
				{
					foreach (XmlNode sdo in dtElement.GetElementsByTagName("SDO"))
					{
						GetDaDataForSdo(sDaNameToCreate + "." + sdo.Attributes.GetNamedItem("name").Value, sdo.Attributes.GetNamedItem("type").Value, sFc, dttDoc, alDaNames);
					}
					foreach (XmlNode ch in dtElement.GetElementsByTagName("DA"))
					{
						if (ch.Attributes.GetNamedItem("fc").InnerText == sFc)
						{
							if (ch.Attributes.GetNamedItem("bType").Value == "Struct")
							{
								GetDaDataForDaType(sDaNameToCreate + "." + ch.Attributes.GetNamedItem("name").Value, ch.Attributes.GetNamedItem("type").Value, dttDoc, alDaNames);
							}
							else
							{
								if (!alDaNames.Contains(sDaNameToCreate + "." + ch.Attributes.GetNamedItem("name").Value))
								{
									alDaNames.Add(sDaNameToCreate + "." + ch.Attributes.GetNamedItem("name").Value);
								}
							}
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Expands a struct type by its direct BDA children, recursing into nested structs, e.g.
		/// cVal with BDA mag holding f gives cVal.mag.f; BDAs are not filtered by fc, since the DA
		/// filtering happened above.
		/// </summary>
		private void GetDaDataForDaType(string sDaNameToCreate, string sDaType, XmlDocument dttDoc, ArrayList alDaNames)
		{
			foreach (XmlNode xnDaType in dttDoc.GetElementsByTagName("DAType"))
			{
				if (xnDaType.Attributes.GetNamedItem("id").Value == sDaType)
				{
					foreach (XmlNode xn in xnDaType.ChildNodes)
					{
						// Matching on LocalName makes the test independent of the element's
						// namespace prefix.
						if (xn.LocalName == "BDA")
						{
							if (xn.Attributes.GetNamedItem("bType").Value == "Struct")
							{
								GetDaDataForDaType(sDaNameToCreate + "." + xn.Attributes.GetNamedItem("name").Value, xn.Attributes.GetNamedItem("type").Value, dttDoc, alDaNames);
							}
							else
							{
								if (!alDaNames.Contains(sDaNameToCreate + "." + xn.Attributes.GetNamedItem("name").Value))
								{
									alDaNames.Add(sDaNameToCreate + "." + xn.Attributes.GetNamedItem("name").Value);
								}
							}
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Adds one row from an FCDA element; GetAttribute gives "" for missing attributes, so
		/// those columns hold empty strings, not nulls.
		/// </summary>
		public void AddDataSetRow(XmlElement fcda)
		{
			DataRow row = dataTableFCDA.NewRow();
			row["ldInst"] = fcda.GetAttribute("ldInst");
			row["prefix"] = fcda.GetAttribute("prefix");
			row["lnClass"] = fcda.GetAttribute("lnClass");
			row["lnInst"] = fcda.GetAttribute("lnInst");
			row["doName"] = fcda.GetAttribute("doName");
			row["daName"] = fcda.GetAttribute("daName");
			row["fc"] = fcda.GetAttribute("fc");
			Boolean foundMatch = false;
			Boolean blldInst = false;
			Boolean blprefix = false;
			Boolean bllnClass = false;
			Boolean bllnInst = false;
			Boolean blDoName = false;
			Boolean blFc = false;
			Boolean blDaName = false;

			foreach (DataRow dr in dataTableFCDA.Rows)
			{
				// Values are compared as strings, so DBNull and "" count as equal.
				blldInst = dr["ldInst"].ToString() == row["ldInst"].ToString() ? true : false;
				blprefix = dr["prefix"].ToString() == row["prefix"].ToString() ? true : false;
				bllnClass = dr["lnClass"].ToString() == row["lnClass"].ToString() ? true : false;
				bllnInst = dr["lnInst"].ToString() == row["lnInst"].ToString() ? true : false;
				blDoName = dr["doName"].ToString() == row["doName"].ToString() ? true : false;
				blFc = dr["fc"].ToString() == row["fc"].ToString() ? true : false;
				blDaName = dr["daName"].ToString() == row["daName"].ToString() ? true : false;
				if (blldInst)
				{
					if (blprefix)
					{
						if (bllnClass)
						{
							if (bllnInst)
							{
								if (blDoName)
								{
									if (blFc)
									{
										if(blDaName)
										{
											foundMatch=true;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			// Unlike the drag path, this neither calls CheckDataSetSize nor writes the table back
			// to the node.
			if (foundMatch == false)
			{
				dataTableFCDA.Rows.Add(row);
				dataTableFCDA.AcceptChanges();
			}

		}

		private void dataGridView1_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			// Writes the table back to the node each time grid rows are added.
			storeDatasetToProperty();
		}

		/// <summary>
		/// Gets the singleton ResourceManager for the Main Application. 
		/// </summary>
		/// <param name="id">The id of the String Resource</param>
		private string GetStringFromResourceFile(string id)
		{
			// The base name includes the current culture name, e.g. DatasetEditResources-en-US
			// when cul.Name is en-US; a new manager is created per call and released afterwards,
			// and GetString gives null when the id is absent.
			System.Resources.ResourceManager dsResourceManager = new System.Resources.ResourceManager("DatasetEdit.DatasetEditResources-"+DRAVEVIO.SCLTool.Utilities.LHClass.cul.Name, typeof(DatasetEdit).Assembly);
			string result = dsResourceManager.GetString(id);
			dsResourceManager.ReleaseAllResources();
			return result;
		}


		
	}
}
