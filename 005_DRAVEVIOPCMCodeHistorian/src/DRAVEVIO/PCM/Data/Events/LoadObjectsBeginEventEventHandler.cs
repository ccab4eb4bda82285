namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately prior to populating an open project's data structure.
	/// </summary>
	public delegate void LoadObjectsBeginEventEventHandler( object sender, LoadObjectsBeginEventArgs e );
}
