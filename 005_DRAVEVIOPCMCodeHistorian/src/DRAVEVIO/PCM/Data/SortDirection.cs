/*
 * Internal choice of sort order: ascending or descending.
 */
namespace DRAVEVIO.PCM.Data
{
    internal enum SortDirection
    {
        Ascending,
        Descending
    }
}
