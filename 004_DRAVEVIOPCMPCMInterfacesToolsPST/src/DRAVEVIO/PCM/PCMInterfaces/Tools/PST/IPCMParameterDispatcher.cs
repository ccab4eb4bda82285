using System;
using DRAVEVIO.PCM.PCMInterfaces.Communication;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.PST
{
    /// <summary>
    /// Exception to use if the session is cancelled from parameter dispatcher before complete 
    /// connection establishment. For example, wrong password.
    /// </summary>
    public class BeginSessionCancelledException : ApplicationException
    {
        /// <summary>
        /// No reason is passed in, so the exception carries no detail about why the session was
        /// cancelled. Handlers can only tell this case apart by the exception type.
        /// </summary>
        public BeginSessionCancelledException()
            : base("")
        {
        }
    }

    /// <summary>
    /// This interface responsible for parameter communication.
    /// Parameter communication is asynchronous and it informs its status using events
    /// after the job is finished.
    /// </summary>
    public interface IPCMParameterDispatcher
    {
        /// <summary>
        ///  Occurs once during the read job and write job. This event is sent to the application after
        ///  the parameter has been parsed.
        /// </summary>
        event ParameterJobReadyEventHandler ParameterJobReadyEvent;

        /// <summary>
        /// Occurs repeately during read and write job. It indicates the parameter count
        /// and status of each item.
        /// </summary>
        event ParameterJobStatusEventHandler ParameterJobStatusEvent;
        
        /// <summary>
        /// Start the session on selected relay.
        /// </summary>
        /// <param name="nso">IPCMNavigatorstructureObject.</param>
        void BeginSession(IPCMNavigatorStructureObject nso);

        /// <summary>
        /// End the session.
        /// </summary>
        void EndSession();

        /// <summary>
        /// To write the parameter value into relay.
        /// </summary>
        /// <param name="description">PCMParameterDescription includes Relay parameter description  and new PCMParameterItem value.
        /// The new parameter item should be mapped with the relay parameter via widget.Additional informations(for example - offset along and offset across)  
        /// also should be available in the corresponding PCMParameterItem.
        /// </param>
        /// <param name="jobControl">ParameterJobControl, selection of unit to be read within the group selected in the description</param>
        void StartParameterWriteJob(PCMParameterDescription [] description, ParameterJobControl jobControl);

        /// <summary>
        /// To read the parameter value from relay.
        /// </summary>
        /// <param name="description">PCMParameterDescription includes Relay parameter description  and no value on PCMParameterItem.</param>
        void StartParameterReadJob(PCMParameterDescription[] description, ParameterJobControl jobControl);
        
        /// <summary>
        /// Stop the current parameter job.
        /// </summary>
        void StopParameterJob();

        /// <summary>
        /// Skip the current parameter job and continue the running job.
        /// </summary>
        void SkipParameterJob();

        /// <summary>
        /// Retry the parameter job which was aborted due to timeout.
        /// </summary>
        void RetryParameterJob();

        /// <summary>
        /// To release (i.e. close all sessions) and free the parameter dispatcher resources.
        /// </summary>
        void Exit();

        /// <summary>
        /// Returns the verbs for the given navigator structure object. Like BeginSession, it takes
        /// that object explicitly instead of using the current parameter job.
        /// </summary>
        PCMVerbCollection GetVerbs(IPCMNavigatorStructureObject nso);
    }

    /// <summary>
    /// This interface is responsible for selecting the right parameter dispatcher for a given relay
    /// </summary>
    public interface IPCMParameterDispatcherBroker
    {
        /// <summary>
        /// Get the right Parameter Dispatcher for the given protection relay.
        /// </summary>
        /// <returns>The Parameter Dispatcher for the selected IPCMNavigatorStructureObject.</returns>
        IPCMParameterDispatcher GetParameterDispatcher();
    }

    /// <summary>
    /// This enum declares the different versions of IPCMParameterDispatcher.
    /// </summary>
    public enum IPCMParameterDispatcherInterfaceVersion
    {
        /// <summary>
        /// Each member names the dispatcher interface a communication tool implements. Callers
        /// should only cast to IPCMParameterDispatcher_v11 when the version broker reports the
        /// second value. This first member has the value 0, which is also the enum default, so an
        /// unset version reads as the base interface.
        /// </summary>
        IPCMParameterDispatcher,
        /// <summary>
        /// Add any later interface versions after this member. Inserting or reordering members
        /// changes the numeric values of existing members and breaks any code that stores or
        /// compares them as numbers.
        /// </summary>
        IPCMParameterDispatcher_v11
    }

    /// <summary>
    /// The interface to return the IPCMParameterDispatcher interface version.
    /// </summary>
    public interface IPCMParameterDispatcherInterfaceVersionBroker
    {
        /// <summary>
        /// Returns the ParameterDispatcher Interface Version of the selected Communication Tool.
        /// </summary>
        /// <returns>The interface version.</returns>
        IPCMParameterDispatcherInterfaceVersion GetSelectedIPCMParameterDispatcherInterfaceVersion();
    }

    /// <summary>
    /// Interface for the setting group support. This functionality is designed 
    /// according to version 1.1 requirements.
    /// </summary>
    public interface IPCMParameterDispatcher_v11 : IPCMParameterDispatcher
    {
        /// <summary>
        /// Gets the supported setting group values.
        /// </summary>
        /// <returns>Number of supported setting groups.</returns>
        int SettingGroupsInUse();
        
        /// <summary>
        /// Can be used to check if a device supports multiple setting groups
        /// or only one setting group.
        /// </summary>
        /// <param name="nso">The IPCMNavigatorStructureObject which is used for communication (session).</param>
        /// <returns>True if the device supports multiple setting groups.
        ///          False if the device has only supports one setting group.
        /// </returns>
        bool HasSettingGroups(IPCMNavigatorStructureObject nso);

        /// <summary>
        /// Gets the active setting group.
        /// </summary>
        /// <param name="nso">The IPCMNavigatorStructureObject which is used for communication (session).</param>
        /// <returns>The active setting group.
        /// Value = 0: Default 
        /// Value = 1..6: Active setting group                    
        /// </returns>
        int GetActiveSettingGroup(IPCMNavigatorStructureObject nso);

        /// <summary>
        /// Event that should be raised when the active setting group changed inside of the attached device.
        /// E.g. cause of the triggering of the activation setting group via a GOOSE event.
        /// </summary>
        event SettingGroupSelectionEventHandler SettingGroupChanged;
    }

    #region Events

    // This event is raised when the status of a parameter job is changed (job completion, adopt changes).
    public delegate void ParameterJobReadyEventHandler(ParameterJobStatus status, PCMParameterDescription[] description);

    // Occurs repeately during read and write job. It indicates the parameter count and status of each item.
    // count, totalCount : These arguments are used to calculate the percentage completion for the ongoing job.
    //                     e.g. count == 1 & totalCount == 5 indicates that 20% of the parameters are completed.
    public delegate void ParameterJobStatusEventHandler(ParameterJobStatus status, PCMParameterDescription[] description, int count, int totalCount);

    // This event is raised when the setting group is changed by the device.
    public delegate void SettingGroupSelectionEventHandler();

    #endregion
}
