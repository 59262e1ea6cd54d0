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
    /// Uses only ViewMapper, so picker properties outside it, such as the title or items, are not
    /// in this mapper.
    /// </summary>
    public class CustomBorderlessPickerHandler : PickerHandler
    {
        public static PropertyMapper<CustomBorderlessPicker, CustomBorderlessPickerHandler> PropertyMapper = new(ViewMapper);

        public CustomBorderlessPickerHandler() : base(PropertyMapper)
        {
        }
    }
}
