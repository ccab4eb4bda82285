/*
 * Callback signature for the transaction manager's ProgressInfo event.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
    public delegate void ProgressInfoEventHandler(ProgressInfoEventArgs e);
}
