using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace CalvaNor.CustomControls
{
    public class CustomBorderlessPicker : Picker
    {
        public CustomBorderlessPicker()
        {
        }
    }

    /// <summary>
    /// Chains the picker mapper, so the title, items and selection are mapped as on any picker.
    /// </summary>
    public class CustomBorderlessPickerHandler : PickerHandler
    {
        public static PropertyMapper<CustomBorderlessPicker, CustomBorderlessPickerHandler> PropertyMapper = new(PickerHandler.Mapper);

        public CustomBorderlessPickerHandler() : base(PropertyMapper)
        {
        }
    }
}
