/*
 * Buffers log entries in a synchronized queue and writes them to text files from one background
 * thread. The single instance first finds or creates a LoggingData node under SystemData in the
 * system data server and fills a new node with default settings. On the first drain those settings
 * are copied into fields. After that, about once a second, queued entries are filtered by
 * category, given a daily or fixed file name, converted to ';' separators when CSV is on, and
 * passed to the stream writer. The properties change settings only in memory:
 * UpdateLoggingConfiguration writes them back to the node, and ReformatLogFile rewrites the
 * current file in the chosen format.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Resources;
using System.Xml.XPath;
using System.Text;


using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Utility.Exceptions;


namespace DRAVEVIO.PCM.Utility.Logging
{
	/// <summary>
	/// Summary description for Logger.
	/// </summary>
	public class FileLogger
	{
		/// <summary>
		/// Queue.Synchronized lets LogMessage callers on any thread share this queue with the drain
		/// thread.
		/// </summary>
		private Queue			messageQueue	= Queue.Synchronized(new Queue());
		private FileLogStreamWriter	logStreamWriter;
		private IDataStructureObject loggingDso;
		private IDataStructureObject systemDso;
		private Thread			queueThread;
		private bool			isDailyLog = true;
		private bool			isCsvFormatted = true;
		private int				maxFileSize;
		private string			logFileName = string.Empty;
		private string			logFilePrefix  = string.Empty;
		private string			logFilePath = string.Empty;
		private Category		logFilterCategory;
		/// <summary>
		/// Set to true before the configuration is read, so the read runs at most once per instance
		/// even when it fails or the node is missing.
		/// </summary>
		private bool			registryKeyInitialized = false;

		/// <summary>
		/// These defaults are written only into a newly created LoggingData node.
		/// </summary>
		private const Category	LOG_FILTER_CATEGORY = Category.Error;
		private const bool		MAKE_DAILY_LOG = true;
		private const bool		CSV_FORMATTED = true;
		private const string	LOG_FILE_SUFFIX = ".txt";
		private const int		MAX_FILE_SIZE = 2048;

		private static			FileLogger fileLogger;
		/// <summary>
		/// Evaluated during construction, so a null kernel makes the constructor throw, and
		/// GetInstance then returns null.
		/// </summary>
		private string			LOG_FILE_PREFIX = OutputLogger.kernel.ProductID + "_Log";
		private ResourceManager	resourceManager = new ResourceManager("LoggingUtilities.Dyn_LoggingUtilities", Assembly.GetExecutingAssembly());


		/// <summary>
		/// The node is opened before the thread starts. IsBackground lets the process exit while
		/// the thread is still sleeping.
		/// </summary>
		private FileLogger()
		{
            logStreamWriter = new FileLogStreamWriter();
			OpenLoggingDso();

			queueThread = new Thread(new ThreadStart(ThreadProc));
			queueThread.Name = "FileLogger";
			queueThread.IsBackground = true;
			queueThread.Start();
		}

		/// <summary>
		/// If construction throws, the error goes to the output window and null is returned. The
		/// field stays null, so the next call tries again.
		/// </summary>
		public static FileLogger GetInstance()
		{
			try
			{
				if (fileLogger == null)
				{
					fileLogger = new FileLogger();
				}

				return fileLogger;
			}
			catch (Exception e)
			{
				LoggerObject objLogger = new LoggerObject("FileLogger.GetInstance(): " + e.Message, Category.Error,"","");
				objLogger.LogToOutputWindow();
				return null;
			}
		}


		/// <summary>
		/// Takes the first child of the UMS root named SystemData, then the last of its children
		/// named LoggingData. Errors are reported to the output window, not thrown.
		/// </summary>
		private void OpenLoggingDso()
		{

			ArrayList systemNodes	= null;
			ArrayList loggingNodes	= null;
			IDataStructureObject rootDso = null;
    
			if (OutputLogger.kernel != null)
			{
				try
				{
					// Get root of the System Database
					rootDso = OutputLogger.kernel.SystemDataServer.GetRoot("UMS"); 
					// Get all nodes on Root
					systemNodes = rootDso.GetAllNodesOnObject(); 
					foreach( IDataStructureObject systemNode in systemNodes )
					{
						if( systemNode.GetPropertyValue("Name").ToString() == "SystemData")
						{
							// This is really the System Data Node
							systemDso = systemNode;						
							// Get all nodes on SystemData
							loggingNodes = systemNode.GetAllNodesOnObject();
							foreach( IDataStructureObject loggingNode in loggingNodes)
							{
								if( loggingNode.GetPropertyValue("Name").ToString() == "LoggingData")
								{
									loggingDso = loggingNode;
								}
							}
							// Only the first SystemData node is searched.
							break;
						}
					}

					if( loggingDso == null)
					{
						try
						{
							loggingDso = OutputLogger.kernel.SystemDataServer.CreateObject(systemDso);
							loggingDso.CreatePropertySpec(new PropertySpec("Name", typeof(System.String)));
							loggingDso.SetPropertyValue("Name","LoggingData");
							loggingDso.CreatePropertySpec(new PropertySpec("MaxFileSize", typeof(System.Int32)));
							loggingDso.SetPropertyValue("MaxFileSize", MAX_FILE_SIZE);
							loggingDso.CreatePropertySpec(new PropertySpec("LogFilter", typeof(System.Int32)));
							loggingDso.SetPropertyValue("LogFilter", (int)LOG_FILTER_CATEGORY);
							loggingDso.CreatePropertySpec(new PropertySpec("LogDirectory", typeof(System.String)));
							// The default log directory is LogFiles under PCMDataLocation. It is
							// created only on this path.
							logFilePath = Path.Combine(OutputLogger.kernel.PCMDataLocation, "LogFiles");
							loggingDso.SetPropertyValue("LogDirectory", logFilePath);
							if (!Directory.Exists(logFilePath))
							{
								Directory.CreateDirectory(logFilePath);
							}
							loggingDso.CreatePropertySpec(new PropertySpec("DailyLog", typeof(System.Boolean)));
							loggingDso.SetPropertyValue("DailyLog", MAKE_DAILY_LOG);
							loggingDso.CreatePropertySpec(new PropertySpec("CSVFormat", typeof(System.Boolean)));
							loggingDso.SetPropertyValue("CSVFormat", CSV_FORMATTED);
							loggingDso.CreatePropertySpec(new PropertySpec("LogFilePrefix", typeof(System.String)));
							loggingDso.SetPropertyValue("LogFilePrefix", LOG_FILE_PREFIX);

						}
						catch (Exception e)
						{
							LoggerObject objLogger = new LoggerObject(resourceManager.GetString("errorInitializingSysdb") + ": " + e.Message, Category.Error,"","");
							objLogger.LogToOutputWindow();
						}
					}
				}
				catch (Exception e)
				{
					LoggerObject objLogger = new LoggerObject(resourceManager.GetString("errorAccessingSysdb") + ": " + e.Message, Category.Error,"","");
					objLogger.LogToOutputWindow();
				}
			}
		}


		/// <summary>
		/// Copies the six stored settings into fields. If there is no node yet, it retries
		/// OpenLoggingDso and returns, so the defaults stay in place. A failed cast stops the copy
		/// partway, and fields already assigned keep their new values.
		/// </summary>
		private void GetLoggingConfiguration()
		{
			string regPath = OutputLogger.kernel.ProductRegistryPath+"\\" + "Logging";

			if (loggingDso == null)
			{
				OpenLoggingDso();
				return;
			}
			try
			{
				maxFileSize	= (int)loggingDso.GetPropertyValue("MaxFileSize");
				logFilePath = loggingDso.GetPropertyValue("LogDirectory").ToString();
				logFilePrefix = loggingDso.GetPropertyValue("LogFilePrefix").ToString();
				isDailyLog  = (bool)loggingDso.GetPropertyValue("DailyLog");
				logFilterCategory = (Category)loggingDso.GetPropertyValue("LogFilter");
				isCsvFormatted	= (bool)loggingDso.GetPropertyValue("CSVFormat");
			}
			catch (Exception e)
			{
				LoggerObject objLogger = new LoggerObject(resourceManager.GetString("errorReadingSysdb") + ": " + e.Message, Category.Error,"","");
				objLogger.LogToOutputWindow();
			}
		}

		#region Public properties
		/// <summary>
		/// Values set before the first drain are overwritten when GetLoggingConfiguration runs.
		/// </summary>
		public Category LogFilterCategory
		{
			get
			{
                return logFilterCategory;
			}
			set
			{
				logFilterCategory = value;
			}
		}
		

		public int MaxFileSize
		{
			get
			{
				return maxFileSize;
			}
			set
			{
				this.maxFileSize = value;
			}
		}
		
		
		/// <summary>
		/// Rebuilt on every write and by ReformatLogFile, so a value set here does not last.
		/// </summary>
		public string LogFileName
		{
			get
			{
				return logFileName;
			}
			set
			{
				logFileName = value;
			}
		}

		
		/// <summary>
		/// Changing this later does not update logStreamWriter.logFilePrefix, which is copied only
		/// once, at the first drain.
		/// </summary>
		public string LogFilePrefix
		{
			get
			{
				return logFilePrefix;
			}
			set
			{
				logFilePrefix = value;
			}
		}

		
		public string LogFilePath
		{
			get
			{
				return logFilePath;
			}
			set
			{
				logFilePath = value;
			}
		}
		
		
		public bool IsDailyLog
		{
			get
			{
				return isDailyLog;
			}
			set
			{
				this.isDailyLog = value;
			}
		}

		
		public bool IsCsvFormatted
		{
			get
			{
				return isCsvFormatted;
			}
			set
			{
				this.isCsvFormatted = value;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Enqueues, then drops the oldest entry when the count passes 10000. For example, the
		/// 10001st entry pushes out the first.
		/// </summary>
		public void LogMessage(LoggerObject logObject)
		{
			this.messageQueue.Enqueue(logObject);
			if (messageQueue.Count > 10000)
			{
				messageQueue.Dequeue();
			}
		}

		#endregion

		#region Queue Support
		/// <summary>
		/// Only an exception that escapes the loop ends this thread, and the catch hides it. After
		/// that, queued entries are never written.
		/// </summary>
		public void ThreadProc()
		{
			try
			{
				while(true)
				{
					Thread.Sleep(1000);
					if (messageQueue.Count > 0)
					{
						BailoutMessageQueue();
					}
				}
			}
			catch
			{
				// Let this be...
			}
		}


		/// <summary>
		/// Each entry is peeked and removed only after it is written. If writing throws, the catch
		/// ends the pass, the entry stays at the head, and it is retried on the next pass.
		/// </summary>
		private void BailoutMessageQueue()
		{
			LoggerObject logObject	= null;

			try
			{
				if( registryKeyInitialized == false )
				{
					registryKeyInitialized = true;
					GetLoggingConfiguration();
					logStreamWriter.logFilePrefix = logFilePrefix;
				}

				while (messageQueue.Count > 0)
				{
					logObject = (LoggerObject) messageQueue.Peek();

					// The category is compared as an int: entries at or above the filter are
					// written, and lower ones are removed unwritten.
					if ((int)logObject.LogCategory >= (int)logFilterCategory)
					{
						// Set up file name...
						if (isDailyLog)
						{
							// Year, month and day are joined without padding. With prefix P this
							// gives "P_" + year + month + day + ".txt".
							logFileName = logFilePrefix + "_"+System.DateTime.Now.Date.Year+System.DateTime.Now.Date.Month+System.DateTime.Now.Date.Day+LOG_FILE_SUFFIX;
						}
						else
						{
							logFileName = logFilePrefix + LOG_FILE_SUFFIX;
						}

						// Don't forget the file path....
						logFileName = Path.Combine(logFilePath, logFileName);

						// Decide to use CSV format or not...
						string logFormatedString = logObject.LogText;
						if (isCsvFormatted)
						{
							// CSV output turns each " | " separator into ";".
							logFormatedString = logObject.LogText.Replace(" | ", ";");
						}

						// Call log writer...
						logStreamWriter.LogMessage(logFormatedString, logFileName, maxFileSize);
					}

					// Removing the entry after the write keeps it queued while it is in flight,
					// which Exit relies on.
					messageQueue.Dequeue();
				}
			}
			catch (Exception e)
			{
				LoggerObject objLogger = new LoggerObject("Failed to write log entry to log file: " + e.Message, Category.Error,"","");
				objLogger.LogToOutputWindow();
			}
		}

        /// <summary>
        /// Builds today's file name the same way as the drain, reads the whole file through the
        /// writer, deletes it, and writes each line back converted to the current format. Any
        /// failure is wrapped in PCMToolException.
        /// </summary>
        public void ReformatLogFile()
        {
            try
            {   // Set up file name...
                if (isDailyLog)
                {
                    logFileName = logFilePrefix + "_" + System.DateTime.Now.Date.Year + System.DateTime.Now.Date.Month + System.DateTime.Now.Date.Day + LOG_FILE_SUFFIX;
                }
                else
                {
                    logFileName = logFilePrefix + LOG_FILE_SUFFIX;
                }

                // Don't forget the file path....
                logFileName = Path.Combine(logFilePath, logFileName);

                // Check if file exists...
                if (File.Exists(logFileName))
                {
                    // Read file contents..
                    ArrayList cachedContent = logStreamWriter.GetLogFileContent(logFileName);

                    // Delete the file...
                    File.Delete(logFileName);

                    foreach(string content in cachedContent)
                    {
                        string formattedContent;
                        if (isCsvFormatted)
                        {
                            formattedContent = content.Replace(" | ", ";");
                        }
                        else
                        {
                            // Without CSV, ';' is turned back into " | ", which undoes the CSV
                            // conversion.
                            formattedContent = content.Replace(";", " | ");
                        }

                        // Write to file...
                        logStreamWriter.LogMessage(formattedContent, logFileName, maxFileSize);
                    }
                }
            }
            catch (Exception e)
            {
                throw new PCMToolException(e);
            }
        }

		/// <summary>
		/// Returns false when there is no node or a write throws. On success the in-memory settings
		/// replace the stored ones.
		/// </summary>
		public bool UpdateLoggingConfiguration()
		{
			if (loggingDso == null)
			{
				return false;
			}

			try
			{
				loggingDso.SetPropertyValue("LogDirectory", logFilePath);
				loggingDso.SetPropertyValue("MaxFileSize", maxFileSize);
				loggingDso.SetPropertyValue("LogFilePrefix", logFilePrefix);
				loggingDso.SetPropertyValue("DailyLog", isDailyLog);
				loggingDso.SetPropertyValue("CSVFormat", isCsvFormatted);
				loggingDso.SetPropertyValue("LogFilter", (int)logFilterCategory);
				return true;
			}
			catch (Exception e)
			{
				LoggerObject objLogger = new LoggerObject(resourceManager.GetString("errorWritingSysdb") + ": " + e.Message, Category.Error,"","");
				objLogger.LogToOutputWindow();
				return false;
			}
		}

        /// <summary>
        /// Waits at most three one-second sleeps for the queue to empty, then returns even if
        /// entries remain.
        /// </summary>
        public void Exit()
        {
            int tries = 3;
            while (messageQueue.Count > 0 && tries-- > 0)
            {
                System.Threading.Thread.Sleep(1000);
            }
        }
		#endregion
    }
}
