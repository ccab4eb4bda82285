using System;
using System.Diagnostics;
using System.IO;
using DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService;
using DRAVEVIO.PCM.Utility.Logging;
using PCMHost;
using Xunit;

namespace PCM.Tests
{
    /// <summary>
    /// The stand-in PCM host, started once for all tests as the PCM application starts it: the kernel is
    /// handed to the function-service jobs and the logging, a project is open, and the file logger has
    /// read its settings from the system database.
    /// </summary>
    public class HostFixture : IDisposable
    {
        /// <summary>
        /// Public so tests can put their own files under the same per-process folder.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "PCMTests-" + Process.GetCurrentProcess().Id);
        public readonly StringWriter Output = new StringWriter();
        public readonly PCMKernel Kernel;

        public HostFixture()
        {
            // Set before the kernel is built; same layout as Data.Tests, but under a PCMTests
            // folder.
            Environment.SetEnvironmentVariable("DRAVEVIO_SQLDATA", Path.Combine(Root, "sql"));
            Environment.SetEnvironmentVariable("PCMDataDir", Path.Combine(Root, "pcm"));
            Kernel = new PCMKernel("PCMTESTS", Root, "PCMTESTS", Output);
            // Jobs and the logger reach the kernel only through these static fields, so they are
            // set before any job or message.
            FunctionServiceJob.PCMKernel = Kernel;
            OutputLogger.kernel = Kernel;
            Kernel.OpenProject("Tests");
            // One message makes the file logger read its settings from the system database before
            // any test overrides them.
            new LoggerObject("Logging started", Category.Message).LogToFile();
            FileLogger.GetInstance().Exit();
        }

        public void Dispose()
        {
            Kernel.Dispose();
        }
    }

    /// <summary>
    /// xUnit builds one HostFixture for every class in this collection and disposes it after the
    /// last of their tests.
    /// </summary>
    [CollectionDefinition("PCM host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
