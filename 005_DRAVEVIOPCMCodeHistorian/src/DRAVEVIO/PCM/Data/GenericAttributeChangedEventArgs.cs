using System;

namespace DRAVEVIO.PCM.Data
{
	/// <summary>
	/// Summary description for GenericAttributeChangedEventArgs.
	/// </summary>
	public class GenericAttributeChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the DataStructureObject whose generic attribute changed; it is stored as passed,
		/// with no null check, and exposed read-only.
		/// </summary>
		public GenericAttributeChangedEventArgs(DataStructureObject dataStructureObject)
		{
            this.dataStructureObject = dataStructureObject;
		}


		#region Properties . .

		/// <summary>
		/// DataStructureObject on which changed object is updated.
		/// </summary>
		public DataStructureObject DataStructureObject
		{
            get { return this.dataStructureObject; }
		}

		#endregion Properties . .

		#region Private variables . .
		/// <summary>
		/// DataStructureObject on which changed object is updated.
		/// </summary>
		private DataStructureObject dataStructureObject;
		#endregion Private variables . .	
        
	}
}
