using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
#if ANDROID
using AndroidX.AppCompat.Widget;
#endif
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Platform;

namespace CalvaNor.CustomControls
{
    /// <summary>
    /// Marker type so its own handler can replace the default Android Entry view.
    /// </summary>
    public class CustomBorderlessEntry : Entry
    {
        public CustomBorderlessEntry()
        {
        }
    }

    public class CustomBorderlessEntryHandler : EntryHandler
    {
        public static PropertyMapper<CustomBorderlessEntry, CustomBorderlessEntryHandler> PropertyMapper = new(EntryHandler.Mapper)
        {
            [nameof(CustomBorderlessEntry.Placeholder)] = MapPlaceholder,
            [nameof(CustomBorderlessEntry.Text)] = MapText,
            [nameof(CustomBorderlessEntry.IsPassword)] = MapIsPassword
        };

        public CustomBorderlessEntryHandler() : base(PropertyMapper)
        {
        }

        public CustomBorderlessEntryHandler(IPropertyMapper mapper) : base(mapper)
        {
        }

#if ANDROID
        /// <summary>
        /// Setting the background to null removes the Android underline, which is what makes the
        /// entry borderless.
        /// </summary>
        protected override AppCompatEditText CreatePlatformView()
        {
            var editText = new AppCompatEditText(Platform.CurrentActivity);
            editText.Background = null;

            return editText;
        }

        protected override void ConnectHandler(AppCompatEditText platformView)
        {
            base.ConnectHandler(platformView);
        }

        protected override void DisconnectHandler(AppCompatEditText platformView)
        {
            // Base teardown runs first, then the native view is disposed; it must not be touched
            // after disconnecting.
            base.DisconnectHandler(platformView);
            platformView.Dispose();
        }

#endif

        public static void MapPlaceholder(CustomBorderlessEntryHandler handler, CustomBorderlessEntry entry)
        {
#if ANDROID
            handler.PlatformView.Hint = entry.Placeholder;
#endif
        }

        /// <summary>
        /// Keeps the cursor where it was when the text is replaced, or at the end of shorter new
        /// text.
        /// </summary>
        public static void MapText(CustomBorderlessEntryHandler handler, CustomBorderlessEntry entry)
        {
#if ANDROID
            var editText = handler.PlatformView;
            int cursorPosition = editText.SelectionStart;
            handler.PlatformView.Text = entry.Text;
            editText.SetSelection(System.Math.Min(cursorPosition, editText.Length()));
#endif
        }
    }
}
