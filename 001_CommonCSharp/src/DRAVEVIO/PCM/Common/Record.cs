#region Using Directives


#endregion

namespace DRAVEVIO.PCM.Common
{
    /// <summary>
    /// Represents data retrieved from a comtrade datfile. 
    /// Stores a samples value against the corresponding position in time.
    /// </summary>
	public class ComtradeRecord
	{
		#region Constants, Types, Fields
		
    	/// <summary>
    	/// Stores time stamp inherited from comtrade data recording.
        /// Time stamp value is aquestation dependant.
    	/// </summary>
		private double fTimeStamp = 0.0;

    	/// <summary>
		/// Stores sample value form inherited from comtrade data recording.
	    /// Sample value is aquestation dependant.
	    /// </summary>
		private double fSampleValue = 0.0;

        /// <summary>
        /// Stores rms value calculated from sample value in comtrade data recording.
        /// </summary>
		private double fRMS = 0.0;

		#endregion

		#region Constructor
		
		/// <summary>
		/// Initialization of the <see cref="ComtradeRecord"/> instance.
		/// </summary>
		public ComtradeRecord()
		{
		}

		#endregion

		#region Public properties


		/// <summary>
		/// Gets or sets the time stamp for which the sample value is registered at.
		/// </summary>
		/// <value><see cref="TimeStamp"/> is a double.</value>
		public double	TimeStamp 
		{
			get 
			{
				// 0.0 until set. No unit or scale is applied here.
				return fTimeStamp;
			}
			set 
			{
				fTimeStamp = value;
			}
		}


		/// <summary>
		/// Gets or sets the sample value registered at the time <see cref="TimeStamp"/>.
		/// </summary>
		/// <value><see cref="SampleValue"/> is a double.</value>
		public double	SampleValue 
		{
			get 
			{
				// Holds the signed raw value. ComtradeRecords.GetHighestSampleValue takes its
				// absolute value.
				return fSampleValue;
			}
			set 
			{
				fSampleValue = value;
			}
		}


		/// <summary>
		/// Gets or sets the rms sample value registered at the time <see cref="TimeStamp"/>.
        /// Rms value is only a number.
		/// </summary>
		/// <value><see cref="RMS"/> is a double.</value>
		public double	RMS 
		{
			get 
			{
				// Holds only what a caller sets. Nothing here derives it from SampleValue, and it
				// stays 0.0 otherwise.
				return fRMS;
			}
			set 
			{
				fRMS = value;
			}
		}

		#endregion

		#region Public methods
		
		/// <summary>
		/// Determines wether the <see cref="TimeStamp"/> value is within the specified range.
		/// </summary>
		/// <param name="startTime">Start of the range to compare <see cref="TimeStamp"/> to.</param>
		/// <param name="endTime">End of the range to compare <see cref="TimeStamp"/> to.</param>
		/// <returns>Returns true if ((startTime &lt;= <see cref="TimeStamp"/>) &amp;&amp; (<see cref="TimeStamp"/> &lt;= endTime)); otherwise false.</returns>
		public bool	IsInsideTimeRange(double startTime, double endTime)
		{
			// Inclusive at both ends, matching ComtradeRecords.GetRecordsInsideTimeValues. It
			// returns false if startTime > endTime or if either value is NaN.
			if (startTime <= this.TimeStamp && this.TimeStamp <= endTime)
				return true;
			else
				return false;
		}

		#endregion
	}
}
