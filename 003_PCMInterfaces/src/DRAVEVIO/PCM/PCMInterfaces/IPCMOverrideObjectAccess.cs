/*
 * One read-write flag, IgnoreStructureHooks, that callers can toggle.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMOverrideObjectAccess
    {
        bool IgnoreStructureHooks { get; set; }
    }
}
