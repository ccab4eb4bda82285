namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
    /// <summary>
    /// Interface for Functon Service client
    /// </summary>
    public interface IPCMFunctionServiceClient
    {
        /// <summary>
        /// Add new job to the client
        /// </summary>
        /// <param name="job">Job to add</param>
        void AddJob(FunctionServiceJob job);

        /// <summary>
        /// Execute all jobs
        /// </summary>
        void ExecuteJobs();

        /// <summary>
        /// Clears jobs
        /// </summary>
        void ClearJobs();
    }
}
