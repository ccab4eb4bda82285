/*
 * Explicit values, Metric 0 and Imperial 1, pin the numbers even if the members are reordered.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum LengthUnit
    {
        Metric = 0, Imperial = 1
    }
}
