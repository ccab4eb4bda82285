/*
 * Exposes the TCP port number as a read-only integer.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMRemoting
    {
        int TcpPort { get; }
    }
}
