using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately prior to an object is moved within the project tree.
	/// </summary>
	public delegate void MoveObjectPreEventHandler( object sender, MoveObjectPreEventArgs e );
}
