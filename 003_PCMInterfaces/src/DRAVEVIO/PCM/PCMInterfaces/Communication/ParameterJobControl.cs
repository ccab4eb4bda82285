/*
 * Error policy passed with each parameter read or write job, either ErrorStop or ErrorIgnore.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public enum ParameterJobControl
    {
        ErrorStop,
        ErrorIgnore
    }
}
