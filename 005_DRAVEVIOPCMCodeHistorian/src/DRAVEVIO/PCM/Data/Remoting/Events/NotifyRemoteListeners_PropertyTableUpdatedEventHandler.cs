using DRAVEVIO.PCM.Data.Events;

namespace DRAVEVIO.PCM.Data.Remoting.Events
{
    /// <summary>
    /// This delegate must be implemented when listening for events.
    /// </summary>
    /// <param name="e">NotifyRemoteListeners_PropertyTableUpdatedEventArgs</param>
    public delegate void NotifyRemoteListeners_PropertyTableUpdatedEventHandler(NotifyRemoteListeners_PropertyTableUpdatedEventArgs e);
}
