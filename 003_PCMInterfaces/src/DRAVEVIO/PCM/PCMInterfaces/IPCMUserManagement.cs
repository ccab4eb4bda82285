/*
 * Covers the current user and settings: rights checks by function with or without a tool name,
 * authentication mode, user and real names, unit and symbol preferences, culture, and log in and
 * out. Four events report changes to system settings and user settings, and the creation and
 * removal of users.
 */
using System;
using DRAVEVIO.PCM.Data;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMUserManagement
    {
        event SystemSettingChangedEvent systemSettingChanged;
        event UserSettingChangedEvent userSettingChanged;
        event UserCreatedEvent userCreatedEvent;
        event UserRemovedEvent userRemovedEvent;

        string HasRights(string toolName, string functionName);
        string HasRights(string functionName);
        bool IsAuthenticationEnabled();
        bool IsWindowsAuthentication();
        string GetUserName();
        string GetRealName();
        bool HideToolTips();
        /// <summary>
        /// Superseded by GetSymbolStandard, which returns a Terminology of IEC, ANSI or IEC61850
        /// rather than a single IEC flag.
        /// </summary>
        [Obsolete("It has been replaced on 'GetSymbolStandard' method")]
        bool UseIEC();
        bool UseCelsius();
        bool UseMetric();
        bool ShowWizards { get; set; }
        void ChangeCurrentUsersCategory(IDataStructureObject category);
        System.Globalization.CultureInfo GetCurrentCulture();
        Terminology GetSymbolStandard();
        bool LogOff();
        bool LogIn();
    }
}
