/*
 * Device run states, where Offline to Starting are numbered 0 to 3 and Unknown is fixed at -1,
 * outside that range.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public enum IEDStatus
    { 
        Offline,
        Online,
        RequiresRestart,
        Starting,
        Unknown = -1
    }
}
