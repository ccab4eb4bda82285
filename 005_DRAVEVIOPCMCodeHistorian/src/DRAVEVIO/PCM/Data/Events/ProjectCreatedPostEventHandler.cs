using DRAVEVIO.PCM.Data.Resources;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately after a ProjectDataServer is created.
	/// </summary>
	public delegate void ProjectCreatedPostEventHandler( object sender, ProjectCreatedPostEventArgs e );
}
