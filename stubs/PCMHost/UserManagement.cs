// Stand-in for the PCM host's user-management service tool ("UMS": IPCMTool, IPCMUserManagement):
// the user is the one running the process, the culture the process's; the members the libraries do
// not call throw NotSupportedException.
using System;
using System.Globalization;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace PCMHost
{
    public class UserManagement : IPCMTool, IPCMUserManagement
    {
        public event SystemSettingChangedEvent systemSettingChanged;
        public event UserSettingChangedEvent userSettingChanged;
        public event UserCreatedEvent userCreatedEvent;
        public event UserRemovedEvent userRemovedEvent;

        public string GetUserName()
        {
            return Environment.UserName;
        }

        public string GetRealName()
        {
            return null;
        }

        public CultureInfo GetCurrentCulture()
        {
            return CultureInfo.CurrentCulture;
        }

        public string Name { get { throw new NotSupportedException(); } }
        public string Caption { get { throw new NotSupportedException(); } }
        public PCMToolType Type { get { throw new NotSupportedException(); } }
        public PCMToolView View { get { throw new NotSupportedException(); } }
        public bool IsExclusive { get { throw new NotSupportedException(); } }
        public DataStructureObjectType[] ObjectTypeTypes { get { throw new NotSupportedException(); } }
        public DataStructureType[] ObjectToolStructures { get { throw new NotSupportedException(); } }
        public void Initialize(IPCMNavigatorStructureObject selectedObject) { throw new NotSupportedException(); }
        public void Exit() { throw new NotSupportedException(); }
        public PCMVerbCollection GetVerbs(IPCMNavigatorStructureObject nso) { throw new NotSupportedException(); }
        public object GetToolProperties(IPCMNavigatorStructureObject selectedObject) { throw new NotSupportedException(); }
        public void Dispose() { }
        public string HasRights(string toolName, string functionName) { throw new NotSupportedException(); }
        public string HasRights(string functionName) { throw new NotSupportedException(); }
        public bool IsAuthenticationEnabled() { throw new NotSupportedException(); }
        public bool IsWindowsAuthentication() { throw new NotSupportedException(); }
        public bool HideToolTips() { throw new NotSupportedException(); }
        public bool UseIEC() { throw new NotSupportedException(); }
        public bool UseCelsius() { throw new NotSupportedException(); }
        public bool UseMetric() { throw new NotSupportedException(); }
        public bool ShowWizards { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public void ChangeCurrentUsersCategory(IDataStructureObject category) { throw new NotSupportedException(); }
        public Terminology GetSymbolStandard() { throw new NotSupportedException(); }
        public bool LogOff() { throw new NotSupportedException(); }
        public bool LogIn() { throw new NotSupportedException(); }
    }
}
