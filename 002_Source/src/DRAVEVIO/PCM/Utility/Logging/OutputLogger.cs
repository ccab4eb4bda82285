using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Collections;


using DRAVEVIO.PCM.Utility;
using DRAVEVIO.PCM.PCMInterfaces;


namespace DRAVEVIO.PCM.Utility.Logging
{
	/// <summary>
	/// Summary description for OutputLogger.
	/// </summary>
	public class OutputLogger
	{
		/// <summary>
		/// Must be set before any logging. While it is null, messages reach neither the output
		/// window nor the file.
		/// </summary>
		public static IPCMKernel kernel = null;
		private static OutputLogger outputLogger;
        private static CultureInfo currentCulture;

		#region Internal Member Variables
		internal ResourceManager	resourceManager;
		#endregion
		#region Private Member Variables
		private IPCMUserManagement	userMgmt = null;
		#endregion
		#region Construction

		private OutputLogger()
		{
			resourceManager = new ResourceManager("LoggingUtilities.Dyn_LoggingUtilities", Assembly.GetExecutingAssembly());
		}

		#endregion

		#region Public properties
		/// <summary>
		/// Gets the current UI culture.
		/// </summary>
		public static CultureInfo CurrentCulture
		{
			get
			{
                // The culture is read once from the UMS service and cached, so later changes are
                // not picked up. A null kernel throws here.
                if(currentCulture == null)
                {
                    IPCMTool objUMS = kernel.GetServiceTool("UMS");
                    currentCulture = ((IPCMUserManagement) objUMS).GetCurrentCulture();
                }
				return currentCulture;
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		///     Gets singleton instance of this class.  There can be only one instance of this class active at any time.  Call this method to get 
		///     an instance of this class and create it if one does not already exist.
		/// </summary>
		/// <returns>
		///     The singleton instance of this class.
		/// </returns>
		public static OutputLogger GetInstance()
		{
			if (outputLogger == null)
			{
				outputLogger = new OutputLogger();
			}

			return outputLogger;
		}


		/// <summary>
		///     Adds a log message to the output window.  The log message will be stored in a logger object and then sent to the logger service. 
		/// </summary>
		/// <param name="logObject">
		///     LoggerObject type containing information about log message.
		/// </param>
		/// <returns>
		///     void
		/// </returns>
		public void LogMessage(LoggerObject logObject)
		{
            if (kernel == null)
            {
                return;
            }

            // Add text to corresponding OutputPane of OutputWindow...
			PCMColumnHeader[] 	columnHeaders = null;
			// Exception lines have four '|' fields (date, location, type, message), matching these
			// four columns.
			if (logObject.LogCategory == Category.Exception)
			{
				columnHeaders = new PCMColumnHeader[]
				{
					new PCMColumnHeader(resourceManager.GetString("dateTime"),      180),
					new PCMColumnHeader(resourceManager.GetString("location"),      300),
					new PCMColumnHeader(resourceManager.GetString("exceptionType"), 100),
					new PCMColumnHeader(resourceManager.GetString("message"),       300)
				};
				IOutputPane exceptionOP = kernel.Navigator.OutputWindow.AddPane(resourceManager.GetString("exceptions"), columnHeaders);

				// Splitting on '|' keeps the spaces around each field.
				exceptionOP.OutputText(logObject.LogText.Split('|'), OutputIcon.Warning);
			}
			else
			{
				columnHeaders = new PCMColumnHeader[]
				{
					new PCMColumnHeader(resourceManager.GetString("dateTime"), 180),
					new PCMColumnHeader(resourceManager.GetString("category"), 80 ),
					new PCMColumnHeader(resourceManager.GetString("user"),     120),
					new PCMColumnHeader(resourceManager.GetString("object"),   120),
					new PCMColumnHeader(resourceManager.GetString("message"),  300)
				};

				string userName = resourceManager.GetString("unknown");
				string realName = "";
				// The service is cached once it is found. While it is null, it is looked up again
				// on every call.
				if (userMgmt == null)
				{
					userMgmt = (IPCMUserManagement)kernel.GetServiceTool("UMS");
				}
				if (userMgmt != null)
				{
					userName = userMgmt.GetUserName();
					realName = userMgmt.GetRealName();
					if (realName == null)
					{
						realName = "";
					}
					if (realName != "")
					{
						realName = " - " + realName;
					}
				}

                string loggingStr = resourceManager.GetString("logging");
				ArrayList contentList = new ArrayList();
				contentList.AddRange(logObject.LogText.Split('|'));
				// Index 2 is the user field. When it is blank, it shows the local user name,
				// followed by the real name if there is one.
				if (contentList.Count > 2 &&
					((string) contentList[2]).Trim() == "")
				{
					contentList[2] = "[" + resourceManager.GetString("local") + "]\\" + userName + realName;
				}

				// Icons by category: Fatal is Stop, Error is Warning, Warning is Check, Message is
				// Information. Debug and Undefined get no icon.
				switch(logObject.LogCategory)
				{
                    case Category.Fatal:
                        kernel.Navigator.OutputWindow.AddPane(loggingStr, columnHeaders).OutputText((string[])contentList.ToArray(typeof(string)), OutputIcon.Stop);
                        break;

                    case Category.Error:
                        kernel.Navigator.OutputWindow.AddPane(loggingStr, columnHeaders).OutputText((string[])contentList.ToArray(typeof(string)), OutputIcon.Warning);
                        break;

                    case Category.Warning:
                        kernel.Navigator.OutputWindow.AddPane(loggingStr, columnHeaders).OutputText((string[])contentList.ToArray(typeof(string)), OutputIcon.Check);
                        break;

                    case Category.Message:
                        kernel.Navigator.OutputWindow.AddPane(loggingStr, columnHeaders).OutputText((string[])contentList.ToArray(typeof(string)), OutputIcon.Information);
                        break;
                        
                    default:
                        kernel.Navigator.OutputWindow.AddPane(loggingStr, columnHeaders).OutputText((string[])contentList.ToArray(typeof(string)), OutputIcon.None);
                        break;
				}
			}
		}
		#endregion
	}
}
