/*
 * Covers the recommendations page, the shop-all list and account creation, with each step checked
 * against the view model, the visible screen and the customer's cart on the server. The
 * recommended plan is seeded first, then the app is driven by taps, typing and direct command
 * calls. Quantities change one at a time, and a line can never drop below one unit while it is in
 * the pack.
 */
using CalvaNor.Models.Misc;
using CalvaNor.ViewModels.Checkout;
using CalvaNor.ViewModels.Recommendations;
using CalvaNor.ViewModels.ShopAll;

namespace CalvaNor.Tests;

public class ShopTests : Harness
{
    async Task<RecommendationsViewModel> OpenRecommendations()
    {
        await Go("RecommendationsPage");
        var vm = await Phone.Read(Vm<RecommendationsViewModel>);
        // The page counts as loaded once Total is set.
        await Phone.Until(() => vm.Total != null);
        return vm;
    }

    [Fact]
    public async Task Recommendations_show_the_pack_and_its_prices_and_protocols_come_and_go()
    {
        await Recommended();
        // German culture is applied only while the page loads, which shows which amounts follow
        // the thread culture.
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new("de-DE");
        RecommendationsViewModel vm;
        try { vm = await OpenRecommendations(); }
        finally { System.Globalization.CultureInfo.DefaultThreadCurrentCulture = null; }
        Assert.Equal(["Energy", "Stress"], vm.RecommendedProducts.Select(p => p.ProtocolName));
        // A 10% discount on 46.00 gives 4.60 off and 41.40 to pay. Only the per-day figure uses
        // the German decimal comma; the other amounts keep a dot.
        Assert.Equal(("46.00", "4.60", "$41.40", "$1,48/Day", true), (vm.SubTotal, vm.DiscountAmt, vm.Total, vm.PerDayPrice, vm.IsDiscountAvaliable));
        Assert.Contains("Ana, your personalized plan", await Phone.Screen());

        var stress = vm.RecommendedProducts[1];
        await Phone.Do(() => vm.DropDownIconTappedCommand.Execute(stress));
        Assert.Contains("Magnesium Glycinate", await Phone.Screen());

        await Phone.Do(() => vm.RemoveCompleteProductCommand.ExecuteAsync(stress));
        // Removing Stress drops the subtotal from 46.00 to 29.00, so the Stress lines were worth
        // 17.00.
        Assert.Equal(("29.00", "Stress removed from your cart"), (vm.SubTotal, vm.SuccessMessage));
        Assert.True(await Phone.Read(() => Shows("Stress removed from your cart")));
        Assert.DoesNotContain("P200", Customer("C1000")["cart"]!.AsObject().Select(l => l.Key));
        // The protocol stays listed after removal, so removing it again reaches the not-in-cart
        // branch.
        await Phone.Do(() => vm.RemoveCompleteProductCommand.ExecuteAsync(vm.RecommendedProducts[1]));
        Assert.Equal("Stress is not in your cart", vm.SuccessMessage);
        await Phone.Do(() => vm.AddProtocolTappedCommand.ExecuteAsync(vm.RecommendedProducts[1]));
        // Adding the protocol back restores the full 46.00.
        Assert.Equal("46.00", vm.SubTotal);
    }

    [Fact]
    public async Task Recommendations_say_so_when_the_server_cannot_be_reached()
    {
        await Recommended();
        // With the server stopped, each failing request on the page raises its own alert, which
        // the test expects to happen twice.
        await Server.StopAsync();
        await Go("RecommendationsPage");
        await Phone.Until(() => Phone.Alerts.Count == 2);
        Assert.All(Phone.Alerts, a => Assert.StartsWith("We are temporarily having issues", a.Message));
    }

    [Fact]
    public async Task Pills_change_one_at_a_time_in_the_cart()
    {
        // Channel 2 switches the page to the per-pill list instead of the protocol list.
        await Recommended(channel: 2);
        var vm = await OpenRecommendations();
        Assert.True(vm.IsNewLogic);
        PillModel Pill(string id) => vm.ListRecommededProducts.First(p => p.UniqueId == id);
        await Phone.Do(() => vm.AddProductTappedCommand.ExecuteAsync(Pill("P100")));
        // One more unit of P100 raises the subtotal from 46.00 to 55.00, so a unit costs 9.00 and
        // the quantity goes from 1 to 2.
        Assert.Equal(("55.00", "2", "Vitamin B12 added to your pack."), (vm.SubTotal, Pill("P100").AddedQuantity, vm.SuccessMessage));
        await Phone.Do(() => vm.RemoveProtocolTappedCommand.ExecuteAsync(Pill("P100")));
        Assert.Equal(("46.00", 1), (vm.SubTotal, (int)Customer("C1000")["cart"]!["P100"]!["qty"]!));
        await Phone.Do(() => vm.RemoveProtocolTappedCommand.ExecuteAsync(Pill("P100")));
        // At quantity 1, removing is refused with an alert rather than taking the pill out.
        Assert.Equal("You need at least one Vitamin B12 in your pack.", Phone.Alerts[^1].Message);
        await Phone.Do(() => vm.ProductImageTappedCommand.ExecuteAsync(Pill("P101")));
        await Phone.Until(() => Phone.Route.EndsWith("/RecommendationsPage/ProductDisplayPage") && Shows("Iron Complex") && Shows("Add to my next order"));
    }

    [Fact]
    public async Task Shop_more_lists_searches_and_changes_quantities()
    {
        await Recommended();
        await Go("RecommendationsPage");
        await Phone.Do(() => Vm<RecommendationsViewModel>().ShowShopAllTappedCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route.EndsWith("/RecShopAllPage"));
        var vm = await Phone.Read(Vm<RecShopAllViewModel>);
        await Phone.Until(() => vm.AllProducts?.Count == 12);
        // The list reflects the cart, so P100 already shows one unit here.
        Assert.Equal("1", vm.AllProducts.First(p => p.UniqueId == "P100").AddedQuantity);

        await Phone.Type("Search", "vit");
        // Matching ignores case, since the lower-case query finds both "Vitamin" and
        // "Multivitamin", and results keep the list order.
        Assert.Equal(["Vitamin B12", "Multivitamin", "Vitamin D3"], vm.AllProducts.Select(p => p.ProductName));
        await Phone.Type("Search", "zzz");
        Assert.Contains("No results found", await Phone.Screen());
        // Clearing the query brings back the full list before quantities are changed.
        await Phone.Type("Search", "");

        var multi = vm.AllProducts.First(p => p.UniqueId == "P600");
        await Phone.Do(() => vm.AddTappedCommand.ExecuteAsync(multi));
        await Phone.Do(() => vm.AddTappedCommand.ExecuteAsync(multi));
        // Each tap sends its own cart update, so two taps store quantity 2.
        Assert.Equal(2, (int)Customer("C1000")["cart"]!["P600"]!["qty"]!);
        await Phone.Do(() => vm.RemoveTappedCommand.ExecuteAsync(multi));
        Assert.Equal("1", multi.AddedQuantity);
        Assert.True(await Phone.Read(() => Shows("Multivitamin removed from your pack.")));
        await Phone.Do(() => vm.RemoveTappedCommand.ExecuteAsync(multi));
        // The last unit cannot be removed, so the quantity stays at "1" and only the message
        // changes.
        Assert.Equal(("1", "You need at least one Multivitamin in your pack."), (multi.AddedQuantity, vm.SuccessMessage));
    }

    [Fact]
    public async Task Creating_the_account_checks_the_password_and_then_it_signs_in()
    {
        await Phone.Do(() =>
        {
            Preferences.Default.Set("CustomerID", "C1002");
            Preferences.Default.Set("SignupData", """{"email":"cara@example.com"}""");
        });
        await Go("CreateAccountPage");
        var vm = await Phone.Read(Vm<CreateAccountViewModel>);
        // Three attempts that fail local checks follow: no capital, digit or symbol; re-entry not
        // matching after the password changed; and an empty re-entry. The request count must not
        // move.
        var calls = Store.Requests.Count;
        await Phone.Type("password", "abcdefgh");
        await Phone.Type("re-enter password", "abcdefgh");
        await Phone.Tap("Create Account");
        await Phone.Type("password", "Abcdef1!");
        await Phone.Type("re-enter password", "Abcdef1!");
        await Phone.Type("password", "Abcdef1!x");
        await Phone.Tap("Create Account");
        await Phone.Type("password", "Abcdef1!");
        await Phone.Type("re-enter password", "");
        await Phone.Tap("Create Account");
        Assert.Equal(calls, Store.Requests.Count);

        await Phone.Type("password", "abc");
        // "abc" meets neither the case-mix nor the length rule.
        Assert.Equal(("password_checkmark_grey", "password_checkmark_grey"), (vm.UpperLowerImg, vm.CharactersImg));
        await Phone.Type("password", "Abcdef1!");
        // "Abcdef1!" meets all four rules, so every indicator turns navy.
        Assert.Equal(["password_checkmark_navy"], new[] { vm.UpperLowerImg, vm.OneNumberImg, vm.OneSymbolImg, vm.CharactersImg }.Distinct());
        await Phone.Type("re-enter password", "Abcdef1?");
        Assert.True(vm.ShowPasswordMatchAlertMessage);
        await Phone.Type("re-enter password", "Abcdef1!");
        Assert.False(vm.ShowPasswordMatchAlertMessage);

        await Phone.Type("xyz@xyz.com", "ana@example.com");
        await Phone.Tap("Create Account");
        await Phone.Until(() => Phone.Alerts.Count > 0);
        // An email that already belongs to a customer is rejected by the server with this alert.
        Assert.Equal("An account with this email address already exists.", Phone.Alerts[^1].Message);

        await Phone.Type("xyz@xyz.com", "cara@example.com");
        await Phone.Do(() => vm.SubmitAccoutDetailsCommand.ExecuteAsync(null));
        // The typed password is saved on the signup customer, and the sign-in that follows uses
        // it.
        Assert.Equal("Abcdef1!", (string?)Customer("C1002")["password"]);
        await SignIn("cara@example.com", "Abcdef1!");
        await Phone.Until(() => Phone.Route.EndsWith("/TermsAndConditionsPage"));
    }
}
