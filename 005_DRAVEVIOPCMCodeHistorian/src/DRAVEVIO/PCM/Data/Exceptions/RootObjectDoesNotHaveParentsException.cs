namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception to be thrown if try to create any object. eg.Project,Module with some Parent ovject.
    /// </summary>
    public class RootObjectDoesNotHaveParentsException : Exception
    {
        public RootObjectDoesNotHaveParentsException()
        {
        }

        public override string Message
        {
            // Starts with a newline, unlike its siblings, so the text begins on a fresh line when
            // appended.
            get { return "\nRootObjectDoesNotHaveParentsException occurred.\nExcept for the Project object, all the object must have a valid parent object defined."; }
        }
    }
}
