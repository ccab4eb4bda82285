/*
 * xUnit tests of the file logger as the tool uses it. Each test points the logger from
 * FileLogger.GetInstance at its own folder under the host fixture's root and raises messages
 * through PCMToolMessage, LoggerObject or PCMToolException. It then calls Exit before reading the
 * log files. The logging pane is checked through the fixture's Output text. Every test sets all
 * logger settings it relies on through Configure rather than relying on earlier values.
 */
using System;
using System.IO;
using System.Threading;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.Utility.Logging;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace PCM.Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel with each other, which these need
    /// because they share the logger and the host's output.
    /// </summary>
    [Collection("PCM host")]
    public class LoggingTests
    {
        /// <summary>
        /// The shared host, passed in by xUnit; its Output collects what the logging pane shows.
        /// </summary>
        private HostFixture host;

        public LoggingTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Sets the logger's settings as the options dialog does, with a log folder of the test's own.
        /// </summary>
        private static FileLogger Configure(string folder, bool daily, bool csv, Category filter, int maxFileSize)
        {
            FileLogger logger = FileLogger.GetInstance();
            logger.LogFilePath = Path.Combine(HostFixture.Root, folder);
            // The folder is created here; the test whose log folder is missing shows that opening
            // the log file then fails.
            Directory.CreateDirectory(logger.LogFilePath);
            logger.IsDailyLog = daily;
            logger.IsCsvFormatted = csv;
            logger.LogFilterCategory = filter;
            logger.MaxFileSize = maxFileSize;
            return logger;
        }

        /// <summary>
        /// Returns the first direct child whose Name property equals name, or null; Equals on the
        /// string means a Name of another type never matches.
        /// </summary>
        private static IDataStructureObject Child(IDataStructureObject parent, string name)
        {
            foreach (IDataStructureObject child in parent.GetAllNodesOnObject())
            {
                if (name.Equals(child.GetPropertyValue("Name")))
                {
                    return child;
                }
            }
            return null;
        }

        [Fact]
        public void MessageGoesToTheLoggingPaneAndTheLogFile()
        {
            FileLogger logger = Configure("message", false, true, Category.Message, 2048);

            new PCMToolMessage("Bay E01 has no IED", Category.Warning, "", "Bay E01");
            // Each test calls Exit before reading the log, as the expected file contents depend on
            // it having been written out by then.
            logger.Exit();

            // The pane line joins category, the local user, source and text with " | "; what
            // precedes the first separator is not checked.
            Assert.Contains(" | Warning | [Local]\\" + Environment.UserName + " | Bay E01 | Bay E01 has no IED", host.Output.ToString());
            // The prefix is the one the logger created in, and read from, the system database
            string file = Path.Combine(logger.LogFilePath, "PCMTESTS_Log.txt");
            Assert.Equal(file, logger.LogFileName);
            // Only the first line is read. Split on ';', fields one to four are category, the
            // empty third argument, source and text; field zero is not checked.
            string[] fields = File.ReadAllLines(file)[0].Split(';');
            Assert.Equal(new string[] { "Warning", "", "Bay E01", "Bay E01 has no IED" },
                new string[] { fields[1].Trim(), fields[2].Trim(), fields[3].Trim(), fields[4].Trim() });
        }

        [Fact]
        public void CategoryFilterAndDebugModeDecideWhatIsLogged()
        {
            // With the filter at Warning, the Message line reaches the pane but not the file, the
            // Error line reaches the file, and the Debug line does not even reach the pane.
            FileLogger logger = Configure("filter", false, true, Category.Warning, 2048);

            new PCMToolMessage("filtered message", Category.Message);
            new PCMToolMessage("kept error", Category.Error);
            new PCMToolMessage("debug off", Category.Debug);
            logger.Exit();

            string log = File.ReadAllText(logger.LogFileName);
            Assert.DoesNotContain("filtered message", log);
            Assert.Contains("kept error", log);
            Assert.Contains("filtered message", host.Output.ToString());
            Assert.DoesNotContain("debug off", host.Output.ToString());
        }

        [Fact]
        public void DailyLogFileCarriesTheDate()
        {
            FileLogger logger = Configure("daily", true, true, Category.Message, 2048);

            new PCMToolMessage("today", Category.Message);
            logger.Exit();

            DateTime today = DateTime.Now;
            // The date part joins year, month and day without padding, so a single-digit month or
            // day adds just one digit.
            Assert.Equal(Path.Combine(logger.LogFilePath, "PCMTESTS_Log_" + today.Year + today.Month + today.Day + ".txt"), logger.LogFileName);
            Assert.Contains("today", File.ReadAllText(logger.LogFileName));
        }

        [Fact]
        public void LogFileAtItsMaximumSizeIsZipped()
        {
            // A maximum of 1 is checked below as 1024 characters: the full file is packed into a
            // zip named after the log file, and later lines start a fresh log file.
            FileLogger logger = Configure("zip", false, true, Category.Message, 1);

            for (int i = 0; i < 12; i++)
            {
                // PadRight on a single space yields the space plus 79 dots, so twelve such lines
                // together exceed the maximum.
                new PCMToolMessage("line " + i + " ".PadRight(80, '.'), Category.Message);
            }
            logger.Exit();

            string zipped;
            using (ZipInputStream zip = new ZipInputStream(File.OpenRead(logger.LogFileName + ".zip")))
            {
                // The zip holds the log under its bare file name as its first entry.
                Assert.Equal("PCMTESTS_Log.txt", zip.GetNextEntry().Name);
                zipped = new StreamReader(zip).ReadToEnd();
            }
            Assert.True(zipped.Length >= 1024);
            Assert.Contains("line 0 ", zipped);
            string rest = File.ReadAllText(logger.LogFileName);
            Assert.True(rest.Length < 1024);
            Assert.Contains("line 11 ", rest);
            Assert.DoesNotContain("line 0 ", rest);
        }

        [Fact]
        public void ReformatLogFileSwitchesBetweenCsvAndPlain()
        {
            FileLogger logger = Configure("reformat", false, true, Category.Message, 2048);
            new PCMToolMessage("reformatted", Category.Error);
            logger.Exit();
            string csv = File.ReadAllText(logger.LogFileName);
            Assert.Contains("; Error ;", csv);

            // Reformatting rewrites the existing file in place: plain text uses spaced bars and no
            // semicolons, and converting back to CSV gives the exact original text.
            logger.IsCsvFormatted = false;
            logger.ReformatLogFile();
            string plain = File.ReadAllText(logger.LogFileName);
            Assert.Contains("  |  Error  |  ", plain);
            Assert.DoesNotContain(";", plain);

            logger.IsCsvFormatted = true;
            logger.ReformatLogFile();
            Assert.Equal(csv, File.ReadAllText(logger.LogFileName));
        }

        [Fact]
        public void UpdateLoggingConfigurationStoresTheSettingsInTheSystemDatabase()
        {
            FileLogger logger = Configure("update", false, false, Category.Fatal, 512);

            // The settings are stored in the LoggingData node under SystemData of the UMS root;
            // the filter is stored as the category's int value.
            Assert.True(logger.UpdateLoggingConfiguration());

            IDataStructureObject settings = Child(Child(host.Kernel.SystemDataServer.GetRoot("UMS"), "SystemData"), "LoggingData");
            Assert.Equal(logger.LogFilePath, settings.GetPropertyValue("LogDirectory"));
            Assert.Equal(512, settings.GetPropertyValue("MaxFileSize"));
            Assert.Equal(false, settings.GetPropertyValue("DailyLog"));
            Assert.Equal(false, settings.GetPropertyValue("CSVFormat"));
            Assert.Equal((int)Category.Fatal, settings.GetPropertyValue("LogFilter"));
            Assert.Equal("PCMTESTS_Log", settings.GetPropertyValue("LogFilePrefix"));
        }

        [Fact]
        public void MessagesLoggedFromSeveralThreadsAreAllWritten()
        {
            FileLogger logger = Configure("threads", false, true, Category.Message, 2048);
            // The event holds all four threads until Set, so their loops overlap; 4 × 250 = 1000
            // lines means no message was lost or merged.
            ManualResetEvent go = new ManualResetEvent(false);
            Thread[] threads = new Thread[4];
            for (int t = 0; t < threads.Length; t++)
            {
                threads[t] = new Thread(delegate()
                {
                    go.WaitOne();
                    for (int i = 0; i < 250; i++)
                    {
                        logger.LogMessage(new LoggerObject("from a thread", Category.Message, "", ""));
                    }
                });
                threads[t].Start();
            }
            go.Set();
            foreach (Thread thread in threads)
            {
                thread.Join();
            }
            logger.Exit();

            Assert.Equal(1000, File.ReadAllLines(logger.LogFileName).Length);
        }

        [Fact]
        public void AMessageWhoseLogFileCannotBeOpenedIsReportedOnce()
        {
            FileLogger logger = Configure("unopened", false, true, Category.Message, 2048);
            // Only the parent folder was created, so this log folder does not exist; start marks
            // the output already present so only this test's lines are counted.
            logger.LogFilePath = Path.Combine(logger.LogFilePath, "missing");
            int start = host.Output.ToString().Length;

            new PCMToolMessage("not written", Category.Error);
            logger.Exit();

            // Splitting on the message text gives exactly two pieces when the text appears once.
            string output = host.Output.ToString().Substring(start);
            // dropped after one try, not tried again and again
            Assert.Equal(2, output.Split(new string[] { "Failed to open log file" }, StringSplitOptions.None).Length);
        }

        [Fact]
        public void PCMToolExceptionCarriesItsCauseAndLogsItself()
        {
            FileLogger logger = Configure("exception", false, true, Category.Error, 2048);
            FileNotFoundException cause = null;
            // A real FileNotFoundException from opening a missing file serves as the cause.
            try
            {
                File.OpenRead(Path.Combine(HostFixture.Root, "missing.par"));
            }
            catch (FileNotFoundException e)
            {
                cause = e;
            }

            // Built from a cause, the exception takes the cause's message and logs itself, naming
            // the calling test method and the cause's type; the Error filter lets it into the file
            // too.
            PCMToolException exception = new PCMToolException(cause);
            // The message-and-category constructor keeps the given text as Message.
            Assert.Equal("Parameter set rejected", new PCMToolException("Parameter set rejected", Category.Error).Message);
            logger.Exit();

            Assert.Same(cause, exception.InnerException);
            Assert.Equal(cause.Message, exception.Message);
            Assert.Contains("| PCM.Tests.LoggingTests.PCMToolExceptionCarriesItsCauseAndLogsItself | FileNotFoundException | " + cause.Message, host.Output.ToString());
            Assert.Contains("FileNotFoundException ; " + cause.Message, File.ReadAllText(logger.LogFileName));
        }
    }
}
