/*
 * Callbacks for project lifecycle events, each given the server name, project name and project
 * GUID string. Create, delete, open, close, move and copy also carry a HookPhase value. Export and
 * import carry none and instead receive a data location.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMProjectHooks
    {
        void ProjectCreate(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectDelete(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectOpen(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectClose(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        /// <summary>
        /// Move keeps one project name and GUID but has separate source and target servers.
        /// </summary>
        void ProjectMove(string sourceServerName, string targetServerName, string projectName, string projectGuidValue, HookPhase phase);
        /// <summary>
        /// Copy takes separate source and target values for server, name and GUID.
        /// </summary>
        void ProjectCopy(string sourceServerName, string sourceProjectName, string sourceProjectGuidValue, string targetServerName, string targetProjectName, string targetProjectGuidValue, HookPhase phase);
        void ProjectExport(string dataLocation, string serverName, string projectName, string projectGuidValue);
        void ProjectImport(string dataLocation, string serverName, string projectName, string projectGuidValue);
    }
}
