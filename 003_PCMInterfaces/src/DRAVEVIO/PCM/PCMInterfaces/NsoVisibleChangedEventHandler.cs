/*
 * Callback for visibility changes that takes only the event arguments, with no sender.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public delegate void NsoVisibleChangedEventHandler(NsoVisibleChangedEventArgs e);
}
