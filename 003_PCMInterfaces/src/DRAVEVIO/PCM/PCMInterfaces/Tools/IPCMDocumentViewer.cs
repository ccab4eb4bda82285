/*
 * Returns the document verbs offered for one navigator object.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Tools
{
    public interface IPCMDocumentViewer
    {
        PCMDocumentVerbCollection GetDocumentVerbs(IPCMNavigatorStructureObject nso);
    }
}
