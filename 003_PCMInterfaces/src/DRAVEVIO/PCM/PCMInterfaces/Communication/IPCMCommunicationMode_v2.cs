/*
 * Same shape as IPCMCommunicationMode but returns the _v2 definition type, and it does not inherit
 * the first interface.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMCommunicationMode_v2 
    {
        PCMProtocolDefinition_v2[] SupportedProtocols { get; }
    }
}
