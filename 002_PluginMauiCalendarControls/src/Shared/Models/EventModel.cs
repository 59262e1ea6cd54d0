namespace Plugin.Maui.Calendar.Shared.Models;

/// <summary>An event of a day; Percentage is the share of the day's goal reached, 0 to 100.</summary>
public class EventModel
{
    public string Name { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public double Percentage { get; set; }
}
