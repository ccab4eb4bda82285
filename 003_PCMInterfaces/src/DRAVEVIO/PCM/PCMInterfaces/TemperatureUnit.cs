/*
 * Explicit values, Celsius 0 and Fahrenheit 1, so the numbers do not depend on member order.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum TemperatureUnit
    {
        Celsius = 0, Fahrenheit = 1
    }
}
