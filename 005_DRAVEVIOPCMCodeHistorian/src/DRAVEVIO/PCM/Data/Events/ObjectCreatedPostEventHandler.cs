using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately after an object are processed into the open project.
	/// </summary>
	public delegate void ObjectCreatedPostEventHandler( object Sender, ObjectCreatedPostEventArgs e );
}
