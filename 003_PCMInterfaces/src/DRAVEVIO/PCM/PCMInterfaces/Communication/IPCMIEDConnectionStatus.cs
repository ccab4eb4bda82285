/*
 * Queries one navigator object for a yes/no connection flag and a three-level IEDHealthStatus.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMIEDConnectionStatus
    {
        bool GetConnectionStatus(IPCMNavigatorStructureObject nso);
        IEDHealthStatus GetIEDHealth(IPCMNavigatorStructureObject nso);
    }
}
