/*
 * Image states run from Normal (0) to Unknown (6), and Normal is the default value.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum PCMImageType
    {
        Normal, 
        Information,
        Warning,
        Error,
        CommunicationError,
        IEDOutOfUse,
        Unknown
    }
}
