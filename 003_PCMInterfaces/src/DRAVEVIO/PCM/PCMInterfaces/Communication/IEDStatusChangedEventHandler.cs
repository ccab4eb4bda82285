/*
 * Callback signature that carries only the new IEDStatus value, with no sender.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public delegate void IEDStatusChangedEventHandler(IEDStatus status);
}
