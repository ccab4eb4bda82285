/*
 * Three-step progress marker for a network search: not done, ongoing, done.
 */
namespace DRAVEVIO.PCM.Data.EnumTypes
{
    internal enum NetWorkSearchState
    {
        NOTDONE = 0,
        ONGOING = 1,
        DONE = 2
    }
}
