/*
 * Looks up one named property descriptor for a navigator object.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMPropertyDescriptor
    {
        PCMPropertyDescriptor GetPropertyDescriptor(IPCMNavigatorStructureObject nso, string propertyName);
    }
}
