/*
 * Runs parameter read or write jobs over an array of descriptions, with ParameterJobControl
 * choosing ErrorStop or ErrorIgnore; the Stop, Retry and Skip calls take no arguments.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMParameterAccess
    {
        ParameterJobStatus StartParameterReadJob(PCMParameterDescription[] data, ParameterJobControl control);
        ParameterJobStatus StartParameterWriteJob(PCMParameterDescription[] data, ParameterJobControl control);
        void StopParameterJob();
        void RetryParameterJob();
        void SkipParameterJob();
    }
}
