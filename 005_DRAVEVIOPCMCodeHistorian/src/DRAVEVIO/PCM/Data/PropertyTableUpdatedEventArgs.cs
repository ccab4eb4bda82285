using System;

namespace DRAVEVIO.PCM.Data
{
	/// <summary>
	/// Summary description for PropertyTableUpdatedEventArgs.
	/// </summary>
	public class PropertyTableUpdatedEventArgs : EventArgs
	{
		#region Member variables ...
		private DataStructureObject dataStructureObject;
		private PropertyTable propertyTable;
		private PropertySpec propertySpec;
		private object oldValue;
		private object newValue;
		// Added for delivery control mainentace 
		private bool localUpdate = true;
		#endregion Member variables ...

		#region Constructors . .

        /// <summary>
        /// Note the argument order: newValue comes before oldValue. Every field, localUpdate
        /// included, is set here, so the field's default of true never survives construction.
        /// </summary>
        public PropertyTableUpdatedEventArgs
            (
            DataStructureObject dataStructureObject,
			PropertyTable propertyTable,
			PropertySpec propertySpec,
			object newValue,
            object oldValue,
            bool localUpdate
        )
		{
           
			this.dataStructureObject	= dataStructureObject;
			this.propertyTable			= propertyTable;
			this.propertySpec			= propertySpec;
			this.oldValue				= oldValue;
			this.newValue				= newValue;
			this.localUpdate			= localUpdate;
          

		}
		#endregion Constructors . .

		#region Properties . .
		public DataStructureObject Sender
		{
            get { return  this.dataStructureObject; }
		}

		public PropertyTable PropertyTable
		{
            get { return this.propertyTable; }
		}

		public PropertySpec PropertySpec
		{
            get { return this.propertySpec; }
		}

		/// <summary>
		/// Values are held as object, so value types arrive boxed; compare them with Equals rather
		/// than ==.
		/// </summary>
		public object NewValue
		{
            get { return this.newValue; }
		}
		
		public object OldValue
		{
            get { return this.oldValue; }
		}
        
		/// <summary>
		/// true if the object has been updated in the instance, and not likely to be updated to DB.
		/// This instance may be out of sync with DB.
		/// </summary>
		public bool LocalUpdate
		{
            get { return this.localUpdate; }
		}



		#endregion Properties . .
	}
}
