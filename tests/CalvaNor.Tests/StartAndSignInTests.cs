/*
 * Checks the first-run flow: the app opens on the welcome slides and saves a promo code in
 * preferences. It then covers the slide navigation into login, the login field checks and the
 * password eye, and the two sign-in outcomes. Failed sign-in stores nothing, and success stores
 * the customer's ID, email, name and signup data.
 */
using CalvaNor.ViewModels.AboutUs;
using CalvaNor.ViewModels.Login;

namespace CalvaNor.Tests;

public class StartAndSignInTests : Harness
{
    [Fact]
    public async Task Start_opens_the_welcome_slides_and_stores_the_promo_code()
    {
        // The app starts on the welcome slides without any navigation.
        Assert.Equal("//AboutUsPage", Phone.Route);
        await Phone.Until(() => Preferences.Default.Get("AppPromocode", "") == "WELCOME10");
    }

    [Fact]
    public async Task Next_walks_three_slides_then_opens_login_and_skip_goes_at_once()
    {
        var vm = await Phone.Read(Vm<AboutUsViewModel>);
        Assert.Contains("Perfectly personalized vitamins", await Phone.Screen());
        await Phone.Tap("Next");
        Assert.Equal(("welcome_screen_2.webp", "Nutrition wellness coaches"), await Phone.Read(() => (vm.AboutUsImg, vm.MyText)));
        await Phone.Tap("Next");
        Assert.Equal("welcome_screen_3.webp", await Phone.Read(() => vm.AboutUsImg));
        // On the third slide its indicator takes the title colour, while the first indicator takes
        // the icon colour.
        Assert.Equal(vm.BoxView3Color, Application.Current!.Resources["TitleTextColor"]);
        Assert.Equal(vm.BoxView1Color, Application.Current!.Resources["IconsTextColor"]);
        // A third Next from the last slide leaves the slides for login.
        await Phone.Tap("Next");
        await Phone.Until(() => Phone.Route == "//LoginPage");

        await Go("//AboutUsPage");
        await Phone.Tap("Skip");
        await Phone.Until(() => Phone.Route == "//LoginPage");
    }

    [Fact]
    public async Task Leaving_fields_checks_them_and_the_eye_toggles_masking()
    {
        await Go("//LoginPage");
        var vm = await Phone.Read(Vm<LoginViewModel>);
        await Phone.Leave("Email");
        Assert.Contains("Please enter your email address", await Phone.Screen());
        await Phone.Type("Email", "ana@");
        await Phone.Leave("Email");
        // A partial address fails the format check and turns the border red.
        Assert.Equal(("Please enter a valid email address", Colors.Red), await Phone.Read(() => (vm.EmailErrorMsg, vm.EmailBorderColor)));
        await Phone.Type("Email", "ana@example.com");
        await Phone.Leave("Email");
        Assert.False(await Phone.Read(() => vm.ShowEmailError));
        // A password of only a space counts as empty.
        await Phone.Type("Password", " ");
        await Phone.Leave("Password");
        Assert.Contains("Please enter your password", await Phone.Screen());

        await Phone.Tap("[closed_eye]");
        // The icon names the state the password is in now, so after unmasking the open eye shows.
        Assert.Equal((false, "open_eye"), await Phone.Read(() => (vm.PasswordMasking, vm.PassVisibilityIcon)));
        await Phone.Tap("[open_eye]");
        Assert.True(await Phone.Read(() => vm.PasswordMasking));
    }

    [Fact]
    public async Task A_wrong_password_shows_the_server_message_and_stores_nothing()
    {
        await SignIn(password: "wrong");
        await Phone.Until(() => Shows("Invalid email or password."));
        // A failed sign-in must leave no customer ID behind.
        Assert.Null(await PrefText("CustomerID"));
        Assert.Equal("//LoginPage", Phone.Route);
    }

    [Fact]
    public async Task Right_credentials_store_the_customer_and_open_the_terms()
    {
        await Go("//LoginPage");
        var vm = await Phone.Read(Vm<LoginViewModel>);
        var loaderSeen = false;
        // The loader is already off by the end, so the handler records whether it was ever
        // switched on during sign-in.
        vm.PropertyChanged += (_, e) => loaderSeen |= e.PropertyName == nameof(vm.ShowLoader) && vm.ShowLoader;
        await SignIn();
        await Phone.Until(() => Phone.Route.EndsWith("/TermsAndConditionsPage"));
        Assert.True(loaderSeen);
        Assert.False(await Phone.Read(() => vm.ShowLoader));
        Assert.Equal(("C1000", "ana@example.com", "Ana"), (await PrefText("CustomerID"), await PrefText("Email"), await PrefText("FirstName")));
        // The signup data is stored as JSON text holding the customer's profile.
        Assert.Contains("\"gender\":\"F\"", await PrefText("SignupData"));
    }
}
