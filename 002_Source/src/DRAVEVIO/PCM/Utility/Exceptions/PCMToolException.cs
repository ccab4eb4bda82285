/*
 * Wraps an error as an application exception and, in every constructor, immediately records it
 * through a LoggerObject to both the output window and the file log queue. Any failure while
 * logging is swallowed, so building the exception never fails because of logging.
 */
using System;

using DRAVEVIO.PCM.Utility.Logging;


namespace DRAVEVIO.PCM.Utility.Exceptions
{
	/// <summary>
	/// Summary description for PCMToolException.
	/// </summary>
	public class PCMToolException: System.ApplicationException
	{
		public PCMToolException(Exception  nativeException) : base(nativeException.Message, nativeException)
		{
            try
            {
                LoggerObject objLogger = new LoggerObject(nativeException);
                objLogger.LogToOutputWindow();
                objLogger.LogToFile();
            }
            catch (System.Exception)
            {
            }
		}

		/// <summary>
		/// Logs this exception itself; as it has not been thrown yet, its stack trace is null, so
		/// the entry carries no line number.
		/// </summary>
		public PCMToolException(string message) : base(message)
        {
            try
            {
                LoggerObject objLogger = new LoggerObject(this);
                objLogger.LogToOutputWindow();
                objLogger.LogToFile();
            }
            catch (System.Exception)
            {
            }
		}


		public PCMToolException(string message, Category category) : base(message)
		{
            try
            {
                LoggerObject objLogger = new LoggerObject(message,category);
                objLogger.LogToOutputWindow();
                objLogger.LogToFile();
            }
            catch (System.Exception)
            {
            }
		}

	}
}
