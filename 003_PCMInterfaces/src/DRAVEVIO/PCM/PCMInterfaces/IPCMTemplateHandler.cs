/*
 * Creates navigator objects from template files and saves objects as templates; it also reads
 * template information and reports the template folder and whether a template exists.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMTemplateHandler
    {
        IPCMNavigatorStructureObject CreateFromTemplate(string filePath, IPCMNavigatorStructureObject targetNso);
        void CreateTemplate(string filePath, IPCMNavigatorStructureObject nso);
        PCMTemplateInformation GetTemplateInformation(string filePath);
        string GetTemplateFolder();
        /// <summary>
        /// Takes a file name, while the other members take a file path.
        /// </summary>
        bool TemplateExists(string fileName);
    }
}
