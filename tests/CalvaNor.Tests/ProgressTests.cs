/*
 * Drives the progress tracker and the change-order-date calendar through the phone harness, then
 * checks both the view models and the stored customer record. The private helpers find the plugin
 * calendar on the current page and scroll it to a date's month, so that day's cell exists before
 * it is located, tapped or read.
 */
using CalvaNor.ViewModels.ChangeOrderDate;
using CalvaNor.ViewModels.Home;
using CalvaNor.ViewModels.Progress;
using Plugin.Maui.Calendar.Controls;
using Plugin.Maui.Calendar.Models;

namespace CalvaNor.Tests;

public class ProgressTests : Harness
{
    Calendar Calendar() => (Calendar)CalvaNor.Device.Phone.Find(Phone.CurrentPage, e => e is Calendar)!;

    DayView Day(DateTime date)
    {
        var calendar = Calendar();
        calendar.ShowMonth(date);
        // Cells match on the date part only, so a passed date with a time of day still finds its
        // cell.
        return (DayView)CalvaNor.Device.Phone.Find(calendar, e => e is DayView { BindingContext: DayModel d } && d.Date == date.Date)!;
    }

    void TapDay(DateTime date) => CalvaNor.Device.Phone.TapOn(CalvaNor.Device.Phone.Find(Day(date), e => e is Border)!);

    string? Star(DateTime date) => ((DayModel)Day(date).BindingContext).DayProgressImage;

    [Fact]
    public async Task Progress_logs_the_days_packs_and_marks_the_calendar()
    {
        var today = DateTime.Today;
        await Post("submitPackProgress", new { c_id = "C1000", dt = today.AddDays(-2).ToString("yyyy-MM-dd"), pack = "AM" });
        await Phone.Do(() => Preferences.Default.Set("CustomerID", "C1000"));
        await Go("//HomePage");
        await Phone.Do(() => Vm<HomeViewModel>().OpenProgressCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route == "//ProgressPage");
        var vm = await Phone.Read(Vm<ProgressViewModel>);
        // The AM pack posted for two days ago should render as a half star, while the page also
        // loads the pack counts and the reminder times.
        await Phone.Until(() => vm.AMDistribution == 2 && vm.AmReminderDisplayTime == "08:00 AM" && Star(today.AddDays(-2)) == "half_star");
        Assert.Equal((1, 0, "01:00 PM", "-Not Set-"), (vm.PMDistribution, vm.AMProgress, vm.PmReminderDisplayTime, vm.NightReminderDisplayTime));
        Assert.True(vm.ShowFirstOrderShippedMessage);

        await Phone.Do(() => vm.TodayPackSelectedCommand.ExecuteAsync("AM"));
        await Phone.Do(() => vm.TodayPackSelectedCommand.ExecuteAsync("PM"));
        Assert.Equal((1, 1), (vm.AMProgress, vm.PMProgress));
        // Today's entry keeps the packs in the order they were tapped, stored as their upper-case
        // names.
        Assert.Equal(["AM", "PM"], Customer("C1000")["progress"]![today.ToString("yyyy-MM-dd")]!.AsArray().Select(s => (string?)s));
        await Phone.Until(() => Star(today) == "full_star");
        // Yesterday has no logged packs, so its cell carries no image at all.
        Assert.Null(await Phone.Read(() => Star(today.AddDays(-1))));

        await Phone.Do(() => TapDay(today.AddDays(-2)));
        await Phone.Until(() => vm.ShowPacksView && vm.AMProgress1 == 1 && vm.PMProgress1 == 0);
        Assert.Equal(today.AddDays(-2).ToString("MMMM d, yyyy"), vm.UserSelectedDate);
        await Phone.Do(() => vm.SelectedPackClickedCommand.ExecuteAsync("Night"));
        // The test expects selecting Night for a past day to leave no NIGHT entry in that day's
        // record.
        Assert.Null(Customer("C1000")["progress"]![today.AddDays(-2).ToString("yyyy-MM-dd")]!.AsArray().FirstOrDefault(s => (string?)s == "NIGHT"));
        await Phone.Do(() => vm.SelectedPackClickedCommand.ExecuteAsync("PM"));
        // That day already held AM, so adding PM turns its half star into a full star.
        await Phone.Until(() => Star(today.AddDays(-2)) == "full_star");

        await Phone.Tap("Terms apply");
        await Phone.Until(() => Phone.Route == "//ProgressPage/RewardsTermsAndConditionsPage");
    }

    [Fact]
    public async Task Change_order_date_picks_a_weekday_in_the_window_and_moves_the_order()
    {
        await Phone.Do(() => Preferences.Default.Set("CustomerID", "C1000"));
        await Go("//HomePage");
        await Go("ChangeOrderDatePage");
        var vm = await Phone.Read(Vm<ChangeOrderDateViewModel>);
        var next = DateTime.Today.AddDays(10);
        // With next = today + 10, the window closes at today + 38; MinDate is tomorrow.
        await Phone.Until(() => vm.MaxDate == next.AddDays(28));
        Assert.Equal((DateTime.Today.AddDays(1), next), (vm.MinDate, Calendar().SelectedDate));
        Assert.Equal(new DateTime(next.Year, next.Month, 1), Calendar().ShownDate);

        // This moves to the Saturday of the week after the next one: for a Wednesday next, (6 - 3
        // + 7) % 7 + 7 = 10 days, and for a Saturday next, 0 + 7 = 7. The result is always 7 to 13
        // days out, so it stays inside the 28-day window.
        var saturday = next.AddDays(((int)DayOfWeek.Saturday - (int)next.DayOfWeek + 7) % 7 + 7);
        await Phone.Do(() => TapDay(saturday));
        // Tapping a weekend day leaves the selection where it was.
        Assert.Equal(next, await Phone.Read(() => Calendar().SelectedDate));
        // Monday falls 9 to 15 days after next, so it is a selectable weekday in the window.
        var monday = saturday.AddDays(2);
        await Phone.Do(() => TapDay(monday));
        Assert.Equal(monday, await Phone.Read(() => Calendar().SelectedDate));

        await Phone.Tap("Confirm changes");
        await Phone.Until(() => Phone.Route == "//HomePage");
        Assert.Equal($"Your next order will ship on {monday:MMMM d, yyyy}.", Phone.Alerts[^1].Message);
        Assert.Equal(monday.ToString("yyyy-MM-dd"), (string?)Customer("C1000")["next_ship_date"]);
    }
}
