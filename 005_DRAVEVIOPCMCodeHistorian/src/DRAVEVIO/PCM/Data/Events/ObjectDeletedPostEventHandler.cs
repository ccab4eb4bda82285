namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised after delete command has been executed.
	/// </summary>
	public delegate void ObjectDeletedPostEventHandler( ObjectDeletedPostEventArgs e );
}
