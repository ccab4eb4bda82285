using DRAVEVIO.PCM.Data.Resources;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately prior to a ProjectDataServer is created.
	/// </summary>
	public delegate void ProjectCreatedPreEventHandler( object sender, ProjectCreatedPreEventArgs e );
}
