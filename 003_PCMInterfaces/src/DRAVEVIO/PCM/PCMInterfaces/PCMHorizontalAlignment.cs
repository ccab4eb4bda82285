/*
 * Center comes first, so the default value 0 is Center, not Left.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum PCMHorizontalAlignment
    {
        Center,
        Left,
        Right
    }
}
