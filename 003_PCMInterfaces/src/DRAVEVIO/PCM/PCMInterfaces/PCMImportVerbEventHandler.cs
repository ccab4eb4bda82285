/*
 * Sender-plus-arguments callback for import verb events.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public delegate void PCMImportVerbEventHandler(object sender, PCMImportVerbEventArgs e);
}
