namespace DRAVEVIO.PCM.Data.Events
{
    /// <summary>
    /// Event raised prior to delete command being executed.
    /// </summary>
    public delegate void ObjectDeletedPreEventHandler( ObjectDeletedPreEventArgs e );
}
