/*
 * Event-argument classes for changes to objects in a project's structures: creation, insertion,
 * deletion, removal from one structure, copy and move, plus a progress record for moving children.
 * Every value is set once by a constructor and read through a getter, since none of the classes
 * has a setter. Most classes extend ObjectEventArgs through a chain of base constructors, so each
 * derived constructor hands the shared values (guid, type, structures, caption, counters, mile
 * stone, local flag) up the chain. The insert, copy and move post classes extend their pre
 * classes. The deleted pair runs the other way: the pre class extends the post class.
 */
using System;
using System.Collections;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.Events
{
    /// <summary>
    /// Arguments common to the object events: the mile stone of the change and whether the
    /// change was made by this client (true) or reported by another one (false).
    /// </summary>
    public class ObjectEventArgs : EventArgs
    {
        /// <summary>
        /// Kept exactly as the caller passed it. Every class that derives from ObjectEventArgs
        /// carries it.
        /// </summary>
        private string mileStone;
        private bool localUpdate;

        public ObjectEventArgs(string mileStone, bool localUpdate)
        {
            this.mileStone = mileStone;
            this.localUpdate = localUpdate;
        }

        public string MileStone
        {
            get { return mileStone; }
        }

        public bool LocalUpdate
        {
            get { return localUpdate; }
        }
    }

    public class ObjectCreatedPreEventArgs : ObjectEventArgs
    {
        private DataStructureType dataStructureType;
        private DataStructureObjectType dataStructureObjectType;
        /// <summary>
        /// A pre-creation event carries no object, only the structure, the object type and the
        /// intended parent. ObjectCreatedPostEventArgs is the class that carries the object.
        /// </summary>
        private IDataStructureObject parentObject;

        public ObjectCreatedPreEventArgs(DataStructureType dataStructureType, DataStructureObjectType dataStructureObjectType, IDataStructureObject parentObject, string mileStone, bool localUpdate)
            : base(mileStone, localUpdate)
        {
            this.dataStructureType = dataStructureType;
            this.dataStructureObjectType = dataStructureObjectType;
            this.parentObject = parentObject;
        }

        public DataStructureType DataStructureType { get { return dataStructureType; } }
        public DataStructureObjectType DataStructureObjectType { get { return dataStructureObjectType; } }
        public IDataStructureObject ParentObject { get { return parentObject; } }
    }

    /// <summary>
    /// This class does not extend ObjectCreatedPreEventArgs, so it has no ParentObject or
    /// DataStructureObjectType. A handler must read those from the object itself.
    /// </summary>
    public class ObjectCreatedPostEventArgs : ObjectEventArgs
    {
        private IDataStructureObject dataStructureObject;
        private DataStructureType dataStructureType;

        public ObjectCreatedPostEventArgs(IDataStructureObject dataStructureObject, DataStructureType dataStructureType, string mileStone, bool localUpdate)
            : base(mileStone, localUpdate)
        {
            this.dataStructureObject = dataStructureObject;
            this.dataStructureType = dataStructureType;
        }

        public IDataStructureObject DataStructureObject { get { return dataStructureObject; } }
        public DataStructureType DataStructureType { get { return dataStructureType; } }
    }

    public class InsertObjectPreEventArgs : ObjectEventArgs
    {
        private IDataStructureObject dataStructureObject;
        private IDataStructureObject parentObject;
        private DataStructureType dataStructureType;

        public InsertObjectPreEventArgs(IDataStructureObject dataStructureObject, IDataStructureObject parentObject, DataStructureType dataStructureType, string mileStone, bool localUpdate)
            : base(mileStone, localUpdate)
        {
            this.dataStructureObject = dataStructureObject;
            this.parentObject = parentObject;
            this.dataStructureType = dataStructureType;
        }

        public IDataStructureObject DataStructureObject { get { return dataStructureObject; } }
        public IDataStructureObject ParentObject { get { return parentObject; } }
        public DataStructureType DataStructureType { get { return dataStructureType; } }
    }

    /// <summary>
    /// Adds nothing. Deriving from the pre class gives both insert events the same object, parent
    /// and structure fields.
    /// </summary>
    public class InsertObjectPostEventArgs : InsertObjectPreEventArgs
    {
        public InsertObjectPostEventArgs(IDataStructureObject dataStructureObject, IDataStructureObject parentObject, DataStructureType dataStructureType, string mileStone, bool localUpdate)
            : base(dataStructureObject, parentObject, dataStructureType, mileStone, localUpdate) { }
    }

    public class ObjectDeletedPostEventArgs : ObjectEventArgs
    {
        /// <summary>
        /// The deleted object is identified only by its guid string, not by an IDataStructureObject
        /// reference.
        /// </summary>
        private string guid;
        private DataStructureObjectType dataStructureObjectType;
        /// <summary>
        /// The counter and the count are stored as passed. MoveObjectPreEventArgs always passes 0
        /// for both.
        /// </summary>
        private long objectCounter;
        private long objectCount;

        public ObjectDeletedPostEventArgs(string guid, DataStructureObjectType dataStructureObjectType, long objectCounter, long objectCount, string mileStone, bool localUpdate)
            : base(mileStone, localUpdate)
        {
            this.guid = guid;
            this.dataStructureObjectType = dataStructureObjectType;
            this.objectCounter = objectCounter;
            this.objectCount = objectCount;
        }

        public string Guid { get { return guid; } }
        public DataStructureObjectType DataStructureObjectType { get { return dataStructureObjectType; } }
        public long ObjectCounter { get { return objectCounter; } }
        public long ObjectCount { get { return objectCount; } }
    }

    /// <summary>
    /// Extends the post class rather than the reverse, so the pre-deletion args carry more than the
    /// post-deletion args: the inherited guid, type and counters plus Structures and Caption. The
    /// removal, copy and move args build on this class.
    /// </summary>
    public class ObjectDeletedPreEventArgs : ObjectDeletedPostEventArgs
    {
        /// <summary>
        /// Only the reference is stored. Changes the caller later makes to the list show through
        /// Structures.
        /// </summary>
        private ArrayList structures;
        private string caption;

        public ObjectDeletedPreEventArgs(string guid, DataStructureObjectType dataStructureObjectType, ArrayList structures, string caption, long objectCounter, long objectCount, string mileStone, bool localUpdate)
            : base(guid, dataStructureObjectType, objectCounter, objectCount, mileStone, localUpdate)
        {
            this.structures = structures;
            this.caption = caption;
        }

        public ArrayList Structures { get { return structures; } }
        public string Caption { get { return caption; } }
    }

    /// <summary>
    /// Adds the one structure the object leaves, next to the inherited Structures list, and the
    /// parent and NSO guids in that structure.
    /// </summary>
    public class ObjectRemovedFromStructureEventArgs : ObjectDeletedPreEventArgs
    {
        private DataStructureType dataStructureType;
        private string parentGuid;
        private string nsoGuid;
        private string owner;

        /// <summary>
        /// The parameter order differs from the base constructors: caption follows parentGuid,
        /// nsoGuid and the counters, and owner comes last. The call below reorders them for the
        /// base, so callers must follow this signature and not the base's.
        /// </summary>
        public ObjectRemovedFromStructureEventArgs(DataStructureType dataStructureType, string guid, DataStructureObjectType dataStructureObjectType, ArrayList structures, string parentGuid, string nsoGuid, long objectCounter, long objectCount, string caption, string mileStone, bool localUpdate, string owner)
            : base(guid, dataStructureObjectType, structures, caption, objectCounter, objectCount, mileStone, localUpdate)
        {
            this.dataStructureType = dataStructureType;
            this.parentGuid = parentGuid;
            this.nsoGuid = nsoGuid;
            this.owner = owner;
        }

        public DataStructureType DataStructureType { get { return dataStructureType; } }
        public string ParentGuid { get { return parentGuid; } }
        public string NsoGuid { get { return nsoGuid; } }
        public string Owner { get { return owner; } }
    }

    /// <summary>
    /// The inherited Guid holds the source object's guid, because sourceGuid is passed as the base
    /// guid.
    /// </summary>
    public class CopyObjectPreEventArgs : ObjectDeletedPreEventArgs
    {
        private string targetParentGuid;
        private DataStructureType dataStructureType;
        private string sourceNsoGuid;

        /// <summary>
        /// sourceNsoGuid comes last and is kept here. The rest of the source data goes to
        /// ObjectDeletedPreEventArgs.
        /// </summary>
        public CopyObjectPreEventArgs(string sourceGuid, string targetParentGuid, DataStructureObjectType dataStructureObjectType, DataStructureType dataStructureType, ArrayList structures, string caption, long objectCounter, long objectCount, string mileStone, bool localUpdate, string sourceNsoGuid)
            : base(sourceGuid, dataStructureObjectType, structures, caption, objectCounter, objectCount, mileStone, localUpdate)
        {
            this.targetParentGuid = targetParentGuid;
            this.dataStructureType = dataStructureType;
            this.sourceNsoGuid = sourceNsoGuid;
        }

        public string TargetParentGuid { get { return targetParentGuid; } }
        public DataStructureType DataStructureType { get { return dataStructureType; } }
        public string SourceNsoGuid { get { return sourceNsoGuid; } }
    }

    /// <summary>
    /// Adds the identifiers the copy created. Guid still returns the source guid and TargetGuid
    /// returns the new object's guid.
    /// </summary>
    public class CopyObjectPostEventArgs : CopyObjectPreEventArgs
    {
        private string targetGuid;
        private string targetNsoGuid;
        private string targetParentNsoGuid;

        /// <summary>
        /// targetGuid is the second parameter but is not passed to the base. targetNsoGuid and
        /// targetParentNsoGuid are the last two.
        /// </summary>
        public CopyObjectPostEventArgs(string sourceGuid, string targetGuid, string targetParentGuid, DataStructureObjectType dataStructureObjectType, DataStructureType dataStructureType, ArrayList structures, string caption, long objectCounter, long objectCount, string mileStone, bool localUpdate, string sourceNsoGuid, string targetNsoGuid, string targetParentNsoGuid)
            : base(sourceGuid, targetParentGuid, dataStructureObjectType, dataStructureType, structures, caption, objectCounter, objectCount, mileStone, localUpdate, sourceNsoGuid)
        {
            this.targetGuid = targetGuid;
            this.targetNsoGuid = targetNsoGuid;
            this.targetParentNsoGuid = targetParentNsoGuid;
        }

        public string TargetGuid { get { return targetGuid; } }
        public string TargetNsoGuid { get { return targetNsoGuid; } }
        public string TargetParentNsoGuid { get { return targetParentNsoGuid; } }
    }

    public class MoveObjectPreEventArgs : ObjectDeletedPreEventArgs
    {
        private string targetParentGuid;
        private string sourceParentGuid;
        private DataStructureType dataStructureType;

        /// <summary>
        /// Passes 0, 0 as the counters, so ObjectCounter and ObjectCount always read 0 on both move
        /// classes.
        /// </summary>
        public MoveObjectPreEventArgs(string guid, string targetParentGuid, string sourceParentGuid, DataStructureType dataStructureType, DataStructureObjectType dataStructureObjectType, ArrayList structures, string caption, string mileStone, bool localUpdate)
            : base(guid, dataStructureObjectType, structures, caption, 0, 0, mileStone, localUpdate)
        {
            this.targetParentGuid = targetParentGuid;
            this.sourceParentGuid = sourceParentGuid;
            this.dataStructureType = dataStructureType;
        }

        public string TargetParentGuid { get { return targetParentGuid; } }
        public string SourceParentGuid { get { return sourceParentGuid; } }
        public DataStructureType DataStructureType { get { return dataStructureType; } }
    }

    /// <summary>
    /// Adds nothing to the pre class. It carries the same guid, source and target parents,
    /// structure and caption.
    /// </summary>
    public class MoveObjectPostEventArgs : MoveObjectPreEventArgs
    {
        public MoveObjectPostEventArgs(string guid, string targetParentGuid, string sourceParentGuid, DataStructureType dataStructureType, DataStructureObjectType dataStructureObjectType, ArrayList structures, string caption, string mileStone, bool localUpdate)
            : base(guid, targetParentGuid, sourceParentGuid, dataStructureType, dataStructureObjectType, structures, caption, mileStone, localUpdate) { }
    }

    /// <summary>
    /// Derives straight from EventArgs, so it carries no mile stone, local-update flag or guid. It
    /// holds only the two counters and a caption.
    /// </summary>
    public class MoveChildObjectEventArgs : EventArgs
    {
        private long objectCounter;
        private long objectCount;
        private string caption;

        public MoveChildObjectEventArgs(long objectCounter, long objectCount, string caption)
        {
            this.objectCounter = objectCounter;
            this.objectCount = objectCount;
            this.caption = caption;
        }

        public long ObjectCounter { get { return objectCounter; } }
        public long ObjectCount { get { return objectCount; } }
        public string Caption { get { return caption; } }
    }
}
