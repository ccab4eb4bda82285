/*
 * Property bags that the property grid edits for each kind of tree node: the base holds a
 * description, and subclasses add fields for DOIs, the IED, report control blocks, their enable
 * part and their clients. Category, Browsable, ReadOnly and TypeConverter attributes decide how
 * the grid groups, hides, locks or offers values. IEDProperties validates address strings through
 * CheckIP and reports renames through its updateRptId delegate. RCBProperties keeps its
 * RCBTreeNode so that a rename can rewrite that node's rptID. The DOI enums and the SPS, INS and
 * INC subclasses are nested here but derive from DOIProperties.
 */
using System;
using System.ComponentModel;

namespace DRAVEVIO.SCLTool.TreeNodes
{
    /// <summary>
    /// Properties of a node of the project tree, as the property grid shows them; holds the DOI kinds too
    /// </summary>
    public class TreeNodeProperties
    {
        /// <summary>
        /// Empty rather than null, so a new node shows a blank description.
        /// </summary>
        private string _description = string.Empty;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// A DPC object either only shows its position or is also controlled
        /// </summary>
        public enum DPCDOTypeSubType
        {
            /// <summary>
            /// First member, so an unset DPCDOTypeSubType, such as DOITreeNode's _dpcSubType, is
            /// DPC_SIMPLE.
            /// </summary>
            DPC_SIMPLE,
            DPC_CONTROL
        }

        /// <summary>
        /// With a single member, a new SPSDOIProperties starts at CILO_scale.
        /// </summary>
        public enum SPSDOTypeScale
        {
            CILO_scale
        }

        /// <summary>
        /// A new INSDOIProperties starts at PhyHealth_scale, the first member.
        /// </summary>
        public enum INSDOTypeScale
        {
            PhyHealth_scale,
            Health_scale,
            Beh_scale
        }

        public class ConvertEnumTypes
        {
            /// <summary>
            /// The second field of a DPC short address: 1 controlled, 0 simple
            /// </summary>
            public static DPCDOTypeSubType GetDPCDOTypeSubType(string sValue)
            {
                // Trim makes " 1 " count as controlled; "0", "", "2" or any other text give
                // DPC_SIMPLE, and a null string throws on Trim.
                if (sValue.Trim() == "1")
                {
                    return DPCDOTypeSubType.DPC_CONTROL;
                }
                return DPCDOTypeSubType.DPC_SIMPLE;
            }
        }

        /// <summary>
        /// DOITreeNode.DOType picks this class when the common data class starts with "SPS", "INS"
        /// or "INC" respectively; other classes get plain DOIProperties.
        /// </summary>
        public class SPSDOIProperties : DOIProperties
        {
            private SPSDOTypeScale _scaletype;

            public SPSDOTypeScale Scaletype
            {
                get { return _scaletype; }
                set { _scaletype = value; }
            }
        }

        public class INSDOIProperties : DOIProperties
        {
            private INSDOTypeScale _scaleType;

            public INSDOTypeScale ScaleType
            {
                get { return _scaleType; }
                set { _scaleType = value; }
            }
        }

        public class INCDOIProperties : DOIProperties
        {
            /// <summary>
            /// Unlike the SPS and INS scales, the INC scale is free text and is not checked against
            /// a list.
            /// </summary>
            private string _scale = string.Empty;

            public string Scale
            {
                get { return _scale; }
                set { _scale = value; }
            }
        }
    }

    /// <summary>
    /// Properties of a DOI
    /// </summary>
    public class DOIProperties : TreeNodeProperties
    {
        /// <summary>
        /// Set by DOITreeNode.DOType to the part of the DOType before the first '_'; for "SPS_1" it
        /// is "SPS".
        /// </summary>
        private string _commonDataClass = string.Empty;

        public delegate void ShortAddressChangedDelegate(string sShortAddress);

        /// <summary>
        /// A new short address (sAddr) of the DOI's first data attribute
        /// </summary>
        public event ShortAddressChangedDelegate ShortAddressChanged;

        /// <summary>
        /// The grid shows the value but will not let the user edit it; code can still set it.
        /// </summary>
        [ReadOnly(true)]
        public string CommonDataClass
        {
            get { return _commonDataClass; }
            set { _commonDataClass = value; }
        }
    }

    /// <summary>
    /// Properties of the IED: name, addresses, time synchronisation, daylight saving time, substation
    /// </summary>
    public class IEDProperties : TreeNodeProperties
    {
        public delegate void UpdateReportClientID(string oldIEDName, string newIEDName);

        /// <summary>
        /// The report control blocks' UpdateRptId, called when the IED name changes
        /// </summary>
        public UpdateReportClientID updateRptId;

        /// <summary>
        /// Hidden from the grid; a new IEDProperties counts as a CID until code sets it false.
        /// </summary>
        private bool _isCID = true;
        /// <summary>
        /// False by default, so address checking is on; while true, CheckIP accepts any string.
        /// </summary>
        private bool _suppressValidationOnIPOnImport;
        private string _iedDesc = string.Empty, _iedName = string.Empty;
        private string _ipAddress = string.Empty, _subNetMask = string.Empty, _defaultGateway = string.Empty;
        private string _timeZoneCorrection = string.Empty, _dstCorrection = string.Empty;
        private string _startOfDSTWeekDay = string.Empty, _startOfDSTMonthDay = string.Empty, _startOfDSTMonth = string.Empty;
        private string _startOfDSTHour = string.Empty, _startOfDSTMinute = string.Empty, _startOfDSTSecond = string.Empty;
        private string _endOfDSTWeekDay = string.Empty, _endOfDSTMonthDay = string.Empty, _endOfDSTMonth = string.Empty;
        private string _endOfDSTHour = string.Empty, _endOfDSTMinute = string.Empty, _endOfDSTSecond = string.Empty;
        private string _sntpMode = string.Empty;
        private string _sntpServer1 = string.Empty, _sntpServer2 = string.Empty, _sntpServer3 = string.Empty, _sntpServer4 = string.Empty;
        private string _substationName = string.Empty, _voltageLevelDesignation = string.Empty, _voltageLevelValue = string.Empty, _bayDesignation = string.Empty;

        [Browsable(false)]
        public bool IsCID { get { return _isCID; } set { _isCID = value; } }

        [Browsable(false)]
        public bool SuppressValidationOnIPOnImport { get { return _suppressValidationOnIPOnImport; } set { _suppressValidationOnIPOnImport = value; } }

        [Category("IED")]
        public string IEDDesc { get { return _iedDesc; } set { _iedDesc = value; } }

        [Category("IED")]
        public string IEDName
        {
            get { return _iedName; }
            // The old name is captured before it is overwritten so the callback receives both; no
            // call is made when the delegate is null or the name is unchanged. Renaming "IED1" to
            // "IED2" calls updateRptId("IED1", "IED2"), and every handler combined into the
            // delegate runs.
            set
            {
                string oldName = _iedName;
                _iedName = value;
                if (updateRptId != null && oldName != value)
                {
                    updateRptId(oldName, value);
                }
            }
        }

        /// <summary>
        /// CheckIP runs before the field is written, so an invalid address throws and the previous
        /// value stays.
        /// </summary>
        [Category("Communication")]
        public string IPAddress { get { return _ipAddress; } set { _ipAddress = CheckIP(value); } }
        [Category("Communication")]
        public string SubNetMask { get { return _subNetMask; } set { _subNetMask = CheckIP(value); } }
        [Category("Communication")]
        public string DefaultGateway { get { return _defaultGateway; } set { _defaultGateway = CheckIP(value); } }

        /// <summary>
        /// Time zone correction and SNTP mode are stored as typed, without any check.
        /// </summary>
        [Category("Time synchronisation")]
        public string TimeZoneCorrection { get { return _timeZoneCorrection; } set { _timeZoneCorrection = value; } }
        [Category("Time synchronisation")]
        public string SNTPMode { get { return _sntpMode; } set { _sntpMode = value; } }
        /// <summary>
        /// SNTP servers are checked like the IP settings; an empty string passes and clears the
        /// value.
        /// </summary>
        [Category("Time synchronisation")]
        public string SNTPServer1 { get { return _sntpServer1; } set { _sntpServer1 = CheckIP(value); } }
        [Category("Time synchronisation")]
        public string SNTPServer2 { get { return _sntpServer2; } set { _sntpServer2 = CheckIP(value); } }
        [Category("Time synchronisation")]
        public string SNTPServer3 { get { return _sntpServer3; } set { _sntpServer3 = CheckIP(value); } }
        [Category("Time synchronisation")]
        public string SNTPServer4 { get { return _sntpServer4; } set { _sntpServer4 = CheckIP(value); } }

        /// <summary>
        /// The daylight-saving fields are unchecked strings; ranges of days, months or times are
        /// not enforced here.
        /// </summary>
        [Category("Daylight saving time")]
        public string DSTCorrection { get { return _dstCorrection; } set { _dstCorrection = value; } }
        [Category("Daylight saving time")]
        public string StartOfDSTWeekDay { get { return _startOfDSTWeekDay; } set { _startOfDSTWeekDay = value; } }
        [Category("Daylight saving time")]
        public string StartOfDSTMonthDay { get { return _startOfDSTMonthDay; } set { _startOfDSTMonthDay = value; } }
        [Category("Daylight saving time")]
        public string StartOfDSTMonth { get { return _startOfDSTMonth; } set { _startOfDSTMonth = value; } }
        [Category("Daylight saving time")]
        public string StartOfDSTHour { get { return _startOfDSTHour; } set { _startOfDSTHour = value; } }
        [Category("Daylight saving time")]
        public string StartOfDSTMinute { get { return _startOfDSTMinute; } set { _startOfDSTMinute = value; } }
        [Category("Daylight saving time")]
        public string StartOfDSTSecond { get { return _startOfDSTSecond; } set { _startOfDSTSecond = value; } }
        [Category("Daylight saving time")]
        public string EndOfDSTWeekDay { get { return _endOfDSTWeekDay; } set { _endOfDSTWeekDay = value; } }
        [Category("Daylight saving time")]
        public string EndOfDSTMonthDay { get { return _endOfDSTMonthDay; } set { _endOfDSTMonthDay = value; } }
        [Category("Daylight saving time")]
        public string EndOfDSTMonth { get { return _endOfDSTMonth; } set { _endOfDSTMonth = value; } }
        [Category("Daylight saving time")]
        public string EndOfDSTHour { get { return _endOfDSTHour; } set { _endOfDSTHour = value; } }
        [Category("Daylight saving time")]
        public string EndOfDSTMinute { get { return _endOfDSTMinute; } set { _endOfDSTMinute = value; } }
        [Category("Daylight saving time")]
        public string EndOfDSTSecond { get { return _endOfDSTSecond; } set { _endOfDSTSecond = value; } }

        [Category("Substation")]
        public string Substation_Name { get { return _substationName; } set { _substationName = value; } }
        [Category("Substation")]
        public string Voltage_Level_Designation { get { return _voltageLevelDesignation; } set { _voltageLevelDesignation = value; } }
        [Category("Substation")]
        public string Voltage_Level_Value { get { return _voltageLevelValue; } set { _voltageLevelValue = value; } }
        [Category("Substation")]
        public string Bay_Designation { get { return _bayDesignation; } set { _bayDesignation = value; } }

        /// <summary>
        /// An address must be four numbers 0..255 apart from while a file is imported
        /// </summary>
        private string CheckIP(string sValue)
        {
            // An empty string is always accepted, and so is every value while import suppression
            // is on.
            if (!_suppressValidationOnIPOnImport && sValue != string.Empty)
            {
                string[] parts = sValue.Split('.');
                bool bValid = parts.Length == 4;
                // bValid is in the loop condition, so checking stops at the first part that fails.
                for (int i = 0; bValid && i < parts.Length; i++)
                {
                    byte b;
                    bValid = byte.TryParse(parts[i], out b);
                }
                if (!bValid)
                {
                    throw new ArgumentException(sValue + " is not a valid IP address.");
                }
            }
            // A valid value is returned as given, not normalised.
            return sValue;
        }
    }

    /// <summary>
    /// Properties of a report control block
    /// </summary>
    public class RCBProperties : TreeNodeProperties
    {
        /// <summary>
        /// Back reference to the node whose rptID UpdateRptId rewrites; it must be non-null when
        /// UpdateRptId runs.
        /// </summary>
        private RCBTreeNode _rcbTreeNode;
        private string _dataSetName = string.Empty, _configurationRevision = string.Empty;
        private string _bufferTime = string.Empty, _integrityPeriod = string.Empty;
        /// <summary>
        /// All trigger and optional-field flags start false, so a new block has every option off
        /// until set.
        /// </summary>
        private bool _buffered, _dataChange, _qualityChange, _dataUpdate, _period;
        private bool _entryID, _sequenceNumber, _reasonCode, _timeStamp, _dataSet, _dataRef, _configReference;

        public RCBProperties(RCBTreeNode rcbTreeNode)
        {
            _rcbTreeNode = rcbTreeNode;
        }

        [Category("Report control")]
        public string DataSetName { get { return _dataSetName; } set { _dataSetName = value; } }
        [Category("Report control")]
        public string ConfigurationRevision { get { return _configurationRevision; } set { _configurationRevision = value; } }
        [Category("Report control")]
        public bool Buffered { get { return _buffered; } set { _buffered = value; } }
        [Category("Report control")]
        public string BufferTime { get { return _bufferTime; } set { _bufferTime = value; } }
        [Category("Report control")]
        public string IntegrityPeriod { get { return _integrityPeriod; } set { _integrityPeriod = value; } }
        [Category("Trigger options")]
        public bool DataChange { get { return _dataChange; } set { _dataChange = value; } }
        [Category("Trigger options")]
        public bool QualityChange { get { return _qualityChange; } set { _qualityChange = value; } }
        [Category("Trigger options")]
        public bool DataUpdate { get { return _dataUpdate; } set { _dataUpdate = value; } }
        [Category("Trigger options")]
        public bool Period { get { return _period; } set { _period = value; } }
        [Category("Optional fields")]
        public bool SequenceNumber { get { return _sequenceNumber; } set { _sequenceNumber = value; } }
        [Category("Optional fields")]
        public bool TimeStamp { get { return _timeStamp; } set { _timeStamp = value; } }
        [Category("Optional fields")]
        public bool DataSet { get { return _dataSet; } set { _dataSet = value; } }
        [Category("Optional fields")]
        public bool ReasonCode { get { return _reasonCode; } set { _reasonCode = value; } }
        [Category("Optional fields")]
        public bool DataRef { get { return _dataRef; } set { _dataRef = value; } }
        [Category("Optional fields")]
        public bool EntryID { get { return _entryID; } set { _entryID = value; } }
        [Category("Optional fields")]
        public bool ConfigReference { get { return _configReference; } set { _configReference = value; } }

        /// <summary>
        /// The IED was renamed: a report id that starts with the old IED name starts with the new one
        /// </summary>
        public void UpdateRptId(string oldIEDName, string newIEDName)
        {
            // An empty old name is skipped because every string starts with "", which would prefix
            // the new name to each id on the first naming. With rptID "IED1_RCB01", old "IED1" and
            // new "BAY7", the result is "BAY7_RCB01"; an id not starting with the old name is left
            // unchanged.
            if (oldIEDName != string.Empty && _rcbTreeNode.rptID.StartsWith(oldIEDName))
            {
                _rcbTreeNode.rptID = newIEDName + _rcbTreeNode.rptID.Substring(oldIEDName.Length);
            }
        }
    }

    /// <summary>
    /// Properties of the RptEnabled part of a report control block
    /// </summary>
    public class ReportEnabledProperties : TreeNodeProperties
    {
        private int _max;
        private bool _isCID;

        /// <summary>
        /// An int that defaults to 0; no range is enforced here.
        /// </summary>
        public int Max { get { return _max; } set { _max = value; } }

        /// <summary>
        /// Hidden from the grid; defaults to false, unlike IEDProperties.IsCID.
        /// </summary>
        [Browsable(false)]
        public bool IsCID { get { return _isCID; } set { _isCID = value; } }
    }

    /// <summary>
    /// Properties of a report client (ClientLN); its IED is one of the client IEDs of the CID
    /// </summary>
    public class RCBClientProperties : TreeNodeProperties
    {
        private bool _isImport;
        private string _iedName = string.Empty, _ldInstanceName = string.Empty, _logicalNodeClass = string.Empty;
        private string _logicalNodeInstance = string.Empty, _logicalNodePrefix = string.Empty;

        /// <summary>
        /// Hidden from the grid and false by default.
        /// </summary>
        [Browsable(false)]
        public bool IsImport { get { return _isImport; } set { _isImport = value; } }

        /// <summary>
        /// ClientConverter makes the grid show a drop-down list of its static allvalues array;
        /// slots never filled stay null. Because StringConverter does not make the list exclusive,
        /// a name not in the list can also be typed.
        /// </summary>
        [TypeConverter(typeof(DRAVEVIO.SCLTool.Utilities.ClientConverter))]
        public string IEDName { get { return _iedName; } set { _iedName = value; } }
        /// <summary>
        /// These fields have no Category, so the grid lists them under its default group,
        /// unchecked.
        /// </summary>
        public string LDInstanceName { get { return _ldInstanceName; } set { _ldInstanceName = value; } }
        public string LogicalNodeClass { get { return _logicalNodeClass; } set { _logicalNodeClass = value; } }
        public string LogicalNodeInstance { get { return _logicalNodeInstance; } set { _logicalNodeInstance = value; } }
        public string LogicalNodePrefix { get { return _logicalNodePrefix; } set { _logicalNodePrefix = value; } }
    }
}
