namespace DRAVEVIO.PCM.Common.CR.DataProvider
{
	using System.Collections;

	/// <summary>
	/// Arraylist of individual comtrade header data items in dynamic data container.
	/// Contains extra set? (as in Grid) of communication event description logged in the Comtrade header file.
	/// </summary>
	public class DataItems : ArrayList
	{
		#region Constructor
		
		/// <summary>
		/// Initiate an instance of DataItems.
		/// </summary>
		public DataItems()
		{
		}
		#endregion
	}
}
