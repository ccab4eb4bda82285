using System;

namespace DRAVEVIO.PCM.PCMException
{
    /// <summary>
    /// Used for signaling that at least one dependent file for the
    /// project could not be loaded.
    /// </summary>
    public class PCMProjectIncompatibleException : ApplicationException
    {
        public PCMProjectIncompatibleException(string message) : base (message)
        {
        }
    }
}
