using System;

namespace DRAVEVIO.PCM.Data.EnumTypes
{
    /// <summary>
    /// The different MessageCategories used for system feedback.
    /// </summary>
    public enum MessageCategory
    {
        /// <summary>
        /// Standard message case. For instance used for "check database connection"
        /// </summary>
        Message = 0,

        /// <summary>
        /// For instance a warning if a project is not emthy during creation.
        /// </summary>
        Warning,

        /// <summary>
        /// #Not used#. Use MessageCategory.Exception instead.
        /// </summary>
        Error,

        /// <summary>
        /// Fatal message. For instance used when an ongoing pooling process is aborted.
        /// </summary>
        Fatal,

        /// <summary>
        /// Standard exception message.
        /// </summary>
        Exception,

        /// <summary>
        /// Debug message, not used if not debugger attached.
        /// </summary>
        Debug,

        /// <summary>
        /// Should never be used.
        /// </summary>
        Undefined
    }
}
