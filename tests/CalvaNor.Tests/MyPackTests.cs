/*
 * Tests the my-pack screen, product details and the shop for seeded customers. OpenMyPack stores a
 * customer ID, opens home and runs its OpenMyPack command. It then waits for the order status
 * header before returning the view model. Tests compare what the screen and view model show with
 * the server store's customer JSON, which the add and remove commands change directly. Some tests
 * stop the server midway to check that each failing call raises the temporary-issues alert.
 */
using CalvaNor.ViewModels.Home;
using CalvaNor.ViewModels.MyPack;
using CalvaNor.ViewModels.ShopAll;

namespace CalvaNor.Tests;

public class MyPackTests : Harness
{
    async Task<MyPackViewModel> OpenMyPack(string customer)
    {
        await Phone.Do(() => Preferences.Default.Set("CustomerID", customer));
        await Go("//HomePage");
        await Phone.Do(() => Vm<HomeViewModel>().OpenMyPackCommand.ExecuteAsync(null));
        // The route must be exactly MyPackPage pushed on home. A non-null OrderStatusHead is used
        // as the sign that the pack data has arrived.
        await Phone.Until(() => Phone.Route == "//HomePage/MyPackPage");
        var vm = await Phone.Read(Vm<MyPackViewModel>);
        await Phone.Until(() => vm.OrderStatusHead != null);
        return vm;
    }

    [Fact]
    public async Task My_pack_shows_the_order_status_and_the_next_pack()
    {
        var vm = await OpenMyPack("C1000");
        // The ship date is ten days from today and the change deadline three days earlier, both
        // shown as month name and day. For example, ten days out minus three gives a deadline
        // seven days from today.
        var next = DateTime.Today.AddDays(10);
        var screen = await Phone.Screen();
        Assert.Contains($"Your next pack ships {next:MMMM d}", screen);
        Assert.Contains($"Changes allowed until {next.AddDays(-3):MMMM d}", screen);
        Assert.Equal(["Multivitamin", "Omega-3 Fish Oil", "Vitamin D3"], vm.ListStandingOrderPill.Select(p => p.PillName));
        // The subtotal carries a dollar sign while the total does not.
        Assert.Equal(("$26.00", "26.00", "Ana"), (vm.SubTotal, vm.Total, vm.FirstName));
        Assert.Equal("truck_time", vm.TrackingIcon);
        // Tracking opens the URL outside the app, which the phone records in OpenedUrls.
        await Phone.Do(() => vm.TrackOrderTappedCommand.ExecuteAsync(vm.OrderTrackingUrl));
        Assert.Equal("https://track.calvanor.example/1Z999", Phone.OpenedUrls.Single());
    }

    [Fact]
    public async Task A_cancelled_subscription_shows_the_reactivate_notice()
    {
        var vm = await OpenMyPack("C1001");
        Assert.Contains("Ben your subscription is cancelled", await Phone.Screen());
        Assert.True(vm.ShowReactivateBtn);
        Assert.Equal(string.Empty, vm.OrderTrackingUrl);
        await Phone.Tap("Reactivate Subscription");
        await Phone.Until(() => Phone.Route == "//HomePage/MyPackPage/ManageSubscriptionPage");
    }

    [Fact]
    public async Task Plus_and_minus_change_the_standing_order_and_the_last_one_stays()
    {
        var vm = await OpenMyPack("C1000");
        var multi = vm.ListStandingOrderPill[0];
        await Phone.Do(() => vm.AddProductTappedCommand.ExecuteAsync(multi));
        // One add takes the multivitamin cart quantity from 1 to 2 and the subtotal from $26.00 to
        // $34.50, so one unit costs $8.50.
        Assert.Equal(2, (int)Customer("C1000")["cart"]!["P600"]!["qty"]!);
        Assert.Equal(("$34.50", "2"), (vm.SubTotal, vm.ListStandingOrderPill[0].Quantity));
        Assert.True(await Phone.Read(() => Shows("Multivitamin added to your pack.") && Shows("Shipping and taxes not included")));

        // The first minus undoes the add. The second would go below one, so it is refused with an
        // alert, the server quantity stays 1 and an error message appears.
        await Phone.Do(() => vm.RemoveProductTappedCommand.ExecuteAsync(vm.ListStandingOrderPill[0]));
        Assert.Equal("$26.00", vm.SubTotal);
        await Phone.Do(() => vm.RemoveProductTappedCommand.ExecuteAsync(vm.ListStandingOrderPill[0]));
        Assert.Equal("You need at least one Multivitamin in your pack.", Phone.Alerts[^1].Message);
        Assert.Equal(1, (int)Customer("C1000")["cart"]!["P600"]!["qty"]!);
        Assert.True(await Phone.Read(() => Shows("Something went wrong. Please try again.")));
    }

    [Fact]
    public async Task Product_details_show_the_product_and_add_puts_it_in_the_next_order()
    {
        var vm = await OpenMyPack("C1000");
        await Phone.Do(() => vm.ProductImageTappedCommand.ExecuteAsync(vm.ListStandingOrderPill[1]));
        await Phone.Until(() => Phone.Route.EndsWith("/ProductDisplayPage") && Shows("$12.50"));
        // A product already in the standing order shows no add button on its detail page.
        Assert.DoesNotContain("Add to my next order", await Phone.Screen());

        await Go("..");
        await Go("ShopAllPage");
        var shop = await Phone.Read(Vm<ShopAllViewModel>);
        await Phone.Until(() => shop.AllSupplementsList?.Count == 12);
        await Phone.Do(() => shop.ProductImageTappedCommand.ExecuteAsync(shop.AllSupplementsList.First(s => s.UniqueId == "P500")));
        await Phone.Until(() => Phone.Route.EndsWith("/ProductDisplayPage") && Shows("$6.00"));
        await Phone.Tap("Add to my next order");
        // Adding Biotin at $6.00 raises the next order total from $26.00 to $32.00 and creates a
        // quantity-1 cart line for P500.
        await Phone.Until(() => Shows("Your next order total is $32.00"));
        Assert.Contains("Biotin added to your pack.", await Phone.Screen());
        Assert.Equal(1, (int)Customer("C1000")["cart"]!["P500"]!["qty"]!);

        await Go("..");
        // With the server stopped, opening a detail page raises one alert and tapping add raises a
        // second. Both must carry the temporary-issues message.
        await Server.StopAsync();
        await Phone.Do(() => shop.ProductImageTappedCommand.ExecuteAsync(shop.AllSupplementsList.First(s => s.UniqueId == "P100")));
        await Phone.Until(() => Phone.Route.EndsWith("/ProductDisplayPage") && Phone.Alerts.Count == 1);
        await Phone.Tap("Add to my next order");
        await Phone.Until(() => Phone.Alerts.Count == 2);
        Assert.All(Phone.Alerts, a => Assert.StartsWith("We are temporarily having issues", a.Message));
    }

    [Fact]
    public async Task The_shop_loads_filters_searches_and_adds()
    {
        // The customer gets recommended answers and a pack, and protocol 20 is then removed from
        // the cart. The shop's remaining-protocols list is then asserted to hold Stress alone.
        await Recommended();
        await Post("removecartprotocol", new { c_id = "C1000", protocol_id = "20" });
        var pack = await OpenMyPack("C1000");
        await Phone.Do(() => pack.GoToShopAllCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route.EndsWith("/ShopAllPage"));
        var vm = await Phone.Read(Vm<ShopAllViewModel>);
        await Phone.Until(() => vm.AllSupplementsList?.Count == 12 && vm.GetAllCatagoryList != null && vm.RemainingProtocolsList != null);
        // The category order is fixed, and the index-based taps below rely on it: 2 is Energy, 1
        // is Also recommended, 0 is Shop All.
        Assert.Equal(["Shop All", "Also recommended", "Energy", "Stress & Sleep", "Digestion", "Weight", "Hair, Skin & Nails", "Essentials"],
            vm.GetAllCatagoryList.Select(c => c.CategoryName));
        Assert.Equal(["Stress"], vm.RemainingProtocolsList.Select(p => p.ProtocolName));

        await Phone.Do(() => vm.FilterItemTappedCommand.Execute(vm.GetAllCatagoryList[2]));
        Assert.Equal(["Vitamin B12", "Iron Complex", "CoQ10"], vm.AllSupplementsList.Select(s => s.ProductName));
        Assert.Equal("Energy", vm.CatagoryName);
        await Phone.Do(() => vm.ProductImageTappedCommand.ExecuteAsync(vm.AllSupplementsList[0]));
        await Phone.Until(() => Phone.Route.EndsWith("/ProductDisplayPage"));
        // After coming back from the detail page and a settling delay, the Energy filter must
        // still be applied.
        await Go("..");
        await Task.Delay(500);
        Assert.Equal(["Vitamin B12", "Iron Complex", "CoQ10"], vm.AllSupplementsList.Select(s => s.ProductName));
        await Phone.Do(() => vm.FilterItemTappedCommand.Execute(vm.GetAllCatagoryList[1]));
        Assert.Contains("Stress", await Phone.Screen());

        // Search runs under Shop All so it covers all 12 products. Clearing it brings back the
        // full list, including Biotin, and hides the no-results text.
        await Phone.Do(() => vm.FilterItemTappedCommand.Execute(vm.GetAllCatagoryList[0]));
        await Phone.Type("Search", "omega");
        Assert.Equal(["Omega-3 Fish Oil"], vm.AllSupplementsList.Select(s => s.ProductName));
        await Phone.Type("Search", "zzz");
        Assert.Contains("No results found", await Phone.Screen());
        await Phone.Type("Search", "");
        Assert.DoesNotContain("No results found", await Phone.Screen());
        Assert.Contains("Biotin", await Phone.Screen());

        var biotin = vm.AllSupplementsList.First(s => s.UniqueId == "P500");
        Assert.Equal("Add", biotin.ProductStatus);
        // Adding switches the item's status from Add to Added and creates a quantity-1 P500 cart
        // line on the server.
        await Phone.Do(() => vm.AddProductClickedCommand.ExecuteAsync(biotin));
        Assert.Equal("Added", biotin.ProductStatus);
        Assert.True(await Phone.Read(() => Shows("Biotin added to your pack.")));
        Assert.Equal(1, (int)Customer("C1000")["cart"]!["P500"]!["qty"]!);
    }
}
