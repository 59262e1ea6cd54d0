/*
 * Stacks a dimming box and a panel in one grid. The panel mirrors the height, content and
 * background properties, and it is moved by TranslationY, which is 0 when open and SheetHeight
 * when closed. It starts moved down by its own height.
 */
namespace CalvaNor.Views.ViewComponents.BottomSheetControl
{
    /// <summary>
    /// A panel that slides up from the bottom over a dimmed page; tapping the dimmed part closes it.
    /// Its content inherits the page's binding context.
    /// </summary>
    public class BottomSheet : ContentView
    {
        public static readonly BindableProperty SheetHeightProperty = BindableProperty.Create(nameof(SheetHeight), typeof(double), typeof(BottomSheet), 300d,
            propertyChanged: (b, o, n) => ((BottomSheet)b).panel.HeightRequest = (double)n);

        public static readonly BindableProperty SheetContentProperty = BindableProperty.Create(nameof(SheetContent), typeof(View), typeof(BottomSheet),
            propertyChanged: (b, o, n) => ((BottomSheet)b).panel.Content = (View)n);

        public static readonly BindableProperty SheetBgColorProperty = BindableProperty.Create(nameof(SheetBgColor), typeof(Color), typeof(BottomSheet), Colors.White,
            propertyChanged: (b, o, n) => ((BottomSheet)b).panel.BackgroundColor = (Color)n);

        /// <summary>
        /// HeightRequest starts at 300 to match the SheetHeight default, since a property-changed
        /// callback does not run for a default value.
        /// </summary>
        readonly ContentView panel = new() { VerticalOptions = LayoutOptions.End, HeightRequest = 300 };

        public double SheetHeight { get => (double)GetValue(SheetHeightProperty); set => SetValue(SheetHeightProperty, value); }

        public View SheetContent { get => (View)GetValue(SheetContentProperty); set => SetValue(SheetContentProperty, value); }

        public Color SheetBgColor { get => (Color)GetValue(SheetBgColorProperty); set => SetValue(SheetBgColorProperty, value); }

        public BottomSheet()
        {
            var dim = new BoxView { Color = new Color(0, 0, 0, 0.5f) };
            dim.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await CloseSheet()) });
            // Moving the panel down by its height, with it anchored to the bottom, puts it below
            // the visible area before the first OpenSheet.
            panel.TranslationY = SheetHeight;
            Content = new Grid { Children = { dim, panel } };
        }

        public Task OpenSheet() => Slide(true);

        public Task CloseSheet() => Slide(false);

        async Task Slide(bool open)
        {
            // For example, with SheetHeight 300, opening slides the panel to 0 and closing slides
            // it to 300, over 250 ms.
            double y = open ? 0 : SheetHeight;
            // Without a handler (no screen) there is nothing to animate.
            if (panel.Handler == null)
                panel.TranslationY = y;
            else
                await panel.TranslateToAsync(0, y, 250, Easing.CubicOut);
        }
    }
}
