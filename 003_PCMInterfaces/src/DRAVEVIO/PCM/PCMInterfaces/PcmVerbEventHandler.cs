/*
 * Sender-plus-arguments callback for verb events.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public delegate void PCMVerbEventHandler(object sender, PCMVerbEventArgs e);
}
