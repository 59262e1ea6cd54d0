using System.Globalization;
using Microsoft.Maui.Controls.Shapes;

namespace Plugin.Maui.Calendar.Converters;

/// <summary>Turns a day's corner radius into the rounded rectangle its border is drawn with.</summary>
public class StrokeShapeConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is float radius ? new RoundRectangle { CornerRadius = new CornerRadius(radius) } : new RoundRectangle();

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => Binding.DoNothing;
}
