/*
 * Device health levels returned by GetIEDHealth; the members take the values 0, 1 and 2 in order.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public enum IEDHealthStatus
    {
        Ok, //0: Ok
        Warning, //1: Warning
        IRF //2: IRF
    }
}
