/*
 * Base for jobs that describe changes to data structure objects identified by an NSO Guid.
 * Subclasses set the job properties up front, or the properties are resolved lazily on first read.
 * Nso is resolved from a cached navigator object, a DataStructureObject, or a DSO Guid looked up
 * through the shared static kernel. ObjectType, Structure and Caption come from the navigator
 * object that GetNsoRef fetches. Every lazy path depends on the static PCMKernel, so it must be
 * assigned before any such read.
 */
using System;

using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
    public abstract class FunctionServiceJob
    {
        private Guid m_nso;
        private DataStructureObjectType m_objectType;
        private DataStructureType m_structure;
        private string m_caption;
        /// <summary>
        /// Guid of a data structure object, used by Nso as its last fallback for finding the object
        /// through the kernel's project data server.
        /// </summary>
        private System.Guid m_dso = Guid.Empty;
        /// <summary>
        /// These flags record whether ObjectType and Structure hold a real value, so a value that
        /// was set explicitly, even the enum default, is never replaced by a lookup.
        /// </summary>
        private bool objectTypeInitialized = false;
        private bool structureInitialized = false;
        private DataStructureObject m_dsoRef;

        /// <summary>
        /// Shared by all job instances; GetNsoRef throws while it is null.
        /// </summary>
        private static IPCMKernel m_kernel;

        /// <summary>
        /// Filled only by GetNsoRef when a lookup succeeds. A failed lookup leaves it null, so the
        /// next access tries again.
        /// </summary>
        private IPCMNavigatorStructureObject m_nsoRef = null;

        private string m_debugString = String.Empty;

        public FunctionServiceJob(Guid nso)
        {
            m_nso = nso;
        }

        public static IPCMKernel PCMKernel
        {
            get
            {
                return m_kernel;
            }
            set
            {
                m_kernel = value;
            }
        }

        public Guid Nso
        {
            get
            {
                // An empty Nso is resolved from the first available source, in this order: the
                // cached navigator object, the referenced DSO, then the DSO Guid through the
                // kernel. A result is cached, while a Guid that cannot be resolved stays empty and
                // is retried on the next read.
                if (m_nso.Equals(Guid.Empty) && m_nsoRef != null)
                {
                    m_nso = m_nsoRef.GuidValue;
                }
                else if (m_nso.Equals(Guid.Empty) && m_dsoRef != null)
                {
                    m_nso = m_dsoRef.GetNsoGuid(Structure);
                }
                else if (m_nso.Equals(Guid.Empty) && (!m_dso.Equals(Guid.Empty)) && m_kernel != null)
                {
                    // The object is looked up by the string form of the Guid. A missing result, or
                    // one that is not a DataStructureObject, leaves Nso empty.
                    DataStructureObject dso = m_kernel.ProjectDataServer.GetObject(this.m_dso.ToString()) as DataStructureObject;
                    if (dso != null)
                    {
                        m_nso = dso.GetNsoGuid(Structure);
                    }
                }
                return m_nso;
            }
            protected set
            {
                this.m_nso = value;
                // Refreshes DebugString from Caption, whose getter calls GetNsoRef and therefore
                // needs PCMKernel.
                DebugString = Caption + " [" + m_nso.ToString() + "]";
            }
        }

        public DataStructureObjectType ObjectType
        {
            get
            {
                // Until a subclass sets the type, it is read from the navigator object's DSO. The
                // three exceptions tell apart a deleted object (in a DeleteObjectJob), an object
                // that is not available yet, and a disposed one.
                if (!objectTypeInitialized)
                {
                    IPCMNavigatorStructureObject nso = GetNsoRef();
                    if (nso == null && this is DeleteObjectJob)
                    {
                        throw new Exception("Cannot return a value of the 'ObjectType' property because the object has already deleted.");
                    }
                    if (nso == null)
                    {
                        throw new Exception("'ObjectType' property not initialized. This property can be accessed after 'ExecuteJobs' invocation.");
                    }
                    if (nso.IsDisposed)
                    {
                        throw new Exception("Cannot access disposed object.");
                    }
                    m_objectType = nso.Dso.DataStructureObjectType;
                    objectTypeInitialized = true;
                }

                return m_objectType;
            }
            protected set
            {
                // Once set here, the flag is never cleared, so the getter never asks the navigator
                // for this job's type.
                objectTypeInitialized = true;
                m_objectType = value;
            }
        }

        public DataStructureType Structure
        {
            get
            {
                if (!structureInitialized)
                {
                    // Until a subclass sets it, the structure comes from the navigator object. A
                    // lookup that fails or returns a disposed object throws.
                    IPCMNavigatorStructureObject nso = GetNsoRef();
                    if (nso == null)
                    {
                        throw new Exception("'Structure' property not initialized. This property can be accessed after 'ExecuteJobs' invocation.");
                    }
                    if (nso.IsDisposed)
                    {
                        throw new Exception("Cannot access disposed object.");
                    }
                    m_structure = nso.StructureType;
                    structureInitialized = true;
                }

                return m_structure;
            }
            protected set
            {
                structureInitialized = true;
                m_structure = value;
            }
        }

        public string Caption
        {
            get
            {
                // GetNsoRef runs on every read, before the emptiness check, so reading Caption
                // throws while PCMKernel is null even when a caption is stored. A non-empty stored
                // caption is never replaced; an empty one is filled from a live navigator object.
                IPCMNavigatorStructureObject nso = GetNsoRef();
                if (string.IsNullOrEmpty(m_caption) && nso != null && !nso.IsDisposed)
                {
                    m_caption = nso.Caption;
                }

                return m_caption;
            }
            protected set
            {
                m_caption = value;
            }
        }

        public string DebugString
        {
            get { return m_debugString; }
            protected set { m_debugString = value; }
        }

        /// <summary>
        /// Set by subclasses that start from an existing object. Nso and the subclass getters
        /// resolve missing Guids and names from it.
        /// </summary>
        protected DataStructureObject DsoRef
        {
            get { return m_dsoRef; }
            set { m_dsoRef = value; }
        }

        /// <summary>
        /// Gives subclasses access to the DSO Guid that Nso uses as its last fallback.
        /// </summary>
        protected Guid DsoGuidValue
        {
            get { return m_dso; }
            set { m_dso = value; }
        }

        private IPCMNavigatorStructureObject GetNsoRef()
        {
            if (m_kernel == null)
            {
                throw new Exception("'PCMKernel' property is null.");
            }

            // The navigator is queried only while no object is cached, using the job's current
            // Structure and Nso.
            if (m_nsoRef == null)
            {
                // Any failure in the structure or object lookup is swallowed and the cache stays
                // null. Callers treat null as "not available": ObjectType and Structure throw, and
                // Caption keeps its stored value.
                try
                {
                    m_nsoRef = m_kernel.Navigator.GetStructure(Structure).GetObject(Nso);
                }
                catch
                {
                }
            }
            return m_nsoRef;
        }
    }
}
