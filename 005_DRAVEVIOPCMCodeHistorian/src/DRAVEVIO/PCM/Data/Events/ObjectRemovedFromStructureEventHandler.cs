namespace DRAVEVIO.PCM.Data.Events
{
    /// <summary>
    /// Event raised after an object is removed from a structure.
    /// </summary>
	public delegate void ObjectRemovedFromStructureEventHandler( ObjectRemovedFromStructureEventArgs e );

    /// <summary>
    /// Event raised prior to an object is removed from a structure.
    /// </summary>
    public delegate void ObjectRemovedFromStructurePreEventHandler(ObjectRemovedFromStructureEventArgs e);
}
