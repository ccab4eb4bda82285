using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately after an object is inserted into the project tree.
	/// </summary>
	public delegate void InsertObjectPostEventHandler( object sender, InsertObjectPostEventArgs e );
}
