/*
 * Symbol standards IEC 0, ANSI 1 and IEC61850 2, the type that GetSymbolStandard returns.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum Terminology
    {
        IEC = 0,
        ANSI = 1,
        IEC61850 = 2
    }
}
