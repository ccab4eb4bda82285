/*
 * Three visual styles, numbered 0 to 2 explicitly.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum VisualStyle
    {
        Classic = 0, Office2003 = 1, VisualStudio2005 = 2
    }
}
