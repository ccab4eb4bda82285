/*
 * Adds a pair of session calls keyed by the project root navigator object.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMProjectConverterClientV2: IPCMProjectConverterClient
    {
        void BeginSession(IPCMNavigatorStructureObject projectRootNso);
        void EndSession(IPCMNavigatorStructureObject projectRootNso);

    }
}
