namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: Exception thrown if source object and destination object are same, and then copy object operation is
    /// requested.
    /// </summary>
    public class SourceAndTargetAreTheSameCopyObjectException : Exception
    { 
        #region Fields (1) 

        /// <summary>
        /// Unlike most of these exceptions, the text has no class-name prefix, and no source or
        /// target is recorded.
        /// </summary>
        private string message = "The source object and destination object are the same.";  

        #endregion Fields 

        #region Constructors (1) 

        public SourceAndTargetAreTheSameCopyObjectException()
        {
        }

        #endregion Constructors 

        #region Properties (1) 

        public override string Message
        {
            get { return message; }
        }

        #endregion Properties 
    }
}
