/*
 * Appends single lines to a log file, opening and closing the file around each write, and moves
 * the file into a zip archive once it reaches a size limit. FileLogger calls LogMessage per entry
 * and GetLogFileContent when rewriting a file. Failures to open or close are reported only to the
 * output window, and that entry is skipped.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Xml.XPath;


using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;


namespace DRAVEVIO.PCM.Utility.Logging
{
	/// <summary>
	/// Summary description for LogStreamWriter.
	/// </summary>
	public class FileLogStreamWriter
	{
		/// <summary>
		/// Set by OpenFile and used only between OpenFile and CloseFile within one LogMessage call;
		/// null when opening failed.
		/// </summary>
		private StreamWriter logStreamWriter;


		internal string logFilePrefix;

		public FileLogStreamWriter()
		{
		}


		public void LogMessage(string logText, string fullLogFileName, int maxFileSize)
		{
			try
			{
				OpenFile(fullLogFileName, maxFileSize);

				if (logStreamWriter != null)
					logStreamWriter.WriteLine(logText);

				CloseFile();
			}
			catch (DRAVEVIO.PCM.Utility.Exceptions.PCMToolException e)
			{
				LoggerObject objLogger = new LoggerObject("Failed to add log entry to log file: " + e.Message, Category.Error,"","");
				objLogger.LogToOutputWindow();
			}
		}


		/// <summary>
		/// Reads every line into a list; the reader is closed on success and on failure, and the
		/// error is rethrown.
		/// </summary>
		public ArrayList GetLogFileContent(string fullLogFileName)
		{
			StreamReader fs = new StreamReader(fullLogFileName);

			try
			{
				string content;
				ArrayList cachedContent = new ArrayList();

				while ((content = fs.ReadLine()) != null)
				{
					cachedContent.Add(content);
				}

				fs.Close();

				return cachedContent;
			}
			catch (Exception)
			{
				if (fs != null)
				{
					fs.Close();
				}

				throw;
			}
		}


		private void OpenFile(string fullLogFileName, int maxFileSize)
		{
			try
			{
				FileInfo objFileInfo = new FileInfo(fullLogFileName);
				if (objFileInfo.Exists == true)
				{
					// The length is compared in whole kilobytes, so with a limit of 2048 a file of
					// 2,097,152 bytes or more is zipped to name.zip, replacing any older archive,
					// and deleted before AppendText starts a new file. A limit of 0 rotates any
					// existing file.
					if ((objFileInfo.Length / 1024) >= maxFileSize)
					{
						// Remove the zip file if it exists...
						if (File.Exists(fullLogFileName + ".zip") == true)
						{
							File.Delete(fullLogFileName + ".zip");
						}

						Stream objSourceStream = File.OpenRead(fullLogFileName);
						ZipOutputStream objOutputStream = new ZipOutputStream(File.Create(fullLogFileName + ".zip"));

						try
						{
							objOutputStream.SetLevel(5);

							// The whole file is read into one buffer, and its CRC-32 is set on the
							// entry before the data is written.
							byte[] abtBuffer = new byte[objSourceStream.Length];

							objSourceStream.Read(abtBuffer, 0, (int) objSourceStream.Length);

							ZipEntry objZipEntry = new ZipEntry(objFileInfo.Name);
							objZipEntry.Size = objFileInfo.Length;

							Crc32 crc = new Crc32();

							crc.Reset();
							crc.Update(abtBuffer);

							objZipEntry.Crc = crc.Value;

							objOutputStream.PutNextEntry(objZipEntry);
							objOutputStream.Write(abtBuffer, 0, abtBuffer.Length);
							objOutputStream.Finish();
							objOutputStream.Close();
							objSourceStream.Close();

							objFileInfo.Delete();
						}
						catch (Exception e)
						{
							// Close the streams...
							if (objOutputStream != null)
							{
								objOutputStream.Close();
							}
							if (objSourceStream != null)
							{
								objSourceStream.Close();
							}

							// .. Throw the exception...
							throw e;
						}
					}
				}

				logStreamWriter = File.AppendText(fullLogFileName);
			}
			catch (Exception e)
			{
				logStreamWriter = null;
				LoggerObject objLogger = new LoggerObject("Failed to open log file: " + e.Message, Category.Error,"","");
				objLogger.LogToOutputWindow();
			}
		}


		private void CloseFile()
		{
			try
			{
				if (logStreamWriter != null)
				{
					logStreamWriter.Flush();
					logStreamWriter.Close();
				}
			}
			catch (Exception e)
			{
				LoggerObject objLogger = new LoggerObject("Failed to close log file: " + e.Message, Category.Error,"","");
				objLogger.LogToOutputWindow();
			}
		}

	}
}
