/*
 * Three outcome states that a file read or write job reports through IPCMFileTransferAccess.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public enum FileJobStatus
    { 
        InProgress,
        Completed,
        Failed
    }
}
