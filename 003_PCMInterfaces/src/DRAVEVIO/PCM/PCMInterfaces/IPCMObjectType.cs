/*
 * Describes one kind of navigator object through its display texts, icon, visibility, data type
 * and tool names. Per-object members return properties, verbs and the member type for a given
 * object. Parent rules come in two forms, by type and by name, each with its own enable flag and
 * its own query per DataStructureType. Initialize hands the implementer the kernel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMObjectType
    {
        string Name{get;}
        string Caption{get;}
        string Description{get;}
        string Group{get;}
        bool Visible{get;}
        DataStructureObjectType Type {get;}
        Image Icon {get;}
        string[] ObjectTools {get;}
        [Obsolete("Obsolete property!")]
        string[] DataServers {get;}
        bool ParentControlByTypeEnabled{get;}
        bool ParentControlByNameEnabled{get;}
        string GetMemberObjectType(IPCMNavigatorStructureObject nso);
        PropertyDescriptorCollection GetProperties(IPCMNavigatorStructureObject nso);
        DataStructureObjectType[] GetAcceptedParentsByType(DataStructureType dst);
        string[] GetAcceptedParentsByName(DataStructureType dst);
        PCMVerbCollection GetVerbs(IPCMNavigatorStructureObject nso);
        void Initialize(IPCMKernel kernel);
    }
}
