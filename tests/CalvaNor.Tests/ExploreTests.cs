/*
 * Drives the explore screen through the harness phone. Each test stores a CustomerID in
 * Preferences, navigates by Shell route and reads the current page's view model on the main
 * thread. It then waits with Phone.Until for lists that load asynchronously before asserting.
 * OpenExplore and Detail hold those waits, so a test starts asserting only once six articles and
 * three videos are in, or once the detail page has a web source. Filtering, searching, paging and
 * opening items are checked both through commands and through taps on visible text.
 */
using CalvaNor.ViewModels.Explore;
using CalvaNor.ViewModels.Home;

namespace CalvaNor.Tests;

public class ExploreTests : Harness
{
    /// <summary>
    /// Waits for exactly six articles and three videos for the seeded customer, so a different
    /// server seed leaves this helper waiting instead of returning.
    /// </summary>
    async Task<ExploreViewModel> OpenExplore()
    {
        await Phone.Do(() => Preferences.Default.Set("CustomerID", "C1000"));
        await Go("//ExplorePage");
        var vm = await Phone.Read(Vm<ExploreViewModel>);
        await Phone.Until(() => vm.ArticlesList.Count == 6 && vm.VideosList.Count == 3);
        return vm;
    }

    async Task<ExploreDetailViewModel> Detail()
    {
        // The route is checked first because Vm reads whichever page is current. WebviewSource is
        // waited for rather than asserted, since it can still be null just after the route
        // changes.
        await Phone.Until(() => Phone.Route.EndsWith("/ExploreDetailPage"));
        var vm = await Phone.Read(Vm<ExploreDetailViewModel>);
        await Phone.Until(() => vm.WebviewSource != null);
        return vm;
    }

    /// <summary>
    /// Gives null when the source is not a URL source, so a comparison fails instead of throwing.
    /// </summary>
    static string? Address(ExploreDetailViewModel vm) => (vm.WebviewSource as UrlWebViewSource)?.Url;

    [Fact]
    public async Task Articles_load_filter_by_concern_and_title_and_open()
    {
        var vm = await OpenExplore();
        Assert.Contains("How stress drains you", await Phone.Screen());
        await Phone.Do(() => vm.FilterItemTappedCommand.ExecuteAsync("Stress"));
        Assert.Equal(["How stress drains you", "A calm evening routine"], vm.ArticlesList.Select(a => a.Title));
        Assert.Equal("Stress", vm.ArticlesSelectedFilterAttribute);
        // Search narrows inside the Stress filter: of its two titles, only one contains "calm".
        await Phone.Type("Search", "calm");
        Assert.Equal(["A calm evening routine"], vm.ArticlesList.Select(a => a.Title));
        await Phone.Type("Search", "zzz");
        Assert.True(vm.ShowNoResultsView);
        await Phone.Type("Search", "");

        await Phone.Tap("A calm evening routine");
        var detail = await Detail();
        // The header shows the tapped title, and the address is the article link with app=true in
        // its query. The tuple checks both in one assert.
        Assert.Equal(("A calm evening routine", "https://articles.calvanor.example/a3?app=true"), (detail.CustomHeaderText, Address(detail)));
    }

    [Fact]
    public async Task Videos_load_with_the_token_by_folder_keep_it_after_a_detail_search_page_and_open()
    {
        var vm = await OpenExplore();
        await Phone.Tap("Videos");
        await Phone.Until(() => vm.ShowVideoView && vm.VideosList.Count == 3);
        await Phone.Do(() => vm.FilterItemTappedCommand.ExecuteAsync("Energy"));
        Assert.Equal(["Morning energy routine", "Iron and fatigue"], vm.VideosList.Select(v => v.Name));
        await Phone.Tap("Iron and fatigue");
        await Detail();
        // After going back, the fixed delay lets the page settle before the screen is read, so the
        // check that the Energy filter is kept is not made too early.
        await Phone.Tap("[back]");
        await Phone.Until(() => Phone.Route == "//ExplorePage");
        await Task.Delay(500);
        var screen = await Phone.Screen();
        Assert.Contains("Energy", screen);
        Assert.DoesNotContain("Breathing for stress", screen);
        await Phone.Do(() => vm.ClearFilterCommand.ExecuteAsync(null));
        await Phone.Type("Search", "breath");
        Assert.Equal(["Breathing for stress"], vm.VideosList.Select(v => v.Name));
        await Phone.Type("Search", "");

        // Three load-more calls grow the unfiltered list from 3 to 7 videos. The seventh, at index
        // 6, is then opened by command.
        await Phone.Do(() => vm.LoadMoreVideoDataCommand.ExecuteAsync(null));
        await Phone.Do(() => vm.LoadMoreVideoDataCommand.ExecuteAsync(null));
        await Phone.Do(() => vm.LoadMoreVideoDataCommand.ExecuteAsync(null));
        Assert.Equal(7, vm.VideosList.Count);

        await Phone.Do(() => vm.VideoTappedCommand.ExecuteAsync(vm.VideosList[6]));
        var detail = await Detail();
        Assert.Equal(("Biotin for hair", "https://player.calvanor.example/video/2007"), (detail.CustomHeaderText, Address(detail)));
        // After videos have loaded and one has opened, no Authorization header may be left on the
        // shared IHttpHandler client.
        Assert.Null(Phone.App.Services.GetRequiredService<CalvaNor.Utility.Interfaces.IHttpHandler>().HttpClient.DefaultRequestHeaders.Authorization);
    }

    [Fact]
    public async Task Without_the_right_token_the_videos_stay_empty()
    {
        // Constants.ULY9GF4M7IWZB6X is set to a value other than the token the harness gave the
        // server, before the page opens. Articles still load, while videos stay empty and exactly
        // one alert appears.
        Constants.ULY9GF4M7IWZB6X = "not-the-token";
        await Phone.Do(() => Preferences.Default.Set("CustomerID", "C1000"));
        await Go("//ExplorePage");
        var vm = await Phone.Read(Vm<ExploreViewModel>);
        await Phone.Until(() => Phone.Alerts.Count == 1 && vm.ArticlesList.Count == 6);
        Assert.Empty(vm.VideosList);
        Assert.StartsWith("We are temporarily having issues", Phone.Alerts[0].Message);
    }

    [Fact]
    public async Task Home_opens_explore_on_a_list_and_its_cards_open_details()
    {
        await Phone.Do(() => Preferences.Default.Set("CustomerID", "C1000"));
        await Go("//HomePage");
        var home = await Phone.Read(Vm<HomeViewModel>);
        await Phone.Until(() => home.VideoList != null && home.ArticlesList != null);
        // Vm is read again inside the wait because the explore view model exists only after the
        // Shell navigation has finished.
        await Phone.Do(() => home.OpenExploreCommand.ExecuteAsync("Videos"));
        await Phone.Until(() => Phone.Route == "//ExplorePage" && Vm<ExploreViewModel>().ShowVideoView && Vm<ExploreViewModel>().VideosList.Count == 3);

        await Go("//HomePage");
        await Phone.Tap("How stress drains you");
        var detail = await Detail();
        Assert.Equal("https://articles.calvanor.example/a2?app=true", Address(detail));

        // ".." pops the detail page so the video card on home can be tapped next.
        await Go("..");
        await Phone.Tap("Breathing for stress");
        // Route and header are checked together so that the view model read next belongs to the
        // video just tapped.
        await Phone.Until(() => Phone.Route.EndsWith("/ExploreDetailPage") && Vm<ExploreDetailViewModel>().CustomHeaderText == "Breathing for stress");
        detail = await Phone.Read(Vm<ExploreDetailViewModel>);
        // The address is polled rather than asserted because it may be set after the header.
        await Phone.Until(() => Address(detail) == "https://player.calvanor.example/video/2003");
    }
}
