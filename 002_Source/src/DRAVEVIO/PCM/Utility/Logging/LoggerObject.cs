/*
 * Holds one log entry whose display line is built once, in the constructor, from the culture's
 * date and time patterns plus either exception details or category, user and object. The text is
 * then shown through OutputLogger or queued with FileLogger. Setting LogCategory or LogDate later
 * does not rebuild it. The "|" separated layout is what OutputLogger splits into columns and
 * FileLogger filters and reformats.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;


using DRAVEVIO.PCM.PCMInterfaces;


namespace DRAVEVIO.PCM.Utility.Logging
{
	/// <summary>
	/// Summary description for LoggerObject.
	/// </summary>
	public class LoggerObject
	{
		#region Private Static Variables
		public static IPCMNavigator	navigator	= null;

		/// <summary>
		/// Together these accept a token only if it is an optional minus followed by digits, e.g.
		/// 42 or -7 but not 4-2.
		/// </summary>
		private static Regex objNotIntPattern = new Regex("[^0-9-]");
        private static Regex objIntPattern = new Regex("^-[0-9]+$|^[0-9]+$");
		#endregion
		#region Private Member Variables

		private Category		logCategory;
		private DateTime		logDate = DateTime.Now;
		private string			logText = "";
		private string			user = "";
		private string			structureObject = "";
		private Exception		nativeException ;

		#endregion
		#region Public properties
		/// <summary>
		///     Gets/sets category for this log message ("logText").
		/// </summary>
		public Category LogCategory
		{
			get
			{
				return logCategory;
			}
			set
			{
				this.logCategory = value;
			}
		}
		
		/// <summary>
		///     Gets/sets date and time for this log message ("dateTime").
		/// </summary>
		public DateTime LogDate
		{
			get
			{
				return logDate;
			}
			set
			{
				this.logDate = value;
			}
		}
		
		/// <summary>
		///     Gets/sets the log text of this log message ("logText").
		/// </summary>
		public string LogText
		{
			get
			{
				return logText;
			}
			set
			{
				logText = value;
			}
		}
		#endregion
		#region Public Constructors

		/// <summary>
		/// Leaves the category at its default, Message.
		/// </summary>
		public LoggerObject(string logText)
		{
			this.logText = logText;

			CreateLogText();
		}

		public LoggerObject(string logText, Category logCategory)
		{
			// A string logged as Exception gets a new, never-thrown Exception, so the exception
			// format has a type and message; its stack trace is null, so no line number is added.
			if (Category.Exception == logCategory)
			{
				this.nativeException = new Exception(logText);
			}

			this.logText= logText;
			this.logCategory = logCategory;

			CreateLogText();
		}


		public LoggerObject(string logText, Category logCategory, string user)
		{
			if (Category.Exception == logCategory)
			{
				this.nativeException = new Exception(logText);
			}

			this.logText=logText;
			this.logCategory = logCategory;
            this.user = user;

			CreateLogText();
		}

		public LoggerObject(string logText, Category logCategory, string user, string structureObject)
		{
			if (Category.Exception == logCategory)
			{
				this.nativeException = new Exception(logText);
			}

			this.logText=logText;
			this.logCategory = logCategory;
			this.user = user;
			this.structureObject = structureObject;

			CreateLogText();
		}


		public LoggerObject(Exception nativeException)
		{
			this.logCategory = Category.Exception;
			this.nativeException=nativeException;
			CreateLogText();
		}

		#endregion
		#region Private Methods
		private void CreateLogText()
		{
            // Any failure, such as no kernel to supply the culture, is swallowed and leaves
            // logText as it was: the raw text, or empty for an exception.
            try
            {
                DateTimeFormatInfo format = OutputLogger.CurrentCulture.DateTimeFormat;
                string dateTime = format.ShortDatePattern + "  " + format.LongTimePattern;
                // Adds milliseconds: .fff goes before the first " t" (the AM/PM designator), e.g.
                // "h:mm:ss tt" becomes "h:mm:ss.fff tt", and is appended when there is none.
                int lastPatternIndex = dateTime.IndexOf(" t");
                if(lastPatternIndex > 0)
                {
                    dateTime = dateTime.Insert(lastPatternIndex, ".fff");
                }
                else
                {
                    dateTime += ".fff";
                }

                switch(logCategory)
                {
                    case Category.Exception:
                        // Frame 0 is CreateLogText and frame 1 the constructor, so frame 3 is
                        // normally the caller of whatever created this object, such as the code
                        // constructing a PCMToolException; its assembly, type and method form the
                        // location.
                        StackTrace st = new StackTrace();
                        Trace.Assert(st.FrameCount >= 3);

                        string line = "0";

                        #region Find LineNumber
                        if (nativeException.StackTrace != null)
                        {
                            line = st.GetFrame(3).GetFileLineNumber().ToString();
                            if ("0" == line) // Try to retreive the Linnenumber in a different way...
                            {
                                // ... We have no symbols....
                                int startIndex = nativeException.StackTrace.LastIndexOf(" "); // try a different approch (paese the native Exception) ;)
                                if( -1 != startIndex)
                                {
                                    try
                                    {
                                        string molletExpression = nativeException.StackTrace.Substring(startIndex+1).TrimEnd();// first test the pattern your self...
                                        if(! objNotIntPattern.IsMatch(molletExpression) &&
                                            objIntPattern.IsMatch(molletExpression)     )
                                        {
                                            Convert.ToInt32(molletExpression); // try the convetion yourself... make sure that a exception is raisd.
                                            
                                            line= nativeException.StackTrace.Substring(startIndex+1);
                                        }
                                    }
                                    catch(System.Exception )
                                    {
                                        // Notning to do.
                                    }
                                }
                            }
                        }
                        #endregion

                        string assemblyName =   st.GetFrame(3).GetMethod().ReflectedType.Assembly.GetName().Name;
                        string type =           st.GetFrame(3).GetMethod().ReflectedType.Name;
                        string functionName =   st.GetFrame(3).GetMethod().Name;
                        // Exception layout: date | location with optional line | exception type
                        // name | message; user and object are not used.
                        logText =   logDate.ToString(dateTime) + "  |  " + assemblyName + "." + type + "." + functionName;
						if (!"0".Equals(line)) 
						{
							logText += " Line: " + line;
						}
                        logText +=  "  |  " + nativeException.GetType().Name + "  |  "  + nativeException.Message;
                        break;

                    case Category.Debug:
                    case Category.Message:
                    case Category.Warning:
                    case Category.Error:
                    case Category.Fatal:
                    case Category.Undefined:
                        // An empty object becomes the localized "system" string.
                        if(structureObject == "")
                        {
                            structureObject = OutputLogger.GetInstance().resourceManager.GetString("system");
                        }
                        // Layout: date | category name | user | object | original text, which
                        // OutputLogger splits into its five columns.
                        logText =   logDate.ToString(dateTime) + "  |  "      // Log Date
                                    +logCategory                + "  |  "
                                    +user                       + "  |  "
                                    +structureObject            + "  |  "
                                    +logText;                               // Log Text
                        break;
                }
            }
            catch(System.Exception)
            {
            }
		}


		/// <summary>
		/// If the output window throws, the entry is queued for the file log instead; OutputLogger
		/// returns without error when there is no kernel, so that case does not fall back.
		/// </summary>
		public void LogToOutputWindow()
		{
            try
            {
                OutputLogger.GetInstance().LogMessage(this);
            }
            catch(System.Exception )
            {
                LogToFile();
            }
		}


        /// <summary>
        /// If FileLogger cannot be created, GetInstance returns null, the call throws, and the
        /// entry is dropped silently.
        /// </summary>
        public void LogToFile()
		{
            try
            {
                FileLogger.GetInstance().LogMessage(this);
            }
            catch(System.Exception )
            {
            }
		}

		#endregion

	}
}
