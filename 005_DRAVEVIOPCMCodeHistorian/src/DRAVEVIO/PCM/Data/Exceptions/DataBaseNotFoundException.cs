/*
 * Carries the server and database names for a database that could not be found, exposing them
 * read-only through Server and DataBase. Message is not overridden, so it keeps the base Exception
 * text and the names appear only in the properties.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: Exception thrown if the specified database doesn't exist
    /// </summary>
    public class DataBaseNotFoundException : Exception
    {
        #region Fields (2) 

        private string dataBaseName;
        private string serverName;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Both names are stored as given, with no check, so a null argument comes back as null.
        /// </summary>
        public DataBaseNotFoundException(string serverName, string dataBaseName)
        {
            this.serverName = serverName;
            this.dataBaseName = dataBaseName;
        }

        #endregion Constructors 

        #region Properties (2) 

        public string Server 
        {
            get { return serverName; }
        }

        public string DataBase
        {
            get { return dataBaseName; }
        }

        #endregion Properties 
    }
}
