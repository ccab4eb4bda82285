#region Using Directives

using System;                       // Exception
using System.Collections;           // ArrayList

#endregion

namespace DRAVEVIO.PCM.Common.Comtrade
{
    /// <summary>
    /// CR.Structures.Channel.Channel class represent an abstract comtrade signal controller.
    /// Class is generic for current, voltage, analogue or binary comtrade signal controllers.
    /// Comtrade signal controller are decribed in IEEE standard 'Common format for Transient Data Exchange (COMTRADE) for Power Systems'.
    /// </summary>
	public class Channel
	{

		#region Constants, Types, Fields
		
        /// <summary>
        /// Kind represents type enumeration structure for signal controllers.
        /// Three number value wise sequential types (0, 1, 2).
        /// <see cref="Channel.TypeEnum.Currents"/>
        /// </summary>
		public enum TypeEnum 
		{
            /// <summary>
            /// Type number 0 represents a current signal controller.
            /// </summary>
            Currents,
            /// <summary>
            /// Type number 1 represents a voltage signal controller.
            /// </summary>
            Voltages,
            /// <summary>
            /// Type number 2 represents a binary signal controller.
            /// </summary>
            Binary,
		};

        /// <summary>
        /// fType description see Channel.TypeEnum.
        /// </summary>
		protected TypeEnum					fType;

        /// <summary>
        /// Identification for each comtrade signal controller.
        /// </summary>
		protected string						fChannelID = "";

        /// <summary>
        /// Measurement unit for comtrade signal controller. Omitted for binary signal controller,
        /// specified for voltage or current signal controller type.
        /// </summary>
		protected string						fUnits = "";
		
        /// <summary>
        /// fIndex description just setter and getter, not used for anythin else
        /// </summary>
		protected int							fIndex = 0;

        protected string						fPhaseID = "";

		protected string						fCircuitComponentBeingMonitored = "";

		/// <summary>
        /// fChannelNo description just setter and getter, not used for anythin else
		/// </summary>
		protected int							fChannelNo = 0;

    	/// <summary>
		/// Represents comtrade records recorded in sampling process on this the specific comtrade signal controller. 
	    /// </summary>
		protected ComtradeRecords					fRecords;
		
		#endregion

		#region Constructor
		
        /// <summary>
        /// Initialization of the <see cref="Channel"/> instance.
        /// </summary>
		public Channel()
		{
		}
		#endregion

		#region Public properties
		
		
		/// <summary>
		/// Gets or sets the ChannelNo reference index to this channel in 
		/// Comtrade channel data collection (Channels).
		/// </summary>
		/// <value><see cref="ChannelNo"/> is an int value information string.</value>
		public int	ChannelNo 
		{
			// 0 until set. Nothing here ties it to the channel's position in a collection.
			get 
			{
				return fChannelNo;
			}
			set 
			{
				fChannelNo = value;
			}
		}
		


		/// <summary>
		/// Identification for each comtrade signal controller.
		/// </summary>
		/// <value><see cref="ChannelID"/> is an string value information string.</value>
		public string	ChannelID 
		{
			get 
			{
				// Stored untrimmed and trimmed on each read. Setting "  IA " returns "IA". A null
				// value throws here rather than in the setter.
				return fChannelID.Trim();
			}
			set 
			{
				fChannelID = value;
			}
		}

		/// <summary>
		/// Gets or sets the Units associated with this comtrade signal controller.
		/// </summary>
		/// <value><see cref="Units"/> is an string value information string.</value>
		public string	Units 
		{
			get 
			{
				// Empty string by default, not null. It is not trimmed, unlike ChannelID.
				return fUnits;
			}
			set 
			{
				fUnits = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the plotting order of this channel specifying an index.
		/// </summary>
		/// <value><see cref="Index"/> is a int value information structure.</value>
		public int	Index 
		{
			get 
			{
				// 0 until set. Several channels can share the same value.
				return fIndex;
			}
			set 
			{
				fIndex = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the channel type. Channel type can
		/// be one of three database types specified by enumeration 
		/// <see cref="Channel.TypeEnum.Currents"/>
		/// </summary>
		/// <value><see cref="Type"/> is a Channel.TypeEnum value.</value>
		public TypeEnum	Type 
		{
			get 
			{
				// fType has no initialiser, so this reads Currents (value 0) until set.
				return fType;
			}
			set 
			{
				fType = value;
			}
		}


		/// <summary>
		/// Gets the comtrade record (samples) collection for this channel.
		/// </summary>
		/// <value><see cref="Records"/> is a ComtradeRecords structure.</value>
		public ComtradeRecords	Records 
		{
			get 
			{
				// There is no setter, and nothing in this class assigns fRecords. It stays null
				// unless a subclass sets the protected field.
				return fRecords;
			}
		}

		#endregion
	}
}
