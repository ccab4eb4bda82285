/*
 * Exercises the project lifecycle of ProjectDataServer against a local SQL Server instance:
 * create, list, open, close, delete, rename, export, import, copy, server discovery and error
 * reporting. Each test starts its own server through TestServer.Start under its own instance name.
 * It disposes the server in a finally block, so the instance is released even when an assertion
 * fails. Event handlers append pre and post notifications to a list, and the final assertion
 * compares the whole sequence, which checks both that each event fired and that it fired in order.
 * TestServer.Local supplies the server name that every data call takes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Events;
using DRAVEVIO.PCM.Data.Exceptions;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Data.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void CreatesListsOpensClosesAndDeletesAProject()
        {
            ProjectDataServer server = TestServer.Start("PROJECTS");
            List<string> events = new List<string>();
            // Create and close handlers take a sender and the event args, while open handlers take
            // only the args, so the delegate signatures differ per event.
            server.CreateProjectPreEvent += delegate(object sender, ProjectCreatedPreEventArgs e) { events.Add("create pre " + e.ProjectName); };
            server.CreateProjectPostEvent += delegate(object sender, ProjectCreatedPostEventArgs e) { events.Add("create post " + e.ProjectName); };
            server.OpenProjectPreEvent += delegate(ProjectOpenedPreEventArgs e) { events.Add("open pre " + e.ProjectName); };
            server.OpenProjectPostEvent += delegate(ProjectOpenedPostEventArgs e) { events.Add("open post " + e.ProjectName); };
            server.CloseProjectPreEvent += delegate(object sender, ProjectClosedPreEventArgs e) { events.Add("close pre " + e.ProjectName); };
            server.CloseProjectPostEvent += delegate(object sender, ProjectClosedPostEventArgs e) { events.Add("close post " + e.ProjectName); };
            try
            {
                string sql = TestServer.Local(server);
                server.CreateProject(sql, "Alpha");
                Assert.Contains("Alpha", server.GetProjects(sql));
                Assert.True(server.ProjectExists(sql, "Alpha"));
                Assert.False(server.ProjectExists(sql, "Beta"));
                // The project version equals the ProductVersion that TestServer.Start gives the
                // server, 2.4.1, so a new project carries the product's version.
                Assert.Equal(new Version(2, 4, 1), server.GetProjectVersion(sql, "Alpha"));
                // A second CreateProject with the same name must fail; any exception type passes,
                // and only the message text is checked.
                Assert.Contains("already exists", Assert.ThrowsAny<Exception>(delegate { server.CreateProject(sql, "Alpha"); }).Message);

                server.OpenProject(sql, "Alpha", false);
                Assert.True(server.IsProjectOpen);
                // The selected database is reported by its bare project name, even though the
                // database files carry the prefix given in TestServer.Start, as the PCM$Kept.mdf
                // file in the last test shows.
                Assert.Equal("Alpha", server.SelectedProjectDataBase);
                Assert.Equal(new Version(2, 4, 1), server.CurrentProjectVersion);
                // The root object of an open project has the type PROJECT.
                Assert.Equal(DataStructureObjectType.PROJECT, server.GetRoot().DataStructureObjectType);
                server.CloseProject();
                Assert.False(server.IsProjectOpen);

                // The delete runs after CloseProject, and no delete events are subscribed, so the
                // recorded list ends with the close post entry.
                server.DeleteProject(sql, "Alpha");
                Assert.DoesNotContain("Alpha", server.GetProjects(sql));
                // There are exactly six entries, so the rejected duplicate create raised no create
                // events, and listing, existence and version queries raised none either.
                Assert.Equal(new string[] { "create pre Alpha", "create post Alpha", "open pre Alpha", "open post Alpha", "close pre Alpha", "close post Alpha" }, events.ToArray());
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void RenamesExportsImportsAndCopiesAProject()
        {
            ProjectDataServer server = TestServer.Start("ARCHIVES");
            List<string> events = new List<string>();
            // The pre handler reads only NewName, while the post handler reads both names, which
            // gives entries such as "rename post Plant>Station".
            server.ProjectRenamedPreEvent += delegate(ProjectRenamedPreEventArgs e) { events.Add("rename pre " + e.NewName); };
            server.ProjectRenamedPostEvent += delegate(ProjectRenamedPostEventArgs e) { events.Add("rename post " + e.ProjectName + ">" + e.NewName); };
            // Only the extension of the source location is recorded: ".zip" for the archive
            // import, and an empty string for the copy below, whose source has no extension.
            server.ImportProjectPreEvent += delegate(ProjectImportPreEventArgs e) { events.Add("import pre " + Path.GetExtension(e.SourceLocation)); };
            server.ImportProjectPostEvent += delegate(ProjectImportPostEventArgs e) { events.Add("import post " + e.ProjectName); };
            try
            {
                string sql = TestServer.Local(server);
                server.CreateProject(sql, "Plant");
                server.OpenProject(sql, "Plant", false);
                // Builds a bay "Bay 1" under the root and a device "Q0" under the bay, so the
                // checks at the end can tell that the object tree survived the rename, export,
                // import and copy.
                TestServer.Create(server, DataStructureObjectType.DEVICE, TestServer.Create(server, DataStructureObjectType.BAY, server.GetRoot(), "Bay 1"), "Q0");
                server.CloseProject();

                // on a new instance xp_cmdshell is off: the rename turns it on (error 15281) and goes on
                server.RenameProject(sql, "Plant", "Station");
                // Equality rather than Contains: the instance holds only this project, so the old
                // name "Plant" must be gone.
                Assert.Equal(new string[] { "Station" }, server.GetProjects(sql));

                string folder = Path.Combine(TestServer.Root, "export-" + Guid.NewGuid().ToString("N"));
                // ExportProject returns the folder it wrote to, which here is the one passed in.
                Assert.Equal(folder, server.ExportProject(folder, sql, "Station"));
                string archive = folder + ".zip";
                // Zips the export folder without recursion and without a file filter;
                // GetFileInformation and ImportProject then read the archive, and the product id
                // and version they report come from the configuration set in TestServer.Start.
                new FastZip().CreateZip(archive, folder, false, null);
                FileInformation information = server.GetFileInformation(archive);
                Assert.Equal(new Version(2, 4, 1), information.ProductVersion);
                Assert.Equal("TESTS", information.ProductId);
                Assert.Equal(ExportType.Project, information.ExportFileType);

                // Importing while "Station" exists yields the next suffixed name, "Station(2)";
                // the copy then finds both names taken and returns "Station(3)".
                Assert.Equal("Station(2)", server.ImportProject(archive, sql));
                Assert.Equal("Station(3)", server.CopyProject(sql, sql, "Station", null, null));
                foreach (string project in new string[] { "Station", "Station(2)", "Station(3)" })
                {
                    server.OpenProject(sql, project, false);
                    // Takes the first child of the root in the PCMSTRUCTURE tree, which is the
                    // only child created and so must be the bay.
                    IDataStructureObject bay = (IDataStructureObject)server.GetRoot().GetAllNodesOnObject(DataStructureType.PCMSTRUCTURE)[0];
                    Assert.Equal("Bay 1", bay.GetPropertyValue("Caption"));
                    // Captions joins the children's captions with commas, so a single device gives
                    // just "Q0".
                    Assert.Equal("Q0", TestServer.Captions(bay, DataStructureType.PCMSTRUCTURE));
                    server.CloseProject();
                }
                // The copy also raises the import events, as its "import pre " and "import post
                // Station(3)" entries show, while the export raises no subscribed event.
                Assert.Equal(new string[] { "rename pre Station", "rename post Plant>Station", "import pre .zip", "import post Station(2)", "import pre ", "import post Station(3)" }, events.ToArray());
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void AFailedImportFromAFolderKeepsTheFolder()
        {
            ProjectDataServer server = TestServer.Start("IMPORTS");
            // an export of the older form, whose tables SQL Server's bcp.exe reads in: this machine has none
            string folder = Path.Combine(TestServer.Root, "legacy-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The folder gets two files: an ini file naming the database "Legacy" with export file
            // version 1.0, and an empty table file. The count after the import relies on there
            // being two.
            File.WriteAllLines(Path.Combine(folder, "ProjectExport.ini"), new string[] { "[GENERAL]", "DataBaseName=Legacy", "Export_file_version=1.0" });
            File.WriteAllText(Path.Combine(folder, "DataTable$Objects.txt"), "");
            try
            {
                string sql = TestServer.Local(server);
                // The import must fail; any exception type passes.
                Assert.ThrowsAny<Exception>(delegate { server.ImportProject(folder, sql); });
                // The folder still holds the same two files, so the failed import neither removed
                // the folder's contents nor left files behind in it.
                Assert.Equal(2, Directory.GetFiles(folder).Length);
                // No partial database named after the ini entry remains on the server.
                Assert.DoesNotContain("Legacy", server.GetProjects(sql));
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void ListsTheServersOfThisMachine()
        {
            ProjectDataServer server = TestServer.Start("SERVERS");
            try
            {
                // The expected name is the machine name, a backslash and the instance, which is
                // the same form TestServer.Local returns.
                string local = Environment.MachineName + "\\SERVERS";
                // Before any refresh, the local list holds exactly this instance.
                Assert.Equal(new string[] { local }, server.GetDataBaseServers(NetWorkScope.LOCAL));
                Assert.True(server.CheckDataBaseConnection(local));

                // After the refresh, the lists may hold other servers too, so the following checks
                // use Contains.
                server.RefreshServerLists();
                Assert.Contains(local, server.GetDataBaseServers(NetWorkScope.LOCAL));
                Assert.Contains(local, server.GetDataBaseServers(NetWorkScope.BOTH));
                // A server on this machine is not listed in the network scope.
                Assert.DoesNotContain(local, server.GetDataBaseServers(NetWorkScope.NETWORK));
                // Passing the instance name as the second argument narrows the local list back to
                // exactly this server.
                Assert.Equal(new string[] { local }, server.GetDataBaseServers(NetWorkScope.LOCAL, new string[] { "SERVERS" }));
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void ReportsAMissingProjectAndAServerElsewhere()
        {
            ProjectDataServer server = TestServer.Start("ERRORS");
            try
            {
                // 4060: the server has no such database
                Assert.Throws<DataBaseNotFoundException>(delegate { server.OpenProject(TestServer.Local(server), "Missing", false); });
                // A failed open leaves no project open.
                Assert.False(server.IsProjectOpen);

                // -1: no connection to a server that is not on this machine
                Assert.Equal(-1, Assert.Throws<DataBaseException>(delegate { server.GetProjects("elsewhere\\ERRORS"); }).Number);
                // For the same unreachable server, CheckDataBaseConnection returns false instead
                // of throwing.
                Assert.False(server.CheckDataBaseConnection("elsewhere\\ERRORS"));
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void ListsADatabaseFileLeftDetachedOnTheServerOnce()
        {
            // Creates and exports a project, then disposes the server so that a fresh server can
            // be started on the same instance afterwards.
            ProjectDataServer server = TestServer.Start("GHOSTS");
            string sql = TestServer.Local(server);
            string folder = Path.Combine(TestServer.Root, "export-" + Guid.NewGuid().ToString("N"));
            try
            {
                server.CreateProject(sql, "Kept");
                server.ExportProject(folder, sql, "Kept");
            }
            finally
            {
                server.Dispose();
            }
            // Copies the exported data and log files into the instance's data folder under the
            // name "Found", keeping the prefix and the "_log" naming. The server has never
            // attached this database.
            File.Copy(Path.Combine(folder, "PCM$Kept.mdf"), Path.Combine(TestServer.DataFolder("GHOSTS"), "PCM$Found.mdf"));
            File.Copy(Path.Combine(folder, "PCM$Kept_log.ldf"), Path.Combine(TestServer.DataFolder("GHOSTS"), "PCM$Found_log.ldf"));

            server = TestServer.Start("GHOSTS");
            try
            {
                // the data server looks for such files only when it runs with administrator rights (as root on Mono)
                if (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
                {
                    // An ordered list in which the detached file appears exactly once, as "Found",
                    // beside "Kept".
                    Assert.Equal(new string[] { "Found", "Kept" }, server.GetProjects(sql));
                    // The found database also opens as a normal project with a PROJECT root.
                    server.OpenProject(sql, "Found", false);
                    Assert.Equal(DataStructureObjectType.PROJECT, server.GetRoot().DataStructureObjectType);
                    server.CloseProject();
                }
                else
                {
                    // Without administrator rights the detached file is not listed, and only the
                    // created project appears.
                    Assert.Equal(new string[] { "Kept" }, server.GetProjects(sql));
                }
            }
            finally
            {
                server.Dispose();
            }
        }
    }
}
