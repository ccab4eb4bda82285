/*
 * This is a docking panel that adds one data object instance (DOI) to the logical-node tree node
 * assigned to MyLNTreeNode. On Load it parses the data type templates string held two levels above
 * that node. For each supported DOType id it finds there, it fills a sorted combo box with fixed
 * name, type and class rows. Picking a name shows its type and class, and typing a digit suffix
 * then pressing Add validates the combined name and calls AddDOI. AddDOI builds the DOI SCL
 * fragment and adds a matching DO element to the templates, which it writes back to the IED node.
 * It then inserts the new tree node at a position ordered by type rank and number, and selects it.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI;
using DRAVEVIO.SCLTool.TreeNodes;
using System.Xml;
using DRAVEVIO.SCLTool.Utilities;
using System.Reflection;
using System.Resources;
using System.Globalization;
namespace DOWizard
{
	/// <summary>
	/// This DOWizard is created for adding 
	/// Data objects to the selected Logical Node.
	/// User will select any one of the Data object Name(DOName). 
	/// Based on the selected DOName, Dotype will be shown up.
	/// User need to enter the DO instance and click on 'Add' 
	/// button to make DOI with DO and DuType.
	/// </summary>
	public class DOWizard : Content
	{
		/// <summary>
		/// Logical-node tree node that receives the new DOI. It must be assigned before the form
		/// loads, because DOWizard_Load casts its Parent.Parent to IEDTreeNode.
		/// </summary>
		public LNTreeNode MyLNTreeNode
		{
			get{return this._myLNTreeNode;}
			set{ this._myLNTreeNode = value;}
		}
		public bool IsExclusive
		{
			get{ return false;}
		}
		public string Caption
		{
			get{ return "DO Wizard";}
		}
		public string Name
		{
			get{ return "DOWizard";}
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Private Variables
		/// <summary>
		/// Parsed templates, shared by Load, button1_Click and AddDOI. AddDOI inserts DO elements
		/// into it and writes it back, so later adds in the same wizard build on earlier ones.
		/// </summary>
		private XmlDocument _xDtts = null;
		private LNTreeNode _myLNTreeNode;
		/// <summary>
		/// Combo rows with name, type and cdc columns, filled on Load and queried again by
		/// cmbDOIName_SelectedIndexChanged.
		/// </summary>
		private DataTable dt;
		private SCLToolException _sclToolMsgBox = new SCLToolException();
		#endregion 

		#region Constructor & InitializeComponent
		/// <summary>
		/// Constructor of the DOWizard
		/// </summary>
		public DOWizard()
		{
			//
			// Required for Designer support
			//
			InitializeComponent();
            
			//
			// Add any constructor code after InitializeComponent call
			//
            LHClass.delDOWizard = new LHClass.ChangeCulture(AdjustCulture);
            // Registers AdjustCulture as the culture-change callback and applies the current
            // culture at once, replacing the designer texts with resource strings.
            LHClass.delDOWizard(LHClass.cul);
		}
        
        private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbDOIName;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtDOINumber;
		private System.Windows.Forms.TextBox txtCDC;
		private System.Windows.Forms.TextBox txtDOType;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DOWizard));
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbDOIName = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtDOINumber = new System.Windows.Forms.TextBox();
            this.txtCDC = new System.Windows.Forms.TextBox();
            this.txtDOType = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(158, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 21);
            this.label1.TabIndex = 1;
            this.label1.Text = "DOType ";
            // 
            // button1
            // 
            this.button1.Enabled = false;
            this.button1.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(30, 62);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(107, 28);
            this.button1.TabIndex = 2;
            this.button1.Text = "Add DOI";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button2.Location = new System.Drawing.Point(161, 62);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(107, 28);
            this.button2.TabIndex = 3;
            this.button2.Text = "Cancel";
            this.button2.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(27, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 15);
            this.label2.TabIndex = 5;
            this.label2.Text = "DOI Name";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(305, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 15);
            this.label3.TabIndex = 6;
            this.label3.Text = "CommonDataClass";
            // 
            // cmbDOIName
            // 
            this.cmbDOIName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDOIName.FormattingEnabled = true;
            this.cmbDOIName.Location = new System.Drawing.Point(30, 27);
            this.cmbDOIName.Name = "cmbDOIName";
            this.cmbDOIName.Size = new System.Drawing.Size(107, 23);
            this.cmbDOIName.TabIndex = 8;
            this.cmbDOIName.SelectedIndexChanged += new System.EventHandler(this.cmbDOIName_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(431, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 15);
            this.label4.TabIndex = 9;
            this.label4.Text = "DOI Number";
            // 
            // txtDOINumber
            // 
            this.txtDOINumber.Location = new System.Drawing.Point(434, 28);
            this.txtDOINumber.MaxLength = 2;
            this.txtDOINumber.Name = "txtDOINumber";
            this.txtDOINumber.Size = new System.Drawing.Size(81, 22);
            this.txtDOINumber.TabIndex = 10;
            this.txtDOINumber.Leave += new System.EventHandler(this.txtDOINumber_Leave);
            this.txtDOINumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDOINumber_KeyPress);
            this.txtDOINumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDOINumber_KeyDown);
            // 
            // txtCDC
            // 
            this.txtCDC.Enabled = false;
            this.txtCDC.Location = new System.Drawing.Point(308, 27);
            this.txtCDC.Name = "txtCDC";
            this.txtCDC.ReadOnly = true;
            this.txtCDC.Size = new System.Drawing.Size(97, 22);
            this.txtCDC.TabIndex = 12;
            // 
            // txtDOType
            // 
            this.txtDOType.Enabled = false;
            this.txtDOType.Location = new System.Drawing.Point(161, 28);
            this.txtDOType.Name = "txtDOType";
            this.txtDOType.ReadOnly = true;
            this.txtDOType.Size = new System.Drawing.Size(123, 22);
            this.txtDOType.TabIndex = 13;
            // 
            // DOWizard
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.ClientSize = new System.Drawing.Size(536, 98);
            this.Controls.Add(this.txtDOType);
            this.Controls.Add(this.txtCDC);
            this.Controls.Add(this.txtDOINumber);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbDOIName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Load += new System.EventHandler(this.DOWizard_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region Main 
		/// <summary>
		/// Runs the wizard as a standalone Windows Forms application on a single-threaded apartment
		/// thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{ 
			Application.Run(new DOWizard()); 
		}
		#endregion

		#region Event Handlers
		private void DOWizard_Load(object sender, System.EventArgs e)
		{
			_xDtts = new XmlDocument();
			// The templates live on the IED node two levels above the logical node; LoadXml throws
			// if the string is not well-formed XML.
			string strdtt = ((IEDTreeNode)this._myLNTreeNode.Parent.Parent).DataTypeTemplates;
			_xDtts.LoadXml(strdtt);

			#region Getting Avaiable DOName for specified LN
			dt = new DataTable("DOI Name");
			dt.Columns.Add("name");
			dt.Columns.Add("type");
			dt.Columns.Add("cdc");
			DataColumn[] ColumnCollection = new DataColumn[2];
			ColumnCollection[0] = dt.Columns[0];
			ColumnCollection[1] = dt.Columns[1];
			// Name plus type is the primary key, so adding a second row with the same pair throws.
			dt.PrimaryKey = ColumnCollection;

			foreach(XmlElement dotype in _xDtts.GetElementsByTagName("DOType"))
			{
				string dotypeId = dotype.GetAttribute("id");
				// Only these five DOType ids produce combo rows; every other DOType is ignored.
				if(dotypeId == "MV_simple" ||
					dotypeId== "SPC_control" ||
					dotypeId== "INC_control_int" ||
					dotypeId== "INS_int" ||
					dotypeId== "SPS")
				{
					// A repeated DOType id would violate the primary key on Rows.Add; the empty
					// catch drops that row and scanning goes on.
					try
					{
						switch(dotypeId) 
						{
							case "MV_simple":
								DataRow newAnIn = dt.NewRow();
								newAnIn["name"] = "AnIn";
								newAnIn["type"] = "MV_simple";
								newAnIn["cdc"] = "MV";
								dt.Rows.Add(newAnIn);
								break;
							case "SPC_control":
								DataRow newSPCSO = dt.NewRow();
								newSPCSO["name"] = "SPCSO";
								newSPCSO["type"] = "SPC_control";
								newSPCSO["cdc"] = "SPC";
								dt.Rows.Add(newSPCSO);
								break;
							case "INC_control_int":
								DataRow newISCSO = dt.NewRow();
								newISCSO["name"] = "ISCSO";
								newISCSO["type"] = "INC_control_int";
								newISCSO["cdc"] = "INC";
								dt.Rows.Add(newISCSO);
								break;
							case "INS_int":
								DataRow newIntInt = dt.NewRow();
								newIntInt["name"] = "IntIn";
								newIntInt["type"] = "INS_int";
								newIntInt["cdc"] = "INS";
								dt.Rows.Add(newIntInt);
								break;
							// One SPS DOType yields two rows, Ind and Alm, which share type and
							// class.
							case "SPS":
								DataRow newInd = dt.NewRow();
								newInd["name"] = "Ind";
								newInd["type"] = "SPS";
								newInd["cdc"] = "SPS";
								dt.Rows.Add(newInd);

								DataRow newAlm = dt.NewRow();
								newAlm["name"] = "Alm";
								newAlm["type"] = "SPS";
								newAlm["cdc"] = "SPS";
								dt.Rows.Add(newAlm);
								break;
						}
					}
					catch(Exception) {}
				}
			}
			DataView Dv = dt.DefaultView;
			// The view is sorted by name, then type, so the combo lists names alphabetically no
			// matter what order the DOTypes appear in.
			Dv.Sort="name,type";
			this.cmbDOIName.DataSource = Dv;
			this.cmbDOIName.DisplayMember = "name";
			this.cmbDOIName.ValueMember = "name";
			// Fills the type and class boxes for the row selected right after binding.
			this.cmbDOIName_SelectedIndexChanged(this.cmbDOIName,new EventArgs());
			#endregion
		}
		private void button1_Click(object sender, System.EventArgs e)
		{
            XmlElement root = _xDtts.DocumentElement;
			string Dotype = txtDOType.Text ;
			// SelectedValue is the name column, so name AnIn with number 3 gives AnIn3.
			string Doname = this.cmbDOIName.SelectedValue.ToString() + this.txtDOINumber.Text;
			try
			{
				#region Check Values
				// Each check throws on failure, and the catch below shows the first failing
				// message, so later checks and AddDOI never run.
				if(Doname != "")
				{
					// With true, only letters, digits and underscore are accepted.
					if(!CheckStringValue(Doname,true))
					{
						string CaptionErrorMessage = GetStringFromResourceFile("DOWizard_DOWizard_MS_ES_6");
						throw new Exception(Caption+CaptionErrorMessage);
					}
					else
					{
						// The first character must already be uppercase; every name the combo
						// offers starts with a capital.
						if(Doname.Substring(0,1).CompareTo(Doname.Substring(0,1).ToUpper()) !=0 )
						{
							string CaptionErrorMessage = GetStringFromResourceFile("DOWizard_DOWizard_MS_ES_7");
							throw new Exception(Caption+CaptionErrorMessage);
						}
					}
					// A name equal to an existing child's caption is refused.
					foreach(CommonTreeNode DONode in this._myLNTreeNode.Nodes)
					{
						if(DONode.Caption==Doname)
						{
							string CaptionErrorMessage = GetStringFromResourceFile("DOWizard_DOWizard_MS_ES_8");
							throw new Exception(Caption+CaptionErrorMessage);
						}
					}
				}
				else
				{	
					string CaptionErrorMessage = GetStringFromResourceFile("DOWizard_DOWizard_MS_ES_9");
					throw new Exception(Caption+CaptionErrorMessage);
				}
				#endregion
				#region Check DO type selected is right or not
				// The type shown in txtDOType must still exist as a DOType id in the loaded
				// templates.
				XmlElement _doTypeElement = null;				
				foreach (XmlElement dotype in root.GetElementsByTagName("DOType"))
				{
					if (dotype.GetAttribute("id") == Dotype)
					{
						_doTypeElement = dotype;
						break;
					}
				}
				if(_doTypeElement == null )
				{
					string errorMessage = GetStringFromResourceFile("DOWizard_DOWizard_MS_ES_10");
					throw new Exception(errorMessage);
				}
				#endregion
				AddDOI(Dotype,Doname,this._myLNTreeNode);
			}
			catch(Exception myEx)
			{
				// Validation errors and any exception thrown inside AddDOI are shown here as a
				// message.
				this._sclToolMsgBox.SCLToolErrorMessage(myEx.Message);
			}		
		}
		private void txtDOINumber_Leave(object sender, System.EventArgs e)
		{
			// Leaving the box only ever disables Add: when the number is blank after removing
			// spaces, no type is shown or nothing is selected.
			string TempStr = this.txtDOINumber.Text.Replace(" ","");
			if(TempStr == "" || txtDOType.Text == "" || cmbDOIName.SelectedItem == null)
			{
				button1.Enabled = false;
			}
		}
		private void txtDOINumber_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Any key enables Add first; backspace may then disable it again.
			button1.Enabled = true; // Putting the button enable false after leave handler so putting here
			// KeyDown fires before the backspace removes a character. With "7" (length 1) Add is
			// disabled because the box will be empty; with "12" it stays enabled.
			if (e.KeyValue== 8)
			{
				int tempLength = this.txtDOINumber.Text.Length;
				if(tempLength>1)
				{
					button1.Enabled = true;// Putting the button enable false after leave handler so putting here
				}
				else
				{
					button1.Enabled = false;
				}
			}
		}
		private void cmbDOIName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cmbDOIName.SelectedItem != null)
			{
				// Filters by name only, doubling single quotes for the filter expression; the
				// first matching row supplies class and type.
				DataRow[] rows = dt.Select("name='" + cmbDOIName.SelectedValue.ToString().Replace("'", "''") + "'");
				if(rows.Length > 0)
				{
					txtCDC.Text = rows[0]["cdc"].ToString();
					txtDOType.Text = rows[0]["type"].ToString();
				}
				txtDOINumber.Enabled = true;
			}	
		}		
		private void txtDOINumber_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Only digits, backspace (8) and Enter (13) pass. Other keys show a message and are
			// suppressed through Handled, so with MaxLength 2 the number is 0 to 99.
			if(!char.IsDigit(e.KeyChar) && e.KeyChar != 8 && e.KeyChar != 13)
			{
				string message = GetStringFromResourceFile("DOWizard_DOWizard_MS_ES_11");
				_sclToolMsgBox.SCLToolErrorMessage(message);
				e.Handled = true;
			}
		}		
		#endregion
		#region Public Functions
		/// <summary>
		/// This function is to create new DOI node for the specified DOTYPE and adds to the LNTreeNode
		/// </summary>
		/// <param name="Dotype"></param>
		/// <param name="Doname"></param>
		/// <param name="LnNode"></param>
		public void AddDOI(string Dotype, string Doname, LNTreeNode LnNode)
		{
			// Caption and Text both carry the combined name, which the duplicate check and sibling
			// ordering compare against.
			DOITreeNode newDOITreeNode = new DOITreeNode();
			newDOITreeNode.Caption = Doname;
			newDOITreeNode.Text = Doname;
			XmlDocument doiSCL = new XmlDocument();
			// Root DOI element in the SCL namespace; every DAI below is appended to it through
			// FirstChild.
			doiSCL.LoadXml("<DOI xmlns=\"http://www.iec.ch/61850/2003/SCL\"/>");
			doiSCL.DocumentElement.SetAttribute("name", Doname);
			XmlDocument dtts = new XmlDocument();
			// A separate copy of the templates is read here for the DA list; the shared _xDtts is
			// the one that gets edited.
			dtts.LoadXml(((IEDTreeNode)this._myLNTreeNode.Parent.Parent).DataTypeTemplates);
			// -1 means no position was found, which later becomes "append at the end".
			int doicount = -1;
			// Names containing Mod, Beh, NamPlt, Health or Loc skip ordering and are appended.
			if(!Doname.Contains("Mod") && !Doname.Contains("Beh") && !Doname.Contains("NamPlt") &&
				!Doname.Contains("Health") && !Doname.Contains("Loc"))
			{
				// The index in this array is a type's rank; siblings are kept grouped in this
				// order.
				string[] foditypearr  = {"AnIn","SPCSO","DPCSO","ISCSO","IntIn","Alm","Ind"};
				string sCaption = cmbDOIName.SelectedValue.ToString();
				// Trimmed digits of the number box. When it is empty, int.Parse throws, and from
				// button1_Click that lands in its catch.
				int iCurrentNumber = int.Parse(this.txtDOINumber.Text.Trim());
				// Every name the combo offers appears in the array, so a rank is found for them.
				int iCurrentTypeIndex = -1;
				for(int i = 0 ; i < foditypearr.Length; i++)
				{
					if(sCaption == foditypearr[i])
					{
						iCurrentTypeIndex = i;
						break;
					}
				}
				// Example: siblings AnIn1, AnIn5, SPCSO1 and new AnIn3 (rank 0). AnIn1 sets 1,
				// AnIn5 is larger so it stops at 1, inserting between them. New AnIn7 sets 1, then
				// 2, then SPCSO1 has higher rank and stops at 2.
				for(int i = 0 ; i < LnNode.Nodes.Count ; i++)
				{
					// Only children of this node type take part in ordering.
					if(((CommonTreeNode)LnNode.Nodes[i]).TreeNodeType == TreeNodeTypes.FodaiTreeNode)
					{
						int iFinalTypeIndex = -1;
						// A sibling's rank is the first array entry its text contains.
						for(int a = 0; a < foditypearr.Length ; a++)
						{
							if(((CommonTreeNode)((LNTreeNode)LnNode).Nodes[i]).Text.Contains(foditypearr[a]))
							{
								iFinalTypeIndex = a;
								break;
							}
						}
						// comparing with current type..if it is greater find place and break
						if(iFinalTypeIndex > iCurrentTypeIndex)
						{
							// place found => break;
							doicount = i ; 
							// The first sibling of a later type marks the end of the new node's
							// group.
							break;
						}
						// case of already selected index(twice)
						if(((CommonTreeNode)((LNTreeNode)LnNode).Nodes[i]).Text.Contains(foditypearr[iCurrentTypeIndex]))
						{
							#region cases falling into twice selected typeindex
							string tempNumValue = ((CommonTreeNode)((LNTreeNode)LnNode).Nodes[i]).Text;
							// Removes the type name to leave its number, e.g. "AnIn12" becomes
							// "12".
							tempNumValue = tempNumValue.Replace(foditypearr[iCurrentTypeIndex],"");
							// A sibling with the bare type name and no number does not move the
							// position.
							if(tempNumValue != "")
							{
								int iFoditypeValueFormTree = int.Parse(tempNumValue);
								// A larger number ends the search; otherwise the position moves
								// just past this sibling.
								if(iFoditypeValueFormTree  > iCurrentNumber)
								{
									doicount =  i ; // find the suitable place put entered number
									break;
								}
								else
								{
									doicount = i+1; // put it to the end of the currenttype foditype
								}
							}
							#endregion
						}
					}
				}
			}
			if(doicount == -1)
			{
				// Appending is expressed as an index equal to the child count, which the add below
				// checks for.
				doicount = LnNode.Nodes.Count;
			}

			// The first DOType whose id equals Dotype supplies the DAs for the new DOI.
			XmlNodeList DoTypes = dtts.DocumentElement.GetElementsByTagName("DOType") ;
			foreach (XmlElement doType in DoTypes)
			{
				if (doType.GetAttribute("id") == Dotype)
				{
					bool IsDAorBDAAdded = false ;
					foreach (XmlElement doTypeChild in doType.GetElementsByTagName("DA"))
					{
						// DAs named q, t and swRev never get a DAI.
						if(doTypeChild.GetAttribute("name") != "q" && doTypeChild.GetAttribute("name") != "t" &&
							doTypeChild.GetAttribute("name") != "swRev")
						{
							// ctlModel gets a read-only DAI with value status-only, and only for
							// the name Mod; for other names it is skipped.
							if(doTypeChild.GetAttribute("name") == "ctlModel" && Doname == "Mod")
							{
								XmlElement daiNode = (XmlElement)doiSCL.CreateNode(XmlNodeType.Element,"DAI", "http://www.iec.ch/61850/2003/SCL");
								XmlElement valNode = (XmlElement)doiSCL.CreateNode(XmlNodeType.Element,"Val", "http://www.iec.ch/61850/2003/SCL");
								daiNode.SetAttribute("name" , doTypeChild.GetAttribute("name"));
								daiNode.SetAttribute("valKind" ,"RO");
								valNode.InnerText = "status-only";
								daiNode.AppendChild(valNode);
								doiSCL.FirstChild.AppendChild(daiNode);
								IsDAorBDAAdded = true ;
							}
							else if(doTypeChild.GetAttribute("name") != "ctlModel")
							{
								// Every other remaining DA gets a DAI with valKind Set, whether or
								// not a Val is attached.
								XmlElement daiNode = (XmlElement)doiSCL.CreateNode(XmlNodeType.Element,"DAI", "http://www.iec.ch/61850/2003/SCL");
								XmlElement valNode = (XmlElement)doiSCL.CreateNode(XmlNodeType.Element,"Val", "http://www.iec.ch/61850/2003/SCL");
								daiNode.SetAttribute("name" , doTypeChild.GetAttribute("name"));
								// Only the five fixed names get an sAddr attribute, and its
								// strings are written as they stand.
								if(doTypeChild.GetAttribute("name") != "d" && doTypeChild.GetAttribute("name") != "ctlModel")
								{
									if(Doname == "Mod")
									{
										daiNode.SetAttribute("sAddr","INC,0,I,0,0,V,0");
									}
									if(Doname == "Beh")
									{
										daiNode.SetAttribute("sAddr","INS,0,I,0");
									}
									if(Doname == "Health")
									{
										daiNode.SetAttribute("sAddr","INS,4,I,3,Health_scale");
									}
									if(Doname == "NamPlt")
									{
										daiNode.SetAttribute("sAddr","LPL,FALSE,DRAVEVIO,TRUE,0F2,FALSE,NamePlate");
									}
									if(Doname == "Loc")
									{
										daiNode.SetAttribute("sAddr","SPS,0,V,10,5,4,Loc_scale");
									}
								}
								daiNode.SetAttribute("valKind" , "Set");
								// Mod and Beh get stVal "on" and a d description; Health, NamPlt
								// and Loc get only a d description. Other DAs and other names get
								// a DAI with no Val.
								if(Doname == "Mod" || Doname == "Beh")
								{
									if(doTypeChild.GetAttribute("name") == "stVal")
									{
										valNode.InnerText = "on";
										daiNode.AppendChild(valNode);    
									}
									else if(doTypeChild.GetAttribute("name") == "d")
									{
										if(Doname == "Mod")
										{
											valNode.InnerText = "Mode";
										}
										if(Doname == "Beh")
										{
											valNode.InnerText = "Behaviour";
										}
										daiNode.AppendChild(valNode);    
									}
								}
								else
								{
									if(doTypeChild.GetAttribute("name") == "d")
									{
										if(Doname == "Health")
										{
											valNode.InnerText = Doname;
										}
										if(Doname == "NamPlt")
										{
											valNode.InnerText = "NamePlate";
										}
										if(Doname == "Loc")
										{
											valNode.InnerText = "Local Operation";
										}
										daiNode.AppendChild(valNode);    
									}
								}
								// Adds the DAI to the DOI root.
								doiSCL.FirstChild.AppendChild(daiNode);
								IsDAorBDAAdded = true ;
							}
						}
					}
					// When no DA produced a DAI, WYE, DEL and SEQ classes get one DAI naming a
					// fixed sub-path, and any other class leaves the DOI empty.
					if(!IsDAorBDAAdded)// We have to add the schema by our self
					{
						switch(doType.GetAttribute("cdc"))
						{
							case "WYE" :
								XmlElement DAI = (XmlElement)doiSCL.CreateNode(XmlNodeType.Element,"DAI", "http://www.iec.ch/61850/2003/SCL");
								DAI.SetAttribute("name","phsA.mag");							
								doiSCL.FirstChild.AppendChild(DAI);
								break;
							case "DEL":
								XmlElement DAI1 = (XmlElement)doiSCL.CreateNode(XmlNodeType.Element,"DAI", "http://www.iec.ch/61850/2003/SCL");
								DAI1.SetAttribute("name","phsAB.mag");							
								doiSCL.FirstChild.AppendChild(DAI1);
								break;
							case "SEQ":
								XmlElement DAI2 = (XmlElement)doiSCL.CreateNode(XmlNodeType.Element,"DAI", "http://www.iec.ch/61850/2003/SCL");
								DAI2.SetAttribute("name","c1");							
								doiSCL.FirstChild.AppendChild(DAI2);
								break;
						}
					}
				    // Only the first DOType with a matching id is used.
				    break;
				}
			}
			// Both type fields receive the same DOType id.
			newDOITreeNode.DOType = Dotype;
			newDOITreeNode.WYESubType = Dotype;
			// When the node properties report class DPC, the subtype comes from the type id text,
			// e.g. "DPC_control" gives DPC_CONTROL.
			if(((DOIProperties)newDOITreeNode.NodeProperties).CommonDataClass == "DPC")
			{
				if(Dotype.ToUpper().Contains("SIMPLE"))
				{
					newDOITreeNode.DPCSubType = TreeNodeProperties.DPCDOTypeSubType.DPC_SIMPLE;
				}
				else if(Dotype.ToString().ToUpper().Contains("CONTROL"))
				{
					newDOITreeNode.DPCSubType=TreeNodeProperties.DPCDOTypeSubType.DPC_CONTROL;
				}
			}
			// The serialized fragment is stored on the tree node.
			newDOITreeNode.DOISCL = doiSCL.OuterXml;
			string lnType = LnNode.LNType;					
			#region Adding the new node to DTT
			// Loads the templates here when AddDOI runs without the Load event having filled them.
			if(this._xDtts == null) 
			{
				this._xDtts = new XmlDocument();
				string strxDtts = ((IEDTreeNode)LnNode.Parent.Parent).DataTypeTemplates;
				this._xDtts.LoadXml(strxDtts);
			}
			// The DO goes into the LNodeType whose id equals the node's LNType. After this loop
			// the whole document is written back to the IED node, even when no LNodeType matched.
			foreach(XmlElement lnode in this._xDtts.GetElementsByTagName("LNodeType"))
			{
				if(lnode.GetAttribute("id") == lnType)
				{
					XmlNode fodainode = this._xDtts.CreateElement("DO" ,@"http://www.iec.ch/61850/2003/SCL");
					// The tree position is reused as the XML child index. Past the end, ChildNodes
					// returns null and InsertBefore then appends.
					XmlNode exdoinode = lnode.ChildNodes[doicount];
					fodainode = lnode.InsertBefore(fodainode,exdoinode);

					// The name and type attributes are created without a namespace.
					XmlNode fodainodename = this._xDtts.CreateNode(XmlNodeType.Attribute,"name",null);
					fodainodename.Value = Doname;

					XmlNode fodainodetype = this._xDtts.CreateNode(XmlNodeType.Attribute,"type",null);
					fodainodetype.Value = Dotype;
					
					fodainode.Attributes.Append((XmlAttribute)fodainodename);
					fodainode.Attributes.Append((XmlAttribute)fodainodetype);
					break;
				}
			}
			((IEDTreeNode)LnNode.Parent.Parent).DataTypeTemplates =  this._xDtts.OuterXml ;
			#endregion
			// Opening this DOI later raises DOIEditorEvent, which shows an editor tab.
			newDOITreeNode.DOIEditorEvent += new TreeNodeEventHandler(newDOITreeNode_DOIEditorEvent);
			newDOITreeNode.ContentDockManager = LnNode.ContentDockManager;
			// An index equal to the count appends; any smaller index inserts before the existing
			// child there.
			if(LnNode.Nodes.Count==doicount)
			{
				LnNode.Nodes.Add(newDOITreeNode);
			}
			else
			{
				LnNode.Nodes.Insert(doicount,newDOITreeNode);
			}
			// Scale defaults are picked from the logical node's text and the DOType id.
			this.SetOptionalDefaultProperties(newDOITreeNode, Dotype, LnNode.Text);
			newDOITreeNode.TreeView.Focus();
			// Brings the new node into view as the current selection.
			newDOITreeNode.TreeView.SelectedNode = newDOITreeNode ;
		}
		/// <summary>
		/// Setting the some property of the newly added DOITreeNode
		/// </summary>
		/// <param name="doiTreeNode"></param>
		/// <param name="type"></param>
		/// <param name="lnType"></param>
		private void SetOptionalDefaultProperties(DOITreeNode doiTreeNode, string type, string lnType)
		{
			// The first matching branch wins, so order matters. For example, type "INS_health"
			// under a node whose text contains LPHD gets PhyHealth_scale, not Health_scale. Each
			// cast assumes the properties object matches the type.
			if(lnType.Contains("CILO") && type == "SPS")
			{
				((DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.SPSDOIProperties)doiTreeNode.NodeProperties).Scaletype = DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.SPSDOTypeScale.CILO_scale;
				return;
			}
			else if(lnType.Contains("LPHD") && type.Contains("INS"))
			{
				((DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.INSDOIProperties)doiTreeNode.NodeProperties).ScaleType = DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.INSDOTypeScale.PhyHealth_scale;
				return;
			}
			else if(type.Contains("INS_health"))
			{
				((DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.INSDOIProperties)doiTreeNode.NodeProperties).ScaleType = DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.INSDOTypeScale.Health_scale;
				return;
			}
			else if(type.Contains("INS_beh"))
			{
				((DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.INSDOIProperties)doiTreeNode.NodeProperties).ScaleType = DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.INSDOTypeScale.Beh_scale;
				return;
			}
			else if(type.Contains("INS"))
			{
				((DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.INSDOIProperties)doiTreeNode.NodeProperties).ScaleType = DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.INSDOTypeScale.Beh_scale;
				return;
			}
			// Reached only when the type contains no INS and the CILO/SPS case did not apply; the
			// type must be exactly INC.
			if(lnType.Contains("MMXU") && type == "INC")
			{
				((DRAVEVIO.SCLTool.TreeNodes.TreeNodeProperties.INCDOIProperties)doiTreeNode.NodeProperties).Scale = "Mod_scale";
				return;
			}
		}
		/// <summary>
		/// Launch the DOI Editor
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="myArgs"></param>
		private void newDOITreeNode_DOIEditorEvent(object sender, EventArgs myArgs)
		{
			DOITreeNode doiTreeNode = (DOITreeNode) sender;			
			// Without a dock manager no editor is opened.
			if(doiTreeNode.ContentDockManager == null) return;
			DOIEdit.DOIEdit doiEditor = null;
			doiEditor = new DOIEdit.DOIEdit();
			// This caption is also the key ActivateContent matches. A second request for the same
			// DOI reactivates the existing tab, and the new editor is not docked.
			string curCaption = doiTreeNode.Parent.Text + "-" + doiTreeNode.Text + " : DOI Editor";
			doiEditor.Text = curCaption;
			doiEditor.MyDOITreeNode = doiTreeNode;
			doiEditor.Visible = true;
			doiEditor.DockManager = doiTreeNode.ContentDockManager;
			ActivateContent(doiEditor, curCaption);
		}
		public void Exit()
		{		
			// Disposes the panel and, through Dispose, its designer components.
			Dispose();
		}
		#endregion
		#region Private Functions
		/// <summary>
		/// This function is to Cahnge the culture based on User selection
		/// </summary>
		/// <param Name="cultName"></param>
		private void AdjustCulture(System.Globalization.CultureInfo cultName)
		{
			// Texts come from the resource set for the culture in LHClass.cul, looked up through
			// GetStringFromResourceFile.
			button1.Text = GetStringFromResourceFile("DOWizard_DOWizard_CT_BT_4");
			button2.Text = GetStringFromResourceFile("DOWizard_DOWizard_CT_BT_5");
			label1.Text = GetStringFromResourceFile("DOWizard_DOWizard_CT_LT_1"); 
			label2.Text = GetStringFromResourceFile("DOWizard_DOWizard_CT_LT_2"); 
			label3.Text = GetStringFromResourceFile("DOWizard_DOWizard_CT_LT_3"); 
			label4.Text = GetStringFromResourceFile("DOWizard_DOWizard_CT_LT_4");
		}
		private string GetStringFromResourceFile(string id)
		{
			string CaptionValue = null;
			System.Resources.ResourceManager rMan = 
               new System.Resources.ResourceManager("DOWizard.DOWizardsResources-" + LHClass.cul.Name, Assembly.GetExecutingAssembly());
			CaptionValue = rMan.GetString(id);
			// A new manager is created for each lookup, and its resources are released right
			// after.
			rMan.ReleaseAllResources();
			return CaptionValue;
		}
		/// <summary>
		/// To check whether the value contains only letters, numbers and _
		/// </summary>
		/// <param name="sValue"></param>
		/// <returns></returns>
		private bool CheckStringValue(string sValue,bool bIsCaptionChange)
		{
			// Each byte must fall in at least one allowed class or the method returns false at
			// once; an empty string returns true.
			bool bIsAlpha = false, bIsUnderscore = false, bIsNumeric=false ;
			string sCheckValue = sValue;
			System.Text.ASCIIEncoding ae = new System.Text.ASCIIEncoding();
			int iByteCount = ae.GetByteCount(sCheckValue.ToCharArray());   
			byte[] bytevalue = new byte[iByteCount];
			// The input is lowercased before encoding, so only the a to z range needs checking;
			// characters outside ASCII encode as '?' and fail.
			bytevalue = ae.GetBytes(sCheckValue.ToLower());  
			foreach(byte value in bytevalue)    
			{         
				bIsAlpha = false;          
				bIsUnderscore = false;      
				bIsNumeric = false;       
				// The byte read back through its decimal text is the byte value itself.
				int bytevalue1 = int.Parse(value.ToString());

				if(bytevalue1 >=97 && bytevalue1 <=122)       
				{     
					bIsAlpha = true;
				}  
				// With bIsCaptionChange false, space (32) and period (46) are allowed besides
				// underscore (95); with true, only underscore is allowed. Example: "AnIn3" passes,
				// "An-In" fails at 45.
				if(!bIsCaptionChange)  
				{       
					switch(bytevalue1)    
					{
						case 32:  
						case 46:      
						case 95:
							bIsUnderscore = true;    
							break;   
					}
				}
				else   
				{     
					if(bytevalue1 == 95)       
					{
						bIsUnderscore = true;     
					} 
				}
				if(bytevalue1 >=48 && bytevalue1 <=57)   
				{       
					bIsNumeric = true;         
				}   
				if(!bIsAlpha && !bIsUnderscore && !bIsNumeric)  
				{       
					return false;                        
				}         
			}
			return true;
		}	
		/// <summary>
		/// This function is to Avoid the Opening of the same Content Tab again, if it exist wont create a new one
		/// </summary>
		/// <param Name="newContent"></param>
		/// <param Name="thisContentTitle"></param>
		private void ActivateContent(Content newContent, string thisContentTitle)
		{
			// Nothing is done when the content, the title or its dock manager is missing.
			if (newContent == null || thisContentTitle == null || newContent.DockManager == null)
				return;			
			DockManager tempContentDockManger = newContent.DockManager;
			// Contents with these two resource titles are never reused as the docking host.
			string LibEditTitle = GetStringFromResourceFile("DOWizard_DOWizard_MT_CM_11");
			string KeyEditTitle = GetStringFromResourceFile("DOWizard_DOWizard_MT_CM_12");
			ContentWindow myContentWndw = null;
			bool isContentExistent = false;
			bool dockStateExist = false;
			
			try
			{
				// A content whose text equals the title is activated instead of adding a new one.
				foreach (Content existingContent in tempContentDockManger.Contents)
				{
					if (existingContent.Text == thisContentTitle)
					{
						existingContent.Activate();
						isContentExistent = true;
						break;						
					}
				}
				if (!isContentExistent)
				{
					// Otherwise the new content joins the window of the first other content; when
					// there is none, a new document-state window is created for it.
					foreach (Content content in tempContentDockManger.Contents)
					{
						if (content.Text != LibEditTitle && content.Text != KeyEditTitle )
						{
							myContentWndw = content.ContentWindow;
							dockStateExist = true;
							break;
						}
					}
					if (dockStateExist)
						newContent.ContentWindow = myContentWndw;
					else 
						myContentWndw = new ContentWindow(newContent, DockState.Document);					
				}
			}
			catch (Exception ex)
			{
				// Any failure while docking is shown as a message rather than thrown.
				this._sclToolMsgBox.SCLToolErrorMessage(ex.Message); 
			}
		}
		#endregion
	}
}
