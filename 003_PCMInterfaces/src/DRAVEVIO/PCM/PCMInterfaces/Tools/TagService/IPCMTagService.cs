using System;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.TagService
{
    /// <summary>
    /// Interface for tag service
    /// </summary>
    public interface IPCMTagService
    {
        /// <summary>
        /// Gets an offline tag for object
        /// </summary>
        /// <param name="nso">Object to which the tag is connected to</param>
        /// <param name="toolName">Name of the tool which service this tag belongs to</param>
        /// <returns>XML-data of the offline tag or empty string</returns>
        string GetOfflineTag(IPCMNavigatorStructureObject nso, string toolName);

        /// <summary>
        /// Gets an online tag for object
        /// </summary>
        /// <param name="nso">Object to which the tag is connected to</param>
        /// <param name="toolName">Name of the tool which service this tag belongs to</param>
        /// <returns>XML-data of the online tag or empty string</returns>
        string GetOnlineTag(IPCMNavigatorStructureObject nso, string toolName);

        /// <summary>
        /// Sets an offline tag for an object
        /// </summary>
        /// <param name="nso">Object to which the tag is connected to</param>
        /// <param name="toolName">Name of the tool which service this tag belongs to</param>
        /// <param name="tag">XML-data of the offline tag</param>
        void SetOfflineTag(IPCMNavigatorStructureObject nso, string toolName, string tag);

        /// <summary>
        /// Sets an online tag for an object
        /// </summary>
        /// <param name="nso">Object to which the tag is connected to</param>
        /// <param name="toolName">Name of the tool which service this tag belongs to</param>
        /// <param name="tag">XML-data of the online tag</param>
        void SetOnlineTag(IPCMNavigatorStructureObject nso, string toolName, string tag);
    }
}
