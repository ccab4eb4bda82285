using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised immediately prior to an object is inserted into the project tree.
	/// </summary>
	public delegate void InsertObjectPreEventHandler( object sender, InsertObjectPreEventArgs e );
}
