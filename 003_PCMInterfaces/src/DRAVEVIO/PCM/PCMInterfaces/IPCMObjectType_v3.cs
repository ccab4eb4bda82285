/*
 * Adds a per-object tool name query next to the fixed ObjectTools list.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMObjectType_v3 : IPCMObjectType_v2 , IPCMObjectType
    {
        string[] GetObjectTools(IPCMNavigatorStructureObject nso);
    }
}
