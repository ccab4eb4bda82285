/*
 * Two-value result of a lock attempt, either Ok or Failed.
 */
using DRAVEVIO.PCM.Communication;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public enum ReservationStatus
    {
        Ok,
        Failed
    }
}
