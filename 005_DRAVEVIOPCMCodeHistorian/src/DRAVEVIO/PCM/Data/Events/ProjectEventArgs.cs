/*
 * Event-argument classes for the project lifecycle (open, close, create, import, rename) and for
 * messages, exceptions and the start of object loading, plus two internal notifications.
 * ProjectEventArgs holds a server and a project name. The six open, close and create classes add
 * nothing and differ only by type, so a handler tells them apart by class. The import classes put
 * the target server into Server. The rename pair keeps the old name in ProjectName and adds
 * NewName. Each value is set once in a constructor and read through a getter.
 */
using System;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.Events
{
    /// <summary>
    /// Arguments of the project events: the server and the project (without the prefix).
    /// </summary>
    public class ProjectEventArgs : EventArgs
    {
        private string server;
        private string projectName;

        public ProjectEventArgs(string server, string projectName)
        {
            this.server = server;
            this.projectName = projectName;
        }

        public string Server
        {
            get { return server; }
        }

        public string ProjectName
        {
            get { return projectName; }
        }
    }

    /// <summary>
    /// This class and the five that follow pass both values to the base unchanged.
    /// </summary>
    public class ProjectOpenedPreEventArgs : ProjectEventArgs
    {
        public ProjectOpenedPreEventArgs(string server, string projectName) : base(server, projectName) { }
    }

    public class ProjectOpenedPostEventArgs : ProjectEventArgs
    {
        public ProjectOpenedPostEventArgs(string server, string projectName) : base(server, projectName) { }
    }

    public class ProjectClosedPreEventArgs : ProjectEventArgs
    {
        public ProjectClosedPreEventArgs(string server, string projectName) : base(server, projectName) { }
    }

    public class ProjectClosedPostEventArgs : ProjectEventArgs
    {
        public ProjectClosedPostEventArgs(string server, string projectName) : base(server, projectName) { }
    }

    public class ProjectCreatedPreEventArgs : ProjectEventArgs
    {
        public ProjectCreatedPreEventArgs(string server, string projectName) : base(server, projectName) { }
    }

    public class ProjectCreatedPostEventArgs : ProjectEventArgs
    {
        public ProjectCreatedPostEventArgs(string server, string projectName) : base(server, projectName) { }
    }

    /// <summary>
    /// Arguments of the import events: the source archive or folder, the target server and,
    /// after the import, the name the project got there.
    /// </summary>
    public class ProjectImportPreEventArgs : ProjectEventArgs
    {
        private string sourceLocation;

        /// <summary>
        /// Chains with a null project name, so ProjectName is null on the pre-import args. Only the
        /// post-import args carries a name.
        /// </summary>
        public ProjectImportPreEventArgs(string sourceLocation, string targetServer) : this(sourceLocation, targetServer, null) { }

        /// <summary>
        /// Protected, so only a derived class, here ProjectImportPostEventArgs, can supply the
        /// project name.
        /// </summary>
        protected ProjectImportPreEventArgs(string sourceLocation, string targetServer, string projectName)
            : base(targetServer, projectName)
        {
            this.sourceLocation = sourceLocation;
        }

        public string SourceLocation
        {
            get { return sourceLocation; }
        }
    }

    public class ProjectImportPostEventArgs : ProjectImportPreEventArgs
    {
        /// <summary>
        /// The third argument fills the ProjectName that the pre-import args leaves null.
        /// </summary>
        public ProjectImportPostEventArgs(string sourceLocation, string targetServer, string projectName) : base(sourceLocation, targetServer, projectName) { }
    }

    /// <summary>
    /// Arguments of the rename events: ProjectName is the old name.
    /// </summary>
    public class ProjectRenamedPreEventArgs : ProjectEventArgs
    {
        private string newName;

        public ProjectRenamedPreEventArgs(string server, string projectName, string newName)
            : base(server, projectName)
        {
            this.newName = newName;
        }

        public string NewName
        {
            get { return newName; }
        }
    }

    /// <summary>
    /// Extends the pre class, so it also keeps the old name in ProjectName and the new one in
    /// NewName.
    /// </summary>
    public class ProjectRenamedPostEventArgs : ProjectRenamedPreEventArgs
    {
        public ProjectRenamedPostEventArgs(string server, string projectName, string newName) : base(server, projectName, newName) { }
    }

    /// <summary>
    /// Extends EventArgs directly, so it carries no server or project, only the text and its
    /// category.
    /// </summary>
    public class MessageEventEventArgs : EventArgs
    {
        private string message;
        private MessageCategory messageCategory;

        public MessageEventEventArgs(string message, MessageCategory messageCategory)
        {
            this.message = message;
            this.messageCategory = messageCategory;
        }

        public string Message
        {
            get { return message; }
        }

        public MessageCategory MessageCategory
        {
            get { return messageCategory; }
        }
    }

    /// <summary>
    /// Holds the exception object as given, with its inner exceptions and stack trace, rather than
    /// only a message.
    /// </summary>
    public class ExceptionGeneratedEventArgs : EventArgs
    {
        private Exception exception;

        public ExceptionGeneratedEventArgs(Exception exception)
        {
            this.exception = exception;
        }

        public Exception Exception
        {
            get { return exception; }
        }
    }

    /// <summary>
    /// A long count, so the value is not limited to the int range.
    /// </summary>
    public class LoadObjectsBeginEventArgs : EventArgs
    {
        private long objectCount;

        public LoadObjectsBeginEventArgs(long objectCount)
        {
            this.objectCount = objectCount;
        }

        public long ObjectCount
        {
            get { return objectCount; }
        }
    }

    /// <summary>
    /// Internal, so only code in this assembly can create or read it. It carries a reference to the
    /// PropertyTable itself.
    /// </summary>
    internal class PropertyTablePropertiesCollectionUpdatedEventArgs : EventArgs
    {
        private PropertyTable propertyTable;

        internal PropertyTablePropertiesCollectionUpdatedEventArgs(PropertyTable propertyTable)
        {
            this.propertyTable = propertyTable;
        }

        internal PropertyTable PropertyTable
        {
            get { return propertyTable; }
        }
    }

    /// <summary>
    /// Internal, like the class above. It carries only the DataStructureType value.
    /// </summary>
    internal class DataStructureTypeAddedEventArgs : EventArgs
    {
        private DataStructureType dataStructureType;

        internal DataStructureTypeAddedEventArgs(DataStructureType dataStructureType)
        {
            this.dataStructureType = dataStructureType;
        }

        internal DataStructureType DataStructureType
        {
            get { return dataStructureType; }
        }
    }
}
