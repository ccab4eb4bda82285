using System.Xml;

namespace DRAVEVIO.SCLTool.Core.Interfaces
{
    /// <summary>
    /// Generates the SCL document (ICD or CID) of one device of a user configuration
    /// </summary>
    public interface ISCLGenerate
    {
        XmlDocument GenerateSCL(string deviceReference, ref XmlDocument userXmlDoc);
    }
}
