/*
 * Event data holding one PropertyTable, given at construction and exposed read-only. The
 * constructor stores whatever it is given, null included, without checking it.
 */
using System;

namespace DRAVEVIO.PCM.Data
{
	/// <summary>
	/// Summary description for PropertyTableResurrectedEventArgs.
	/// </summary>
	public class PropertyTableResurrectedEventArgs : EventArgs
	{
		#region Member variables ...
		
		private PropertyTable propertyTable;
		#endregion Member variables ...

		#region Constructors . .

        public PropertyTableResurrectedEventArgs
            (
			
			PropertyTable propertyTable
        )
		{
           
			this.propertyTable			= propertyTable;
			
          

		}
		#endregion Constructors . .

		
		public PropertyTable PropertyTable
		{
            get { return this.propertyTable; }
		}
		

	}
}
