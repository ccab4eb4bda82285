/*
 * Callback signature for handlers that receive a sender and MoveChildObjectEventArgs.
 */
namespace DRAVEVIO.PCM.Data.Events
{
	public delegate void MoveChildObjectEventHandler( object sender, MoveChildObjectEventArgs e );
}
