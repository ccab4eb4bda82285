/*
 * Passed to BeginTransaction: either delete jobs only or all jobs except delete.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
    public enum PCMAllowedJobs
    {
        DeleteJobs,
        AllExceptDelete
    }
}
