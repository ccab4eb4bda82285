#region Using Directives

using System;                       // Exception
using System.Collections;           // ArrayList

using DRAVEVIO.PCM.Common.CR.DataProvider;		// DataProvider
using DRAVEVIO.PCM.Common.Comtrade;      // BinaryChannel
#endregion

namespace DRAVEVIO.PCM.Common
{
    /// <summary>
    /// BinaryChannels induce the collection for all binary comtrade signal controllers.
    /// </summary>
	public class BinaryChannels : Channels
	{
		/// <summary>
		/// Hides the untyped indexer. Reading an element that is not a BinaryChannel throws
		/// InvalidCastException.
		/// </summary>
		public new BinaryChannel		this[int index] 
		{
			get 
			{
				return (BinaryChannel)(((ArrayList)(this))[index]);
			}
			set 
			{
				((ArrayList)(this))[index] = value;
			}
		}
		#region Constructor
		
		/// <summary>
		/// Initialization of the <see cref="BinaryChannels"/> instance.
		/// </summary>
		public BinaryChannels(ComtradeDataProvider dataProvider) : base(dataProvider)
		{
			// fDataProvider is already assigned by the base constructor at this point. Each entry
			// must be an ArrayList, or the foreach cast throws.
			ArrayList cs = fDataProvider.GetBinaryChannelData();
			foreach (ArrayList ca in cs)
			{
                // Create an <code>BinaryChannel</code> structure, a binary comtrade signal controller with all necessary attributes to describe the signal controller
				BinaryChannel ac = new BinaryChannel(ca, fDataProvider.GetComtradeRevisionYear(), this.fDataProvider);
				this.Add(ac);
			}
		}
		#endregion
	}
}
