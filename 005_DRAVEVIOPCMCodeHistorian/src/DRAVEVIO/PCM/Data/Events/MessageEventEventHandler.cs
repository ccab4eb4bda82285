namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised whenever a message is generated.
	/// </summary>
	public delegate void MessageEventEventHandler( MessageEventEventArgs e );
}
