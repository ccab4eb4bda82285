/*
 * Internal callback signature that receives a DataStructureObject sender and
 * DataStructureTypeAddedEventArgs.
 */
namespace DRAVEVIO.PCM.Data.Events
{
    internal delegate void DataStructureTypeAddedEventHandler(DataStructureObject sender, DataStructureTypeAddedEventArgs e);
}
