/*
 * Exercises ProjectDataServer on a server started for a given instance name. Each test creates and
 * opens a project of its own name and builds objects in its structures. It then closes and reopens
 * the project, so the checks read the project as reopened. Objects are made with TestServer.Create
 * and compared through TestServer.Captions, whose results the tests treat as the children's
 * captions joined by commas. Event handlers add entries to a list in the order the events are
 * raised, so the tests check both which events come and in what order. Each test disposes its
 * server in a finally block, so that happens even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Events;
using DRAVEVIO.PCM.Data.Exceptions;
using Xunit;

namespace Data.Tests
{
    public class ObjectTests
    {
        /// <summary>
        /// The instance name doubles as the project name, so each test has a project of its own. If
        /// creating or opening fails, the server is disposed before the exception is rethrown,
        /// because the caller's finally has not been entered yet.
        /// </summary>
        private static ProjectDataServer OpenNew(string instance)
        {
            ProjectDataServer server = TestServer.Start(instance);
            try
            {
                server.CreateProject(TestServer.Local(server), instance);
                server.OpenProject(TestServer.Local(server), instance, false);
            }
            catch
            {
                server.Dispose();
                throw;
            }
            return server;
        }

        private static void Reopen(ProjectDataServer server)
        {
            // The name is read before CloseProject, and the project is reopened on the same
            // server.
            string project = server.SelectedProjectDataBase;
            server.CloseProject();
            server.OpenProject(TestServer.Local(server), project, false);
        }

        [Fact]
        public void CreatesObjectsInStructuresAndFindsThemAfterReopening()
        {
            ProjectDataServer server = OpenNew("OBJECTS");
            List<string> events = new List<string>();
            // A pre event carries only the requested type and a post event carries the created
            // object. Its Caption is therefore already set when the post event fires.
            server.CreateObjectPreEvent += delegate(object sender, ObjectCreatedPreEventArgs e) { events.Add("create pre " + e.DataStructureObjectType); };
            server.CreateObjectPostEvent += delegate(object sender, ObjectCreatedPostEventArgs e) { events.Add("create post " + e.DataStructureObject.GetPropertyValue("Caption")); };
            server.ObjectInsertedPreEvent += delegate(object sender, InsertObjectPreEventArgs e) { events.Add("insert pre " + e.DataStructureType); };
            server.ObjectInsertedPostEvent += delegate(object sender, InsertObjectPostEventArgs e) { events.Add("insert post " + e.DataStructureType); };
            try
            {
                IDataStructureObject root = server.GetRoot();
                // The subroot lives only in COMMUNICATION, so after reopening the root's
                // PCMSTRUCTURE children list Bay 1 alone.
                IDataStructureObject subroot = server.CreateObject(DataStructureType.COMMUNICATION, DataStructureObjectType.SUBROOT, root, Guid.Empty, null, "Subnetworks");
                IDataStructureObject bay = TestServer.Create(server, DataStructureObjectType.BAY, root, "Bay 1");
                IDataStructureObject device = TestServer.Create(server, DataStructureObjectType.DEVICE, bay, "Q0");
                Guid nso = Guid.NewGuid();
                // The LN gets an NSO guid chosen here, so it can be found both by its own
                // GuidValue and by that NSO guid.
                IDataStructureObject node = server.CreateObject(DataStructureType.PCMSTRUCTURE, DataStructureObjectType.LN, device, nso, null, "XCBR1");
                Assert.Same(device, server.GetParent(node, DataStructureType.PCMSTRUCTURE));
                Assert.Same(bay, device.GetParent(DataStructureType.PCMSTRUCTURE));
                Assert.Same(root, node.GetRoot());
                Assert.Same(node, server.GetObject(node.GuidValue));
                Assert.Equal(nso, server.GetNsoGuid(node.GuidValue, DataStructureType.PCMSTRUCTURE));
                // The NSO guid given as a string, with true, finds the same node as its own guid.
                Assert.Same(node, server.GetObject(nso.ToString(), true));
                // an object does not become a project or a subroot
                Assert.Throws<IllegalDataStructureObjectTypeChangeRequestException>(delegate { device.DataStructureObjectType = DataStructureObjectType.PROJECT; });
                // The refused change leaves the type as it was.
                Assert.Equal(DataStructureObjectType.DEVICE, device.DataStructureObjectType);

                Guid functionalNso = Guid.NewGuid();
                // Adds the same bay to FUNCTIONAL under the root. It keeps its PCMSTRUCTURE
                // parent, and gets a separate NSO guid for this structure.
                server.InsertObject(bay, root, DataStructureType.FUNCTIONAL);
                server.SetNsoGuid(bay.GuidValue, functionalNso, DataStructureType.FUNCTIONAL);
                Assert.Same(root, bay.GetParent(DataStructureType.FUNCTIONAL));

                Reopen(server);
                root = server.GetRoot();
                // References from before the reopen are replaced by fresh lookups through their
                // guids.
                bay = server.GetObject(bay.GuidValue);
                Assert.Equal("Bay 1", TestServer.Captions(root, DataStructureType.PCMSTRUCTURE));
                Assert.Equal("Bay 1", TestServer.Captions(root, DataStructureType.FUNCTIONAL));
                Assert.Equal("Subnetworks", TestServer.Captions(root, DataStructureType.COMMUNICATION));
                Assert.Equal("Q0", TestServer.Captions(bay, DataStructureType.PCMSTRUCTURE));
                // After reopening, the node is found by guid and still has Q0 as its PCMSTRUCTURE
                // parent.
                Assert.Equal("Q0", server.GetObject(node.GuidValue).GetParent(DataStructureType.PCMSTRUCTURE).GetPropertyValue("Caption"));
                Assert.Equal(functionalNso, server.GetNsoGuid(bay.GuidValue, DataStructureType.FUNCTIONAL));
                Assert.Equal("XCBR1", server.GetObject(nso.ToString(), true).GetPropertyValue("Caption"));
                // One pre and post pair for each created object, in creation order and including
                // the subroot, then one pair for the insert. SetNsoGuid and the reopen add none of
                // these events.
                Assert.Equal(new string[] { "create pre SUBROOT", "create post Subnetworks", "create pre BAY", "create post Bay 1", "create pre DEVICE", "create post Q0", "create pre LN", "create post XCBR1", "insert pre FUNCTIONAL", "insert post FUNCTIONAL" }, events.ToArray());
                server.CloseProject();
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void KeepsPropertyTablesAndValuesAfterReopening()
        {
            ProjectDataServer server = OpenNew("PROPERTIES");
            try
            {
                IDataStructureObject root = server.GetRoot();
                // The root takes properties like any other object. Values in General are read
                // below with the getter that names no table.
                root.CreatePropertySpec(new PropertySpec("Customer", typeof(string)), "General", "Grid Co");
                // The device is created without a caption; Caption is added here as a plain
                // General property.
                IDataStructureObject device = server.CreateObject(DataStructureType.PCMSTRUCTURE, DataStructureObjectType.DEVICE, root);
                device.CreatePropertySpec(new PropertySpec("Caption", typeof(string)), "General", "Q0");
                device.CreatePropertySpec(new PropertySpec("Rating", typeof(int)), "General", 630);
                device.CreatePropertyTable("Protection");
                device.CreatePropertySpec(new PropertySpec("Pickup", typeof(double)), "Protection", 1.2);
                // Pickup changes from 1.2 to 1.5 after its spec is made, so the reopened value
                // must be 1.5 and not the initial one.
                device.SetPropertyValue("Pickup", "Protection", 1.5);
                device.SetPropertyValue("Caption", "Q0 feeder");
                // A table that is created and then deleted before the reopen must not show up in
                // GetPropertyTableNames.
                device.CreatePropertyTable("Spare");
                device.DeletePropertyTable("Spare");

                Reopen(server);
                device = server.GetObject(device.GuidValue);
                Assert.Equal("Grid Co", server.GetRoot().GetPropertyValue("Customer"));
                // The values are compared as boxed objects, so Rating must come back as an int and
                // not as another numeric type.
                Assert.Equal(630, device.GetPropertyValue("Rating"));
                Assert.Equal(1.5, device.GetPropertyValue("Pickup", "Protection"));
                Assert.Equal("Q0 feeder", device.GetPropertyValue("Caption"));
                // Tables come back in the order they were created, General first.
                Assert.Equal(new string[] { "General", "Protection" }, device.GetPropertyTableNames());
                Assert.False(device.HasPropertyTable("Spare"));
                server.CloseProject();
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void MovesCopiesAndDeletesObjects()
        {
            ProjectDataServer server = OpenNew("EDITS");
            List<string> events = new List<string>();
            // The deletion and removal handlers take only their event args, with no sender.
            server.ObjectMovedPreEvent += delegate(object sender, MoveObjectPreEventArgs e) { events.Add("move pre " + e.Caption); };
            server.ObjectMovedPostEvent += delegate(object sender, MoveObjectPostEventArgs e) { events.Add("move post " + e.Caption); };
            server.CopyObjectPreEvent += delegate(object sender, CopyObjectPreEventArgs e) { events.Add("copy pre " + e.Caption); };
            server.CopyObjectPostEvent += delegate(object sender, CopyObjectPostEventArgs e) { events.Add("copy post " + e.Caption); };
            server.ObjectDeletedPreEvent += delegate(ObjectDeletedPreEventArgs e) { events.Add("delete pre " + e.Caption); };
            server.ObjectDeletedPostEvent += delegate(ObjectDeletedPostEventArgs e) { events.Add("delete post"); };
            server.ObjectRemovedFromStructure += delegate(ObjectRemovedFromStructureEventArgs e) { events.Add("removed " + e.DataStructureType); };
            try
            {
                IDataStructureObject root = server.GetRoot();
                IDataStructureObject bay1 = TestServer.Create(server, DataStructureObjectType.BAY, root, "Bay 1");
                IDataStructureObject bay2 = TestServer.Create(server, DataStructureObjectType.BAY, root, "Bay 2");
                IDataStructureObject a = TestServer.Create(server, DataStructureObjectType.DEVICE, bay1, "A");
                IDataStructureObject b = TestServer.Create(server, DataStructureObjectType.DEVICE, bay1, "B");
                IDataStructureObject c = TestServer.Create(server, DataStructureObjectType.DEVICE, bay1, "C");

                // With true, C is placed before A, so A,B,C becomes C,A,B. This reordering adds
                // nothing to the events, which begin with B's move.
                server.MoveObjectWithinSiblings(c, a, DataStructureType.PCMSTRUCTURE, true);
                Assert.Equal("C,A,B", TestServer.Captions(bay1, DataStructureType.PCMSTRUCTURE));
                // B leaves Bay 1 for the root, so Bay 1 keeps C,A.
                server.MoveObject(b, root, DataStructureType.PCMSTRUCTURE);
                Assert.Same(root, b.GetParent(DataStructureType.PCMSTRUCTURE));
                // The copy of Bay 1 goes under Bay 2 with the two children still left, in the same
                // order C,A.
                IDataStructureObject copy = server.CopyObject(bay1, bay2, DataStructureType.PCMSTRUCTURE);
                Assert.Equal("C,A", TestServer.Captions(copy, DataStructureType.PCMSTRUCTURE));
                // Deleting the original A leaves the copy's A in place, as the reopened copy
                // shows.
                server.DeleteObject(a);
                // The copy raises a pair for Bay 1 and then one for each child: A comes before C,
                // although the copy lists C first. The deletion raises the removal from
                // PCMSTRUCTURE between its pre and post events.
                Assert.Equal(new string[] { "move pre B", "move post B", "copy pre Bay 1", "copy post Bay 1", "copy pre A", "copy post A", "copy pre C", "copy post C", "delete pre A", "removed PCMSTRUCTURE", "delete post" }, events.ToArray());

                Reopen(server);
                // Bay 1 now holds only C.
                Assert.Equal("C", TestServer.Captions(server.GetObject(bay1.GuidValue), DataStructureType.PCMSTRUCTURE));
                Assert.Equal("Bay 1", TestServer.Captions(server.GetObject(bay2.GuidValue), DataStructureType.PCMSTRUCTURE));
                // The root's order after the move is not fixed by these steps, so the captions are
                // sorted before they are compared.
                string[] moved = TestServer.Captions(server.GetRoot(), DataStructureType.PCMSTRUCTURE).Split(',');
                Array.Sort(moved);
                Assert.Equal(new string[] { "B", "Bay 1", "Bay 2" }, moved);
                Assert.Equal("C,A", TestServer.Captions(server.GetObject(copy.GuidValue), DataStructureType.PCMSTRUCTURE));
                server.CloseProject();
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void CountsChildrenByTheLineageOfTheSubtree()
        {
            ProjectDataServer server = OpenNew("LINEAGE");
            try
            {
                IDataStructureObject root = server.GetRoot();
                IDataStructureObject bay1 = TestServer.Create(server, DataStructureObjectType.BAY, root, "Bay 1");
                IDataStructureObject bay2 = TestServer.Create(server, DataStructureObjectType.BAY, root, "Bay 2");
                IDataStructureObject first = null;
                // Eleven devices go under Bay 1; the first of them, D0, also gets a subdevice.
                for (int i = 0; i < 11; i++)
                {
                    IDataStructureObject device = TestServer.Create(server, DataStructureObjectType.DEVICE, bay1, "D" + i);
                    if (first == null)
                        first = device;
                }
                TestServer.Create(server, DataStructureObjectType.SUBDEVICE, first, "S");
                TestServer.Create(server, DataStructureObjectType.DEVICE, bay2, "E");
                // GetChildCount counts the whole subtree: the 11 devices plus S give 12, while D0
                // counts only S.
                Assert.Equal(12, bay1.GetChildCount(DataStructureType.PCMSTRUCTURE));
                Assert.Equal(1, first.GetChildCount(DataStructureType.PCMSTRUCTURE));

                server.MoveObject(first, bay2, DataStructureType.PCMSTRUCTURE);
                // Moving D0 takes S with it. Bay 1 keeps 10, Bay 2 holds E, D0 and S (3), and the
                // root counts both bays plus 10 and 3, which is 15.
                Assert.Equal(10, bay1.GetChildCount(DataStructureType.PCMSTRUCTURE));
                Assert.Equal(3, bay2.GetChildCount(DataStructureType.PCMSTRUCTURE));
                Assert.Equal(15, root.GetChildCount(DataStructureType.PCMSTRUCTURE));
                server.CloseProject();
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void KeepsAnIedAndItsChildrenInAPartitionOfItsOwn()
        {
            ProjectDataServer server = OpenNew("PARTITIONS");
            try
            {
                IDataStructureObject root = server.GetRoot();
                IDataStructureObject bay1 = TestServer.Create(server, DataStructureObjectType.BAY, root, "Bay 1");
                IDataStructureObject bay2 = TestServer.Create(server, DataStructureObjectType.BAY, root, "Bay 2");
                IDataStructureObject ied = TestServer.Create(server, DataStructureObjectType.IED, bay1, "IED 1");
                IDataStructureObject node = TestServer.Create(server, DataStructureObjectType.LN, ied, "LLN0");
                TestServer.Create(server, DataStructureObjectType.LN, ied, "XCBR1");
                // Owner is empty outside an IED. An IED owns itself and its LNs carry its guid, so
                // an IED's subtree forms one partition.
                Assert.Equal("", ((DataStructureObject)bay1).Owner);
                Assert.Equal(ied.GuidValue, ((DataStructureObject)ied).Owner);
                Assert.Equal(ied.GuidValue, ((DataStructureObject)node).Owner);

                IDataStructureObject copy = server.CopyObject(ied, bay2, DataStructureType.PCMSTRUCTURE);
                // The copy is a partition of its own, owned by its new guid and not by the
                // original IED.
                Assert.Equal(copy.GuidValue, ((DataStructureObject)copy).Owner);

                Reopen(server);
                Assert.Equal("IED 1", server.GetObject(node.GuidValue).GetParent(DataStructureType.PCMSTRUCTURE).GetPropertyValue("Caption"));
                Assert.Equal("LLN0,XCBR1", TestServer.Captions(server.GetObject(copy.GuidValue), DataStructureType.PCMSTRUCTURE));
                // Bay 2 counts the copied IED and its two LNs.
                Assert.Equal(3, server.GetObject(bay2.GuidValue).GetChildCount(DataStructureType.PCMSTRUCTURE));
                // Deleting the copy takes its LNs with it, while the original IED keeps its
                // children, as the second reopen checks.
                server.DeleteObject(server.GetObject(copy.GuidValue));

                Reopen(server);
                Assert.Equal("", TestServer.Captions(server.GetObject(bay2.GuidValue), DataStructureType.PCMSTRUCTURE));
                Assert.Equal("LLN0,XCBR1", TestServer.Captions(server.GetObject(ied.GuidValue), DataStructureType.PCMSTRUCTURE));
                server.CloseProject();
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void CommitsChangedValuesOnTheTransactionThreadWithoutClosing()
        {
            ProjectDataServer server = OpenNew("COMMIT");
            // Null until Start returns, so the finally disposes it only when it was started.
            ProjectDataServer reader = null;
            bool committed = false;
            // Raised on the writing server; its project is never closed before the asserts.
            server.TransactionCommited += delegate { committed = true; };
            try
            {
                // A second server on the same instance acts as another client; it opens the
                // project only while polling.
                reader = TestServer.Start("COMMIT");
                IDataStructureObject device = TestServer.Create(server, DataStructureObjectType.DEVICE, server.GetRoot(), "Q0");
                device.CreatePropertySpec(new PropertySpec("Rating", typeof(int)), "General", 100);
                // The writer's project stays open, so the reader sees each value only once it has
                // been committed.
                Assert.Equal(100, ReadWhenCommitted(reader, device.GuidValue, 100));
                device.SetPropertyValue("Rating", 200);
                Assert.Equal(200, ReadWhenCommitted(reader, device.GuidValue, 200));
                // By this point at least one commit has been reported to the writer.
                Assert.True(committed);
                server.CloseProject();
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
                server.Dispose();
            }
        }

        /// <summary>Reads the value as a second client sees it, waiting up to 15 s for it to change.</summary>
        private static object ReadWhenCommitted(ProjectDataServer reader, string guid, object expected)
        {
            // The value starts as null, so the loop runs at least once whatever value is expected.
            object value = null;
            // At most 30 tries 500 ms apart, 15 s in all, stopping as soon as the expected value
            // is read.
            for (int i = 0; i < 30 && !expected.Equals(value); i++)
            {
                Thread.Sleep(500);
                // Each try opens the project anew and closes it again after reading.
                reader.OpenProject(TestServer.Local(reader), "COMMIT", false);
                IDataStructureObject device = reader.GetObject(guid);
                // Before the first commit the property may not exist yet; that reads as null and
                // keeps the loop going.
                value = device.HasProperty("Rating") ? device.GetPropertyValue("Rating") : null;
                reader.CloseProject();
            }
            // The last value read is returned even if it never matched, so the caller's assertion
            // shows what was seen.
            return value;
        }
    }
}
