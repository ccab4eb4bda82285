/*
 * Checks whether a project on a server needs conversion and converts it, given its root navigator
 * object, and reports progress through projectConvertEvent with a counter, a total and a caption.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMProjectConverterClient
    {
        event ProjectConvertEvent projectConvertEvent;
        void ConvertProject (string projectName, string serverName, IPCMNavigatorStructureObject projectRootNso);
        bool IsConversionNeeded (string projectName, string serverName, IPCMNavigatorStructureObject projectRootNso);
    }
}
