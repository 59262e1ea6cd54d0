/*
 * Declares a single method that returns the device's locale as a string.
 */
namespace CalvaNor.Utility.Interfaces
{
    public interface ILocaleService
    {
        string GetDeviceLocale();
    }
}
