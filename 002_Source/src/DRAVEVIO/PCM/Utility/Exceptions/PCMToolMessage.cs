/*
 * Logs a plain message to the output window and the file log queue as a side effect of
 * construction; the object keeps no state. All three constructors funnel into one helper, passing
 * empty strings for a missing user or object.
 */
using System;

using DRAVEVIO.PCM.Utility.Logging;


namespace DRAVEVIO.PCM.Utility.Exceptions
{
	/// <summary>
	/// Summary description for PCMToolMessage.
	/// </summary>
	public class PCMToolMessage
	{
		public PCMToolMessage(string message, Category category) 
		{
			InternalConstructor(message, category, "", "");
		}


		public PCMToolMessage(string message, Category category, string user) 
		{
			InternalConstructor(message, category, user, "");
		}


		public PCMToolMessage(string message, Category category, string user, string structureObject) 
		{
			InternalConstructor(message, category, user, structureObject);
		}

		private void InternalConstructor(string message, Category category, string user, string structureObject) 
		{
            try
            {
                // Without a kernel nothing is logged, and Debug entries are dropped unless the
                // kernel's debug mode is on; any logging error is swallowed.
                if (OutputLogger.kernel == null)
                {
                    return;
                }

                if (OutputLogger.kernel.DebugModeEnabled == false && category == Category.Debug)
                {
                    return;
                }
                LoggerObject objLogger = new LoggerObject(message,category,user, structureObject);
                objLogger.LogToOutputWindow();
                objLogger.LogToFile();
            }
            catch (System.Exception)
            {
            }
		}

	}
}
