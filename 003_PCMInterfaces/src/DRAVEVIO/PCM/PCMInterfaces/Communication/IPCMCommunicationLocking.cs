/*
 * Locks a data object for a computer, tool and user and answers only Ok or Failed; Release frees a
 * lock by its integer ID.
 */
using DRAVEVIO.PCM.Data;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMCommunicationLocking
    {
        ReservationStatus Lock(IDataStructureObject projectObject, string computer, string tool, string user);
        void Release(int lockID);
    }
}
