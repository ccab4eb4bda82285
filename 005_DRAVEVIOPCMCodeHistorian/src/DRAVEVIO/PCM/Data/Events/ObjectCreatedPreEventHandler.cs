using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately prior to an object is about to be created.
	/// </summary>
	public delegate void ObjectCreatedPreEventHandler( object Sender, ObjectCreatedPreEventArgs e );
}
