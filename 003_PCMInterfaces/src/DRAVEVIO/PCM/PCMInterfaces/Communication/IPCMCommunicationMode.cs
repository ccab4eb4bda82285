/*
 * Lists the protocol definitions that an implementer supports, as an array.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMCommunicationMode 
    {
        PCMProtocolDefinition[] SupportedProtocols { get;}
    }
}
