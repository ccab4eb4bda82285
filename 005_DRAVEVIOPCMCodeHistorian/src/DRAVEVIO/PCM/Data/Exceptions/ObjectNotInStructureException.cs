/*
 * Reports that an object is not in a structure, identified by structure type, guid and optional
 * caption. Message starts with a localized resource string and appends the type, the guid and the
 * caption.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;
    using System.Resources;
    using System.Reflection;
    using DRAVEVIO.PCM.Data.EnumTypes;

    /// <summary>
    /// Exception: Exception thrown if there the specified object does not exists for structure type
    /// </summary>
    public class ObjectNotInStructureException : Exception
    {
        #region Fields (4) 

        private DataStructureType structureType;
        private string guid;
        private string caption;
        /// <summary>
        /// Each exception instance builds its own ResourceManager over the executing assembly's
        /// resources. The string is looked up only when Message is read, not when the exception is
        /// thrown.
        /// </summary>
        private ResourceManager resourceManager = new ResourceManager("ProjectDataServer.Dyn_ProjectDataServer", Assembly.GetExecutingAssembly());

        #endregion Fields 

        #region Constructors (1) 

        public ObjectNotInStructureException(DataStructureType p_dataStructureType, string p_guidValue, string p_caption)
        {
            this.structureType = p_dataStructureType;
            this.guid = p_guidValue;
            this.caption = p_caption;
        }

        #endregion Constructors 

        #region Properties (1) 

        public override string Message
        {
            get
            {
                // The caption is appended in parentheses only when it is non-empty: caption "Pump"
                // gives "<text>: <type>, <guid> (Pump)", while a null or empty caption gives
                // "<text>: <type>, <guid>".
                if (caption != null && !caption.Equals(String.Empty))
                    return resourceManager.GetString("EXCEPTION_ObjectNotInStructure") + ": " + structureType.ToString() + ", " + guid + " (" + caption + ")";
                else
                    return resourceManager.GetString("EXCEPTION_ObjectNotInStructure") + ": " + structureType.ToString() + ", " + guid;
            }
        }

        #endregion Properties 
    }
}
