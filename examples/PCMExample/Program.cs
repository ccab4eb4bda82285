// Example of the PCM interfaces (003) and the logging (002) with the stand-in PCM host
// (stubs/PCMHost). It does the host's part - starts the kernel, hands it to the libraries, opens a
// project - and then: describes objects of the project with function-service jobs, shows localised
// property names (GlobalizedObject) and enum texts (PCMEnumConverter), saves collected file content
// (PCMFileDescription), logs messages and an exception and switches the log file between CSV and
// plain form.
// Usage: PCMExample.exe [data folder]   (default: <TEMP>/PCMExample)
using System;
using System.ComponentModel;
using System.IO;
using System.Resources;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.Utility.Logging;
using PCMHost;

namespace PCMExample
{
    /// <summary>
    /// The converter is named by string, so it is looked up at run time in the
    /// DRAVEVIO.PCM.PCMInterfaces assembly; Properties gets it through TypeDescriptor to turn
    /// LinkType values into texts and a text back into a value.
    /// </summary>
    [TypeConverter("DRAVEVIO.PCM.PCMInterfaces.PCMInterfacesEnumConverter, DRAVEVIO.PCM.PCMInterfaces")]
    public enum LinkType
    {
        Dialup,
        Fixed
    }

    /// <summary>
    /// The base class gets a ResourceManager over the PCMExample.LinkSettings resources of this
    /// assembly; Properties prints each property's DisplayName and Description as TypeDescriptor
    /// reports them for an instance.
    /// </summary>
    public class LinkSettings : GlobalizedObject
    {
        private LinkType link = LinkType.Fixed;
        private int retries = 3;

        public LinkSettings()
            : base(new ResourceManager("PCMExample.LinkSettings", typeof(LinkSettings).Assembly))
        {
        }

        [GlobalizedProperty("LinkName", Description = "LinkDescription")]
        public LinkType Link
        {
            get { return link; }
            set { link = value; }
        }

        [GlobalizedProperty("Retries")]
        public int Retries
        {
            get { return retries; }
            set { retries = value; }
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            // Without an argument everything goes below a PCMExample folder in the temp directory;
            // SetEnvironmentVariable with two arguments changes only this process's environment,
            // and both variables are set before the kernel is created.
            string folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "PCMExample");
            // Where the SQL Server stand-in keeps its databases, and the data server's export folder
            Environment.SetEnvironmentVariable("DRAVEVIO_SQLDATA", Path.Combine(folder, "sql"));
            Environment.SetEnvironmentVariable("PCMDataDir", Path.Combine(folder, "pcm"));

            // The finally block below disposes the kernel even when opening the project or any
            // later step throws.
            PCMKernel kernel = new PCMKernel("PCMEXAMPLE", folder, "PCMEXAMPLE", Console.Out);
            try
            {
                // Both libraries receive the kernel through static fields, before any job or log
                // message is created further down.
                FunctionServiceJob.PCMKernel = kernel;
                OutputLogger.kernel = kernel;
                // The project is opened before Jobs uses kernel.ProjectDataServer to create
                // objects in it.
                kernel.OpenProject("Example");

                Jobs(kernel.ProjectDataServer);
                Properties();
                Files(folder);
                Logging();
            }
            finally
            {
                kernel.Dispose();
            }
        }

        static void Jobs(ProjectDataServer server)
        {
            Console.WriteLine("== Function-service jobs");
            IDataStructureObject root = server.GetRoot();
            // Fresh NSOs are kept in variables so the job values printed below can be compared
            // with them, for example copy.ParentNso against bayNso.
            Guid bayNso = Guid.NewGuid();
            Guid iedNso = Guid.NewGuid();
            IDataStructureObject bay = server.CreateObject(DataStructureType.PCMSTRUCTURE, DataStructureObjectType.BAY, root, bayNso, null, "Bay E01");
            IDataStructureObject ied = server.CreateObject(DataStructureType.PCMSTRUCTURE, DataStructureObjectType.IED, bay, iedNso, null, "IED A1");
            ied.CreatePropertySpec(new PropertySpec("Name", typeof(string)), "General", "REF542plus");

            // A job for an object at hand: NSO, parent, type and caption come from the object
            CreateObjectJob copy = new CreateObjectJob(ied, DataStructureType.PCMSTRUCTURE);
            Console.WriteLine("CreateObjectJob(IED A1): Nso " + copy.Nso + " (IED " + iedNso + "), ParentNso " + copy.ParentNso
                + " (bay " + bayNso + "), " + copy.ObjectType + " '" + copy.ObjectTypeName + "' '" + copy.Caption + "'");

            // A job by NSO: the navigator resolves type and caption once the object exists
            Guid lnNso = Guid.NewGuid();
            // Order matters here: the job is built before the LN exists, and its ObjectType and
            // Caption are read only after CreateObject has added it.
            CreateObjectJob create = new CreateObjectJob(iedNso, lnNso, "LN", DataStructureType.PCMSTRUCTURE);
            IDataStructureObject ln = server.CreateObject(DataStructureType.PCMSTRUCTURE, DataStructureObjectType.LN, ied, lnNso, null, "LLN0");
            Console.WriteLine("CreateObjectJob(" + lnNso + "): " + create.ObjectType + " '" + create.Caption + "' under " + create.ParentNso);

            // These three jobs are built from their arguments alone; none of their objects is
            // created in the project, and only the job properties are printed.
            CreateFunctionJob function = new CreateFunctionJob("BOC01", "1.0", iedNso, Guid.NewGuid(), "Protection/Overcurrent", 1, false, true, "Overcurrent 1");
            Console.WriteLine("CreateFunctionJob: " + function.FunctionTypeId + " " + function.FunctionTypeRevision + " #" + function.InstanceNumber
                + ", " + function.ObjectType + " in " + function.Structure + " '" + function.Caption + "' under " + function.ParentNso);
            CreateHardwareModuleJob module = new CreateHardwareModuleJob("BIO01", "2.0", iedNso, Guid.NewGuid(), "Binary I/O");
            Console.WriteLine("CreateHardwareModuleJob: " + module.TypeId + " " + module.TypeRevision + ", " + module.ObjectType + " '" + module.Caption + "'");
            CreateMainApplicationJob application = new CreateMainApplicationJob(iedNso, Guid.NewGuid(), "Main application");
            Console.WriteLine("CreateMainApplicationJob: " + application.ObjectType + " '" + application.Caption + "' under " + application.ParentIedNso);

            // This first job is read while the LN still exists; the second one is built after
            // DeleteObject, inside a try, so whatever it throws is printed instead of ending the
            // run.
            DeleteObjectJob delete = new DeleteObjectJob(lnNso, DataStructureType.PCMSTRUCTURE);
            Console.WriteLine("DeleteObjectJob(" + lnNso + "): " + delete.ObjectType + " '" + delete.Caption + "'");
            server.DeleteObject(ln);
            try
            {
                Console.WriteLine(new DeleteObjectJob(lnNso, DataStructureType.PCMSTRUCTURE).ObjectType);
            }
            catch (Exception e)
            {
                Console.WriteLine("DeleteObjectJob after the delete: " + e.Message);
            }
        }

        static void Properties()
        {
            Console.WriteLine("== Globalized properties and enum texts");
            LinkSettings settings = new LinkSettings();
            // The properties are asked for with the instance rather than the type, so descriptors
            // that LinkSettings provides through its base class take part; each value is turned
            // into text by that property's own converter.
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(settings))
            {
                Console.WriteLine(property.Name + ": '" + property.DisplayName + "' (" + property.Description + ") = "
                    + property.Converter.ConvertToString(property.GetValue(settings)));
            }
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(LinkType));
            // Converts both ways: Dialup into its display text, and the display text "Fixed line"
            // back into a value that is then printed with ToString.
            Console.WriteLine("Dialup -> '" + converter.ConvertToString(LinkType.Dialup) + "', 'Fixed line' -> " + converter.ConvertFromString("Fixed line"));
        }

        static void Files(string folder)
        {
            Console.WriteLine("== File descriptions");
            PCMFileDescription binary = new PCMFileDescription(FileType.BinaryFile, "block.bin");
            // (byte)i keeps the low 8 bits, so the block counts 0 to 255 and starts over at 256;
            // with the single 0xFF appended after it, 1201 bytes are handed to the description.
            byte[] block = new byte[1200];
            for (int i = 0; i < block.Length; i++)
            {
                block[i] = (byte)i;
            }
            binary.Append(block, block.Length);
            binary.Append((byte)0xFF);
            string binaryPath = Path.Combine(folder, binary.Name);
            binary.Save(binaryPath);
            Console.WriteLine(binaryPath + ": " + new FileInfo(binaryPath).Length + " bytes");

            PCMNativeFileDescription text = new PCMNativeFileDescription(FileType.ASCIIFile, "report.txt");
            // The save path is built from LocalDirectory, so the file ends up in the data folder
            // next to block.bin.
            text.LocalDirectory = folder;
            text.Append("IED A1");
            text.Append("Bay E01");
            string textPath = Path.Combine(text.LocalDirectory, text.Name);
            text.Save(textPath);
            // The saved file is read back line by line and joined with " / " to show what the two
            // Append calls wrote.
            Console.WriteLine(textPath + ": " + string.Join(" / ", File.ReadAllLines(textPath)));
        }

        static void Logging()
        {
            Console.WriteLine("== Logging");
            // The message objects are not kept; constructing them is the only use made of them,
            // one per category: Message, Warning and Error.
            new PCMToolMessage("Project Example opened", Category.Message);
            new PCMToolMessage("Bay E01 has no IED", Category.Warning, "", "Bay E01");
            new PCMToolMessage("Parameter file could not be read", Category.Error);
            try
            {
                File.ReadAllText(Path.Combine(Path.GetTempPath(), "no such file.par"));
            }
            catch (Exception e)
            {
                // File.ReadAllText throws FileNotFoundException for the missing file, and that
                // exception is what PCMToolException is built from.
                PCMToolException exception = new PCMToolException(e);
                Console.WriteLine("PCMToolException: " + exception.Message + " (inner: " + exception.InnerException.GetType().Name + ")");
            }

            FileLogger logger = FileLogger.GetInstance();
            logger.Exit();
            string file = logger.LogFileName;
            // The header line shows the filter category and the form the file is in now, before
            // the setting is flipped below.
            Console.WriteLine("Log file " + file + " (filter " + logger.LogFilterCategory + ", CSV " + logger.IsCsvFormatted + "):");
            Console.WriteLine(File.ReadAllText(file));

            // The setting is kept in the system database: the next run starts with the other form
            logger.IsCsvFormatted = !logger.IsCsvFormatted;
            // The flipped flag is stored first and the existing file is then rewritten, so the
            // second printout of the same file shows the other form.
            logger.UpdateLoggingConfiguration();
            logger.ReformatLogFile();
            Console.WriteLine(logger.IsCsvFormatted ? "CSV form:" : "Plain form:");
            Console.WriteLine(File.ReadAllText(file));
        }
    }
}
