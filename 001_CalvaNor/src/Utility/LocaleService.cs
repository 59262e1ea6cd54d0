using System.Globalization;
using CalvaNor.Utility.Interfaces;

namespace CalvaNor.Utility
{
    /// <summary>The device's locale, such as "en-US"; "en-US" when the device names none.</summary>
    public class LocaleService : ILocaleService
    {
        public string GetDeviceLocale() =>
            string.IsNullOrEmpty(CultureInfo.CurrentCulture.Name) ? "en-US" : CultureInfo.CurrentCulture.Name;
    }
}
