namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception to be thrown if someone try to move a root object.
    /// </summary>
    public class RootObjectCannotBeMovedException : Exception
    {
        public RootObjectCannotBeMovedException()
        {
        }

        /// <summary>
        /// Fixed text; nothing identifies the root object involved.
        /// </summary>
        public override string Message
        {
            get { return "RootObjectCannotBeMovedException occurred.\n\nThe Root object cannot be moved."; }
        }
    }
}
