/*
 * Backs one day cell with bindable values. Most of them are read from the owning calendar on each
 * get rather than stored, so a cell keeps only its date, whether it falls in the shown month, and
 * its selection flag. Setting IsSelected raises change notices through Refresh. When the new value
 * is true, it then passes the cell to the calendar's Select. Refresh raises one notice per name in
 * Looks, so bindings read the live values again.
 */
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Layouts;
using Plugin.Maui.Calendar.Shared.Models;

namespace Plugin.Maui.Calendar.Models;

/// <summary>One day cell of the calendar; its looks follow the calendar's settings.</summary>
public class DayModel : INotifyPropertyChanged
{
    /// <summary>
    /// These are the bound properties whose values can change after construction. FontSize,
    /// IsVisible, EventLayoutDirection and BackgroundFullEventColor are fixed, so they are left
    /// out. A look property missing from this list won't update in the view when its source
    /// changes.
    /// </summary>
    static readonly string[] Looks =
    [
        nameof(BackgroundColor), nameof(OutlineColor), nameof(TextColor), nameof(DayViewSize), nameof(DayViewCornerRadius),
        nameof(DaysLabelStyle), nameof(IsEventDotVisible), nameof(DayProgressImage), nameof(IsDisabled), nameof(IsProgressCalendar),
        nameof(DayTappedCommand), nameof(IsSelected)
    ];

    readonly Controls.Calendar calendar;
    bool isSelected;

    internal DayModel(Controls.Calendar calendar, DateTime date, bool isThisMonth)
    {
        this.calendar = calendar;
        Date = date;
        IsThisMonth = isThisMonth;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public DateTime Date { get; }

    internal bool IsThisMonth { get; }

    internal bool HasEvents => calendar.Events?.ContainsKey(Date) == true;

    public Color BackgroundFullEventColor => Colors.Transparent;

    /// <summary>
    /// Selection wins over today: a selected today cell gets SelectedDayBackgroundColor, an
    /// unselected today cell gets TodayFillColor, and any other cell is transparent. The equality
    /// includes the time of day, so it only matches when Date carries no time part.
    /// </summary>
    public Color BackgroundColor => IsSelected ? calendar.SelectedDayBackgroundColor : Date == DateTime.Today ? calendar.TodayFillColor : Colors.Transparent;

    public Color OutlineColor => Date == DateTime.Today && !IsSelected ? calendar.TodayOutlineColor : Colors.Transparent;

    public double DayViewSize => calendar.DayViewSize;

    public float DayViewCornerRadius => calendar.DayViewCornerRadius;

    public FlexDirection EventLayoutDirection => FlexDirection.Column;

    public double FontSize => 14;

    public Style? DaysLabelStyle => calendar.DaysLabelStyle;

    /// <summary>
    /// The checks run in order. A disabled day keeps DisabledDayColor even when selected, and a
    /// selected day from another month shows SelectedDayTextColor rather than OtherMonthDayColor.
    /// </summary>
    public Color TextColor =>
        IsDisabled ? calendar.DisabledDayColor
        : IsSelected ? calendar.SelectedDayTextColor
        : !IsThisMonth ? calendar.OtherMonthDayColor
        : calendar.DeselectedDayTextColor;

    /// <summary>
    /// The dot only shows when a star is picked, which needs a positive Percentage on the first
    /// EventModel of the day.
    /// </summary>
    public bool IsEventDotVisible => HasEvents && DayProgressImage != null;

    /// <summary>The star for the share of the day's packs taken.</summary>
    public string? DayProgressImage
    {
        get
        {
            if (calendar.Events == null || !calendar.Events.TryGetValue(Date, out var events))
                return null;
            // Only the first EventModel in the day's collection counts. A collection holding no
            // EventModel scores 0, so it gets no star.
            var percentage = events.OfType<EventModel>().FirstOrDefault()?.Percentage ?? 0;
            // Worked thresholds: 99.5 or 100 gives full_star, 75 gives two_third_star, 50 gives
            // half_star, 30 gives one_third_star, and 0 or below gives null.
            return percentage >= 99.5 ? "full_star" : percentage >= 60 ? "two_third_star" : percentage >= 45 ? "half_star" : percentage > 0 ? "one_third_star" : null;
        }
    }

    /// <summary>
    /// Compares against the date parts of both bounds. A day on the same date as MinimumDate or
    /// MaximumDate stays enabled even when that bound carries a time.
    /// </summary>
    public bool IsDisabled => Date < calendar.MinimumDate.Date || Date > calendar.MaximumDate.Date;

    public bool IsVisible => true;

    public bool IsProgressCalendar => calendar.IsProgressCalendar;

    public ICommand? DayTappedCommand => calendar.DayTappedCommand;

    /// <summary>Selecting a day deselects the others and makes it the calendar's selected date.</summary>
    public bool IsSelected
    {
        get => isSelected;
        set
        {
            // Setting the same value again raises nothing. Deselecting only refreshes the looks;
            // the calendar is called only when the day becomes selected.
            if (isSelected == value)
                return;
            isSelected = value;
            Refresh();
            if (value)
                calendar.Select(this);
        }
    }

    internal void Refresh()
    {
        foreach (var name in Looks)
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
