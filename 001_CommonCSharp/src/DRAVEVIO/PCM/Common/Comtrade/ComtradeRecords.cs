namespace DRAVEVIO.PCM.Common.Comtrade
{
	using System;
	using System.Collections;


	/// <summary>
	/// ArrayList for ComtradeRecord structures.
	/// </summary>
	public class ComtradeRecords : ArrayList
	{
		/// <summary>
		/// Typed view. An element that is not a ComtradeRecord throws InvalidCastException on read.
		/// </summary>
		public new ComtradeRecord	this[int index] 
		{
			get 
			{
				return (ComtradeRecord)(((ArrayList)(this))[index]);
			}
			set 
			{
				((ArrayList)(this))[index] = value;
			}
		}

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ComtradeRecords"/> class.
		/// </summary>
		public ComtradeRecords()
		{
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Adds a ComtradeRecord to this collection.
		/// </summary>
		/// <param name="cr">ComtradeRecord to be added to this collection.</param>
		public void	Add(ComtradeRecord cr)
		{
			// Unlike Channels.Add, duplicates are kept. The same record may appear more than once.
			base.Add(cr);
		}


		/// <summary>
		/// Gets all ComtradeRecords in this collection
		/// that are in a specified time range.
		/// </summary>
		/// <remarks>
		/// Used e.g. in Instantanious report to construct a specified timerange.
		/// 
		/// </remarks>
		/// <param name="startTime">Specifies the start time.</param>
		/// <param name="endTime">Specifies the end time.</param>
		/// <returns>ComtradeRecords</returns>
		public ComtradeRecords GetRecordsInsideTimeValues(double startTime, double endTime)
		{
			// Both bounds are inclusive. Every record is checked, so the input need not be sorted.
			// With startTime > endTime the result is empty.
			ComtradeRecords rs = new ComtradeRecords();
			foreach(ComtradeRecord r in this)
			{
				if (startTime <= r.TimeStamp && endTime >= r.TimeStamp)
					rs.Add(r);
			}
			return rs;
		}

		/// <summary>
		/// Gets the highest value from this collection.
		/// </summary>
		/// <returns>The highest absolute sample value of the records in this collection.</returns>
		public double	GetHighestSampleValue()
		{
			// Throws ArgumentOutOfRangeException on an empty collection. The signed seed does no
			// harm, because the loop also covers the first record. For samples -5 and 3: seed -5,
			// then Max(-5, 5) = 5, then Max(5, 3) = 5.
			double val = this[0].SampleValue;
			foreach (ComtradeRecord r in this)
			{			
				val = Math.Max(val, Math.Abs(r.SampleValue));
			}
			return val;
		}

		/// <summary>
		/// Gets the first called time stamp from this collection.
		/// </summary>
		/// <returns>The time stamp of first ComtradeRecord in this collection 
		/// or 0 if collection is empty.</returns>
		public double	FirstTimeStamp()
		{
			// A real time stamp of 0 cannot be told apart from the empty-collection result.
			if (this.Count == 0)
				return 0;
			else
				return this[0].TimeStamp;
		}

		/// <summary>
		/// Gets the last called time stamp from this collection.
		/// </summary>
		/// <returns>The time stamp of last ComtradeRecord in this collection 
		/// or 0 if collection is empty.</returns>
		public double	LastTimeStamp()
		{
			if (this.Count == 0)
				return 0;
			else
				return this[this.Count - 1].TimeStamp;
		}

		#endregion

	}
}
