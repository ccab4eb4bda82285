using System;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
    /// <summary>
    /// Monitors transactions in PCM600.
    /// </summary>
    public interface IPCMTransactionManager
    {
        /// <summary>
        /// Adds a job for a transaction.
        /// </summary>
        /// <param name="transactionId">The ID of the transaction the job will be added to.</param>
        /// <param name="job">The job which is added to the transaction.</param>
        void AddJob(Guid transactionId, FunctionServiceJob job);

        /// <summary>
        /// Paired with EndIedImport, which names no IED, so only call order links an end to its
        /// begin.
        /// </summary>
        void BeginIedImport(IPCMNavigatorStructureObject iedNso);

        /// <summary>
        /// Begins new transaction. 
        /// </summary>
        /// <param name="tool">Tool which creates the transaction.</param>
        /// <param name="allowedJobs">Option to create transaction which allows delete jobs or all jobs except delete.</param>
        /// <returns>GUID of the transaction's ID</returns>
        Guid BeginTransaction(IPCMTool tool, PCMAllowedJobs allowedJobs);

        /// <summary>
        /// Takes the Guid returned by BeginTransaction, as do Commit, ExecuteJobs and AddJob.
        /// </summary>
        void CancelTransaction(Guid transactionId);

        void Commit(Guid transactionId);

        void EndIedImport();

        /// <summary>
        /// Runs the jobs added to this transaction through AddJob.
        /// </summary>
        void ExecuteJobs(Guid transactionId);

        /// <summary>
        /// Progress is reported through this event.
        /// </summary>
        event ProgressInfoEventHandler ProgressInfo;
    }
}
