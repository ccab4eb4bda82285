/*
 * Adds queries for the function naming style and the project default culture.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMUserManagement_v2 : IPCMUserManagement
    {
        FunctionNamingStyle GetFunctionNamingStyle();  
        PCMCultureInfo GetProjectDefaultCulture();
    }
}
