namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: The standard structure supports a structure of parent-child-parent-child-parent-child... and so forth.
    /// This exception occurs, when a child-object has no parent due to an invalid parent-guid in the object record.
    /// The Parent-parameter in the Create-method must be specified.
    /// </summary>
    public class ParentObjectNotSpecifiedException : Exception
    {
        /// <summary>
        /// Carries no data about which object lacked a parent; Message always returns the same
        /// fixed text.
        /// </summary>
        public ParentObjectNotSpecifiedException()
        {
        }

        public override string Message
        {
            get { return "ParentObjectNotSpecifiedException occurred. Exept for the Project object, all the object must have a valid parent object defined."; }
        }
    }
}
