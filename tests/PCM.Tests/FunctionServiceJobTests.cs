/*
 * Checks that function-service jobs describe the object they act on: its NSO, parent NSO, type,
 * type name, caption and structure. Every class in the "PCM host" collection shares one host
 * fixture, so all objects go into the same open project; each test therefore uses new GUIDs and
 * its own captions. The CreateObjectJob and DeleteObjectJob answers depend on whether an object
 * with the NSO exists when a property is read. The IEC 61850 jobs report the values passed to
 * their constructors.
 */
using System;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService;
using Xunit;

namespace PCM.Tests
{
    /// <summary>
    /// Joins the "PCM host" collection, so xUnit builds one HostFixture for all classes in it and
    /// hands it to this constructor.
    /// </summary>
    [Collection("PCM host")]
    public class FunctionServiceJobTests
    {
        private ProjectDataServer server;

        public FunctionServiceJobTests(HostFixture host)
        {
            // Uses the kernel's data server, whose project the fixture has already opened.
            server = host.Kernel.ProjectDataServer;
        }

        private IDataStructureObject Create(DataStructureObjectType type, IDataStructureObject parent, Guid nso, string caption)
        {
            return server.CreateObject(DataStructureType.PCMSTRUCTURE, type, parent, nso, null, caption);
        }

        [Fact]
        public void CreateObjectJobForAnObjectReadsItsNsoParentTypeAndCaption()
        {
            Guid bayNso = Guid.NewGuid();
            Guid iedNso = Guid.NewGuid();
            IDataStructureObject bay = Create(DataStructureObjectType.BAY, server.GetRoot(), bayNso, "Bay E01");
            IDataStructureObject ied = Create(DataStructureObjectType.IED, bay, iedNso, "IED A1");
            // ObjectTypeName is taken from the "Name" property added here in the "General"
            // category, while Caption comes from the caption given at creation.
            ied.CreatePropertySpec(new PropertySpec("Name", typeof(string)), "General", "REF542plus");

            CreateObjectJob job = new CreateObjectJob(ied, DataStructureType.PCMSTRUCTURE);

            Assert.Equal(iedNso, job.Nso);
            // The parent NSO is the NSO of the bay the IED was created under.
            Assert.Equal(bayNso, job.ParentNso);
            Assert.Equal(DataStructureObjectType.IED, job.ObjectType);
            Assert.Equal("REF542plus", job.ObjectTypeName);
            Assert.Equal("IED A1", job.Caption);
        }

        [Fact]
        public void CreateObjectJobByNsoResolvesTypeAndCaptionOnceTheObjectExists()
        {
            Guid bayNso = Guid.NewGuid();
            Guid nso = Guid.NewGuid();
            IDataStructureObject bay = Create(DataStructureObjectType.BAY, server.GetRoot(), bayNso, "Bay E02");
            // The job is built from a parent NSO, its own NSO and a type name, before any object
            // with that NSO exists.
            CreateObjectJob job = new CreateObjectJob(bayNso, nso, "IED", DataStructureType.PCMSTRUCTURE);

            // Reading ObjectType before the object exists throws an Exception of exactly the base
            // type, whose message points to reading it after ExecuteJobs.
            Exception notYet = Assert.Throws<Exception>(delegate { DataStructureObjectType type = job.ObjectType; });
            Assert.Contains("after 'ExecuteJobs'", notYet.Message);

            // Once the object exists, the same job instance resolves its type, caption and parent
            // without being rebuilt.
            Create(DataStructureObjectType.IED, bay, nso, "IED B1");
            Assert.Equal(DataStructureObjectType.IED, job.ObjectType);
            Assert.Equal("IED B1", job.Caption);
            Assert.Equal(bayNso, job.ParentNso);
        }

        [Fact]
        public void DeleteObjectJobResolvesTheObjectUntilItIsDeleted()
        {
            Guid nso = Guid.NewGuid();
            IDataStructureObject bay = Create(DataStructureObjectType.BAY, server.GetRoot(), nso, "Bay E03");
            DeleteObjectJob job = new DeleteObjectJob(nso, DataStructureType.PCMSTRUCTURE);
            // A delete job made while the bay exists reads the bay's type and caption.
            Assert.Equal(DataStructureObjectType.BAY, job.ObjectType);
            Assert.Equal("Bay E03", job.Caption);

            server.DeleteObject(bay);
            // A fresh job for the deleted NSO throws on ObjectType, so this shows only what a job
            // made after the delete does.
            Exception deleted = Assert.Throws<Exception>(delegate { DataStructureObjectType type = new DeleteObjectJob(nso, DataStructureType.PCMSTRUCTURE).ObjectType; });
            Assert.Contains("already deleted", deleted.Message);
        }

        [Fact]
        public void IEC61850JobsDescribeTheirObjects()
        {
            Guid iedNso = Guid.NewGuid();
            // Only ObjectType, ParentNso and Caption are asserted below; the other constructor
            // arguments are not checked.
            CreateFunctionJob function = new CreateFunctionJob("BOC01", "1.0", iedNso, Guid.NewGuid(), "Protection", 1, false, true, "Overcurrent 1");
            CreateHardwareModuleJob module = new CreateHardwareModuleJob("BIO01", "2.0", iedNso, Guid.NewGuid(), "Binary I/O");
            CreateMainApplicationJob application = new CreateMainApplicationJob(iedNso, Guid.NewGuid(), "Main application");

            Assert.Equal(DataStructureObjectType.GenericFunction, function.ObjectType);
            Assert.Equal(iedNso, function.ParentNso);
            Assert.Equal("Overcurrent 1", function.Caption);
            Assert.Equal(DataStructureObjectType.IEC61850HardwareModule, module.ObjectType);
            Assert.Equal("Binary I/O", module.Caption);
            Assert.Equal(DataStructureObjectType.IEC61850MainApplication, application.ObjectType);
            foreach (FunctionServiceJob job in new FunctionServiceJob[] { function, module, application })
            {
                // All three jobs report the IEC61850 structure rather than PCMSTRUCTURE.
                Assert.Equal(DataStructureType.IEC61850, job.Structure);
            }
        }
    }
}
