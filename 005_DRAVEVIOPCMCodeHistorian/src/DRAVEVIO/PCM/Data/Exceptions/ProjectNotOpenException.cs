/*
 * Signals that no project is open, using a text supplied by the caller.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    public class ProjectNotOpenException : Exception
    {
        #region Fields (1) 

        private string message;

        #endregion Fields 

        #region Constructors (1) 

        public ProjectNotOpenException(string message)
        {
            this.message = message;
        }

        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// Returns the constructor argument verbatim, so a null argument yields a null Message
        /// rather than the base default.
        /// </summary>
        public override string Message
        {
            get { return message; }
        }

        #endregion Properties 
    }
}
