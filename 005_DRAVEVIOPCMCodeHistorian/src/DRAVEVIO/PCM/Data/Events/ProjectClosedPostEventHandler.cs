using Resources = DRAVEVIO.PCM.Data.Resource;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately after a ProjectDataServer has been closed.
	/// </summary>
	public delegate void ProjectClosedPostEventHandler( object sender, ProjectClosedPostEventArgs e );
}
