/*
 * Signals that a project is already open, with a fixed Message and no other data.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    public class ProjectAlreadyOpenException : Exception
    {
        public ProjectAlreadyOpenException()
        {
        }

        public override string Message
        {
            get { return "ProjectAlreadyOpenException occurred.\nThe project is already open. Unable to comply."; } 
        }
    }
}
