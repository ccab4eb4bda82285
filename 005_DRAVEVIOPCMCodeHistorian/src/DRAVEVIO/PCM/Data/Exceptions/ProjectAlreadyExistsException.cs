/*
 * Carries the server and project name of a project that already exists, exposing both read-only
 * through Server and Project, while Message keeps the base Exception text.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: Exception thrown if try to create a Project on State
    /// </summary>
    public class ProjectAlreadyExistsException : Exception
    {
        #region Fields (2) 

        private string server;
        private string projectName;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Values are stored unvalidated, so a null argument is returned as null.
        /// </summary>
        public ProjectAlreadyExistsException(string server, string projectName)
        {
            this.server = server;
            this.projectName = projectName;
        }

        #endregion Constructors 

        #region Properties (2) 

        public string Server
        {
            get { return server; }
        }

        public string Project
        {
            get { return projectName; }
        }

        #endregion Properties 
    }
}
