using DRAVEVIO.PCM.Data.Resources;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately before the import process is started.
	/// </summary>
	public delegate void ProjectImportPreEventHandler( ProjectImportPreEventArgs e );
}
