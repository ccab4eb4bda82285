/*
 * Adds a GetProperties that returns object and takes the same parameter as the base one, which it
 * hides; an implementing class must implement one of the two explicitly.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMObjectType_v2 : IPCMObjectType
    {
        object GetProperties(IPCMNavigatorStructureObject nso);
    }
}
