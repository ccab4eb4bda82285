/*
 * Single start call that takes a product ID, a title and two location paths and returns a bool.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMStartup
    {
        bool Start(string productID, string productTitle, string pcmDataLocation, string pcmFrameLocation);
    }
}
