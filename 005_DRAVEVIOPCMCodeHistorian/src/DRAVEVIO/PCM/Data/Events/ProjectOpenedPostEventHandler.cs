namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately after the opening of a ProjectDataServer has completed.
	/// </summary>
	public delegate void ProjectOpenedPostEventHandler( ProjectOpenedPostEventArgs e );
}
