/*
 * Holds the imported IED's SCL fragments as plain strings, each empty until set, so reading one
 * before import yields an empty string rather than null. The constructor replaces the plain
 * properties that CommonTreeNode creates with IEDProperties, the object the property grid edits
 * for this node.
 */
namespace DRAVEVIO.SCLTool.TreeNodes
{
    /// <summary>
    /// The imported IED: its SCL parts outside the logical devices
    /// </summary>
    public class IEDTreeNode : CommonTreeNode
    {
        /// <summary>
        /// Each fragment is kept as raw text and is not parsed or checked here; whatever is
        /// assigned is returned unchanged.
        /// </summary>
        private string _dataTypeTemplates = string.Empty;
        private string _iedName = string.Empty;
        private string _importedFileType = string.Empty;
        private string _sldHeaderInfo = string.Empty;
        private string _privateSCL = string.Empty;
        private string _privateFBDescription = string.Empty;
        private string _privateFunctionListDescriptions = string.Empty;
        private string _privateScalesfortypeconversion = string.Empty;
        private string _servicesSCL = string.Empty;
        private string _servicesAuthentication = string.Empty;
        private string _otherIEDSCL = string.Empty;
        private string _substationSCL = string.Empty;
        private string _communicationSCL = string.Empty;

        public IEDTreeNode()
        {
            // Replaces the TreeNodeProperties from CommonTreeNode's field initializer, so the grid
            // shows the IED, Communication, Time synchronisation, Daylight saving time and
            // Substation categories of IEDProperties.
            NodeProperties = new IEDProperties();
        }

        public string DataTypeTemplates { get { return _dataTypeTemplates; } set { _dataTypeTemplates = value; } }
        /// <summary>
        /// A separate field from IEDProperties.IEDName: setting one does not change the other, and
        /// only the IEDProperties setter calls updateRptId to rewrite report ids.
        /// </summary>
        public string IEDName { get { return _iedName; } set { _iedName = value; } }
        public string ImportedFileType { get { return _importedFileType; } set { _importedFileType = value; } }
        public string SLDHeaderInfo { get { return _sldHeaderInfo; } set { _sldHeaderInfo = value; } }
        public string PrivateSCL { get { return _privateSCL; } set { _privateSCL = value; } }
        public string PrivateFBDescription { get { return _privateFBDescription; } set { _privateFBDescription = value; } }
        public string PrivateFunctionListDescriptions { get { return _privateFunctionListDescriptions; } set { _privateFunctionListDescriptions = value; } }
        public string PrivateScalesfortypeconversion { get { return _privateScalesfortypeconversion; } set { _privateScalesfortypeconversion = value; } }
        public string ServicesSCL { get { return _servicesSCL; } set { _servicesSCL = value; } }
        public string ServicesAuthentication { get { return _servicesAuthentication; } set { _servicesAuthentication = value; } }
        public string OtherIEDSCL { get { return _otherIEDSCL; } set { _otherIEDSCL = value; } }
        public string SubstationSCL { get { return _substationSCL; } set { _substationSCL = value; } }
        public string CommunicationSCL { get { return _communicationSCL; } set { _communicationSCL = value; } }
    }
}
