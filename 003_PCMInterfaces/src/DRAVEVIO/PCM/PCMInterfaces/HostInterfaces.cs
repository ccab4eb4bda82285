// The PCM host's side of the plug-in interfaces (missing from the first commit): the host application
// (the PCM kernel, its navigator and output window) implements them; the tools and libraries call
// the members declared here. Written from the callers in 002, 003 and 004.
using System;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// The PCM kernel, handed to the tools by the host.
    /// </summary>
    public interface IPCMKernel
    {
        IProjectDataServer ProjectDataServer { get; }
        IPCMNavigator Navigator { get; }
        ISystemDataServer SystemDataServer { get; }
        bool DebugModeEnabled { get; }
        string ProductID { get; }
        string PCMDataLocation { get; }
        string ProductRegistryPath { get; }
        /// <summary>
        /// Looks up another tool through the kernel by its name.
        /// </summary>
        IPCMTool GetServiceTool(string toolName);
    }

    /// <summary>
    /// The navigator: the structures of the open project and the output window.
    /// </summary>
    public interface IPCMNavigator
    {
        IPCMOutputWindow OutputWindow { get; }
        /// <summary>
        /// The navigator keeps one structure per DataStructureType, and callers select it by that
        /// type.
        /// </summary>
        IPCMNavigatorStructure GetStructure(DataStructureType structureType);
    }

    /// <summary>
    /// One structure of the navigator.
    /// </summary>
    public interface IPCMNavigatorStructure
    {
        /// <summary>
        /// Looks an object up by its NSO guid within this structure.
        /// </summary>
        IPCMNavigatorStructureObject GetObject(Guid nso);
    }

    /// <summary>
    /// An object as the navigator shows it in one structure (NSO).
    /// </summary>
    public interface IPCMNavigatorStructureObject
    {
        Guid GuidValue { get; }
        bool IsDisposed { get; }
        IDataStructureObject Dso { get; }
        DataStructureType StructureType { get; }
        string Caption { get; }
    }

    /// <summary>
    /// A pane of the output window.
    /// </summary>
    public interface IOutputPane
    {
        /// <summary>
        /// Writes one line to the pane. Each string fills one column, and the icon marks the line.
        /// </summary>
        void OutputText(string[] columns, OutputIcon icon);
    }
}
