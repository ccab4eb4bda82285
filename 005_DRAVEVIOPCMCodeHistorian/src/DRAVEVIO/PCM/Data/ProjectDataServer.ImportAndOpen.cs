/*
 * Imports an exported project into a new database on a target server, opens a project, and checks
 * whether a project name exists. ImportProject unpacks an archive or reads a folder, reads the ini
 * file, then either attaches .mdf/.ldf files for a 2.0 export or creates a database, builds its
 * tables and procedures and loads each table file with bcp.exe. It then replaces the imported root
 * object with a new one. The shared proceedImport and silentMode fields gate each stage and every
 * status and pre/post event. OpenProject needs no open project, resets state, starts the keepalive
 * timer and loads all objects.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using Microsoft.Win32;
using System.Resources;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;

using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.Helpers;
using DRAVEVIO.PCM.Data.Exceptions;
using DRAVEVIO.PCM.Data.Events;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.DataService.Projects;
using ICSharpCode.SharpZipLib.Zip;

using SqlCommandBuilder = DRAVEVIO.PCM.Data.Helpers.SqlCommandBuilder;

namespace DRAVEVIO.PCM.Data
{
    public partial class ProjectDataServer : IProjectDataServer, IDisposable, IProjectManagement
    {
        #region -> methods

        /// <summary>
        /// Returns the imported project's name without the prefix. sourceLocation counts as an
        /// archive when it has a file extension and as an already extracted folder otherwise. The
        /// returned name can differ from the name stored in the export, because
        /// identifyValidProjectName picks the name actually used on targetServer.
        /// </summary>
        public string ImportProject(string sourceLocation, string targetServer)
        {
            #region variables

            // Table names taken from the exported text files; each one is bulk-loaded later by its
            // own bcp.exe run.
            List<string> tables = new List<string>();
            // Suffixes of tables whose names begin with Objects; each suffix drives the creation
            // of one group of tables, structure tables and procedures.
            List<string> linksTables = new List<string>();
            string dbversion = null;
            string productVersion = null;
            // Export file version from the ini file; it stays null when that line is missing,
            // which selects the create-and-load path below.
            System.Version projectVersion = null;
            // Set when the ini file has a CHARACTER_FORMAT line; it chooses the bcp data format
            // switches for every table.
            bool characterFormat = false;
            bool isArchive = false;

            // Holds temporary imported files
            List<string> targetFiles = new List<string>();

            #endregion

            // Any extension, such as .zip, marks an archive. Cleanup steps guarded by isArchive
            // leave a plain folder in place.
            if (Path.GetExtension(sourceLocation) != "")
            {
                isArchive = true;
            }

            // Pre-event
            if (ImportProjectPreEvent != null && silentMode == false)
            {
                // Each pre-event handler is invoked on its own so a failure can be logged with
                // that handler's target and method; the exception is then rethrown, which stops
                // the import before any folder or database is created.
                foreach (Delegate item in ImportProjectPreEvent.GetInvocationList())
                {
                    try
                    {
                        item.DynamicInvoke(new object[] { new ProjectImportPreEventArgs(sourceLocation, targetServer) });
                    }
                    catch (Exception ex)
                    {
                        // DynamicInvoke wraps a handler's exception in a
                        // TargetInvocationException, so ex.Message here is the wrapper's text.
                        generateGeneralMessage(
                            "Import project pre-event error: " + item.Target + "." + item.Method.ToString() + ". Message: " + ex.Message,
                            MessageCategory.Error);
                        throw;
                    }
                }
            }
            // Sleep(0) gives up the rest of the current time slice to other ready threads.
            Thread.Sleep(0);



            if (ExportImportStatusChanged != null && silentMode == false)
            {
                // Status events carry resource strings for the general step, the detail and a file
                // or table name; every status call in this method is skipped in silent mode.
                ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORT_General_Prepare"), null, resourceManager.GetString("IMPORTEXPORT_Initializing"), null, " "));
            }

            // Reset to true for each import. Every later stage checks it again and, when it is
            // false, runs a cleanup and cancel-status branch instead of its work.
            proceedImport = true;

            string sourceDir = null;


            if (isArchive == true)
            {
                // Archives are extracted into a new GUID-named folder under serverDirectory, so
                // two imports do not share a working folder.
                sourceDir = Path.Combine(serverDirectory, Guid.NewGuid().ToString());
            }
            else
            {
                sourceDir = sourceLocation;
            }

            // Statements for the new database, collected first and then run together in one call.
            List<SqlCommand> targetStatements = new List<SqlCommand>();
            string validatedProjectName = null;
            string projectName = null;
            // Structure names from the ini file; each one adds five statements for every link
            // suffix.
            ArrayList supportedStructures = new ArrayList();

            if (proceedImport == true)
            {
                try
                {
                    #region -> extracting

                    if (ExportImportStatusChanged != null && silentMode == false)
                    {
                        ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORT_General_extract"), null, resourceManager.GetString("IMPORT_Details_CreateTempFolder"), null, resourceManager.GetString("IMPORTEXPORT_FilePrefix") + sourceDir));
                    }

                    // For a folder import this only creates the folder when the given path does
                    // not exist yet.
                    if (!Directory.Exists(sourceDir))
                    {
                        try
                        {
                            Directory.CreateDirectory(sourceDir);
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }

                    if (ExportImportStatusChanged != null && silentMode == false)
                    {
                        ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORT_General_extract"), null, resourceManager.GetString("IMPORTEXPORT_Initializing"), "", " "));
                    }

                    if (isArchive == true)
                    {
                        // Entries are read one after another; after GetNextEntry, Read returns the
                        // bytes of that entry until it reports 0 at its end.
                        ZipInputStream s = new ZipInputStream(File.OpenRead(sourceLocation));

                        ZipEntry entry;
                        // The extraction root with exactly one trailing separator, so the prefix
                        // test below cannot match a sibling folder whose name merely begins with
                        // the same text.
                        string sourceRoot = Path.GetFullPath(sourceDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        while ((entry = s.GetNextEntry()) != null)
                        {

                            string fileName = Path.GetFullPath(Path.Combine(sourceDir, entry.Name));

                            if (!fileName.StartsWith(sourceRoot, StringComparison.OrdinalIgnoreCase))
                            {
                                // Thrown before the file is created; the outer catch then runs its
                                // cleanup before rethrowing.
                                throw new Exception("Import project failed. The archive contains an invalid entry name: " + entry.Name);
                            }

                            FileStream streamWriter = null;

                            try
                            {
                                // Entries inside subfolders need their folders created first,
                                // because File.Create does not create missing folders.
                                string directoryName = Path.GetDirectoryName(fileName);

                                // create directory
                                if (Directory.Exists(directoryName) == false)
                                {
                                    Directory.CreateDirectory(directoryName);
                                }

                                streamWriter = File.Create(fileName);
                                // Copies the entry in 2048-byte chunks until Read reports 0 bytes.
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                            finally
                            {
                                // Closing in finally releases the output file even when a write
                                // fails.
                                if (streamWriter != null)
                                {
                                    streamWriter.Close();
                                }
                            }
                        }

                        s.Close();
                    }


                    // Only the top level of sourceDir is scanned; files in subfolders are not
                    // picked up as tables.
                    foreach (string TEName in Directory.GetFiles(sourceDir))
                    {
                        string txtFile = Path.GetFileName(TEName);

                        if (txtFile.Contains(ImportExportConstants.TableNameConstants.TABLEPREFIX))
                        {
                            // The extension length is cut from the end and the prefix length from
                            // the start, so the name must begin with the prefix and end with the
                            // extension. Example: prefix + ObjectsMain + extension yields
                            // ObjectsMain, which also puts Main into linksTables.
                            string TableName = txtFile.Remove(txtFile.Length - ImportExportConstants.TableNameConstants.TXTEXTENSION.Length, ImportExportConstants.TableNameConstants.TXTEXTENSION.Length).Remove(0, ImportExportConstants.TableNameConstants.TABLEPREFIX.Length);
                            tables.Add(TableName);
                            // StartsWith here is case-sensitive, so only names beginning with
                            // Objects in exactly that casing become link suffixes.
                            if (TableName.StartsWith("Objects"))
                            {
                                linksTables.Add(TableName.Remove(0, "Objects".Length));
                            }
                        }
                    }
                    #endregion

                    #region -> gathering info

                    if (ExportImportStatusChanged != null && silentMode == false)
                    {
                        ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORTEXPORT_Analyzing"), null, resourceManager.GetString("IMPORTEXPORT_GatherInfo"), null, " "));
                    }

                    if (proceedImport == true)
                    {
                        try
                        {
                            // The ini file must lie in the top folder; if it is missing or
                            // unreadable, the catch removes an extracted archive folder and
                            // rethrows.
                            using (StreamReader textreader = new StreamReader(Path.Combine(sourceDir, INIFILENAME)))
                            {
                                while (true)
                                {
                                    string textReaderLine = textreader.ReadLine();

                                    if (textReaderLine == null)
                                    {
                                        break;
                                    }

                                    // Values are the text after the first '='; when a key appears
                                    // on several lines, the last one wins.
                                    if (textReaderLine.StartsWith(ImportExportConstants.IniFileConstants.GeneralItems.DATABASENAME))
                                    {
                                        projectName = textReaderLine.Substring(textReaderLine.IndexOf("=") + 1);
                                        if (projectName == null)
                                            throw new Exception("Import project failed. The archive contains no valid project name.");
                                    }
                                    if (textReaderLine.StartsWith(ImportExportConstants.IniFileConstants.SupportedStructuresItems.STRUCTUREKEY))
                                    {
                                        // Structure lines keep the text after the key without
                                        // splitting on '=', and each line adds one entry,
                                        // duplicates included.
                                        supportedStructures.Add(textReaderLine.Substring(ImportExportConstants.IniFileConstants.SupportedStructuresItems.STRUCTUREKEY.Length));
                                    }
                                    if (textReaderLine.StartsWith(ImportExportConstants.IniFileConstants.GeneralItems.DB_VERSION))
                                    {
                                        dbversion = textReaderLine.Substring(textReaderLine.IndexOf("=") + 1);
                                    }
                                    if (textReaderLine.StartsWith(ImportExportConstants.IniFileConstants.GeneralItems.PRODUCT_VERSION))
                                    {
                                        productVersion = textReaderLine.Substring(textReaderLine.IndexOf("=") + 1);
                                    }
                                    if (textReaderLine.StartsWith(ImportExportConstants.IniFileConstants.GeneralItems.CHARACTER_FORMAT))
                                    {
                                        characterFormat = true;
                                    }
                                    if (textReaderLine.StartsWith(ImportExportConstants.IniFileConstants.GeneralItems.EXPORTFILE_VERSION))
                                    {
                                        // new Version throws on text it cannot parse, which the
                                        // catch handles like any other read failure.
                                        projectVersion = new Version(textReaderLine.Substring(textReaderLine.IndexOf("=") + 1));
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (isArchive == true)
                            {
                                try
                                {
                                    deleteTemporaryImportFiles(sourceDir);
                                }
                                catch (Exception exp)
                                {
                                    throw;
                                }
                            }
                            throw;
                        }

                        // Asks for the name to use on the target server; it can differ from the
                        // exported name, which is still needed for renaming data files below.
                        validatedProjectName = identifyValidProjectName(projectName, targetServer);

                        // Both names get the prefix when they lack it; the prefixed projectName is
                        // the text the .mdf/.ldf rename searches for.
                        if (validatedProjectName.StartsWith(this.Prefix) == false)
                        {
                            validatedProjectName = this.Prefix + validatedProjectName;
                        }

                        if (projectName.StartsWith(this.Prefix) == false)
                        {
                            projectName = this.Prefix + projectName;
                        }
                    }
                    else
                    {
                        deleteTemporaryImportFiles(sourceDir);
                        if (ExportImportStatusChanged != null && silentMode == false)
                        {
                            ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(IMPORTEXPORTCANCELREADY, null, null, null, " "));
                        }
                    }
                    #endregion

                    #region -> executing

                    // Only an export file version equal to 2.0 takes the attach path. Version
                    // compares every component, so 2.0.0 or 2.1 go to the create-and-load path, as
                    // does a missing version line.
                    if (projectVersion != null && projectVersion == new Version("2.0"))
                    {
                        // IMPORT OF OLD 2.X DATABASE
                        #region -> execution old

                        if (proceedImport == true)
                        {
                            if (ExportImportStatusChanged != null && silentMode == false)
                            {
                                ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORT_General_Importing"), null, resourceManager.GetString("IMPORTEXPORT_ImportDatabase"), null, " "));
                            }

                            // Data and log files are renamed in place, copied to the server's data
                            // folder and then attached under the validated name by one
                            // server-level statement.
                            string[] files = Directory.GetFiles(sourceDir);
                            // The broker reports the target server's data folder; it receives the
                            // copied files and is passed to the attach command.
                            String targetLocationFiles = dataBaseBroker.GetSQLServerDataLocation(targetServer);

                            for (int i = 0; i < files.Length; i++)
                            {
                                if (Path.GetExtension(files[i]).ToLower().Equals(".mdf") || Path.GetExtension(files[i]).ToLower().Equals(".ldf"))
                                {
                                    string newDestination = null;
                                    // The rename replaces the exported name anywhere in the full
                                    // path; for example Proj.mdf becomes Proj2.mdf when
                                    // validatedProjectName is Proj2.
                                    File.Move(files[i], newDestination = files[i].ToString().Replace(projectName, validatedProjectName));
                                    // Recorded before copying, so the error-602 branch below can
                                    // delete files already placed in the server data folder.
                                    targetFiles.Add(Path.Combine(targetLocationFiles, Path.GetFileName(newDestination)));
                                    File.Copy(newDestination, Path.Combine(targetLocationFiles, Path.GetFileName(newDestination)));
                                }
                            }

                            SqlCommand command = SqlCommandBuilder.ATTACHDATAFILES(validatedProjectName, targetLocationFiles);

                            dataBaseBroker.ExecuteServerLevelStatement(command, targetServer);
                        }
                        else
                        {
                            deleteTemporaryImportFiles(sourceDir);
                            if (ExportImportStatusChanged != null && silentMode == false)
                            {
                                ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(IMPORTEXPORTCANCELREADY, null, null, null, " "));
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        if (proceedImport == true)
                        {
                            // CREATE NEW PROJECT
                            #region -> create new project repository

                            try
                            {
                                if (ExportImportStatusChanged != null && silentMode == false)
                                {
                                    ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORT_General_CreateProject"), null, resourceManager.GetString("IMPORT_Details_CreateDB"), null, " "));
                                }

                                // Creates the empty database first; the table and procedure
                                // statements collected below run inside it.
                                SqlCommand command = SqlCommandBuilder.CREATEDATABASE(validatedProjectName, targetServer);

                                dataBaseBroker.ExecuteServerLevelStatement(command, targetServer);
                            }
                            catch (SqlException exception)
                            {
                                throw;
                            }
                            catch (Exception exception)
                            {
                                throw;
                            }
                            #endregion
                        }
                        else
                        {
                            deleteTemporaryImportFiles(sourceDir);
                            if (ExportImportStatusChanged != null && silentMode == false)
                            {
                                ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(IMPORTEXPORTCANCELREADY, null, null, null, " "));
                            }
                        }

                        #region -> generate SQL Commands for the targetServer

                        try
                        {
                            if (proceedImport == true)
                            {
                                if (ExportImportStatusChanged != null && silentMode == false)
                                {
                                    ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORT_General_CreateProject"), null, resourceManager.GetString("IMPORT_Details_CreateTables"), null, " "));
                                }

                                // The signal table is created once; everything after it is
                                // repeated for each link suffix.
                                targetStatements.Add(SqlCommandBuilder.CREATESIGNALTABLE());

                                // List order is execution order: base tables, then five statements
                                // per structure, then three object procedures. With 2 suffixes and
                                // 3 structures that is 1 + 2 × (n + 15 + 3) statements, where n is
                                // the count CREATETABLES returns.
                                foreach (string linkTableName in linksTables)
                                {
                                    targetStatements.AddRange(SqlCommandBuilder.CREATETABLES(linkTableName));

                                    foreach (string structureName in supportedStructures)
                                    {
                                        targetStatements.Add(SqlCommandBuilder.CREATESTRUCTURETABLE(structureName, linkTableName));
                                        targetStatements.Add(SqlCommandBuilder.ALTERSTRUCTURETABLE(structureName, linkTableName));
                                        targetStatements.Add(SqlCommandBuilder.CREATEPROCEDURE_GETLINEAGE(structureName, linkTableName));
                                        targetStatements.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYSTRUCTURE(structureName, linkTableName));
                                        targetStatements.Add(SqlCommandBuilder.CREATEPROCEDURE_GETSTRUCTUREDATA(structureName, linkTableName));
                                    }

                                    targetStatements.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYOBJECTS(linkTableName));
                                    targetStatements.Add(SqlCommandBuilder.CREATEPROCEDURE_COPYPROPERTYTABLES(linkTableName));
                                    targetStatements.Add(SqlCommandBuilder.CREATEPROCEDURE_DELETEOBJECT(linkTableName));
                                }

                                // Versions from the ini file are stored as database properties
                                // only when their lines were present.
                                if (dbversion != null)
                                {
                                    targetStatements.Add(SqlCommandBuilder.STOREDATABASEPROPERTY(DATABASE_VERSION_PROPERTY, dbversion));
                                }

                                if (productVersion != null)
                                {
                                    targetStatements.Add(SqlCommandBuilder.STOREDATABASEPROPERTY(PRODUCT_VERSION_PROPERTY, productVersion));
                                }
                            }
                            else
                            {
                                // Cancelled at this point: the database created above is deleted
                                // along with an extracted archive folder.
                                DeleteProject(targetServer, validatedProjectName);

                                if (isArchive == true)
                                {
                                    deleteTemporaryImportFiles(sourceDir);
                                }

                                if (ExportImportStatusChanged != null && silentMode == false)
                                {
                                    ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(IMPORTEXPORTCANCELREADY, null, null, null, " "));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (isArchive == true)
                            {
                                try
                                {
                                    deleteTemporaryImportFiles(sourceDir);
                                }
                                catch (Exception exp)
                                {
                                    throw;
                                }
                            }
                            throw;
                        }
                        #endregion

                        // All collected statements run against the new database in one call, in
                        // list order.
                        if (proceedImport == true)
                        {
                            // PERFORM PROJECT CREATION (TARGET SERVER)
                            #region -> execute target statements

                            dataBaseBroker.PerformImmediateSqlStatements(targetStatements, targetServer, validatedProjectName);

                            if (ExportImportStatusChanged != null && silentMode == false)
                            {
                                ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORT_General_CreateProject"), null, resourceManager.GetString("IMPORT_Details_Connecting"), null, " "));
                            }
                            #endregion
                        }
                        else
                        {
                            DeleteProject(targetServer, validatedProjectName);

                            if (isArchive == true)
                            {
                                deleteTemporaryImportFiles(sourceDir);
                            }

                            if (ExportImportStatusChanged != null && silentMode == false)
                            {
                                ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(IMPORTEXPORTCANCELREADY, null, null, null, " "));
                            }
                        }

                        // EXECUTING BCP.EXE
                        #region -> execute BCP.EXE

                        Process process = new Process();


                        if (ExportImportStatusChanged != null && silentMode == false)
                        {
                            ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORT_General_Importing"), null, null, null, " "));
                        }

                        // Collects bcp output for every table; only the output of the current run
                        // is checked for errors.
                        ArrayList processResults = new ArrayList();


                        // Each table file is loaded by a separate bcp.exe run; one Process object
                        // is configured again and restarted for every table.
                        foreach (string tableName in tables)
                        {
                            if (proceedImport == true)
                            {
                                string sqlPath = null;

                                #region -> get SQL Server installation directory

                                // Takes the client tools folder from the first of two registry
                                // keys that exists. With neither, sqlPath is empty and the path
                                // below becomes just bcp.exe, looked up relative to the current
                                // directory.
                                RegistryKey localMachine = null;

                                if (Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup") != null)
                                {
                                    localMachine = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup");
                                }
                                else if (Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\100\Tools\ClientSetup") != null)
                                {
                                    localMachine = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\100\Tools\ClientSetup");
                                }


                                // A double quote in the password would end the quoted -P argument
                                // early, so each quote gets a backslash in front; for example ab"c
                                // becomes ab\"c.
                                string configValuePassword = GetPassWord(targetServer);

                                StringBuilder temporaryString = new StringBuilder();

                                for (int interim = 0; interim < configValuePassword.Length; interim++)
                                {
                                    if (configValuePassword[interim] == '\"')
                                    {
                                        temporaryString.Append("\\");
                                    }
                                    temporaryString.Append(configValuePassword[interim]);
                                }

                                configValuePassword = temporaryString.ToString();

                                if (localMachine != null)
                                {
                                    // The registry value is read again for every table; bcp.exe is
                                    // expected in its Binn subfolder.
                                    sqlPath = localMachine.GetValue("SQLPath").ToString() + "\\Binn";
                                }
                                else
                                {
                                    sqlPath = String.Empty;
                                }

                                #endregion

                                string characterFormatAs = null;

                                // The ini CHARACTER_FORMAT flag picks -w; otherwise the -c option
                                // set is used, and the same choice applies to every table.
                                if (characterFormat == true)
                                {
                                    characterFormatAs = " -w";
                                }
                                else
                                {
                                    characterFormatAs = " -c -CAPC";
                                }


                                if (ExportImportStatusChanged != null && silentMode == false)
                                {
                                    // The status names the table and the exact text file about to
                                    // be loaded.
                                    ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORT_General_Importing"), null, resourceManager.GetString("IMPORT_Details_WorkingOnTable"), tableName, resourceManager.GetString("IMPORTEXPORT_FilePrefix") + Path.Combine(sourceDir, ImportExportConstants.TableNameConstants.TABLEPREFIX + tableName + ImportExportConstants.TableNameConstants.TXTEXTENSION)));
                                }

                                string arguments = null;

                                // With a trusted connection the table is named database.dbo.table
                                // and -T is passed; otherwise database..table with -U and -P. In
                                // both cases -q turns on quoted identifiers and -S names the
                                // server.
                                if (TrustedConnection == true)
                                {
                                    arguments = "\"" + validatedProjectName + ".dbo." + tableName + "\" in \"" + Path.Combine(sourceDir, ImportExportConstants.TableNameConstants.TABLEPREFIX + tableName + ImportExportConstants.TableNameConstants.TXTEXTENSION) + "\" " + characterFormatAs + " -T -q -S \"" + targetServer + "\"";
                                }
                                else
                                {
                                    arguments = "\"" + validatedProjectName + ".." + tableName + "\" in \"" + Path.Combine(sourceDir, ImportExportConstants.TableNameConstants.TABLEPREFIX + tableName + ImportExportConstants.TableNameConstants.TXTEXTENSION) + "\" " + characterFormatAs + " -U\"" + username + "\" -P\"" + configValuePassword + "\"" + " -q -S \"" + targetServer + "\"";
                                }

                                string filepath = Path.Combine(sqlPath, "bcp.exe");

                                // Checked for each table, but the first missing bcp.exe ends the
                                // whole import through the outer catch, which deletes the new
                                // project.
                                if (!File.Exists(filepath))
                                {
                                    throw new FileNotFoundException(resourceManager.GetString("MESSAGE_EXCEPTION_BCPNotFound") + "\n" + filepath);
                                }


                                // Settings are overwritten before each Start; UseShellExecute must
                                // be false for standard output to be redirected.
                                process.StartInfo.FileName = filepath;
                                process.StartInfo.RedirectStandardOutput = true;
                                process.StartInfo.CreateNoWindow = true;
                                process.StartInfo.UseShellExecute = false;
                                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                process.StartInfo.Arguments = arguments;
                                process.Start();

                                // Output is read to its end before WaitForExit, so bcp cannot
                                // block on a full output pipe while this thread waits.
                                string bpcProcessResult = process.StandardOutput.ReadToEnd();

                                process.WaitForExit();

                                processResults.Add(bpcProcessResult);

                                // Failure is judged from the output text, not the exit code:
                                // NativeError or Syntax Error in bcp's output counts as a failed
                                // load.
                                if (bpcProcessResult.IndexOf("NativeError") > 0 || bpcProcessResult.IndexOf("Syntax Error") > 0)
                                {
                                    // With a subscriber, the full bcp output goes out as a fatal
                                    // message and the exception carries only the short text;
                                    // without one, the output is put into the exception message.
                                    if (MessageGenerated != null)
                                    {
                                        MessageGenerated(new MessageEventEventArgs(dataServerCaption + ": " + resourceManager.GetString("MESSAGE_EXCEPTION_ImportProcessFailed") + " " + resourceManager.GetString("REASON") + " " + bpcProcessResult, MessageCategory.Fatal));
                                        throw new System.Exception(this.dataServerCaption + ": " + resourceManager.GetString("MESSAGE_EXCEPTION_ImportProcessFailed"));
                                    }
                                    else
                                    {
                                        throw new System.Exception(this.dataServerCaption + ": " + resourceManager.GetString("MESSAGE_EXCEPTION_ImportProcessFailed") + " " + resourceManager.GetString("REASON") + " " + bpcProcessResult);
                                    }

                                }
                            }
                            else
                            {
                                // Cancelled during loading: the new database and the working
                                // folder are removed.
                                DeleteProject(targetServer, validatedProjectName);

                                deleteTemporaryImportFiles(sourceDir);

                                if (ExportImportStatusChanged != null && silentMode == false)
                                {
                                    ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(IMPORTEXPORTCANCELREADY, null, null, null, " "));
                                }
                            }
                        }
                        #endregion

                    }
                    #endregion
                }
                catch (SqlException sqlEx)
                {
                    // Error 602 is turned into the errorCheckSQLServerVersions resource message
                    // after deleting the data files copied to the server and any extracted folder.
                    // Other SQL errors are rethrown from here without that cleanup and without
                    // reaching the catch below.
                    if (sqlEx.Number == 602)
                    {
                        foreach (string serverFile in targetFiles)
                        {
                            System.IO.File.Delete(serverFile);
                        }

                        if (isArchive == true)
                        {
                            deleteTemporaryImportFiles(sourceDir);
                        }
                        throw new Exception(resourceManager.GetString("errorCheckSQLServerVersions"));
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure drops the target database under the validated name, then
                    // removes an extracted archive folder before rethrowing.
                    DeleteProject(targetServer, validatedProjectName);

                    if (isArchive == true)
                    {
                        deleteTemporaryImportFiles(sourceDir);
                    }

                    throw;
                }

            }
            else
            {
                deleteTemporaryImportFiles(sourceDir);

                if (ExportImportStatusChanged != null && silentMode == false)
                {
                    ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(IMPORTEXPORTCANCELREADY, null, null, null, " "));
                }
            }

            // SAVE PROCESS STATUS
            #region -> finalizing

            if (ExportImportStatusChanged != null && silentMode == false)
            {
                ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORTEXPORT_Finalizing"), null, null, null, " "));
            }

            // The extracted files are no longer needed after bcp has loaded them, so the archive
            // folder is removed before the root object is rebuilt.
            if (isArchive == true)
            {
                deleteTemporaryImportFiles(sourceDir);

                if (ExportImportStatusChanged != null && silentMode == false)
                {
                    ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(resourceManager.GetString("IMPORTEXPORT_Finalizing"), resourceManager.GetString("IMPORT_UPDATEDATABASE"), null, null, " "));
                }
            }
            #endregion


            #region -> create root object
            // The root object as imported. A new root with a fresh GUID and the current time
            // replaces it, taking over its attributes, structure membership and caption.
            DataStructureObject unevaluatedRootObject = dataBaseBroker.LoadRootObject(targetServer, validatedProjectName);

            DataStructureObject rootObject = new DataStructureObject();
            rootObject.SetDataStructureObjectType(DataStructureObjectType.PROJECT);
            rootObject.SetGuidValue(Guid.NewGuid().ToString());
            rootObject.SetCreationTime(DateTime.Now);
            rootObject.GenericAttribute = unevaluatedRootObject.GenericAttribute;
            rootObject.inStructures = unevaluatedRootObject.inStructures;
            rootObject.setCaption(unevaluatedRootObject.Caption);
            #endregion

            #region create root object in DB
            List<System.Data.SqlClient.SqlCommand> statementsRootObject = new List<System.Data.SqlClient.SqlCommand>();

            // The batch first stores the new root, then runs the command built from both the old
            // and new root, inserts the new root into each supported structure at path ./001/,
            // runs per-structure commands built from both roots, and ends by deleting the old
            // root's structure rows and the old root itself.
            statementsRootObject.AddRange(SqlCommandBuilder.STORENEWOBJECT(rootObject));

            statementsRootObject.Add(SqlCommandBuilder.ALTERPROPERTYTABLESOWNER(unevaluatedRootObject, rootObject));

            // Uses this.SupportedStructures, not the structure list read from the ini file.
            foreach (DataStructureType supportedStructure in this.SupportedStructures)
            {
                statementsRootObject.Add(SqlCommandBuilder.STOREOBJECTTOSTRUCTURE(supportedStructure.ToString(), rootObject.GuidValue, null, "./001/", string.Empty));
            }

            foreach (DataStructureType supportedStructure in this.SupportedStructures)
            {
                statementsRootObject.Add(SqlCommandBuilder.ALTERPARENTINSTRUCTURE(unevaluatedRootObject, rootObject, supportedStructure));
            }

            foreach (DataStructureType supportedStructure in this.SupportedStructures)
            {
                statementsRootObject.Add(SqlCommandBuilder.DELETEOBJECTSTRUCTURE(unevaluatedRootObject.GuidValue, supportedStructure.ToString(), string.Empty));
            }

            statementsRootObject.Add(SqlCommandBuilder.DELETEOBJECT(unevaluatedRootObject.GuidValue, string.Empty));

            // Locked on the broker so this batch does not interleave with other code that locks
            // the same object.
            lock (dataBaseBroker)
            {
                dataBaseBroker.PerformImmediateSqlStatements(statementsRootObject, targetServer, validatedProjectName);
            }
            #endregion

            // The project's General/Name property receives the name without prefix, the same value
            // this method returns.
            dataBaseBroker.SetRootPropertyValue(rootObject, "General", "Name", removePrefixFromProjectName(validatedProjectName), targetServer, validatedProjectName);

            if (ExportImportStatusChanged != null && silentMode == false)
            {
                ExportImportStatusChanged(new ExportImportStatusChangedEventArgs(IMPORTEXPORTREADY, null, null, null, null));
            }

            // Unlike the pre-event, a failing post-event handler is only logged; the import still
            // returns normally.
            if (ImportProjectPostEvent != null && silentMode == false)
            {
                foreach (Delegate item in ImportProjectPostEvent.GetInvocationList())
                {
                    try
                    {
                        item.DynamicInvoke(new object[] { new ProjectImportPostEventArgs(sourceLocation, targetServer, removePrefixFromProjectName(validatedProjectName)) });
                    }
                    catch (Exception ex)
                    {
                        generateGeneralMessage(
                            "Import project post-event failed: " + item.Target + "." + item.Method.ToString() + ". Message: " + ex.Message,
                            MessageCategory.Error);
                    }
                }
            }

            // The prefix-free name, the same text given to the post-event handlers.
            return removePrefixFromProjectName(validatedProjectName);
        }


        /// <summary>
        /// Sets the shared silentMode field before opening; it stays in effect afterwards and also
        /// governs later imports and events.
        /// </summary>
        public void OpenProject(string server, string projectName, bool pooling, bool silentMode)
        {
            this.silentMode = silentMode;
            this.OpenProject(server, projectName, pooling);
        }


        /// <summary>
        /// Opens a project on server. The pre-event handlers run before the already-open check, so
        /// they still run when ProjectAlreadyOpenException follows.
        /// </summary>
        public void OpenProject(string server, string projectName, bool pooling)
        {
            // Pre-event
            if (OpenProjectPreEvent != null && silentMode == false)
            {
                foreach (Delegate item in OpenProjectPreEvent.GetInvocationList())
                {
                    try
                    {
                        // Handlers receive the server and name exactly as passed in, before the
                        // prefix is added or (local) is replaced.
                        item.DynamicInvoke(new object[] { new ProjectOpenedPreEventArgs(server, projectName) });
                    }
                    catch (Exception ex)
                    {
                        generateGeneralMessage(
                            "OpenProjectPreEvent error: " + item.Target + "." + item.Method.ToString() + " failed: " + ex.Message,
                            MessageCategory.Error);
                        throw;
                    }
                }
            }

            if (IsProjectOpen)
            {
                throw new ProjectAlreadyOpenException();
            }

            // State is reset and the project marked open before loading, so a load failure has to
            // undo both, which the catch below does.
            RestoreToDefaults();
            projectOpen = true;

            // Start the timer for keepalives
            transactionTimer.Start();

            // Callers may pass the name with or without prefix; the stored project name always
            // carries it.
            if (projectName.StartsWith(this.Prefix) == false)
            {
                projectName = this.Prefix + projectName;
            }
            this.project = projectName;

            // (local) is replaced by the machine name while the project is loaded.
            if (server == "(local)")
            {
                this.server = Environment.MachineName;
            }
            else
            {
                this.server = server;
            }

            try
            {
                // The root object is loaded first and then added to Objects under its GUID, so it
                // can be found there together with the other loaded objects.
                rootObject = dataBaseBroker.LoadFullRootObject(SelectedServer, SelectedProjectDataBase);
                objects = dataBaseBroker.LoadObjects(rootObject);
                Objects.Add(rootObject.GuidValue, rootObject);

                // A missing product version property (null or DBNull) leaves currentProjectVersion
                // null; unparsable text throws and goes to the catch.
                var temp = dataBaseBroker.ExecuteDBLevelScalarQuery(SqlCommandBuilder.READDBPROPERTY(PRODUCT_VERSION_PROPERTY));
                if (temp != null && temp != DBNull.Value)
                {
                    currentProjectVersion = new Version(temp.ToString());
                }
                else
                {
                    currentProjectVersion = null;
                }
            }
            catch (Exception ex)
            {
                // Undoes the open in steps: close, stop the keepalive timer, reset state, then
                // rethrow to the caller.
                this.CloseProject();
                transactionTimer.Stop();
                RestoreToDefaults();
                throw ex;
            }

            // After a successful load the stored server goes back to the caller's value, so a
            // (local) argument is kept as given.
            if (IsProjectOpen == true)
            {
                this.server = server;
            }

            // Post-event
            if (OpenProjectPostEvent != null && silentMode == false)
            {
                foreach (Delegate item in OpenProjectPostEvent.GetInvocationList())
                {
                    try
                    {
                        // Times each post-event handler and reports one taking a second or more as
                        // a debug message; 1.5 s gives 0 min 1 s 500 ms, while 0.8 s is not
                        // reported. The test reads the Minutes and Seconds components, not the
                        // total duration.
                        DateTime timeCopy = DateTime.Now;

                        item.DynamicInvoke(new object[] { new ProjectOpenedPostEventArgs(this.SelectedServer, this.SelectedProjectDataBase) });

                        System.TimeSpan timeSpan = new System.TimeSpan(DateTime.Now.Ticks - timeCopy.Ticks);

                        if (timeSpan.Minutes > 0 || timeSpan.Seconds > 0)
                        {
                            generateGeneralMessage(
                                item.Target + "." + item.Method.ToString() + ": " +
                                    "Execution time was " + timeSpan.Minutes.ToString() + " min " +
                                        timeSpan.Seconds.ToString() + " s " +
                                            timeSpan.Milliseconds.ToString() + " ms",
                                MessageCategory.Debug);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Post-event failures are logged and leave the project open.
                        generateGeneralMessage(
                            "OpenProjectPostEvent error: " + item.Target + "." + item.Method.ToString() + " failed: " + ex.Message,
                            MessageCategory.Error);
                    }
                }
            }
        }


        /// <summary>
        /// Returns true when project matches any name from GetProjects after both pass through
        /// addPrefixToProjectName and are upper-cased, so plant and PLANT match. A SqlException
        /// from the listing becomes a DataBaseException, and an empty list gives false.
        /// </summary>
        public bool ProjectExists(string server, string project)
        {
            string[] projects = null;

            try
            {
                projects = this.GetProjects(server);
            }
            catch (System.Data.SqlClient.SqlException sqlExp)
            {
                throw new DataBaseException(sqlExp, this.resourceManager);
            }

            for (int i = 0; i < projects.Length; i++)
            {
                if (this.addPrefixToProjectName(projects[i]).ToUpper().Equals(this.addPrefixToProjectName(project).ToUpper()))
                {
                    return true;
                }
            }
            return false;
        }


        #endregion
    }
}
