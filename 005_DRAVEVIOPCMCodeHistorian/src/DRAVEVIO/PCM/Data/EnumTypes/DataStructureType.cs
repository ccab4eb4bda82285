namespace DRAVEVIO.PCM.Data.EnumTypes
{
    /// <summary>
    /// Denotes a data structure type in the scope of an IED structure (for 
    /// example "product", "communication", "function" etc). These are the 
    /// different hierarchies within DataStructureObjects.
    /// </summary>
    public enum DataStructureType
    {
        /// <summary>
        /// NotSet is 0, the value of an unassigned field. UNDEFINED and DEFAULT are negative, so
        /// they stay apart from the hierarchies counted up from FUNCTIONAL = 1. NA is just another
        /// name for DEFAULT.
        /// </summary>
        NotSet = 0,
        UNDEFINED = -1,
        DEFAULT = -2,
        NA = DEFAULT,

        /// <summary>
        /// Functional data structure
        /// </summary>
        FUNCTIONAL = 1,

        /// <summary>
        /// Product data structure
        /// </summary>
        PRODUCT,

        /// <summary>
        /// Communications data structure
        /// </summary>
        COMMUNICATION,

        /// <summary>
        /// PCM structure
        /// </summary>
        PCMSTRUCTURE,

        /// <summary>
        /// Library data structure
        /// </summary>
        LIBRARY,

        /// <summary>
        /// IEC61850 is implicitly 6 (FUNCTIONAL 1 through LIBRARY 5). Inserting a member above it
        /// shifts its value.
        /// </summary>
        IEC61850,

        /// <summary>
        /// Any of the above hierarchies. Used for copy / delete methods where all 
        /// hierarchies are to be included in the operation.
        /// </summary>
        ALL = 100
    }
}
