/*
 * Describes a request to create an object in a data structure, either from an explicit parent Guid
 * and type name or from an existing data structure object. In the second case the Guid passed to
 * the base is empty. ParentNso and ObjectTypeName are then filled from DsoRef on their first read
 * and cached.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
    using System;

    using DRAVEVIO.PCM.Data;
    using DRAVEVIO.PCM.Data.EnumTypes;

    public class CreateObjectJob : FunctionServiceJob
    {
        private Guid m_parentNso = Guid.Empty;
        private string m_objectTypeName = "";

        public CreateObjectJob(Guid parentNso, Guid nso, string objectTypeName, DataStructureType structure)
            : base(nso)
        {
            m_parentNso = parentNso;
            m_objectTypeName = objectTypeName;
            Structure = structure;
        }
        
        public CreateObjectJob(Guid parentNso, Guid nso, string objectTypeName, DataStructureType structure, string caption)
            : base(nso)
        {
            m_parentNso = parentNso;
            m_objectTypeName = objectTypeName;
            Structure = structure;
            Caption = caption;
        }

        public CreateObjectJob(IDataStructureObject dso, DataStructureType structure)
            : base(Guid.Empty)
        {
            // dso must be non-null, because its type is read on the next line. It must also be a
            // DataStructureObject, because Caption is read through a direct cast that throws
            // otherwise.
            DsoRef = dso as DataStructureObject;
            ObjectType = dso.DataStructureObjectType;
            Structure = structure;
            Caption = ((DataStructureObject)dso).Caption;
        }

        public Guid ParentNso
        {
            get
            {
                // Resolves the parent only while the cached Guid is still empty. It asks DsoRef
                // for its parent in the job's Structure and caches that parent's NSO Guid, so
                // later reads skip the lookup.
                if (m_parentNso.Equals(Guid.Empty) && DsoRef != null)
                {
                    m_parentNso = ((DataStructureObject)(DsoRef.GetParent(Structure))).GetNsoGuid(Structure);
                }
                return m_parentNso;
            }
            protected set
            {
                m_parentNso = value;
            }
        }

        public string ObjectTypeName
        {
            get
            {
                // An empty name is replaced by the referenced object's "Name" property. A value
                // that is not a string becomes null and is retried on the next read.
                if (string.IsNullOrEmpty(m_objectTypeName) && DsoRef != null)
                {
                    m_objectTypeName = DsoRef.GetPropertyValue("Name") as string;
                }
                return m_objectTypeName;
            }
            protected set
            {
                m_objectTypeName = value;
                // The value must be non-null, or ToString throws. Building DebugString reads
                // Caption, which needs PCMKernel to be set.
                DebugString = Caption + " [" + m_objectTypeName.ToString() + "]";
            }
        }
    }
}
