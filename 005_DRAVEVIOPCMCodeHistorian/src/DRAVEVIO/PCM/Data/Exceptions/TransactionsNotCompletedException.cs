namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: The database broker is busy and client is to close the database or change the active database until all transactions are completed.
    /// </summary>
    public class TransactionsNotCompletedException : Exception
    {
        #region Fields (1) 

        /// <summary>
        /// Fixed text with no count or list of pending transactions; every instance returns the
        /// same message.
        /// </summary>
        private string message = "TransactionsNotCompletedException occurred. Please wait until the database broker's transactions are completed.";

        #endregion Fields 

        #region Constructors (1) 

        public TransactionsNotCompletedException()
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
