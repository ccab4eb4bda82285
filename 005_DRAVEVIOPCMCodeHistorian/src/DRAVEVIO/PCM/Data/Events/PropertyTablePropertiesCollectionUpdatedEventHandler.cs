/*
 * Declares an assembly-internal callback type that takes the update event arguments and returns
 * nothing.
 */
namespace DRAVEVIO.PCM.Data.Events
{
    internal delegate void PropertyTablePropertiesCollectionUpdatedEventHandler(
                                               PropertyTablePropertiesCollectionUpdatedEventArgs e);
}
