using System;
using System.Collections;
using DRAVEVIO.PCM.Data.Events;

using DRAVEVIO.PCM.Data.Resources;
using DRAVEVIO.PCM.Data.EnumTypes;


namespace DRAVEVIO.PCM.Data
{

    /// <summary>
    /// In its current version, PCM Navigator supports one ProjectDataServer per session. This 
    /// manager object controls the opening and closing of ProjectDataServers. PCM Navigator 
    /// also includes project management functionality. This interface describes the current 
    /// project management capability. 
    /// </summary>
    public interface IProjectManagement
    {
        #region Events

		/// <summary>
		/// This event is raised immediately after copying an object, whether it is a copy/paste,
		/// insert during import or other kind of insert copy event.
		/// </summary>
		event CopyObjectPostEventHandler CopyObjectPostEvent;

		/// <summary>
		/// This event is raised immediately prior to copying an object, whether it is a copy/paste,
		/// insert during import or other kind of insert copy event.
		/// </summary>
        event CopyObjectPreEventHandler CopyObjectPreEvent;

        /// <summary>
        /// This event is raised immediately prior to attempting to the ProjectDataServer to be renamed.
        /// </summary>
        event ProjectRenamedPreEventHandler ProjectRenamedPreEvent;

        /// <summary>
        /// This event is raised immediately after attempting to the ProjectDataServer to be renamed.
        /// </summary>
        event ProjectRenamedPostEventHandler ProjectRenamedPostEvent;
        
		/// <summary>
		/// Event raised immediately prior to attempting to open a ProjectDataServer.
		/// </summary>
        event ProjectOpenedPreEventHandler OpenProjectPreEvent;

		/// <summary>
		/// Event raised immediately after the opening of a ProjectDataServer has completed.
		/// </summary>
		event ProjectOpenedPostEventHandler OpenProjectPostEvent;

        /// <summary>
        /// Event raised immediately before the import process is started.
        /// </summary>
        event ProjectImportPreEventHandler ImportProjectPreEvent;

        /// <summary>
        /// Event raised immediately after the import process has finished.
        /// </summary>
        event ProjectImportPostEventHandler ImportProjectPostEvent;
        
		/// <summary>
		/// Event raised immediately prior to a ProjectDataServer is created.
		/// </summary>
        event ProjectCreatedPreEventHandler CreateProjectPreEvent;

		/// <summary>
		/// Event raised immediately after a ProjectDataServer has been created.
		/// </summary>
		event ProjectCreatedPostEventHandler CreateProjectPostEvent;
        
		/// <summary>
		/// Event raised immediately prior to an object is about to be created.
		/// </summary>
		event ObjectCreatedPreEventHandler CreateObjectPreEvent;

		/// <summary>
		/// Event raised immediately after an object was created.
		/// </summary>
		event ObjectCreatedPostEventHandler CreateObjectPostEvent;

		/// <summary>
		/// Event raised immediately prior to a ProjectDataServer is closed.
		/// </summary>
        event ProjectClosedPreEventHandler CloseProjectPreEvent;

		/// <summary>
		/// Event raised immediately after a ProjectDataServer has been closed.
		/// </summary>
		event ProjectClosedPostEventHandler CloseProjectPostEvent;

        /// <summary>
        /// Event raised prior to delete command being executed.
        /// </summary>
        event ObjectDeletedPreEventHandler ObjectDeletedPreEvent;

        /// <summary>
        /// Event raised after delete command has been executed.
        /// </summary>
        event ObjectDeletedPostEventHandler ObjectDeletedPostEvent;

        /// <summary>
        /// Event raised prior to move command being executed.
        /// </summary>
        event MoveObjectPreEventHandler ObjectMovedPreEvent;

        /// <summary>
        /// Event raised after move command has been executed.
        /// </summary>
        event MoveObjectPostEventHandler ObjectMovedPostEvent;

        /// <summary>
        /// Event raised prior to insert command being executed.
        /// </summary>
        event InsertObjectPreEventHandler ObjectInsertedPreEvent;

        /// <summary>
        /// Event raised after insert command has been executed.
        /// </summary>
        event InsertObjectPostEventHandler ObjectInsertedPostEvent;

		/// <summary>
        /// Event raised after an object is removed from a structure.
        /// </summary>
        event ObjectRemovedFromStructureEventHandler ObjectRemovedFromStructure;

        /// <summary>
        /// Event raised prior to object is removed from structure.
        /// </summary>
        event ObjectRemovedFromStructurePreEventHandler ObjectRemovedFromStructurePreEvent;

		/// <summary>
		/// Event raised whenever a message is generated.
		/// </summary>
		event MessageEventEventHandler MessageGenerated;
        
		/// <summary>
		/// Event raised whenever an exception is generated.
		/// </summary>
		event ExceptionGeneratedEventHandler ExceptionGenerated;

        #endregion

        #region Properties

        /// <summary>
        /// Property representing the default <see cref="DataStructureType"/>.
        /// </summary>
        DataStructureType DefaultStructure
        {
            get;
        }

		/// <summary>
		/// Gets a list containing all database servers that are located on the same pc.
		/// </summary>
        ArrayList LocalServers
        {
            // Same-machine servers only; use GetDataBaseServers with NETWORK or BOTH to include
            // other machines.
            get;
        }

		/// <summary>
		/// Shows if a ProjectDataServer is opened.
		/// </summary>
        bool IsProjectOpen
        {
            get;
        }

        /// <summary>
        /// Represents the currently (or previously) open project.
        /// </summary>
        string SelectedProjectDataBase
        {
            // May still hold the name of a closed project, so check IsProjectOpen before treating
            // it as open.
            get;
        }
        
        /// <summary>
        /// Returns the name of the server for the currently opened project, null if no project open.
        /// </summary>
        string SelectedServer
        {
            // Null when no project is open, unlike SelectedProjectDataBase, which may keep the
            // last name.
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cancels the ongoing Export process.
        /// </summary>
        void CancelExport();

		/// <summary>
		/// Cancels the ongoing Import process.
		/// </summary>
        void CancelImport();

		/// <summary>
		/// Check if a specific database server can be contacted.
		/// </summary>
		/// <param name="server">The server name to resolve.</param>
		/// <returns>bool indicating success.</returns>
        bool CheckDataBaseConnection( string server );

		/// <summary>
        /// Closes the active project. If needed, the project (and all objects) are saved if changed since last
        /// save, all objects are disposed correctly.
		/// </summary>
		void CloseProject();

		/// <summary>
		/// Copies a project from one server to another. The project will be replaced on the target server.
		/// </summary>
		/// <param name="sourceServer">The server containing the project to copy.</param>
		/// <param name="targetServer">The server where the project will be copied.</param>
		/// <param name="sourceProject">The specific project to copy.</param>
		/// <returns>Error message, String.Empty for no error.</returns>
        string CopyProject( string sourceServer, string targetServer, string sourceProject, string sourceServerPassWord, string targetServerPassWord ); 

		/// <summary>
		/// Creates a new project as well as the responsible database.
		/// </summary>
		/// <param name="server">The DataBaseServer where the project should be created.</param>
		/// <param name="projectName">The name of the new project.</param>
        void CreateProject( string server, string projectName );

		/// <summary>
		/// Deletes a project.
		/// </summary>
		/// <param name="server">The server containing the project to delete.</param>
		/// <param name="projectName">The project to delete.</param>
        void DeleteProject( string server, string projectName );

		/// <summary>
		/// Exports the project to an SNMT file. If a directory is not specified, the method will display a
		/// SaveFileDialog. Must not be called from a UI-thread. 
		/// </summary>
		/// <param name="targetLocation">The directory (and filename) to save the project. If not given the
		/// method will show a SaveFileDialog for the user to specify a target.
		/// </param>
		/// <returns>The error message.</returns>
        string ExportProject( string targetLocation, string sourceServer, string sourceProjectName );

		/// <summary>
		/// Gets a list of available servers.
		/// </summary>
		/// <param name="netWorkScope">Specifies the scope of available database servers.</param>
		/// <returns>The available servers.</returns>
        string[] GetDataBaseServers( NetWorkScope netWorkScope );

		/// <summary>
		/// Gets a list of available servers filtered by the downloaded servernames.
		/// </summary>
		/// <param name="netWorkScope">Specifies the scope of available database servers.</param>
		/// <param name="serverNames">a String-Array with server-names</param>
		/// <returns>The available servers.</returns>
		string[] GetDataBaseServers( NetWorkScope netWorkScope, string[] serverNames);

		/// <summary>
		/// Gets the version of a project.
		/// </summary>
		/// <param name="server">The DataBaseServer containing the project.</param>
		/// <param name="project">The project to find the version of.</param>
		/// <returns>The Version of the project.</returns>
        Version GetProjectVersion( string server, string project );

		/// <summary>
		/// Gets a list of all projects on a database server.
		/// </summary>
		/// <param name="server">The server with the Projects.</param>
		/// <returns>A string array with all projects.</returns>
		string[] GetProjects( string server );

		/// <summary>
		/// Imports an SNMT project from file and inserts it into a DataBaseServer.
		/// </summary>
		/// <param name="sourceLocation">The file to load. If non is specified, a OpenFileDialog is presented.</param>
		/// <param name="targetServer">The DataBaseServer in which the project should be inserted.</param>
		/// <returns>Error message.</returns>
        string ImportProject( string sourceLocation, string targetServer );
        
		/// <summary>
		/// Opens a project in a single-user mode or as a pooling-connection.
		/// </summary>
		/// <param name="server">The DataBaseServer containing the project.</param>
		/// <param name="projectName">The project to open.</param>
        /// <param name="pooling">True for starting a pooling connection.</param>
        void OpenProject( string server, string projectName, bool pooling);

		/// <summary>
		/// Shows if a project exists on a database server.
		/// </summary>
		/// <param name="server">The database server.</param>
		/// <param name="project">The project to check for.</param>
		/// <returns>bool, true if the project exists on the server</returns>
        bool ProjectExists( string server, string project );

		/// <summary>
		/// Renames a project.
		/// </summary>
		/// <param name="server">The server containing the project to rename.</param>
		/// <param name="projectName">The project to rename.</param>
		/// <param name="newName">The new projectname.</param>
        void RenameProject( string server, string projectName, string newName );

        /// <summary>
        /// Returns nothing; read the results afterwards through LocalServers or GetDataBaseServers.
        /// </summary>
        void RefreshServerLists();
        #endregion
    }
}
