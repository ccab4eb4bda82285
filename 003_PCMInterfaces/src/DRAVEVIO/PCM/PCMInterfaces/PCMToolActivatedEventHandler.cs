/*
 * Callback that passes the tool that was activated.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public delegate void PCMToolActivatedEventHandler(IPCMTool activatedTool);
}
