namespace Plugin.Maui.Calendar.Controls;

/// <summary>
/// Represents the view of a single day.
/// </summary>
public partial class DayView : ContentView
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DayView"/> class.
	/// </summary>
	internal DayView()
    {
		InitializeComponent();
	}

	/// <summary>
	/// Selection is set before the command runs, so a handler sees the day already marked. Disabled
	/// or hidden days, and a missing DayModel context, are ignored.
	/// </summary>
	private void OnTapped(object sender, EventArgs e)
    {
        var day = BindingContext as Models.DayModel;

        if (day is not null && !day.IsDisabled && day.IsVisible)
        {
            if (!day.IsProgressCalendar)
            {
                // Outside progress mode, taps on Saturday or Sunday do nothing.
                if (!day.Date.DayOfWeek.Equals(DayOfWeek.Saturday) && !day.Date.DayOfWeek.Equals(DayOfWeek.Sunday))
                {
                    day.IsSelected = true;
                    day.DayTappedCommand?.Execute(day.Date);
                }
            }
            else
            {
                day.IsSelected = true;
                day.DayTappedCommand?.Execute(day.Date);
            }
        }
    }
}
