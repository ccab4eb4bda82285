using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Security.Principal;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using DRAVEVIO.PCM.Data.Helpers;
using DRAVEVIO.PCM.Data.Exceptions;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Events;
using ImportExportConstants = DRAVEVIO.PCM.Data.Helpers.ImportExportConstants;
using SqlCommandBuilder = DRAVEVIO.PCM.Data.Helpers.SqlCommandBuilder;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// This is the implementation class for the IDataServer interface. This interface is defined within the Data Server project.
    /// <seealso cref="IProjectDataServer">IProjectDataServer Interface</seealso>
    /// </summary>
    public partial class ProjectDataServer : IProjectDataServer, IDisposable, IProjectManagement
    {
		/// <summary>
        /// Creates a new project.
        /// This method supports raising events.
        /// </summary>
        /// <param name="server">The server to create the project on.</param>
        /// <param name="projectName">The name of the project to create.</param>
        public void CreateProject(string server, string projectName) 
        {

            if (projectOpen) 
            {
                CloseProject();
            }

            //Check to see if this name is legal and if it already exists.
            try
            {
				if ((projectName == null) || (projectName.Equals(String.Empty)))
				{
					throw new Exception (resourceManager.GetString("EXCEPTION_ProjectNull"));
				}

                //Add Prefix if needed
                if (!projectName.StartsWith(Prefix))
                {
                    projectName = Prefix + projectName;
                }

                DataBaseNameValidator.Validate(projectName, resourceManager);

                if (ProjectExists(server, projectName)) 
                {
                    throw new Exception(resourceManager.GetString("EXCEPTION_ProjectAlreadyExists"));
                }
            } 
            catch (Exception e) 
            {
                throw e;
            }

            #region Event

            if (CreateProjectPreEvent != null && !silentMode)
            {
                // Handlers are called one by one so that the first one to throw stops creation
                // before the database is created. Handlers after it are not called.
                Delegate[] l = CreateProjectPreEvent.GetInvocationList();
                for (int i = 0; i < l.Length; i++)
                {                                            
                    try
                    {
                        // Listeners always see the name without the prefix.
                        l[i].DynamicInvoke(new object[] {this, new ProjectCreatedPreEventArgs(server, removePrefixFromProjectName(projectName))});                        
                    }
                    catch (Exception e)
                    {
                        generateGeneralMessage("CreateProjectPostEvent error: " + l[i].Target + "." + l[i].Method.ToString() + " failed: " + e.Message, MessageCategory.Error);

                        throw e;
                    }                    
                }                                
            }

            #endregion Event

            ArrayList newSupportedStructures = this.dataBaseBroker.LoadPCMSupportedStructures(configxmlpath);

            // If no supported structures are known, a listener gets a fatal message and creation
            // continues. Without a listener, creation stops here before any database exists.
            if (this.SupportedStructures.Count == 0)
            {
                if (MessageGenerated != null)
                {
                    MessageGenerated.Invoke(new MessageEventEventArgs(this.dataServerCaption + ": " + this.resourceManager.GetString("MESSAGE_EXCEPTION_NoSupportedStructuresFoundException"), MessageCategory.Fatal));
                }
                else
                {
                    throw new NoSupportedStructuresFoundException(this.dataServerCaption + ": " + this.resourceManager.GetString("MESSAGE_EXCEPTION_NoSupportedStructuresFoundException"));
                }
            }

            try
            {
                SqlCommand create = SqlCommandBuilder.CREATEDATABASE(projectName, server);
                dataBaseBroker.ExecuteServerLevelStatement(create, server);
            }
            catch (SqlException e)
            {
                if (MessageGenerated != null)
                {
                    MessageGenerated.Invoke(new MessageEventEventArgs(this.dataServerCaption + ": " + e.ToString() + ": " + e.Message, MessageCategory.Fatal));
                }
                else if (e.Number != 5170)
                {
                    throw new Exception(this.dataServerCaption + ": " + e.Message);
                }

                #region include attach files to database
                //Included attach files to database procedure to have ability to use NEW feature CREATE NEW DATABASE ==FROM_MDF_FILE==
                if (e.Number == 5170)
                    {
                    // When the create fails with error 5170, the database is attached from
                    // <name>.mdf and <name>_log.ldf in the server data folder. This happens even
                    // after a listener has been given the error.
                    string serverPath = dataBaseBroker.GetSQLServerDataLocation(server);
                    SqlCommand createMDF = SqlCommandBuilder.ATTACHDATABASE(projectName, serverPath + projectName + ".mdf", serverPath + projectName + "_log.ldf");
                    dataBaseBroker.ExecuteServerLevelStatement(createMDF, server);
                    // The attach path always ends by throwing the MESSAGE_DBAttached text. This
                    // throw leaves the method from inside the SqlException handler, so the general
                    // catch below does not run, and the property and root-object steps are skipped
                    // for an attached database.
                    throw new Exception(resourceManager.GetString("MESSAGE_DBAttached"));
                    }
                else
                    {
                    throw e;
                }
                #endregion            
            }
            catch (Exception e)
            {
                if (MessageGenerated != null)
                {
                    MessageGenerated.Invoke(new MessageEventEventArgs(this.dataServerCaption + ": " + e.ToString() + ": " + e.Message, MessageCategory.Fatal));
                }
                else
                {
                    throw new Exception(this.dataServerCaption + ": " + e.Message);
                }

                throw e;
            }

            try
            {
                List<SqlCommand> commands = new List<SqlCommand>();
                commands.Add(SqlCommandBuilder.STOREDATABASEPROPERTY(ProjectDataServer.DATABASE_VERSION_PROPERTY, ProjectDataServer.DB_VERSION));
                commands.Add(SqlCommandBuilder.STOREDATABASEPROPERTY(ProjectDataServer.PRODUCT_VERSION_PROPERTY, this.configurationInformation.ProductVersion.ToString()));

                ArrayList supportedStructuresStrings = new ArrayList();
                foreach (DataStructureType ds in newSupportedStructures)
                {
                    supportedStructuresStrings.Add(ds.ToString());
                }

                commands.AddRange(this.createDatabaseInitCommands(supportedStructuresStrings));

                #region store localproperties for new project
                //Store information about the supported structures in the new project.
                DRAVEVIO.PCM.Data.PropertyTable table = new PropertyTable("General");
                table.GUID = Guid.NewGuid().ToString();

                PropertySpec ps = new PropertySpec("SupportedStructures", typeof(System.String));
                ArrayList newValue = new ArrayList();
                foreach (DRAVEVIO.PCM.Data.EnumTypes.DataStructureType e in newSupportedStructures)
                {
                    newValue.Add((int)e);
                }
                table.Properties.Add(ps);
                // Stored as an int array of enum values, not as the enum names used for the init
                // commands.
                table["SupportedStructures"] = newValue.ToArray(typeof(int));

                PropertySpec ps2 = new PropertySpec("DEFAULTSTRUCTURE", typeof(DRAVEVIO.PCM.Data.EnumTypes.DataStructureType));
                table.Properties.Add(ps2);
				table["DEFAULTSTRUCTURE"] = (int)this.defaultStructure;
				// Hidden from property browsing (Browsable(false)), but it is still stored with
				// the table.
				ps2.Attributes = new Attribute[] { BrowsableAttribute.No };

                //Create the root object.
				DRAVEVIO.PCM.Data.DataStructureObject root = new DataStructureObject(Guid.NewGuid().ToString(), DRAVEVIO.PCM.Data.EnumTypes.DataStructureObjectType.PROJECT, DRAVEVIO.PCM.Data.EnumTypes.DataStructureType.ALL, this, null, table, server, projectName);
                root.Owner = String.Empty;

                // The root entry is registered in the owner lookup before its insert commands are
                // built. Its owner is the empty string.
                this.dataBaseBroker.tablePartitioner.DsoOwnerLookupTable.Add(root.GuidValue, root.Owner);

                commands.AddRange(this.createCommandsForNewObject(root, false));

                //Perform update
                this.dataBaseBroker.PerformImmediateSqlStatements(commands, server, addPrefixToProjectName(projectName));                                                               
                #endregion
            } 
            catch (Exception e) 
            {
                // We try to remove the database that hasn't got all data in it.
                try
                {
                    // Removes the half-initialised database so that a later CreateProject with the
                    // same name does not fail the existence check. If this delete fails, its error
                    // is what propagates and the original error is not reported.
                    DeleteProject(server, projectName);
                }
                catch (Exception e1) 
                {
                    if (MessageGenerated != null)
                    {
                        MessageGenerated.Invoke(new MessageEventEventArgs(this.dataServerCaption + ": " + e1.ToString() + ": " + e1.Message, MessageCategory.Fatal));

                        throw e1;	
                    }
                    else
                    {
                        throw new Exception(this.dataServerCaption + ": " + e1.ToString() + ": " + e1.Message);
                    }                    
                }

                if (MessageGenerated != null)
                {
                    MessageGenerated.Invoke(new MessageEventEventArgs(this.dataServerCaption + ": " + e.ToString() + ": " + e.Message, MessageCategory.Fatal));
                }
                else
                {
                    throw new Exception(this.dataServerCaption + ": " + e.ToString() + ": " + e.Message);
                }

                throw e;
            }

            #region Event

            if (CreateProjectPostEvent != null && !silentMode)
            {
                Delegate[] l = CreateProjectPostEvent.GetInvocationList();
                for (int i = 0; i < l.Length; i++)
                {
                    // Unlike the pre-event, a failing post-event handler is only logged, and the
                    // project that was already created stays in place.
                    try
                    {
                        l[i].DynamicInvoke(new object[] { this, new ProjectCreatedPostEventArgs(server, removePrefixFromProjectName(projectName)) });
                    }
                    catch (Exception e)
                    {
                        generateGeneralMessage("CreateProjectPostEvent error: " + l[i].Target + "." + l[i].Method.ToString() + " failed: " + e.Message, MessageCategory.Error);
                    }
                }
            }
            #endregion Event
        }

        /// <summary>
        /// Deletes the projectDatabase.
        /// </summary>
        /// <param name="projectName">The name of the project to be deleted.</param>
        /// <param name="server">The name of the server holding the project to be deleted.</param>
        /// <exception cref="ProjectAlreadyOpenException">The project is already open.</exception>
        public void DeleteProject(string server, string projectName) 
        {

            // Refuses to drop the project that is currently open on the same server. The
            // comparison uses the name as passed in, before any prefix is added.
            if ((this.IsProjectOpen) && (this.SelectedServer == server) && (this.SelectedProjectDataBase == projectName))
            {
                throw new ProjectAlreadyOpenException();
            }

            // Names starting with "tempdb$" are used as given, without the project prefix.
            if (!projectName.StartsWith("tempdb$"))
            {
                projectName = addPrefixToProjectName(projectName);
            }

            SqlCommand delete = SqlCommandBuilder.DELETEPROJECT(projectName);

            try
            {
                dataBaseBroker.ExecuteServerLevelStatement(delete, server);
            }
            catch (Exception e) 
            {
                // With a listener, the failure is reported and the original exception is rethrown.
                // Without one, a general exception with the DeleteFailed text is thrown instead.
                if (MessageGenerated != null)
                {
                    MessageGenerated.Invoke(new MessageEventEventArgs(this.resourceManager.GetString("EXCEPTION_DeleteFailed") + ": " + e.Message, MessageCategory.Fatal));
                }
                else 
                {
                    throw new Exception(this.resourceManager.GetString("EXCEPTION_DeleteFailed") + ": " + e.Message);
                }

                throw e;
            }            
        }

        /// <summary>
        /// Exports the current project to a specified filelocation.
        /// This method supports raising events.        
        /// </summary>
        /// <param name="targetLocation">The location to export the project file to.</param>
        /// <returns>The path to the exported file(s).</returns>
        /// <exception cref="System.Exception">If anything goes wrong during the export, an exception is thrown.</exception>
        public string ExportProject(string targetLocation, string sourceServer, string sourceProjectName)
        {
            //in case users are starting multiple exports
            proceedExport = true;

            #region Event

            if (ExportImportStatusChanged != null && !silentMode)
            {
                ExportImportStatusChanged.Invoke(new ExportImportStatusChangedEventArgs(resourceManager.GetString("EXPORT_General_Prepare")));
            }

            #endregion Event

            //Check if everything is okay before taking the time to export.
            this.GetRoot(sourceServer, sourceProjectName);

            try
            {
                if (!Directory.Exists(targetLocation))
                {
                    // CreateDirectory also creates any missing parent folders of the target.
                    Directory.CreateDirectory(targetLocation);
                }

                #region Event

                if (ExportImportStatusChanged != null && !silentMode)
                {
                    ExportImportStatusChanged.Invoke(new ExportImportStatusChangedEventArgs(resourceManager.GetString("EXPORT_General_Prepare"), null, resourceManager.GetString("IMPORTEXPORT_GatherInfo")));
                }
                #endregion Event

                // Get the folder where the SQL Server database mdf file resides
                string serverPath = dataBaseBroker.GetSQLServerDataLocation(sourceServer);
                // Get the name of mdf file which is used to export the information
                string databaseName = addPrefixToProjectName(sourceProjectName);
                SqlCommand dataCommand = null;
                
                // Detach the mdf file temporarily and copy it to the new location
                try
                {
                    #region Event

                    if (ExportImportStatusChanged != null && !silentMode)
                    {
                        ExportImportStatusChanged.Invoke(new ExportImportStatusChangedEventArgs(resourceManager.GetString("EXPORT_General_BCPExecute"), null, resourceManager.GetString("IMPORTEXPORT_CopyingDatabase")));
                    }

                    #endregion Event

                    // Detach the mdf file from the server
                    dataCommand = SqlCommandBuilder.DETACHDATAFILES(databaseName, serverPath);
                    // Detaching takes the database offline until the finally block below attaches
                    // it again, so the files can be copied while the server is not holding them.
                    dataBaseBroker.ExecuteServerLevelStatement(dataCommand, sourceServer);

                    try
                    {
                        // Copy the detached mdf file to the specified location
                        File.Copy(Path.Combine(serverPath, databaseName + ".mdf"), Path.Combine(targetLocation, databaseName + ".mdf"));
                        // Copy the detached log file to the specified location
                        File.Copy(Path.Combine(serverPath, databaseName + "_log.ldf"), Path.Combine(targetLocation, databaseName + "_log.ldf"));
                    }
                    finally
                    {
                        // Attach the mdf file to the server again
                        dataCommand = SqlCommandBuilder.ATTACHDATAFILES(databaseName, serverPath);
                        // Runs even when a copy fails, so the source database is always attached
                        // again. If both fail, the attach error replaces the copy error.
                        dataBaseBroker.ExecuteServerLevelStatement(dataCommand, sourceServer);
                    }
                }
                catch (SqlException e)
                {
                    throw e;
                }
                
                #region determine product version

                string productVersionNumber = this.configurationInformation.ProductVersion.ToString();

                #endregion

                // proceedExport is set to true on entry. If it is false by this point, the copied
                // files are removed instead of writing the ini file, and listeners get the
                // cancel-ready status.
                if (proceedExport)
                {
                    #region Event

                    if (ExportImportStatusChanged != null && !silentMode)
                    {
                        ExportImportStatusChanged.Invoke(new ExportImportStatusChangedEventArgs(resourceManager.GetString("EXPORT_General_BCPExecute"), null, resourceManager.GetString("IMPORTEXPORT_Analyzing")));
                    }

                    #endregion Event

                    StreamWriter iniFile = null;
                    // The ini file is written only when the export was not cancelled. It records
                    // the file format version 2.0 and Unicode as the character format.
                    iniFile = File.CreateText(Path.Combine(targetLocation, INIFILENAME));

                    //Write out information about the project.
                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.Sections.GENERAL);

                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.GeneralItems.EXPORT_TYPE + "=" + ExportType.Project.ToString());
                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.GeneralItems.DB_VERSION + "=" + ProjectDataServer.DB_VERSION);
                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.GeneralItems.PRODUCT_VERSION + "=" + productVersionNumber);
                    // The project name is written without the prefix, and the structures below
                    // come from this server's SupportedStructures list.
                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.GeneralItems.DATABASENAME + "=" + sourceProjectName);
                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.GeneralItems.PRODUCT_ID + "=" + this.configurationInformation.ProductId);
                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.GeneralItems.PRODUCT_TITLE + "=" + this.configurationInformation.ProductTitle);
                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.GeneralItems.CHARACTER_FORMAT + "=Unicode");
                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.GeneralItems.EXPORTFILE_VERSION + "=2.0");

                    iniFile.WriteLine(ImportExportConstants.IniFileConstants.Sections.SUPPORTEDSTRUCTURES);
                    foreach (DRAVEVIO.PCM.Data.EnumTypes.DataStructureType ds in this.SupportedStructures)
                    {
                        iniFile.WriteLine(ImportExportConstants.IniFileConstants.SupportedStructuresItems.STRUCTUREKEY + Enum.GetName(typeof(DataStructureType), ds));
                    }

                    iniFile.Close();
                }
                else
                {  // stop export process and clean unwanted files              
                    this.cleanUpCancelledExport(targetLocation, sourceServer, sourceProjectName);

                    #region Event

                    if (ExportImportStatusChanged != null && !silentMode)
                    {
                        ExportImportStatusChanged.Invoke(new ExportImportStatusChangedEventArgs(IMPORTEXPORTCANCELREADY));
                    }

                    #endregion Event
                }
            }
            catch (Exception e)
            {
                // Every export failure is wrapped with the ExportProcessFailed text, and the cause
                // is kept as the inner exception.
                throw new Exception(resourceManager.GetString("MESSAGE_EXCEPTION_ExportProcessFailed") + ": " + e.Message, e);
            }

            return targetLocation;
        }
        
        /// <summary>
        /// Gets the dataservers on the local SQL server instance plus all other SQL server instances in the network.
        /// </summary>
        /// <returns>The servers</returns>
        public string[] GetDataBaseServers(DRAVEVIO.PCM.Data.EnumTypes.NetWorkScope netWorkScope)
        {
            switch (netWorkScope)
            {
                case NetWorkScope.LOCAL:

                    // The list is created lazily. This instance's own name is added at most once,
                    // however often LOCAL is requested.
                    if (this.localServers == null) { this.localServers = new ArrayList(); }

                    //Add self reference.
                    if (!this.localServers.Contains(this.serverInstanceName))
                    {
                        this.localServers.Add(this.serverInstanceName);
                    }

                    return (string[])this.localServers.ToArray(typeof(string));
                                        
                case NetWorkScope.NETWORK:
                    
                    return (string[])this.netWorkServers.ToArray(typeof(string));
                                                     
                case NetWorkScope.BOTH:

                    // The field array itself is returned, so a caller that changes it changes the
                    // stored list.
                    return this.allServers;
                                                    
                default:

                    throw new UnSupportedNetworkScopeEnumTypeException(null);
            }
        }

        public string[] GetDataBaseServers(DRAVEVIO.PCM.Data.EnumTypes.NetWorkScope netWorkScope, string[] serverNames)
        {
          string[] serversForCommandConsole = GetDataBaseServers(netWorkScope);

          List<string> supportedServersList = new List<string>();

          string[] words;
          string instanceName;
          foreach (string serverForCommand in serversForCommandConsole)
          {
            // Matches on the instance part of "host\instance", or on the whole name when there is
            // no backslash. For example, "PC1\SQLEXPRESS" matches the entry "SQLEXPRESS", and
            // "PC1" matches "PC1".
            words = serverForCommand.Split('\\');
            instanceName = words[0];
            if (words.Length > 1)
              instanceName = words[1];

            foreach (string serverName in serverNames)
            {
              if (serverName.Equals(instanceName))
              {
                supportedServersList.Add(serverForCommand);
                break;
              }             
            }
          }

          // An empty serverNames array gives an empty result. The result is sorted with the
          // default string comparer.
          supportedServersList.Sort();

          return supportedServersList.ToArray();
        }
        
        /// <summary>
        /// Gets a list of the databases on the given server.
        /// </summary>
        /// <param name="server">The server to look for databases on.</param>
        /// <returns>The list of database.</returns>
        /// <exception cref="Exception">If something goes wrong, a general exception is thrown.</exception>
        /// <exception cref="DataBaseException">If a Microsoft SQL Exception is thrown it is caught an rethrown as a DataBaseException.</exception>
        public string[] GetProjects(string server)
        {
            // Serialises listing and the one-time ghost check across threads that share this
            // instance.
            lock (this)
            {
                try
                {
                    // Get the list of databases for the project
                    List<string> list = dataBaseBroker.GetProjects(server);

                    // The list after removal of prefix
                    List<string> listWithoutPrefix = new List<string>();

                    // Remove the prefix and create a new list
                    foreach (string name in list)
                    {
                        listWithoutPrefix.Add(removePrefixFromProjectName(name));
                    }

                    // if the database list is not already checked for ghosts
                    if (!IsGhostDatabaseCheckMade)
                    {
                        // Check if the application is running in admin mode (impersonation)
                        WindowsIdentity identity = WindowsIdentity.GetCurrent();
                        // The ghost check needs the current Windows user to be in the built-in
                        // Administrators role. Otherwise only the broker's list is returned.
                        WindowsPrincipal principal = new WindowsPrincipal(identity);

                        // Do only if application is running on administration permission
                        if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                        {
                            // Check if there are any ghost databases (exist but not visible to Enterprise Manager) and get the ghosts into list
                            List<string> ghostList = this.CheckForGhostDatabases(server, listWithoutPrefix);

                            // Add the ghost databases to the list and sort all the database list
                            listWithoutPrefix.AddRange(ghostList);

                            // Only if the ghostlist contains values
                            if (ghostList.Count > 0)
                            {
                                // Sorted only when ghosts were added. Otherwise the broker's order
                                // is kept.
                                listWithoutPrefix.Sort();
                            }
                        }

                        // The ghost database list is checked and thereafter reset.
                        this.IsGhostDatabaseCheckMade = true;
                    }
                    
                    // Return the string dynamic list as string array
                    return listWithoutPrefix.ToArray();
                }
                catch (SqlException e) { throw new DataBaseException(e, this.resourceManager); }
                catch (Exception e) { throw e; }
            }
        }

        /// <summary>
        /// Gets the version numbers from the Database containing the project.
        /// Main Usage of the method is to compare it with the Product Version (i.e. PCM or LCM versions).
        /// </summary>
        /// <param name="server">The SQL server that the product project resides.</param>
        /// <param name="project">The name of the DataBase containing the product project.</param>
        /// <returns><see cref="System.Version"/>The <see cref="System.Version"/> of the product project existing in the database.</returns>
        /// <exception cref="DRAVEVIO.PCM.Data.Exceptions.DataBaseException">If a <see cref="System.Data.SqlClient.SqlException"/> is thrown it is caught an rethrown as a <see cref="DRAVEVIO.PCM.Data.Exceptions.DataBaseException"/>.</exception>        
        /// <exception cref="System.Exception">If something goes wrong, a general exception is thrown.</exception>
        public Version GetProjectVersion(string server, string project)
        {
            Version version = null;

            try
            {
                // The caller passes the name without the prefix. The version is read from the
                // prefixed database.
                version = dataBaseBroker.GetProjectVersion(server, addPrefixToProjectName(project));
            }
            catch (SqlException e) { throw new DataBaseException(e, this.resourceManager); }
            catch (Exception e) { throw e; }

            return version;
        }

        #region Resource Functions

        /// <summary>
        /// Returns a string based on its resourcefile identifier
        /// </summary>
        /// <param name="stringIdentifier">The resourceFile string identifier</param>
        /// <returns>The culture sensitive language string.</returns>
        public string GetString(string stringIdentifier) { return this.resourceManager.GetString(stringIdentifier); }

        #endregion
        

    }
}
