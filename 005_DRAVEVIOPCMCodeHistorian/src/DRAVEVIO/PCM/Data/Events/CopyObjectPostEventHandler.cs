using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// This event is raised immediately after copying an object, whether it is a copy/paste,
	/// insert during import or other kind of insert copy event.
	/// </summary>
	public delegate void CopyObjectPostEventHandler( object sender, CopyObjectPostEventArgs e );
}
