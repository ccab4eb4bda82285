/*
 * Channel named by its Protocol string that reserves a project object for a computer, tool and
 * user through BeginSession or Lock, each returning reservation info.
 */
using DRAVEVIO.PCM.Communication;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMCommunication
    {   
        string Protocol { get;}
        PCMReservationInfo BeginSession(IPCMNavigatorStructureObject projectObject, string computer, string tool, string user);
        PCMReservationInfo Lock(IPCMNavigatorStructureObject projectObject, string computer, string tool, string user);
        void EndSession();
        /// <summary>
        /// Takes a plain int lock ID, not the PCMReservationInfo that Lock returns.
        /// </summary>
        void Release(int LockID);
    }
}
