/*
 * Stores named PropertySpec values for an owning object and routes changes to listeners. Reads
 * scan Properties for the first spec with a matching name and return CurrentValue from a clone of
 * its PropertySpecValues; they throw PropertySpecNotFoundException when no spec matches. The
 * internal indexer setter applies a change by writing the value, raising CheckSum and the modified
 * key, flagging RequiresUpdating, and queuing a PropertyTableValueUpdatedEventArgs in the owner's
 * eventBuffer. SendEvents delivers one such record to PropertyTableUpdated handlers. OnSetValue
 * instead raises PropertyTableUpdated at once. Both change paths put the old value back when a
 * later step fails.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.PCM.Data.Exceptions;
using DRAVEVIO.PCM.Data.Events;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// A PropertyTable object is a specialized PropertyBag that can be added to a system 
    /// object in order to provide a flexible container for a set of named values which can 
    /// vary between different occurrances of a type of system object, but for which the 
    /// names, data types and allowable values are consistent across a range of system 
    /// objects. Each PropertyTable instance contains a set of PropertySpec objects, each 
    /// describing an element of the value range of the PropertyTable, as well as a tuple 
    /// of values, one for each PropertySpec. Since all PropertyTable instance of the same 
    /// type are similar in structure, it is possible to format this group of values as a 
    /// table in the User Interface.
    /// </summary>	
    [Serializable]
    public class PropertyTable : PropertyBag
    {
        #region constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tableName"></param>
        public PropertyTable(string tableName)
        {
            // The table name is what PropertySpecNotFoundException reports and what OnSetValue
            // compares against "General".
            this.tableName = tableName;
        }
        #endregion

        #region static methods
        /// <summary>
        /// Static lookup for a given table. Names are compared with ==, so the match is
        /// case-sensitive and the first matching spec wins when names repeat.
        /// </summary>
        public static object GetPropertyValue(PropertyTable pt, string propertyName)
        {
            foreach (PropertySpec ps in pt.Properties)
            {
                if (ps.Name == propertyName)
                {
                    return ((PropertySpecValues)ps.PropertySpecValues.Clone()).CurrentValue;
                }
            }

            // Reaching this point means no spec has the name, which includes the case where
            // Properties is empty.
            throw new PropertySpecNotFoundException(propertyName, pt.TableName, pt.owner);
        }
        #endregion

        #region internal event

        [NonSerialized]
        internal INTERNAL_PropertyTableUpdatedEventHandler INTERNAL_PropertyTableUpdated;

        /// <summary>
        /// Only marks the table as needing an update; no handler is called here.
        /// </summary>
        internal void InvokePropertyTableUpdated()
        {
            RequiresUpdating = true;
        }

        /// <summary>
        /// Re-raises a bag update as a table update that carries this table and ignores the
        /// incoming arguments. Nothing happens when no handler is subscribed.
        /// </summary>
        internal void INTERNAL_PropertyBagUpdatedEventDispatcher(INTERNAL_PropertyBagUpdatedEventArgs e)
        {
            if (INTERNAL_PropertyTableUpdated != null)
            {
                INTERNAL_PropertyTableUpdated(new INTERNAL_PropertyTableUpdatedEventArgs(this));
            }
        }

        #endregion

        #region Event
        
        [NonSerialized]
        internal PropertyTablePropertiesCollectionUpdatedEventHandler PropertyTablePropertiesCollectionUpdated;

        /// <summary>
        /// Raises PropertyTablePropertiesCollectionUpdated with this table, but only when a handler
        /// is subscribed.
        /// </summary>
        internal void PropertyTablePropertiesCollectionUpdatedEventInvoker()
        {
            if (this.PropertyTablePropertiesCollectionUpdated != null)
            {
                this.PropertyTablePropertiesCollectionUpdated(new PropertyTablePropertiesCollectionUpdatedEventArgs(this));
            }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Subscribes the dispatcher to this table's own INTERNAL_PropertyBagUpdated. It returns
        /// early when the dispatcher is already in the invocation list, so repeated calls do not
        /// make each bag update fire twice.
        /// </summary>
        internal void EnableInternalEvents()
        {
            if (this.INTERNAL_PropertyBagUpdated != null && IsINTERNAL_PropertyBagUpdatedSubscribed(new INTERNAL_PropertyBagUpdatedEventHandler(this.INTERNAL_PropertyBagUpdatedEventDispatcher)))
            {
                return;
            }
            this.INTERNAL_PropertyBagUpdated += new INTERNAL_PropertyBagUpdatedEventHandler(this.INTERNAL_PropertyBagUpdatedEventDispatcher);
        }

        internal void DisableInternalEvents()
        {
            // Removes the dispatcher only if it is present, so calling this while already disabled
            // does nothing.
            if (this.INTERNAL_PropertyBagUpdated != null && IsINTERNAL_PropertyBagUpdatedSubscribed(new INTERNAL_PropertyBagUpdatedEventHandler(this.INTERNAL_PropertyBagUpdatedEventDispatcher)))
            {
                this.INTERNAL_PropertyBagUpdated -= new INTERNAL_PropertyBagUpdatedEventHandler(this.INTERNAL_PropertyBagUpdatedEventDispatcher);
            }
        }

        /// <summary>
        /// Delegate equality compares the target and the method, so a freshly made delegate for the
        /// same instance method matches the one already subscribed.
        /// </summary>
        internal bool IsINTERNAL_PropertyBagUpdatedSubscribed(Delegate del)
        {
            if (this.INTERNAL_PropertyBagUpdated != null)
            {
                foreach (Delegate del1 in this.INTERNAL_PropertyBagUpdated.GetInvocationList())
                {
                    if (del1 == del)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same invocation-list search, applied to INTERNAL_PropertyTableUpdated.
        /// </summary>
        internal bool IsINTERNAL_PropertyTableUpdatedSubscribed(Delegate del)
        {
            if (this.INTERNAL_PropertyTableUpdated != null)
            {
                foreach (Delegate del1 in this.INTERNAL_PropertyTableUpdated.GetInvocationList())
                {
                    if (del1 == del)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same search, applied to PropertyTableUpdated, which is inherited from PropertyBag.
        /// </summary>
        internal bool IsPropertyTableUpdatedSubscribed(Delegate del)
        {
            if (this.PropertyTableUpdated != null)
            {
                foreach (Delegate del1 in this.PropertyTableUpdated.GetInvocationList())
                {
                    if (del1 == del)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Indexer that implements setting- and getting propertyValues via attribute name
        /// </summary>
        internal object this[string key]
        {
            get
            {
                // Uses the same lookup as GetPropertyValue: it returns the value from a clone and
                // throws when the name is unknown.
                foreach (PropertySpec ps in Properties)
                {
                    if (ps.Name == key)
                    {
                        return ((PropertySpecValues)ps.PropertySpecValues.Clone()).CurrentValue;
                    }
                }

                throw new PropertySpecNotFoundException(key, tableName, owner);
            }
            set
            {
                // Setting an unknown name does nothing and raises no error, unlike the getter.
                foreach (PropertySpec ps in Properties)
                {
                    if (ps.Name == key)
                    {
                        // The previous value is kept so the catch can restore it if recording the
                        // change fails.
                        object oldValue = ps.PropertySpecValues.CurrentValue;
                        try
                        {
                            examinePropertySpecValue(ps, value, oldValue);
                        }
                        catch (Exception ex)
                        {
                            ps.PropertySpecValues.CurrentValue = oldValue;
                            throw ex;
                        }
                        // Stops at the first matching spec, so when names repeat only one spec is
                        // set.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the new value and bumps CheckSum before the try, then updates the modified key,
        /// flags RequiresUpdating and queues an event record on the owner.
        /// </summary>
        private void examinePropertySpecValue(PropertySpec ps, object newVal, object oldValue)
        {
            long oldModifiedKey = ps.ModifiedKey;

            ps.PropertySpecValues.CurrentValue = newVal;
            // CheckSum rises on every write, even when the new value equals the old one.
            ps.CheckSum++;
            try
            {
                ps.setModifiedKey();

                RequiresUpdating = true;
                if (owner != null)
                {
                    // The owner is cast to DataStructureObject; an owner of any other type makes
                    // the cast throw, and the catch then restores the old key and value.
                    DataStructureObject dso = (DataStructureObject)owner;

                    // The buffer is created the first time it is needed.
                    if (dso.eventBuffer == null)
                        dso.eventBuffer = new List<PropertyTableValueUpdatedEventArgs>();

                    // Appends are serialized by locking the list itself. Nothing in this method
                    // passes the queued records to handlers.
                    lock (dso.eventBuffer)
                    {
                        dso.eventBuffer.Add(new PropertyTableValueUpdatedEventArgs(this, ps, oldValue));
                    }
                }
            }
            catch (Exception ex)
            {
                // The rollback restores the modified key and the value, but not CheckSum.
                ps.setModifiedKey(oldModifiedKey);
                ps.PropertySpecValues.CurrentValue = oldValue;

                throw ex; // rethrow
            }
        }

        internal void SendEvents(PropertyTableValueUpdatedEventArgs evArgs)
        {
            // Nothing is sent when the table has no owner or no subscribers.
            if (owner != null)
                if (PropertyTableUpdated != null)
                {
                    // Handlers are called one at a time through DynamicInvoke, each with a fresh
                    // args object. If a handler throws, the error surfaces wrapped in
                    // TargetInvocationException and the remaining handlers are not called.
                    Delegate[] delegates = PropertyTableUpdated.GetInvocationList();

                    for (int i = 0; i < delegates.Length; i++)
                    {
                        try
                        {
                            delegates[i].DynamicInvoke(new object[] { new PropertyTableValueUpdatedEventArgs(this, evArgs.PropertySpec, evArgs.OldValue) });
                        }
                        catch (Exception ex)
                        {
                            // Rethrow
                            throw ex;
                        }
                    }
                }
        }
       
        /// <summary>
        /// Fills e.Value with the spec's own CurrentValue, not a clone, but only when the owner is
        /// not disposed. Otherwise e is left as it was and the base handler is skipped.
        /// </summary>
        internal override void OnGetValue(PropertySpecEventArgs e)
        {
            if (!this.Owner.IsDisposed)
            {
                e.Value = e.Property.PropertySpecValues.CurrentValue;
                base.OnGetValue(e);
            }
        }

        /// <summary>
        /// Unlike the indexer, this path raises PropertyTableUpdated straight away instead of
        /// queuing a record in the owner's buffer.
        /// </summary>
        internal override void OnSetValue(PropertySpecEventArgs e)
        {
            object oldValue = e.Property.PropertySpecValues.CurrentValue;

            long oldModifiedKey = e.Property.ModifiedKey;

            try
            {
                e.Property.PropertySpecValues.CurrentValue = e.Value;
                e.Property.setModifiedKey();

                e.Property.CheckSum++;

                // The match is case-sensitive: only a spec named Caption in a table named General
                // sets hasCaptionChanged.
                if (e.Property.Name == "Caption" && TableName == "General")
                {
                    hasCaptionChanged = true;
                }

                try
                {
                    RequiresUpdating = true;

                    // Handlers run synchronously. If one throws, the key and value are restored,
                    // the exception propagates, and base.OnSetValue is never reached.
                    if (PropertyTableUpdated != null)
                        PropertyTableUpdated(new PropertyTableValueUpdatedEventArgs(this, e.Property, oldValue));
                }
                catch (Exception ex)
                {
                    e.Property.setModifiedKey(oldModifiedKey);
                    e.Property.PropertySpecValues.CurrentValue = oldValue;

                    throw ex; // rethrow
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }

            // The base class handler runs only after every step above has succeeded.
            base.OnSetValue(e);
        }

        /// <summary>
        /// Instance form of the static lookup; the not-found exception uses this table's name and
        /// owner.
        /// </summary>
        public object GetPropertyValue(string propertySpecName)
        {
            foreach (PropertySpec ps in Properties)
            {
                if (ps.Name == propertySpecName)
                {
                    return ((PropertySpecValues)ps.PropertySpecValues.Clone()).CurrentValue;
                }
            }

            throw new PropertySpecNotFoundException(propertySpecName, tableName, owner);
        }

        #endregion
    }
}
