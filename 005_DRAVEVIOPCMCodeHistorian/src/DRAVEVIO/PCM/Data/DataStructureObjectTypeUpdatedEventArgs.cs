using System;

namespace DRAVEVIO.PCM.Data
{
	/// <summary>
	/// IdataStructureObject/DataStructureObject arguments when 
	/// a structure type has been changed for the object.
	/// </summary>
	public class DataStructureObjectTypeUpdatedEventArgs : EventArgs
	{
		/// <summary>
		/// Carries the object whose structure type changed; the reference is stored as given, so a
		/// null idso yields a null ChangedIDataStructureObject.
		/// </summary>
		public DataStructureObjectTypeUpdatedEventArgs(
			IDataStructureObject idso
		)
		{
			this.idataStructureObject = idso;
		}

		#region Properties . .

		/// <summary>
		/// Updated IDataStructureObject 
		/// </summary>
		public IDataStructureObject ChangedIDataStructureObject
		{
			get { return this.idataStructureObject; }
		}

		#endregion Properties . .
		

		#region Private Variables . . 
		/// <summary>
		/// Updated IDataStructureObject
		/// </summary>
		private IDataStructureObject idataStructureObject;
		#endregion Private Variables . .
	}
	
}
