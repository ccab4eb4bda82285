/*
 * Callback for per-user setting changes that receives only the argument object.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public delegate void UserSettingChangedEvent(UserSettingChangedEventArgs args);
}
