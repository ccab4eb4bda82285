/*
 * Pane settings that a tool can read and change: the enabled state and the title.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMPropertyPane
    {
        bool Enabled { get; set; }
        string Title { get; set; }   
    }
}
