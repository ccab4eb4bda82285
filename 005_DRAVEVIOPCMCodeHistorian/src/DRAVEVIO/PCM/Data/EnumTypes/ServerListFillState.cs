/*
 * Three-step progress marker for filling a server list: not done, ongoing, done.
 */
namespace DRAVEVIO.PCM.Data.EnumTypes
{
    internal enum ServersListFillState
    {
        NOTDONE = 0,
        ONGOING = 1,
        DONE = 2
    }
}
