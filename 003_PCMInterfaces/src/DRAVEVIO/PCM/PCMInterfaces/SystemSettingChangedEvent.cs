/*
 * Callback for system setting changes that receives only the argument object.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public delegate void SystemSettingChangedEvent(SystemSettingChangedEventArgs args);
}
