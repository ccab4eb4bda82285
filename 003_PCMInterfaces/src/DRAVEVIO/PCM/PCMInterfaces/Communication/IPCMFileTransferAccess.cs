/*
 * Starts a file read job or a file write job, each returning a FileJobStatus, and StopFileJob
 * halts the job.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMFileTransferAccess
    {
        FileJobStatus StartFileReadJob(PCMFileDescription file, int count);
        FileJobStatus StartFileWriteJob(PCMFileDescription file);
        void StopFileJob();
    }
}
