/*
 * Callback that passes the selected navigator structure object.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public delegate void PCMNavigatorStructureEventHandler(IPCMNavigatorStructureObject selectedObject);
}
