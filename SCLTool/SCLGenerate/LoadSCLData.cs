/*
 * Picks the CID or the ICD generator on each call, from the flag, and returns the document that
 * the chosen generator builds from the device reference and the user configuration.
 */
using System.Xml;
using DRAVEVIO.SCLTool.Core.Interfaces;

namespace DRAVEVIO.SCLTool.SCLGenerate
{
    /// <summary>
    /// Generates a CID (SCLGenerateType true) or an ICD (false) file
    /// </summary>
    public class LoadSCLData : ISCLGenerate
    {
        /// <summary>
        /// False (the default) means ICD, true means CID.
        /// </summary>
        private bool _sclGenerateType;

        public bool SCLGenerateType
        {
            get { return _sclGenerateType; }
            set { _sclGenerateType = value; }
        }

        public XmlDocument GenerateSCL(string deviceReference, ref XmlDocument userXmlDoc)
        {
            ISCLGenerate sclGenerate;
            if (_sclGenerateType)
            {
                sclGenerate = new CIDGenerate.CIDGenerate();
            }
            else
            {
                sclGenerate = new ICDGenerate.ICDGenerate();
            }
            // The user document is passed on by reference.
            return sclGenerate.GenerateSCL(deviceReference, ref userXmlDoc);
        }
    }
}
