using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately after an object is moved within the project tree.
	/// </summary>
	public delegate void MoveObjectPostEventHandler( object sender, MoveObjectPostEventArgs e );
}
