/*
 * A dockable editor window that lists the data attributes of one DOI tree node in a grid and
 * writes edited values back into the node's DOI SCL. MyDOITreeNode must be set before the window
 * loads. The Load handler builds a table from the DAI elements of the node's XML and adds rows for
 * DOType attributes that have no DAI yet. It then binds the table to both grids and hooks the
 * table events. Each committed row change raises RowChanged, which calls storeToProperty to merge
 * the modified rows into the XML and accept them; Exit does the same before disposing.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using DRAVEVIO.SCLTool.TreeNodes;
using WeifenLuo.WinFormsUI;
using DRAVEVIO.SCLTool.Utilities;
using System.Diagnostics;

namespace DOIEdit
{
	/// <summary>
	/// Summary description for DOEdit.
	/// </summary>
	public class DOIEdit : WeifenLuo.WinFormsUI.Content
	{
        
        /// <summary>
        /// The DOI being edited; the load and store code reads and writes its DOISCL, and the load
        /// also climbs its parents to reach the IED's templates.
        /// </summary>
        private DRAVEVIO.SCLTool.TreeNodes.DOITreeNode _myDOITreeNode = null;
		private string _sDttPropertyName = string.Empty;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// One row per data attribute, with columns name and sAddr (both read-only) and Val; both
		/// grids bind to this one table, so an edit in either reaches the same rows.
		/// </summary>
		private System.Data.DataTable datatable;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.DataGridView dataGridView1;
		/// <summary>
		/// Set by GetPropertyValueByPos when it returns the last comma-separated field, and cleared
		/// again by ValidateSAddr when that reports success.
		/// </summary>
		bool bParamsEnd = false;
		/// <summary>
		/// Set to true by ValidateSAddr when the first field of a short address is WYE, DEL, MV or
		/// CMV; nothing here sets it back to false.
		/// </summary>
		bool bIsMeas = false;
        private DRAVEVIO.SCLTool.Utilities.SCLToolException _sclToolMsgBox = new SCLToolException();
        private DRAVEVIO.SCLTool.Utilities.CurrentAssembly _currentAssembly = new CurrentAssembly();

        public DOIEdit()
        {            
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();         
            // Runs before the Load handler binds the table, so the grid has no columns or rows yet
            // and only its grid-wide settings take effect here.
            SetCommonPropertiesOfDGV(this.dataGridView1);            
		}
        
        /// <summary>
        /// Gives every read-only column a gray background so the user sees which cells cannot be
        /// edited; with the table from loadFromProperty that is name and sAddr. Columns exist only
        /// once DataSource is set, so this must run after binding.
        /// </summary>
        private void SetColor(DataGridView dv)
        {
            if (dv != null)
            {
                if (dv.Columns.Count > 0)
                {
                    for (int i = 0; i < dv.Columns.Count; i++)
                    {
                        if (dv.Columns[i].ReadOnly == true)
                        {
                            DataGridViewCellStyle dgvcs = new DataGridViewCellStyle();
                            dgvcs.BackColor = Color.Gainsboro;
                            dv.Columns[i].DefaultCellStyle = dgvcs;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a fixed look and locks the layout: no sorting, adding, deleting, resizing or
        /// reordering by the user, autosized rows and columns, and copying without header text.
        /// </summary>
        private void SetCommonPropertiesOfDGV(DataGridView dataGridView)
        {
            dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.Sunken;
            dataGridView.BorderStyle = BorderStyle.FixedSingle;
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
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeColumns = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.AllowUserToOrderColumns = false;                        
            // The first column and first row are frozen so they stay in view while scrolling; on
            // an empty grid both steps are skipped.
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


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DOIEdit));
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid1
			// 
			this.dataGrid1.AllowDrop = true;
			this.dataGrid1.AllowNavigation = false;
			this.dataGrid1.DataMember = "";
			this.dataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.dataGrid1.Location = new System.Drawing.Point(0, 0);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.PreferredColumnWidth = 150;
			this.dataGrid1.Size = new System.Drawing.Size(456, 301);
			this.dataGrid1.TabIndex = 1;
			this.dataGrid1.Visible = false;
			this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowDrop = true;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.dataGridView1.Location = new System.Drawing.Point(0, 0);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.Size = new System.Drawing.Size(456, 301);
			this.dataGridView1.TabIndex = 2;
			// 
			// DOIEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
			this.ClientSize = new System.Drawing.Size(456, 301);
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.dataGrid1);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Load += new System.EventHandler(this.DOEdit_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.ResumeLayout(false);

		
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new DOIEdit());
		}


        /// <summary>
        /// The setter stores the node and subscribes UpdateShortAddress to the ShortAddressChanged
        /// event of its properties, so the node's NodeProperties must be a DOIProperties.
        /// </summary>
        public DRAVEVIO.SCLTool.TreeNodes.DOITreeNode MyDOITreeNode
		{
			get{return _myDOITreeNode;}
			set
			{
				_myDOITreeNode = value;
				DRAVEVIO.SCLTool.TreeNodes.DOIProperties ln_prop 
					= _myDOITreeNode.NodeProperties as DRAVEVIO.SCLTool.TreeNodes.DOIProperties;
                ln_prop.ShortAddressChanged += new DOIProperties.ShortAddressChangedDelegate(UpdateShortAddress);
			}
		}

		private void loadFromProperty()
		{
			// load SCL XML string into XML document
			XmlDocument SCLdoc = new XmlDocument();
			// An empty DOISCL leaves SCLdoc without elements, so the DAI loop adds no rows and
			// only the DOType's attributes are listed.
			string xmlstr = _myDOITreeNode.DOISCL;
			if(xmlstr != "")
			{
				SCLdoc.LoadXml(xmlstr);
				XmlElement doi = (XmlElement)SCLdoc.DocumentElement.GetElementsByTagName("DAI").Item(0);
			}

			// Create the table
			datatable = new DataTable();

			// The name identifies a row when storing, so it is read-only; Caption supplies the
			// header text.
			DataColumn dtc  = datatable.Columns.Add("name");
			dtc.ReadOnly = true;
			dtc.Caption = "Name ( name )";

			DataColumn dtc2 = datatable.Columns.Add("sAddr");
			dtc2.Caption = "Short Address ( sAddr )";
            // Short addresses change only through UpdateShortAddress, which lifts this flag for
            // its one write.
            datatable.Columns["sAddr"].ReadOnly = true;
			
			DataColumn dtc3 = datatable.Columns.Add("Val");
			dtc3.Caption = "Value ( Val )";

			// Rows keep the document order of the DAIs; a DAI without sAddr gets an empty string,
			// since GetAttribute returns empty for a missing attribute.
			foreach(XmlElement dai in SCLdoc.GetElementsByTagName("DAI"))
			{
				DataRow dr = datatable.NewRow();
				dr["name"]  = dai.GetAttribute("name");
				dr["sAddr"]	= dai.GetAttribute("sAddr");
			
				XmlNodeList valnodes = dai.GetElementsByTagName("Val");	// GetNode does not work, because default namespace
				// A Val is copied only when the DAI holds exactly one; with none or several the
				// cell stays DBNull, which storeToProperty treats as no value.
				if(valnodes.Count == 1)
				{
					dr["Val"]   = dai.GetElementsByTagName("Val").Item(0).InnerText;
				}
				datatable.Rows.Add(dr);
			}

			string DoiType = _myDOITreeNode.DOType;
			XmlDocument templDocument = new XmlDocument();
			// These casts require the node's parent's parent to be an LDTreeNode and the next node
			// up an IEDTreeNode; that IED holds the DataTypeTemplates XML.
			LDTreeNode LDNode = (LDTreeNode)_myDOITreeNode.Parent.Parent;
			IEDTreeNode iedNode = (IEDTreeNode)_myDOITreeNode.Parent.Parent.Parent;
			templDocument.LoadXml(iedNode.DataTypeTemplates);
			XmlNodeList doTypes = templDocument.DocumentElement.GetElementsByTagName("DOType");

			// Only the first DOType whose id equals the node's DOType is used. Each of its DA
			// names that no row holds yet gets a row with just the name. For a DOI with DAIs stVal
			// and d and a DOType with stVal, q and t, rows q and t are appended.
			foreach(XmlElement doType in doTypes)
			{
				if(doType.GetAttribute("id") == DoiType)
				{
						foreach(XmlElement da in doType.GetElementsByTagName("DA"))
						{
							string daName = da.GetAttribute("name");
							bool found = false;
							foreach(DataRow row in datatable.Rows)
							{
								Trace.WriteLine("Row: " + row["name"] + "daname: " + daName);
								if(row["name"].ToString() == daName)
								{
									Trace.WriteLine("Row Exists!");
									found = true;
									break;
								}
							}
							if(!found)
							{
								DataRow newrow = datatable.NewRow();
								newrow["name"]  = daName;		
								datatable.Rows.Add(newrow);
							}
						}
						break;
				}
			}

			// Accepting marks every loaded row Unchanged, so storeToProperty later writes only
			// rows the user has modified.
			datatable.AcceptChanges();
		}


		//**************************************************************************************

		private string GetDTTPath()
		{
			// Builds the path of the data type templates file in a fixed folder below the running
			// assembly's folder, joined with a Windows backslash.
			string dttPath = "";
			
            dttPath = _currentAssembly.GetCurrentAssemblyPath();
			dttPath += @"\ApplicationFolders\61850 XML File Pool\Data Type Templates.xml";
			return dttPath;
		}
	
		/// <summary>
		/// Merges rows in Modified state into the node's DOI XML: a row whose name matches a DAI
		/// updates that DAI, otherwise a new DAI is added. The XML is written back to DOISCL and
		/// the modified rows are accepted, so each edit is written once. Called by OnRowChanged for
		/// each committed change and by Exit.
		/// </summary>
		private void storeToProperty()
		{
			bool found = false;
			// load SCL XML string into XML document
			XmlDocument SCLdoc = new XmlDocument();
			// A DOI with no SCL yet starts as an empty DOI element in the SCL namespace, named
			// after the tree node's text.
			if(_myDOITreeNode.DOISCL == "")
			{
				SCLdoc.LoadXml("<DOI xmlns=\"http://www.iec.ch/61850/2003/SCL\"/>");
				SCLdoc.DocumentElement.SetAttribute("name", _myDOITreeNode.Text);
			}
			else
			{
				SCLdoc.LoadXml(_myDOITreeNode.DOISCL);
			}

			foreach(DataRow dr in datatable.Rows)
			{
				if(dr.RowState == DataRowState.Modified)
				{
					foreach(XmlElement dai in SCLdoc.GetElementsByTagName("DAI"))	// GetNode does not work, because default namespace
					{
						if(dai.GetAttribute("name").ToString() == dr["name"].ToString())
						{
							found = true;
							// The short address is overwritten only when the row has one and the
							// DAI already carries the attribute; it is not added to an existing
							// DAI that lacks it.
							if(dr["sAddr"].ToString().Length > 0 && dai.HasAttribute("sAddr"))
							{
								dai.Attributes.GetNamedItem("sAddr").InnerText = dr["sAddr"].ToString();
							}

							// The lowercase name still finds the Val column, because DataTable
							// column lookup by name falls back to a case-insensitive match. A cell
							// never set holds DBNull, and then the DAI's Val is left as it is.
							Type value = dr["val"].GetType();
                            if (value.FullName != "System.DBNull")
							{
								XmlNodeList valnodes = dai.GetElementsByTagName("Val");	// GetNode does not work, because default namespace
								if (valnodes.Count == 1)
								{
	                                dai.GetElementsByTagName("Val").Item(0).InnerText = dr["Val"].ToString();
								}
								else
								{
									// A DAI without Val gets one in the DAI's own namespace, so it
									// serializes without an extra xmlns attribute.
									dai.AppendChild(SCLdoc.CreateElement("Val", dai.NamespaceURI)).InnerText = dr["Val"].ToString();
								}
							}
						}
					}
					if(!found)	// write database to property and set values but only if Val != ""
					{
						// The new DAI goes under the document's first child, which is the DOI root
						// when the XML starts with it, and it always gets valKind Set.
						XmlElement dai = (XmlElement)SCLdoc.FirstChild.AppendChild(
							SCLdoc.CreateElement("DAI", "http://www.iec.ch/61850/2003/SCL"));
						dai.SetAttribute("name", dr["name"].ToString());
						dai.SetAttribute("valKind", "Set");

						if(dr["sAddr"] != null && dr["sAddr"].ToString() != "")
						{
							dai.SetAttribute("sAddr", dr["sAddr"].ToString());
						}

						string sValue = dr["Val"].ToString();
						Type type = dr["val"].GetType();
                        // A Val element is created only for a non-empty value; a new DAI for an
                        // empty or unset cell keeps just its name, valKind and any short address.
                        if (type.FullName != "System.DBNull" && dr["Val"] != null && dr["Val"].ToString() != "")
						{
							XmlElement valnode = (XmlElement)dai.AppendChild(
								SCLdoc.CreateElement("Val", "http://www.iec.ch/61850/2003/SCL"));
							valnode.InnerText = sValue;
						}
					}
				}
			}

			// write back into TreeNode property
			try
			{
				// The write-back sits inside the try so that a failure rolls the table back to its
				// last accepted values below.
				_myDOITreeNode.DOISCL = SCLdoc.OuterXml;

				Trace.WriteLine(SCLdoc.OuterXml);
				foreach (DataRow acceptedRow in datatable.Select("", "", DataViewRowState.ModifiedCurrent)) acceptedRow.AcceptChanges();	// Mono: a whole-table AcceptChanges resets the grid during its row change
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				Trace.WriteLine(SCLdoc.OuterXml);
				// RejectChanges reverts every pending row in the table, not only the rows being
				// stored.
				datatable.RejectChanges();
			}
		}

		/// <summary>
		/// Checks a comma-separated short address. The trimmed text before the first comma marks a
		/// measurement when it is WYE, DEL, MV or CMV. The result is true only for a non-empty
		/// address after GetPropertyValueByPos has reached the last field, and that flag is then
		/// consumed. An address without a comma makes Substring throw, which returns false.
		/// </summary>
		private bool ValidateSAddr(string sAddr)
		{
			try
			{
				string prop = sAddr.Substring(0, sAddr.IndexOf(",")).Trim();
				if(
					prop == "WYE" ||
					prop == "DEL" ||
					prop == "MV"  ||
					prop == "CMV"   
					)
				{
					bIsMeas = true;
				}


				if(sAddr != "" && bParamsEnd)
				{
					bParamsEnd = false;
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the trimmed comma-separated field at zero-based position iPropPos by stepping
		/// from comma to comma. For "BIN,21,5", position 1 starts after the first comma at 4, has
		/// length 6-4=2 and gives "21". Position 2 starts at 7, finds no later comma, so the length
		/// is negative; it returns the tail "5" and sets bParamsEnd. Any exception returns an empty
		/// string.
		/// </summary>
		private string GetPropertyValueByPos(string sAddr, int iPropPos)
		{
			int i_begin = 0;
			int i_diff  = 0;
			int i_prop  = 0;
			sAddr.Trim();

			try
			{
				if(iPropPos == 0)
				{
					// The search starts at index 1, so a comma at the very start is not taken as
					// the end of the first field; with no comma at all Substring throws and the
					// catch returns "".
					i_diff  = sAddr.IndexOf(",", i_begin + 1) - i_begin;
					string prop = sAddr.Substring(i_begin, i_diff).Trim();
					return prop;
				}

				while(i_prop != iPropPos)
				{
					i_begin  = sAddr.IndexOf(",", i_begin + 1) + 1;
					i_diff   = sAddr.IndexOf(",", i_begin    ) - i_begin;
					i_prop++;
				}
				
				string property;
				if (i_diff < 0)
				{
					property = sAddr.Substring(i_begin, (sAddr.Length - i_begin)).Trim();
					bParamsEnd = true;
				}
				else
				{
					property = sAddr.Substring(i_begin, i_diff).Trim();
				}

				return property;
			}
			catch(Exception)
			{
				return "";
			}
		}
		#region IContent-Member
		/// <summary>
		/// Members the docking host reads: the window is not exclusive and has a fixed caption and
		/// name.
		/// </summary>
		public bool IsExclusive
		{
			get{ return false;}
		}

		public string Caption
		{
			get{ return "DOI Editor";}
		}

		public string Name
		{
			get{ return "DOIEdit"; }
		}

		/// <summary>
		/// Writes any rows still in Modified state into the node's XML before the window is
		/// disposed.
		/// </summary>
		public void Exit()
		{
			storeToProperty();
			this.Dispose();
		}
		#endregion

		#region dataGrid1_CurrentCellChanged
		private void dataGrid1_CurrentCellChanged(object sender, EventArgs e)
		{
		}
		#endregion //dataGrid1_CurrentCellChanged

		/// <summary>
		/// The table is built and bound before SetColor so its columns exist when styled, and the
		/// table events are hooked last so building and binding raise none of them.
		/// </summary>
		private void DOEdit_Load(object sender, System.EventArgs e)
		{
			loadFromProperty();

			dataGrid1.DataSource = datatable;

            dataGridView1.DataSource = datatable;
            SetColor(dataGridView1);

			datatable.ColumnChanged  += new DataColumnChangeEventHandler(OnColumnChanged);
			datatable.ColumnChanging += new DataColumnChangeEventHandler(OnColumnChanging);
			datatable.RowChanged     += new DataRowChangeEventHandler(OnRowChanged);
			datatable.RowChanging    += new DataRowChangeEventHandler(OnRowChanging);
			datatable.RowDeleted     += new DataRowChangeEventHandler(RowDeleted);
			datatable.RowDeleting    += new DataRowChangeEventHandler(RowDeleting);
		}

        /// <summary>
        /// Writes the new short address into the first row, lifting the read-only flag only for
        /// that assignment, since writing a read-only column throws. Once Load has hooked the
        /// events, the assignment raises RowChanged, so storeToProperty copies it into a DAI that
        /// already has sAddr. AcceptChanges then clears any pending state before both grids redraw.
        /// </summary>
        private void UpdateShortAddress(string sShortAddress)
        {
            datatable.Columns["sAddr"].ReadOnly = false;
            datatable.Rows[0]["sAddr"] = sShortAddress;
            datatable.Columns["sAddr"].ReadOnly = true;
            datatable.AcceptChanges();
            this.dataGrid1.Refresh();
            this.dataGridView1.Refresh();
        }
		#region Handlers for DataTable
		private void OnColumnChanged(Object sender, DataColumnChangeEventArgs args)
		{
			Trace.WriteLine("Datatable: onColumnChanged");
		}

		private void OnColumnChanging(Object sender, DataColumnChangeEventArgs args)
		{
			Trace.WriteLine("Datatable: onColumnChanging");
		}

		/// <summary>
		/// Only Change actions write back. The Commit raised by AcceptChanges inside
		/// storeToProperty and the Rollback from RejectChanges fall through, so storing does not
		/// call itself again.
		/// </summary>
		private void OnRowChanged(Object sender, DataRowChangeEventArgs args)
		{
			Trace.WriteLine("Datatable: onRowChanged");
			if(args.Action == DataRowAction.Change)
			{
				storeToProperty();
			}
		}

		/// <summary>
		/// Lets only Change, Commit and Rollback pass; any other action, such as a row added after
		/// Load, is cancelled by throwing the localized message. The message is read from resources
		/// on every call, whatever the action.
		/// </summary>
		private void OnRowChanging(Object sender, DataRowChangeEventArgs args)
		{
			Trace.WriteLine("Datatable: onRowChanging");
            string strErr = GetStringFromResourceFile("DOIEdit_DOIEdit_MS_ES_1");
			
            switch(args.Action)
			{
				case DataRowAction.Change:
					string val = args.Row["sAddr"].ToString();
					break;
				case DataRowAction.Commit:
					break;
				case DataRowAction.Rollback:
					break;
				default:
					throw new Exception(strErr);
				
			}
		}

		private void RowDeleted(Object sender, DataRowChangeEventArgs e)
		{
			Trace.WriteLine("Datatable: onRowDeleted");
		}

		private void RowDeleting(Object sender, DataRowChangeEventArgs e)
		{
			Trace.WriteLine("Datatable: onRowDeleting");
		} 



		#endregion // Handlers for DataTable

        /// <summary>
        /// Looks the id up in the resource set named after the culture in LHClass.cul, for example
        /// "DOEdit.DOIEditResources-en-US" for en-US. A new ResourceManager is made for each call
        /// and released after the lookup, so nothing is cached between messages.
        /// </summary>
        private string GetStringFromResourceFile(string id)
        {
            //Get message string depending on culture selected by the user                                           
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("DOEdit.DOIEditResources-" + LHClass.cul.Name, typeof(DOIEdit).Assembly);
            string strReturn = rm.GetString(id);
            rm.ReleaseAllResources();
            return strReturn;
        }
       
	}

}
