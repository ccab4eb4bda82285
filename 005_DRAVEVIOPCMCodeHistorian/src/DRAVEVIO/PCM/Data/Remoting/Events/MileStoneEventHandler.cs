namespace DRAVEVIO.PCM.Data.Remoting.Events
{
    /// <summary>
    /// This handler must be implemented to receive milestone notifications.
    /// </summary>
    /// <param name="e">Ms event</param>
    public delegate void MileStoneEventHandler(MileStoneEventArgs e);
}
