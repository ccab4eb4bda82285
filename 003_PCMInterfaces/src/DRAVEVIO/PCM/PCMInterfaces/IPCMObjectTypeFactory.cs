/*
 * Supplies an array of object type descriptions from one implementer.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMObjectTypeFactory
    {
        IPCMObjectType[] GetObjectTypes();
    }
}
