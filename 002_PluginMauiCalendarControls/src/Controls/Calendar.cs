/*
 * Builds the header, the weekday titles and a grid of 42 DayView cells once, in the constructor. A
 * month change never rebuilds views; ShowMonth gives each cell a new DayModel as its binding
 * context. Most bindable properties, through the Create helper, ask every current DayModel to
 * refresh, and so do changes in the events collection. Selection runs both ways. Select clears the
 * other days and writes SelectedDate, and any change of SelectedDate, from here or from a binding,
 * moves to that month and marks the matching day. Week start, day names and the month label follow
 * the current culture.
 */
using System.Globalization;
using System.Windows.Input;
using Plugin.Maui.Calendar.Models;

namespace Plugin.Maui.Calendar.Controls;

/// <summary>
/// A month of days under its name and the weekday titles, with arrows to the other months between
/// the minimum and maximum dates. Tapping a day selects it and runs DayTappedCommand with its date.
/// </summary>
public class Calendar : ContentView
{
    /// <summary>
    /// Unhooks the old collection and hooks the new one, so only the bound collection triggers
    /// refreshes; the days are refreshed after the swap.
    /// </summary>
    public static readonly BindableProperty EventsProperty = Create<EventCollection?>(nameof(Events), null, (c, o, n) =>
    {
        if (o is EventCollection old)
            old.CollectionChanged -= c.OnEventsChanged;
        if (n is EventCollection events)
            events.CollectionChanged += c.OnEventsChanged;
        c.RefreshDays();
    });
    public static readonly BindableProperty IsProgressCalendarProperty = Create(nameof(IsProgressCalendar), false);
    public static readonly BindableProperty DayTappedCommandProperty = Create<ICommand?>(nameof(DayTappedCommand), null);
    /// <summary>
    /// A new bound re-clamps the month now shown, which rebuilds the days.
    /// </summary>
    public static readonly BindableProperty MinimumDateProperty = Create(nameof(MinimumDate), DateTime.MinValue, (c, o, n) => c.ShowMonth(c.ShownDate));
    public static readonly BindableProperty MaximumDateProperty = Create(nameof(MaximumDate), DateTime.MaxValue, (c, o, n) => c.ShowMonth(c.ShownDate));
    /// <summary>
    /// Created directly because it needs two-way binding, so a date set by Select flows back to a
    /// bound view model property.
    /// </summary>
    public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(Calendar), null, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((Calendar)b).OnSelectedDateChanged((DateTime?)n));
    public static readonly BindableProperty SelectedDayBackgroundColorProperty = Create(nameof(SelectedDayBackgroundColor), Colors.Black);
    public static readonly BindableProperty SelectedDayTextColorProperty = Create(nameof(SelectedDayTextColor), Colors.White);
    public static readonly BindableProperty DeselectedDayTextColorProperty = Create(nameof(DeselectedDayTextColor), Colors.Black);
    public static readonly BindableProperty DisabledDayColorProperty = Create(nameof(DisabledDayColor), Colors.Gray);
    public static readonly BindableProperty OtherMonthDayColorProperty = Create(nameof(OtherMonthDayColor), Colors.LightGray);
    public static readonly BindableProperty TodayFillColorProperty = Create(nameof(TodayFillColor), Colors.Transparent);
    public static readonly BindableProperty TodayOutlineColorProperty = Create(nameof(TodayOutlineColor), Colors.Gray);
    public static readonly BindableProperty DayViewSizeProperty = Create(nameof(DayViewSize), 40d);
    public static readonly BindableProperty DayViewCornerRadiusProperty = Create(nameof(DayViewCornerRadius), 0f);
    public static readonly BindableProperty DaysLabelStyleProperty = Create<Style?>(nameof(DaysLabelStyle), null);
    public static readonly BindableProperty DaysTitleColorProperty = Create(nameof(DaysTitleColor), Colors.Gray, (c, o, n) => c.ShowTitles());
    public static readonly BindableProperty DaysTitleHeightProperty = Create(nameof(DaysTitleHeight), 30d, (c, o, n) => c.ShowTitles());
    public static readonly BindableProperty DaysTitleLabelStyleProperty = Create<Style?>(nameof(DaysTitleLabelStyle), null, (c, o, n) => c.ShowTitles());
    public static readonly BindableProperty MonthLabelColorProperty = Create(nameof(MonthLabelColor), Colors.Black, (c, o, n) => c.monthLabel.TextColor = (Color)n);
    public static readonly BindableProperty ArrowsSymbolPrevProperty = Create(nameof(ArrowsSymbolPrev), "<", (c, o, n) => c.previous.Source = (string)n);
    public static readonly BindableProperty ArrowsSymbolNextProperty = Create(nameof(ArrowsSymbolNext), ">", (c, o, n) => c.next.Source = (string)n);
    public static readonly BindableProperty ArrowsColorProperty = Create(nameof(ArrowsColor), Colors.Transparent, (c, o, n) => c.previous.BackgroundColor = c.next.BackgroundColor = (Color)n);
    public static readonly BindableProperty ArrowsBorderColorProperty = Create(nameof(ArrowsBorderColor), Colors.Transparent, (c, o, n) => c.previous.BorderColor = c.next.BorderColor = (Color)n);
    /// <summary>
    /// These four are given empty handlers, so setting them does not refresh the days as the
    /// helper's default would.
    /// </summary>
    public static readonly BindableProperty FooterSectionVisibleProperty = Create(nameof(FooterSectionVisible), true, (c, o, n) => { });
    public static readonly BindableProperty ShowYearPickerProperty = Create(nameof(ShowYearPicker), true, (c, o, n) => { });
    public static readonly BindableProperty DisableSwipeDetectionProperty = Create(nameof(DisableSwipeDetection), false, (c, o, n) => { });
    public static readonly BindableProperty SwipeUpToHideEnabledProperty = Create(nameof(SwipeUpToHideEnabled), true, (c, o, n) => { });

    /// <summary>
    /// Without a handler the change refreshes every day. The property type is typeof(T), so the
    /// default's literal sets it: 40d makes a double, 0f a float. An explicit T such as Style?
    /// gives the underlying reference type.
    /// </summary>
    static BindableProperty Create<T>(string name, T value, Action<Calendar, object, object>? changed = null) =>
        BindableProperty.Create(name, typeof(T), typeof(Calendar), value,
            propertyChanged: (b, o, n) => (changed ?? ((c, _, _) => c.RefreshDays()))((Calendar)b, o, n));

    readonly Label monthLabel = new() { FontAttributes = FontAttributes.Bold, FontSize = 16, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
    readonly ImageButton previous = new() { Source = "<", Rotation = 180, HeightRequest = 30, WidthRequest = 30 };
    readonly ImageButton next = new() { Source = ">", HeightRequest = 30, WidthRequest = 30 };
    /// <summary>
    /// The titles and the days use the same seven equal columns, so each title sits over its
    /// weekday column.
    /// </summary>
    readonly Grid titles = new() { ColumnDefinitions = Columns() };
    readonly Grid grid = new() { ColumnDefinitions = Columns(), RowSpacing = 2 };
    readonly List<DayView> dayViews = [];

    public Calendar()
    {
        previous.Command = new Command(() => ShowMonth(ShownDate.AddMonths(-1)));
        next.Command = new Command(() => ShowMonth(ShownDate.AddMonths(1)));
        // Six rows of seven fit any month. A 31-day month whose 1st falls in the last column needs
        // 6 + 31 = 37 cells, which is within 42. Cell i goes to column i % 7 and row i / 7; for
        // example, cell 9 goes to column 2, row 1.
        for (int i = 0; i < 42; i++)
        {
            var day = new DayView();
            dayViews.Add(day);
            grid.Add(day, i % 7, i / 7);
        }
        var header = new Grid { ColumnDefinitions = [new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto)] };
        header.Add(previous, 0);
        header.Add(monthLabel, 1);
        header.Add(next, 2);
        Content = new VerticalStackLayout { Spacing = 5, Children = { header, titles, grid } };
        // Titles are built before the first month, and today's month is shown until bindings set
        // bounds or a selection.
        ShowTitles();
        ShowMonth(DateTime.Today);
    }

    /// <summary>
    /// Each call makes new definitions, so the two grids never share column objects.
    /// </summary>
    static ColumnDefinitionCollection Columns() => [.. Enumerable.Range(0, 7).Select(_ => new ColumnDefinition(GridLength.Star))];

    public EventCollection? Events { get => (EventCollection?)GetValue(EventsProperty); set => SetValue(EventsProperty, value); }
    public bool IsProgressCalendar { get => (bool)GetValue(IsProgressCalendarProperty); set => SetValue(IsProgressCalendarProperty, value); }
    public ICommand? DayTappedCommand { get => (ICommand?)GetValue(DayTappedCommandProperty); set => SetValue(DayTappedCommandProperty, value); }
    public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
    public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
    public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
    public Color SelectedDayBackgroundColor { get => (Color)GetValue(SelectedDayBackgroundColorProperty); set => SetValue(SelectedDayBackgroundColorProperty, value); }
    public Color SelectedDayTextColor { get => (Color)GetValue(SelectedDayTextColorProperty); set => SetValue(SelectedDayTextColorProperty, value); }
    public Color DeselectedDayTextColor { get => (Color)GetValue(DeselectedDayTextColorProperty); set => SetValue(DeselectedDayTextColorProperty, value); }
    public Color DisabledDayColor { get => (Color)GetValue(DisabledDayColorProperty); set => SetValue(DisabledDayColorProperty, value); }
    public Color OtherMonthDayColor { get => (Color)GetValue(OtherMonthDayColorProperty); set => SetValue(OtherMonthDayColorProperty, value); }
    public Color TodayFillColor { get => (Color)GetValue(TodayFillColorProperty); set => SetValue(TodayFillColorProperty, value); }
    public Color TodayOutlineColor { get => (Color)GetValue(TodayOutlineColorProperty); set => SetValue(TodayOutlineColorProperty, value); }
    public double DayViewSize { get => (double)GetValue(DayViewSizeProperty); set => SetValue(DayViewSizeProperty, value); }
    public float DayViewCornerRadius { get => (float)GetValue(DayViewCornerRadiusProperty); set => SetValue(DayViewCornerRadiusProperty, value); }
    public Style? DaysLabelStyle { get => (Style?)GetValue(DaysLabelStyleProperty); set => SetValue(DaysLabelStyleProperty, value); }
    public Color DaysTitleColor { get => (Color)GetValue(DaysTitleColorProperty); set => SetValue(DaysTitleColorProperty, value); }
    public double DaysTitleHeight { get => (double)GetValue(DaysTitleHeightProperty); set => SetValue(DaysTitleHeightProperty, value); }
    public Style? DaysTitleLabelStyle { get => (Style?)GetValue(DaysTitleLabelStyleProperty); set => SetValue(DaysTitleLabelStyleProperty, value); }
    public Color MonthLabelColor { get => (Color)GetValue(MonthLabelColorProperty); set => SetValue(MonthLabelColorProperty, value); }
    public string ArrowsSymbolPrev { get => (string)GetValue(ArrowsSymbolPrevProperty); set => SetValue(ArrowsSymbolPrevProperty, value); }
    public string ArrowsSymbolNext { get => (string)GetValue(ArrowsSymbolNextProperty); set => SetValue(ArrowsSymbolNextProperty, value); }
    public Color ArrowsColor { get => (Color)GetValue(ArrowsColorProperty); set => SetValue(ArrowsColorProperty, value); }
    public Color ArrowsBorderColor { get => (Color)GetValue(ArrowsBorderColorProperty); set => SetValue(ArrowsBorderColorProperty, value); }
    public bool FooterSectionVisible { get => (bool)GetValue(FooterSectionVisibleProperty); set => SetValue(FooterSectionVisibleProperty, value); }
    public bool ShowYearPicker { get => (bool)GetValue(ShowYearPickerProperty); set => SetValue(ShowYearPickerProperty, value); }
    public bool DisableSwipeDetection { get => (bool)GetValue(DisableSwipeDetectionProperty); set => SetValue(DisableSwipeDetectionProperty, value); }
    public bool SwipeUpToHideEnabled { get => (bool)GetValue(SwipeUpToHideEnabledProperty); set => SetValue(SwipeUpToHideEnabledProperty, value); }

    /// <summary>The first day of the month shown.</summary>
    public DateTime ShownDate { get; private set; }

    /// <summary>Shows the month of the date, kept between the months of the minimum and maximum dates.</summary>
    public void ShowMonth(DateTime date)
    {
        // Moving to day 1 makes every bound comparison below month-level.
        var month = new DateTime(date.Year, date.Month, 1);
        // Until both bounds are set (a bound date may still be empty), any month can be shown.
        if (MaximumDate > MinimumDate && MinimumDate > DateTime.MinValue)
        {
            // If the minimum is the 15th of some month, asking for any earlier month shows the
            // minimum's month from its 1st; the maximum clamps the same way.
            if (month < new DateTime(MinimumDate.Year, MinimumDate.Month, 1))
                month = new DateTime(MinimumDate.Year, MinimumDate.Month, 1);
            if (month > new DateTime(MaximumDate.Year, MaximumDate.Month, 1))
                month = new DateTime(MaximumDate.Year, MaximumDate.Month, 1);
        }
        ShownDate = month;
        monthLabel.Text = month.ToString("MMMM yyyy", CultureInfo.CurrentCulture);
        // Steps back from the 1st to the start of its week. If the week starts Monday (1) and the
        // 1st is Thursday (4), (4 - 1 + 7) % 7 = 3, so the grid begins three days earlier. The +7
        // keeps the result non-negative: a Sunday 1st gives (0 - 1 + 7) % 7 = 6.
        var first = month.AddDays(-(((int)month.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7));
        for (int i = 0; i < dayViews.Count; i++)
        {
            var date_ = first.AddDays(i);
            // The flag is true only for days of the shown month; the leading and trailing days
            // from the neighbouring months get false.
            var day = new DayModel(this, date_, date_.Month == month.Month);
            // Days get new models on every month change, so the selection is reapplied here by
            // comparing date parts.
            if (SelectedDate?.Date == date_)
                day.IsSelected = true;
            // Replacing the binding context drops the old models; Days only ever sees the current
            // ones.
            dayViews[i].BindingContext = day;
        }
    }

    /// <summary>
    /// Rebuilds all seven labels, so a change to title colour, height or style takes effect. With
    /// Monday first, i = 6 gives names[0], and Sunday comes last.
    /// </summary>
    void ShowTitles()
    {
        titles.Clear();
        var names = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
        int first = (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
        for (int i = 0; i < 7; i++)
            titles.Add(new Label
            {
                Text = names[(first + i) % 7],
                Style = DaysTitleLabelStyle,
                TextColor = DaysTitleColor,
                HeightRequest = DaysTitleHeight,
                HorizontalTextAlignment = TextAlignment.Center
            }, i);
    }

    /// <summary>
    /// Cells whose binding context is not a DayModel are skipped.
    /// </summary>
    IEnumerable<DayModel> Days => dayViews.Select(d => d.BindingContext).OfType<DayModel>();

    void RefreshDays()
    {
        foreach (var day in Days)
            day.Refresh();
    }

    void OnEventsChanged(object? sender, EventArgs e) => RefreshDays();

    /// <summary>
    /// The other days are cleared before SelectedDate is written. Writing it fires
    /// OnSelectedDateChanged only when the date differs from the current one.
    /// </summary>
    internal void Select(DayModel selected)
    {
        foreach (var day in Days.Where(d => d != selected && d.IsSelected))
            day.IsSelected = false;
        SelectedDate = selected.Date;
    }

    void OnSelectedDateChanged(DateTime? date)
    {
        // An empty date bound from a view model (its default) selects nothing.
        if (date == null || date.Value == default)
            return;
        // A date outside the shown month rebuilds the grid first; ShowMonth then marks the day
        // itself.
        if (date.Value.Year != ShownDate.Year || date.Value.Month != ShownDate.Month)
            ShowMonth(date.Value);
        // Each date appears in at most one cell, and a date not in the grid marks nothing.
        var day = Days.FirstOrDefault(d => d.Date == date.Value.Date);
        if (day != null)
            day.IsSelected = true;
    }
}
