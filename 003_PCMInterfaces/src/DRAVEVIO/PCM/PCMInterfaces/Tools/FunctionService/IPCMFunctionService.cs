/*
 * Hands out the transaction manager that takes function service jobs.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
    public interface IPCMFunctionService
    {
        IPCMTransactionManager GetTransactionManager();
    }
}
