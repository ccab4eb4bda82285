namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: The standard structure supports a structure of root-child-parent-child-parent-child-root-child... and so forth.
    /// This exception occurs, when a child-object has no root due to an invalid root-guid in the object record,
    /// which means that the topmost parent object of this structure could not be located.
    /// </summary>
    public class RootObjectNotFoundException : Exception
    {
        #region Fields (1) 

        private string additionalMessage;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// The detail string is the only context carried; no guid or object is stored.
        /// </summary>
        public RootObjectNotFoundException(string additionalMessage)
        {
            this.additionalMessage = additionalMessage;
        }

        #endregion Constructors 

        #region Properties (1) 

        public override string Message
        {
            // Three newlines separate the heading from the detail; a null detail leaves the
            // heading and trailing newlines.
            get { return "RootObjectNotFoundException occurred.\n\n\n" + additionalMessage; }
        }

        #endregion Properties 
    }
}
