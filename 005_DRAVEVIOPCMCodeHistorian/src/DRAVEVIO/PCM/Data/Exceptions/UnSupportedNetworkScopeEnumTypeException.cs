/*
 * Signals an unsupported NetworkScopeEnum value, with Message built once during construction.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: Exception thrown if the specified NetworkScopeEnum type is not supported
    /// </summary>
    public class UnSupportedNetworkScopeEnumTypeException : Exception
    {
        #region Fields (1) 

        private string message = "UnSupportedNetworkScopeEnumTypeException";

        #endregion Fields 

        #region Constructors (1) 

        public UnSupportedNetworkScopeEnumTypeException(string additionalMessage)
        {
            // The field initializer runs before this body, so the argument is appended directly to
            // the class name with no separator: "X" gives
            // "UnSupportedNetworkScopeEnumTypeExceptionX". A null argument leaves the name alone.
            if (additionalMessage != null) 
            {
                message += additionalMessage;
            }
        }

        #endregion Constructors 

        #region Properties (1) 

        public override string Message
        {
            get {  return message; }
        }

        #endregion Properties 
    }
}
