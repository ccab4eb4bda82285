/*
 * Two values, with the default 0 being DataModificationDenied.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum PCMNavigatorUserPermission
    {
        DataModificationDenied,
        DataModificationAllowed
    }
}
