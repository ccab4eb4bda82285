using System;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Extends IDisposable, so whoever holds a tool is responsible for disposing it, separately
    /// from calling Exit.
    /// </summary>
    public interface IPCMTool : IDisposable
    {
        string Name { get; }
        string Caption { get; }
        PCMToolType Type { get; }
        PCMToolView View { get; }
        /// <summary>
        /// The flag is exposed here as part of the tool's description.
        /// </summary>
        bool IsExclusive { get; }
        DataStructureObjectType[] ObjectTypeTypes { get; }
        DataStructureType[] ObjectToolStructures { get; }
        /// <summary>
        /// Receives the navigator object the tool is started for.
        /// </summary>
        void Initialize(IPCMNavigatorStructureObject selectedObject);
        void Exit();
        PCMVerbCollection GetVerbs(IPCMNavigatorStructureObject nso);
        /// <summary>
        /// Called to get tool properties. The object return should be a collection of type 
        /// System.ComponenModel.PropertyDescriptorCollection  or a IProperty[] (recomended).
        /// </summary>
        object GetToolProperties(IPCMNavigatorStructureObject selectedObject);
    }
}
