/*
 * Checks how a person gets into home and what home loads. It covers a first and a repeat sign-in,
 * a known customer with a full feed and an unknown one with fallbacks. Each test waits on
 * HomeViewModel properties that fill asynchronously before asserting on them or on the screen
 * text.
 */
using CalvaNor.ViewModels.Home;
using CalvaNor.ViewModels.TermsAndConditions;

namespace CalvaNor.Tests;

public class HomeTests : Harness
{
    [Fact]
    public async Task A_first_sign_in_accepts_the_terms_and_lands_on_home_and_the_next_goes_straight_there()
    {
        // The first sign-in routes to the terms page because no acceptance is stored yet. Once
        // IsTermsAndConditionAccepted is true, the second sign-in must go straight to home.
        await SignIn();
        await Phone.Until(() => Phone.Route.EndsWith("/TermsAndConditionsPage"));
        var vm = await Phone.Read(Vm<TermsAndConditionsViewModel>);
        // The accept button must stay hidden until the checkbox command has run and swapped the
        // image to the checked one.
        Assert.DoesNotContain("Accept & Continue", await Phone.Screen());
        await Phone.Do(() => vm.CheckBoxClickedCommand.Execute(null));
        Assert.Equal("assessment_checkbox_checked", await Phone.Read(() => vm.CheckBoxImg.File));
        await Phone.Tap("Accept & Continue");
        await Phone.Until(() => Phone.Route == "//HomePage");
        Assert.True(await Pref("IsTermsAndConditionAccepted"));

        await SignIn();
        await Phone.Until(() => Phone.Route == "//HomePage");
    }

    [Fact]
    public async Task Home_shows_the_customers_name_and_feed_from_the_server()
    {
        await Phone.Do(() => { Preferences.Default.Set("CustomerID", "C1000"); Preferences.Default.Set("FirstName", "Ana"); });
        await Go("//HomePage");
        var vm = await Phone.Read(Vm<HomeViewModel>);
        // All four properties are awaited because each is filled separately after the page opens.
        await Phone.Until(() => vm.ArticlesList != null && vm.VideoList != null && vm.TipName != null && vm.DDVideoTitle != null);
        var screen = await Phone.Screen();
        Assert.Contains("Ana", screen);
        Assert.Equal(["Five foods for steady energy", "How stress drains you", "A calm evening routine"], vm.ArticlesList!.Select(a => a.Title));
        Assert.Equal(["2001", "2002", "2003", "2004"], vm.VideoList.Select(v => v.VideoId));
        Assert.Contains(vm.TipName, screen);
        // The featured video title is any one of the four seeded videos, so only membership is
        // checked.
        Assert.Contains(vm.DDVideoTitle, new[] {"Morning energy routine", "Iron and fatigue", "Breathing for stress", "Magnesium and sleep" });
        Assert.True(vm.ShowKeepTrackView);
        Assert.Contains("Here you can keep track of taking your vitamins once you receive your package.", screen);
    }

    [Fact]
    public async Task An_unknown_customer_leaves_the_feed_empty()
    {
        await Phone.Do(() => Preferences.Default.Set("CustomerID", "C9999"));
        await Go("//HomePage");
        var vm = await Phone.Read(Vm<HomeViewModel>);
        // C9999 is unknown to the server, so home is expected to raise three alerts. It still
        // fills the fallback name and tip, while the feed lists stay null and keep-track is
        // hidden.
        await Phone.Until(() => Phone.Alerts.Count == 3 && vm.TipName != null);
        Assert.Equal(("Dear customer", "Hello!"), (vm.FirstName, vm.TipName));
        Assert.Null(vm.ArticlesList);
        Assert.Null(vm.VideoList);
        Assert.Null(vm.DDVideoTitle);
        Assert.False(vm.ShowKeepTrackView);
    }
}
