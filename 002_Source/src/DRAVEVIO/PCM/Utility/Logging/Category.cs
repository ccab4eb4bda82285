using System;


namespace DRAVEVIO.PCM.Utility.Logging
{
	/// <summary>
	/// Categories of log messages.
	/// </summary>
	public enum Category : int
	{
		/// <summary>
		/// The order is significant: the file log keeps entries whose value is at least the
		/// configured filter.
		/// </summary>
		Message		= 0,
		Warning		= 1,
		Error		= 2,
		Fatal		= 3,
		Exception	= 4,
		Debug		= 5,
		Undefined	= 6
	}
}
