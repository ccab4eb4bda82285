/*
 * Reports an operation on a disposed data structure object, identified by a guid string that
 * GuidValue returns and Message embeds.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: This exception occurs, when a disposed DataStructureObject is acted upon.
    /// </summary>
    public class DataStructureObjectDisposedException : Exception
    {
        #region Fields (1) 

        private string guidValue;

        #endregion Fields 

        #region Constructors (1) 

        public DataStructureObjectDisposedException(string guidValue)
        {
            this.guidValue = guidValue;
        }

        #endregion Constructors 

        #region Properties (2) 

        public string GuidValue
        {
            get { return guidValue; }
        }

        public override string Message
        {
            // The guid sits between two sentences separated by a blank line. A null guid drops out
            // of the text, because string concatenation treats null as empty.
            get { return "DataStructureObjectDisposedException occurred.\n\nThe given DataStructureObject " + guidValue + " is disposed."; }
        }

        #endregion Properties 
    }
}
