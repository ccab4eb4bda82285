/*
 * Per-user settings: symbol terminology, length unit and temperature unit.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum UserSetting
    {
        Terminology,
        LengthUnit,
        TemperatureUnit
    }
}
