using System;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Delegate, which is used by the project converter to give information about a prgress of its work.
    /// </summary>
    /// <param name="counter">Current value of currently processed objects</param>
    /// <param name="total">Total number of objects to be processed</param>
    /// <param name="caption">Caption text</param>
    public delegate void ProjectConvertEvent (int counter, int total, string caption);
}
