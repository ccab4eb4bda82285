using DRAVEVIO.PCM.Data.Resources;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately prior to attempting to open a ProjectDataServer.
	/// </summary>
	public delegate void ProjectOpenedPreEventHandler( ProjectOpenedPreEventArgs e );
}
