namespace DRAVEVIO.PCM.Data.Events
{
	/// <summary>
	/// Event raised whenever an exception is generated.
	/// </summary>
	public delegate void ExceptionGeneratedEventHandler( ExceptionGeneratedEventArgs e );
}
