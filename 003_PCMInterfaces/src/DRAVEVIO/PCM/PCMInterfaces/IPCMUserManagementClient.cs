/*
 * Returns the functions a client exposes as an untyped ArrayList, and looks up localized strings
 * by ID.
 */
using System.Collections;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMUserManagementClient
    {
        ArrayList GetFunctions();
        string GetLocalizedString(string stringId);
    }
}
