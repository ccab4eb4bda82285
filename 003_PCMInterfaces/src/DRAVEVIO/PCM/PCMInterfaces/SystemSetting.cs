/*
 * Identifies system-wide settings: symbol standard, function naming, project culture and language.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum SystemSetting
    {
        SymbolStandard,
        FunctionNamingStyle,
        ProjectDefaultCulture,
        SystemLanguage
    }
}
