/*
 * Callbacks on navigator structure edits. Create, delete, move, copy and insert carry a HookPhase.
 * Caption changes and property changes arrive without one but pass the old and new values.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMStructureHooks
    {
        void ObjectCreate(IPCMNavigatorStructureObject parentNso, IPCMNavigatorStructureObject newNso, HookPhase phase);
        void ObjectDelete(IPCMNavigatorStructureObject parentNso, IPCMNavigatorStructureObject sentencedToDeathNso, HookPhase phase);
        void ObjectCaptionChange(IPCMNavigatorStructureObject selectedNso, string currentCaption, string newCaption);
        void ObjectMove(IPCMNavigatorStructureObject toBeMovedNso, IPCMNavigatorStructureObject sourceParentNso, IPCMNavigatorStructureObject targetParentNso, HookPhase phase);
        /// <summary>
        /// Copy passes the source, the destination parent and the newly made copy.
        /// </summary>
        void ObjectCopy(IPCMNavigatorStructureObject sourceNso, IPCMNavigatorStructureObject newParentNso, IPCMNavigatorStructureObject newNso, HookPhase phase);
        void ObjectInsert(IPCMNavigatorStructureObject sourceNso, IPCMNavigatorStructureObject targetParentNso, IPCMNavigatorStructureObject insertNso, HookPhase phase);
        /// <summary>
        /// Names the table and the property, and passes the old and new values as object, so
        /// receivers must cast them.
        /// </summary>
        void PropertyChange(string propertyTableName, string propertyName, object oldPropertyValue, object newPropertyValue, IPCMNavigatorStructureObject selectedNso);
    }
}
