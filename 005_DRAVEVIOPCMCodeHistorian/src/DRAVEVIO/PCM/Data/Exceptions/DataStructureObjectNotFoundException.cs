namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: This exception occurs, when a DataStructureObject of a given Guid is expected in the DataStructure, but does not exist.
    /// </summary>
    public class DataStructureObjectNotFoundException : Exception
    {
        #region Fields (2) 

        private string guidValue;
        private string additionalMessage;

        #endregion Fields 

        #region Constructors (1) 

        public DataStructureObjectNotFoundException(string guidValue, string additionalMessage)
        {
            this.guidValue = guidValue;
            this.additionalMessage = additionalMessage;
        }

        #endregion Constructors 

        #region Properties (2) 

        public string GuidValue
        {
            get { return guidValue; }
        }

        public override string Message
        {
            // GuidValue is not part of this text. additionalMessage goes directly before
            // "DataStructureObject", so "Parent " yields "The given Parent DataStructureObject",
            // and null yields "The given DataStructureObject".
            get { return "DataStructureObjectNotFoundException occurred.\n\nThe given " + additionalMessage + "DataStructureObject does not exist."; }
        }

        #endregion Properties 
    }
}
