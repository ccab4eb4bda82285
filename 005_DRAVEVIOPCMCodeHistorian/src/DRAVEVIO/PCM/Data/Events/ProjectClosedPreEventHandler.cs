namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately prior to a the ProjectDataServer is closed.
	/// </summary>
	public delegate void ProjectClosedPreEventHandler( object sender, ProjectClosedPreEventArgs e );
}
