using System;

namespace DRAVEVIO.PCM.Data.EnumTypes
{
    /// <summary>
    /// Specifies whether and entire project ("Project") is exported, or just an object ("Object"
    /// is exported.
    /// </summary>
    public enum ExportType
    {
        /// <summary>
        /// Project is 0, so a default-initialised ExportType means a whole-project export.
        /// </summary>
        Project = 0,
        Object
    }
}
