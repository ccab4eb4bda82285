/*
 * Adds a read-only DataValidation flag to the earlier user management contracts.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMUserManagement_v3 : IPCMUserManagement_v2 ,IPCMUserManagement
    {
        bool DataValidation { get;}
    }
}
