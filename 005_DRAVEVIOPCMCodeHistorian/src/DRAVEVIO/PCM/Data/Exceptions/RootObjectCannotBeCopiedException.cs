namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception to be thrown if someone try to copy a root object.
    /// </summary>
    public class RootObjectCannotBeCopiedException : Exception
    {
        public RootObjectCannotBeCopiedException()
        {
        }

        /// <summary>
        /// Fixed text; nothing identifies the root object involved.
        /// </summary>
        public override string Message
        {
            get { return "RootObjectCannotBeCopiedException occurred.\n\nThe Root object cannot be copied."; }
        }
    }
}
