/*
 * Exposes a device's current IEDStatus and status text, and raises IEDStatusChanged carrying the
 * new status.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMIEDStatus
    {
        IEDStatus GetStatus();
        string StatusText { get; }
        event IEDStatusChangedEventHandler IEDStatusChanged;
    }
}
