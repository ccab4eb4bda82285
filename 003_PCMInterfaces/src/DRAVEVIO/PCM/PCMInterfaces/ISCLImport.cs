/*
 * Imports a named IED from an SCL file under a parent object, with overloads that add the
 * doNotImportUnderLd flag and then an access point name.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface ISCLImport
    {
        void Import(string sclFileName, string IedName, IPCMNavigatorStructureObject parentObjectForImport);
        void Import(string sclFileName, string IedName, IPCMNavigatorStructureObject parentObjectForImport, bool doNotImportUnderLd);
        void Import(string sclFileName, string IedName, IPCMNavigatorStructureObject parentObjectForImport, bool doNotImportUnderLd, string accessPointName);

    }
}
