using DRAVEVIO.PCM.Data.Resources;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately after the import process has finished.
	/// </summary>
	public delegate void ProjectImportPostEventHandler( ProjectImportPostEventArgs e );
}
