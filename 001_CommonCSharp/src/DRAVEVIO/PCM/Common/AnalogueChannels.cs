#region Using Directives

using System;                       // Exception
using System.Collections;           // ArrayList

using DRAVEVIO.PCM.Common.CR.DataProvider;		// DataProvider
using DRAVEVIO.PCM.Common.Comtrade;      // AnalogueChannel

#endregion

namespace DRAVEVIO.PCM.Common
{
    /// <summary>
    /// AnalogueChannels describes the collection for analogue comtrade signal controllers;
    /// CT current signal controllers and CV voltage signal controllers.
    /// </summary>
	public class AnalogueChannels : Channels
	{

		/// <summary>
		/// Hides the untyped ArrayList indexer. Reading throws InvalidCastException if an element
		/// was stored through an ArrayList reference and is not an AnalogueChannel.
		/// </summary>
		public new AnalogueChannel		this[int index] 
		{
			get 
			{
				return (AnalogueChannel)(((ArrayList)(this))[index]);
			}
			set 
			{
				((ArrayList)(this))[index] = value;
			}
		}
		#region Constructor
		
		/// <summary>
		/// Initialization of the <see cref="AnalogueChannels"/> instance.
		/// </summary>
		public AnalogueChannels(ComtradeDataProvider dataProvider) : base(dataProvider)
		{
			// fDataProvider was set by the base constructor, which runs before this body. A null
			// provider fails here with NullReferenceException.
			ArrayList cs = fDataProvider.GetAnalogueChannelData();
			// Each entry must itself be an ArrayList, or the foreach cast throws.
			foreach (ArrayList ca in cs)
			{
                // Create an <code>AnalogueChannel</code> structure, an analogue comtrade signal controller with all necessary attributes to describe the signal controller
				AnalogueChannel ac = new AnalogueChannel(ca, this.fDataProvider);
				// Goes through Channels.Add, whose duplicate test uses Equals. Channel does not
				// override Equals, so every new instance is added.
				this.Add(ac);
			}
		}
		#endregion
	}
}
