/*
 * Delegate signatures for property-table and property-bag notifications. The internal ones carry
 * change tracking between bags, tables and their owners, and PropertySpecEventHandler follows the
 * sender-plus-arguments pattern.
 */
namespace DRAVEVIO.PCM.Data
{
    public delegate void PropertyTableUpdatedEventHandler(PropertyTableUpdatedEventArgs e);

    public delegate void PropertyTableResurrectedEventHandler(PropertyTableResurrectedEventArgs e);

    internal delegate void PropertyTableValueUpdatedEventHandler(PropertyTableValueUpdatedEventArgs e);

    internal delegate void INTERNAL_PropertyTableUpdatedEventHandler(INTERNAL_PropertyTableUpdatedEventArgs e);

    internal delegate void INTERNAL_PropertyBagUpdatedEventHandler(INTERNAL_PropertyBagUpdatedEventArgs e);

    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
