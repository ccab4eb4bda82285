/*
 * Imports SCL into a navigator object or exports SCL from one.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMSCLHandler
    {
        // Import SCL
        void ImportSCL(IPCMNavigatorStructureObject nso);
        void ImportSCL(IPCMNavigatorStructureObject nso, string fileName);

        // Export SCL
        void ExportSCL(IPCMNavigatorStructureObject nso);
        void ExportSCL(IPCMNavigatorStructureObject nso, string fileName);
        /// <summary>
        /// The extra flag decides whether private sections are included in the export.
        /// </summary>
        void ExportSCL(IPCMNavigatorStructureObject nso, string fileName, bool includePrivateSectionsInExport);
    }
}
