/*
 * Parameter job states covering running, finished, paused and failed cases; Failed and each
 * specific Failed member are distinct values, so checks must name each one they care about.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public enum ParameterJobStatus
    {
        InProgress,
        Completed,
        Idle,
        AbortedByUser,
        FailedAlreadyInProgress,
        Ok,
        Failed,
        PausedToSkippableError,
        PausedToFatalError,
        Undefined,
        FailedEmptyArray,
        FailedCommunicationError,
        FailedTimeout
    }
}
