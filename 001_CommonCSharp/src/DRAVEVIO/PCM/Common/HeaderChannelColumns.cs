#region Using Directives

using System;           // Exception
using System.Collections; // ArrayList 

#endregion

namespace DRAVEVIO.PCM.Common
{
    /// <summary>
    /// Container for information parsed from communication event table.
    /// Information is logged in the Comtrade header file.
    /// </summary>
	public class HeaderChannelColumns : ArrayList
	{
		#region Constructor
		
		/// <summary>
        /// Initiate an instance <see cref="HeaderChannelColumns"/>
        /// that is a subclassed arraylist.
		/// </summary>
		public HeaderChannelColumns()
		{
		}
		#endregion
	}
}
