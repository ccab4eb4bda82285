namespace DRAVEVIO.PCM.Data.EnumTypes
{
    /// <summary>
    /// Specifies the scope for the search query GetDataBaseServers.
    /// </summary>
    public enum NetWorkScope
    {
        /// <summary>
        /// Resolves a list of available servers that are located on the same computer.
        /// </summary>
        LOCAL = 0,
        /// <summary>
        /// Resolves a list of available servers located on the network.
        /// </summary>
        NETWORK = 1,

        /// <summary>
        /// Resolves a list of available servers on localmachine and network.
        /// </summary>
        BOTH = 2
    }
}
