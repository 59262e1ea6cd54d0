/*
 * Tests subscription management for seeded customers: an active one, a cancelled one and one who
 * goes through cancellation. Open stores the customer ID, goes Home to Account, and picks Manage
 * Subscription. It waits for the first name so each test starts with the account loaded. Each test
 * then checks the screen, the view model and the customer record on the server.
 */
using CalvaNor.ViewModels.CancellationReasonPopUp;
using CalvaNor.ViewModels.ManageSubscription;
using CalvaNor.ViewModels.MyPack;
using Plugin.Maui.Calendar.Controls;
using Plugin.Maui.Calendar.Models;

namespace CalvaNor.Tests;

public class SubscriptionTests : Harness
{
    async Task<ManageSubscriptionViewModel> Open(string customer)
    {
        await Phone.Do(() => Preferences.Default.Set("CustomerID", customer));
        await Go("//HomePage");
        await Go("AccountPage");
        await Phone.Do(() => ((CalvaNor.ViewModels.Account.AccountViewModel)Phone.CurrentPage.BindingContext).AccountToggleCommand.ExecuteAsync("ManageSubscription"));
        await Phone.Until(() => Phone.Route == "//HomePage/AccountPage/ManageSubscriptionPage");
        var vm = await Phone.Read(Vm<ManageSubscriptionViewModel>);
        // The page is treated as loaded once the first name has arrived.
        await Phone.Until(() => vm.FirstName != null);
        return vm;
    }

    [Fact]
    public async Task An_active_subscription_shows_the_subscriber_and_a_cancelled_one_the_reactivate_view()
    {
        var vm = await Open("C1000");
        Assert.Contains("Hi Ana", await Phone.Screen());
        // The subscriber date comes from the seeded record, 120 days before today.
        Assert.Contains($"Subscriber since {DateTime.Today.AddDays(-120):MMMM d, yyyy}", await Phone.Screen());
        Assert.False(vm.ShowReactivateView);

        vm = await Open("C1001");
        Assert.Contains("Ben, your subscription is cancelled", await Phone.Screen());
        Assert.False(vm.ShowMainLayout);
    }

    [Fact]
    public async Task Delay_moves_the_next_order_to_the_picked_day_once_confirmed()
    {
        var vm = await Open("C1000");
        await Phone.Tap("Delay my next order");
        Assert.True(vm.ShowDelayMonthsView);
        var day = DateTime.Today.AddDays(15);
        // Weekends are skipped so the picked day is selectable; from a Saturday the loop lands on
        // Monday.
        while (day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday)
            day = day.AddDays(1);
        await Phone.Do(() =>
        {
            var calendar = (Calendar)CalvaNor.Device.Phone.Find(Phone.CurrentPage, e => e is Calendar)!;
            calendar.ShowMonth(day);
            // The month is shown first so the day's cell exists before it is searched for.
            var cell = CalvaNor.Device.Phone.Find(calendar, e => e is DayView { BindingContext: DayModel d } && d.Date == day)!;
            CalvaNor.Device.Phone.TapOn(CalvaNor.Device.Phone.Find(cell, e => e is Border)!);
        });
        Assert.Equal(day, vm.SelectedDateForCalendar);
        // The answer is queued before the tap, because the confirm dialog opens during the tap and
        // takes the next queued answer.
        Phone.Answers.Enqueue(true);
        await Phone.Tap("Confirm new date");
        await Phone.Until(() => vm.ShowPushedBackView);
        // The dialog writes the date as dd-MMM-yyyy, while the on-screen message uses the long
        // month form.
        Assert.Equal($"Are you sure you want to push your next order to {day:dd-MMM-yyyy}?", Phone.Alerts[^1].Message);
        Assert.Equal(day.ToString("yyyy-MM-dd"), (string?)Customer("C1000")["next_ship_date"]);
        Assert.Contains($"Your next order will ship on {day:MMMM d, yyyy}", await Phone.Screen());
    }

    [Fact]
    public async Task The_one_time_discount_applies_once_and_its_message_shows_in_the_sheet()
    {
        var vm = await Open("C1000");
        await Phone.Tap("Cancel my subscription");
        await Phone.Tap("It's too expensive");
        await Phone.Tap("Apply 40% off");
        await Phone.Until(() => Shows("40% off has been applied to your next order."));
        // The server records the 40 percent on the customer.
        Assert.Equal(40, (int)Customer("C1000")["one_time_discount"]!);
        await Phone.Tap("Got It");
        await Phone.Until(() => !Shows("Got It"));
        // The second attempt calls the command directly, since the sheet is closed, and the offer
        // is refused.
        await Phone.Do(() => vm.ApplyOneTimeDiscountTappedCommand.ExecuteAsync(null));
        await Phone.Until(() => Shows("This offer has already been used."));
    }

    [Fact]
    public async Task Cancelling_asks_the_reasons_turns_autoship_off_and_my_pack_shows_it()
    {
        var vm = await Open("C1003");
        await Phone.Tap("Cancel my subscription");
        await Phone.Tap("Something else");
        await Phone.Tap("Cancel subscription");
        await Phone.Until(() => Phone.Route.EndsWith("/CancellationReasonPopUpPage") && Shows("Too expensive") && !vm.IsBusy);
        // Going back and reopening through the command checks that the popup can be shown a second
        // time without a problem alert.
        await Go("..");
        await Phone.Do(() => vm.ShowCallToCancelOrOptionsCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route.EndsWith("/CancellationReasonPopUpPage") && Shows("Too expensive"));
        Assert.DoesNotContain(Phone.Alerts, a => a.Message.StartsWith("There was a problem"));

        var popup = await Phone.Read(Vm<CancellationPopUpViewModel>);
        await Phone.Tap("I have too many pills");
        await Phone.Tap("Other (please tell us)");
        // Two reasons can be ticked together, and the fourth reason shows as checked.
        Assert.Equal("check", popup.ReasonsList[3].SingleChoiceImg.File);
        await Phone.Tap("Submit");
        // Choosing Other without a comment stops the submit with an alert.
        Assert.Equal("Please enter your comments in the comment box.", Phone.Alerts[^1].Message);
        await Phone.Type("Comments", "Moving abroad");
        await Phone.Tap("Submit");
        await Phone.Until(() => Phone.Route == "//HomePage/AccountPage/ManageSubscriptionPage" && vm.ShowReactivateView);
        var dan = Customer("C1003");
        // Feedback is waited for because the record can update after the page has returned.
        await Phone.Until(() => dan["feedback"] != null);
        Assert.False((bool)dan["autoship"]!);
        // The chosen reasons are stored as one comma-separated string of IDs, next to the comment.
        Assert.Equal(("2,8", "Moving abroad"), ((string?)dan["feedback"]![0]!["reasons"], (string?)dan["feedback"]![0]!["comments"]));

        await Go("MyPackPage");
        await Phone.Until(() => Shows("Dan your subscription is cancelled"));
    }

    [Fact]
    public async Task Reactivating_turns_autoship_on_and_leads_to_my_pack()
    {
        var vm = await Open("C1001");
        await Phone.Tap("Reactivate subscription");
        await Phone.Until(() => vm.ShowAfterReactivationView && !vm.IsBusy);
        // Reactivation sets autoship back to true on the server record.
        Assert.True((bool)Customer("C1001")["autoship"]!);
        await Phone.Tap("View my order");
        await Phone.Until(() => Phone.Route.EndsWith("/ManageSubscriptionPage/MyPackPage"));
        await Phone.Until(() => Vm<MyPackViewModel>().OrderStatusHead?.StartsWith("Your next pack ships") == true);
    }
}
