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
        /// Any of the above hierarchies. Used for copy / delete methods where all 
        /// hierarchies are to be included in the operation.
        /// </summary>
        ALL = 100
    }
}
