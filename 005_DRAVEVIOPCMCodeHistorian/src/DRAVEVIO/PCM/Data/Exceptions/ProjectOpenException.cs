/*
 * Signals that a project must be closed before an operation, combining a fixed sentence with
 * caller-supplied detail.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    public class ProjectOpenException : Exception
    {
        #region Fields (2) 

        private string additionalMessage;
        private string project;

        #endregion Fields 

        #region Constructors (1) 

        public ProjectOpenException(string additionalMessage, string projectName)
        {
            this.additionalMessage = additionalMessage;
            this.project = projectName;
        }

        #endregion Constructors 

        #region Properties (1) 

        public override string Message
        {
            // The caller's additionalMessage follows a blank line. When it is null, the text ends
            // in the two newlines. The project name is not part of this text.
            get { return "ProjectOpenException occurred. You need to close the project before attempting to use this method. Unable to comply." + "\n\n" + additionalMessage; }
        }

        #endregion Properties 
    }
}
