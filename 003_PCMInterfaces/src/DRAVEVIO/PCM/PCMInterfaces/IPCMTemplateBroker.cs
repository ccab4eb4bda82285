/*
 * Returns the list of template folders for one object type.
 */
using System.Collections.Generic;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMTemplateBroker
    {
        List<string> GetTemplateFolders(IPCMObjectType objectType);
    }
}
