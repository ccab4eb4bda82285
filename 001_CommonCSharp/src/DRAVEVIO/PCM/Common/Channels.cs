#region Using Directives

using System;                       // Exception
using System.Collections;           // ArrayList

using DRAVEVIO.PCM.Common.CR.DataProvider;		// ComtradeDataProvider
using DRAVEVIO.PCM.Common.Comtrade;      // AnalogueChannel, BinaryChannel structures

#endregion

namespace DRAVEVIO.PCM.Common
{
    /// <summary>
    /// CR.Structures.Channel.Channels represent abstract Channel structure for voltage, current and binary channels.
    /// At sequence; CurrentChannels, VoltageChannels and BinaryChannels.
    /// </summary>
	public class Channels : ArrayList
	{
        /// <summary>
        /// Comtrade data provider the channels are read from.
        /// </summary>
		protected ComtradeDataProvider			fDataProvider;
		
		/// <summary>
		/// Typed view over the ArrayList storage. An element added as some other type throws
		/// InvalidCastException when read here.
		/// </summary>
		public new Channel		this[int index] 
		{
			get 
			{
				return (Channel)(((ArrayList)(this))[index]);
			}
			set 
			{
				((ArrayList)(this))[index] = value;
			}
		}

		#region Constructor
		
		/// <summary>
		/// Subclass constructors read fDataProvider in their own bodies. They rely on this
		/// assignment running first.
		/// </summary>
		public Channels(ComtradeDataProvider dataProvider)
		{
			fDataProvider = dataProvider;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Adds a correct comtrade signal controller ('Channel') to specified 
		/// comtrade signal controller collection ('Channels'), if this signal 
		/// controller is not alivery added.
		/// </summary>
		/// <param name="c">Channel reference to any type of comtrade signal controller (AnalogueChannel or BinaryChannel).</param>
		public void	Add(Channel c)
		{
			// Only applies when the static type is Channels. A call through an ArrayList reference
			// reaches ArrayList.Add and skips this check. Equality is by reference, since Channel
			// does not override Equals.
			if (!this.Contains(c))
				base.Add(c);
		}


		/// <summary>
		/// Merges channel collections to form CT and CurrentVoltage, CV signal controller collections. 
		/// </summary>
		/// <param name="cs">Collection of comtrade signal controllers (CurrentChannels or VoltageChannels)</param>
		/// <returns>Returns a merged collection of comtrade signal controllers, 'Channels'</returns>
		public Channels Merge(Channels cs)
		{
            // Temporary new container for merged comtrade signal controllers
            // Control the correct type in base function Add in this class
			Channels retCs = new Channels(this.fDataProvider);
			// Keeps order: this collection first, then cs. A channel already present is not added
			// a second time. The result is a plain Channels that holds the same channel objects,
			// not copies.
			foreach(Channel c in this)
				retCs.Add(c);
			foreach(Channel c in cs)
				retCs.Add(c);
			return retCs;
		}

		#endregion

	}
}
