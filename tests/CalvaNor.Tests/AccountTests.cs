/*
 * Tests that drive the account area of the app on the headless Phone. Each test signs in, reaches
 * the account page by tapping the menu image, and then runs view-model commands on the main
 * thread. It checks routes, screen texts, alerts, opened URLs and the store's customer record.
 * Phone.Until polls on the main thread for up to 15 seconds, so every assertion waits for
 * navigation and loading first. Two-button alerts take their answers from Phone.Answers in queue
 * order, and an empty queue accepts.
 */
using CalvaNor.ViewModels.Account;
using CalvaNor.ViewModels.BillingShipping;
using CalvaNor.ViewModels.ChangePassword;
using CalvaNor.ViewModels.Chat;
using CalvaNor.ViewModels.Credits;
using CalvaNor.ViewModels.DeleteAccount;
using CalvaNor.ViewModels.Support;
using CalvaNor.ViewModels.TermsAndConditions;

namespace CalvaNor.Tests;

public class AccountTests : Harness
{
    async Task<AccountViewModel> OpenAccount(string email = "ana@example.com", string password = "Secret#123")
    {
        // Signing in lands on the terms page, so the test waits for that route before leaving it
        // for the home page. Otherwise the later navigation could race the one that sign-in
        // starts.
        await SignIn(email, password);
        await Phone.Until(() => Phone.Route.EndsWith("/TermsAndConditionsPage"));
        await Go("//HomePage");
        // Tap throws when nothing tappable shows the text, and the image only shows as
        // "[hamburger_menu_icon]" once the page is built with a tap action. So the test waits for
        // it before tapping.
        await Phone.Until(() => Shows("[hamburger_menu_icon]"));
        await Phone.Tap("[hamburger_menu_icon]");
        await Phone.Until(() => Phone.Route == "//HomePage/AccountPage");
        return await Phone.Read(Vm<AccountViewModel>);
    }

    /// <summary>
    /// Runs the row command on the main thread, as a tap would, and waits for its task. The row is
    /// the key string the command switches on.
    /// </summary>
    async Task Row(AccountViewModel vm, string row) => await Phone.Do(() => vm.AccountToggleCommand.ExecuteAsync(row));

    [Fact]
    public async Task Each_account_row_opens_its_page_or_the_browser()
    {
        var vm = await OpenAccount();
        // Each pair is a row key and the page it pushes under AccountPage. Going back with ".."
        // after each row means the next row starts from AccountPage again.
        foreach (var (row, page) in new[] { ("AccountInfo", "AccountInfoPage"), ("MyPack", "MyPackPage"), ("ManageSubscription", "ManageSubscriptionPage"), ("ChangeOrderDate", "ChangeOrderDatePage"),
            ("Support", "SupportPage"), ("TermsandConditions", "AccTermsAndConditionsPage"), ("DeleteAccount", "DeleteAccountPage") })
        {
            await Row(vm, row);
            await Phone.Until(() => Phone.Route == "//HomePage/AccountPage/" + page);
            await Go("..");
            await Phone.Until(() => Phone.Route == "//HomePage/AccountPage");
        }
        // These two rows push no page; they open the browser, and Opener records each address in
        // OpenedUrls in call order.
        await Row(vm, "ReferAFriend");
        await Row(vm, "PrivacyPolicy");
        // The whole list is compared, so it also proves that none of the rows above opened a
        // browser.
        Assert.Equal(["https://www.nutrition-store.example/refer/", "https://www.nutrition-store.example/privacy-policy.cfm"], Phone.OpenedUrls);
    }

    [Fact]
    public async Task Account_info_shows_the_customer_and_signs_out_only_when_confirmed()
    {
        await Row(await OpenAccount(), "AccountInfo");
        await Phone.Until(() => Phone.Route.EndsWith("/AccountInfoPage"));
        var vm = await Phone.Read(Vm<AccountInfoViewModel>);
        var screen = await Phone.Screen();
        Assert.Contains("Ana", screen);
        Assert.Contains("ana@example.com", screen);

        // A queued false answers the sign-out confirmation with its cancel button. The customer ID
        // and the route must then be unchanged.
        Phone.Answers.Enqueue(false);
        await Phone.Tap("Sign Out");
        // The alert is answered as soon as it shows, but the command keeps running after that.
        // Waiting for IsRunning to turn false keeps the preference read below from racing it.
        await Phone.Until(() => Phone.Alerts.Count == 1 && !vm.SignOutTappedCommand.IsRunning);
        Assert.Equal("Are you sure you want to signout?", Phone.Alerts[^1].Message);
        Assert.Equal(("C1000", "//HomePage/AccountPage/AccountInfoPage"), (await PrefText("CustomerID"), Phone.Route));
        // This time the confirmation is accepted. The app ends on //LoginPage with CustomerID and
        // Email no longer stored, so reading them gives null.
        Phone.Answers.Enqueue(true);
        await Phone.Tap("Sign Out");
        await Phone.Until(() => Phone.Route == "//LoginPage");
        Assert.Null(await PrefText("CustomerID"));
        Assert.Null(await PrefText("Email"));
    }

    [Fact]
    public async Task Change_password_checks_the_fields_and_the_current_password()
    {
        await SignIn();
        await Phone.Until(() => Phone.Route.EndsWith("/TermsAndConditionsPage"));
        await Go("ChangePasswordPage");
        var vm = await Phone.Read(Vm<ChangePasswordViewModel>);
        // An empty current password and the five-letter "short" must set the current-password
        // error text and NewPasswordBool.
        await Phone.Do(() => vm.OldPassUnfocusedCommand.Execute(""));
        await Phone.Do(() => vm.NewPassUnfocusedCommand.Execute("short"));
        Assert.Equal(("Please enter current password", true), (vm.CurrentPasswordError, vm.NewPasswordBool));

        // Fills all three fields, runs each unfocused command in the order a person leaves them,
        // then submits. Confirm always equals the new password, so only the current password
        // decides the result.
        async Task Submit(string old, string @new)
        {
            await Phone.Do(() => { vm.OldPassword = old; vm.NewPassword = @new; vm.ConfirmNewPassword = @new; });
            await Phone.Do(() => vm.OldPassUnfocusedCommand.Execute(old));
            await Phone.Do(() => vm.NewPassUnfocusedCommand.Execute(@new));
            await Phone.Do(() => vm.ConfirmPassUnfocused.Execute(@new));
            await Phone.Do(() => vm.SubmitPasswordClickedCommand.ExecuteAsync(null));
        }
        // A wrong current password must bring the error alert and leave the stored password as
        // "Secret#123".
        await Submit("Wrong#123", "Better#456");
        Assert.Equal("Your current password is not correct.", Phone.Alerts[^1].Message);
        Assert.Equal("Secret#123", (string?)Customer("C1000")["password"]);
        await Submit("Secret#123", "Better#456");
        Assert.Equal("Your password has been changed.", Phone.Alerts[^1].Message);
        Assert.Equal("Better#456", (string?)Customer("C1000")["password"]);
    }

    [Fact]
    public async Task Credits_list_the_upcoming_ones_and_mark_the_first()
    {
        await Row(await OpenAccount(), "AccountInfo");
        await Phone.Until(() => Phone.Route.EndsWith("/AccountInfoPage"));
        await Phone.Do(() => Vm<AccountInfoViewModel>().AccountCreditsTappedCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route.EndsWith("/CreditsPage"));
        var vm = await Phone.Read(Vm<CreditsViewModel>);
        await Phone.Until(() => vm.UpcomingCreditList != null);
        // The customer has two upcoming credits, and only the first is marked with the will-apply
        // label, giving [true, false].
        Assert.Equal([true, false], vm.UpcomingCreditList.Select(t => t.ShowWillApplyLabel));
        var screen = await Phone.Screen();
        Assert.Contains("$5 OFF", screen);
        Assert.Contains("10% OFF", screen);
    }

    [Fact]
    public async Task Billing_and_shipping_show_the_address_places_and_card()
    {
        async Task<AccountInfoViewModel> OpenInfo(string email, string password)
        {
            await Row(await OpenAccount(email, password), "AccountInfo");
            await Phone.Until(() => Phone.Route.EndsWith("/AccountInfoPage"));
            return await Phone.Read(Vm<AccountInfoViewModel>);
        }
        // This customer's address is in Ontario, Canada, and has no card, so the card number must
        // not show.
        var info = await OpenInfo("dan@example.com", "Secret#789");
        await Phone.Do(() => info.ShippingAddressTappedCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route.EndsWith("/BillingShippingPage"));
        var vm = await Phone.Read(Vm<BillingShippingViewModel>);
        await Phone.Until(() => vm.SelectedState?.StateName == "Ontario" && vm.ContactUsUrl != null);
        var screen = await Phone.Screen();
        Assert.Contains("5 King St", screen);
        // A picker shows as title, ": " and its choice, then its items in parentheses. So Country
        // with Canada chosen reads "Country: Canada (United States, Canada)".
        Assert.Contains("Country: Canada (United States, Canada)", screen);
        Assert.DoesNotContain("XXXX1111", screen);
        // Choosing United States swaps the state items and clears the chosen state. The state
        // picker then reads "State (California, New York, Texas)" with no ": " part, because its
        // SelectedIndex is below zero.
        await Phone.Pick("Country", "United States");
        await Phone.Until(() => Shows("State (California, New York, Texas)"));
        Assert.Null(vm.SelectedState);

        // The second customer, reached through a fresh OpenAccount, has a card ending 1111 and a
        // billing address, and both must show.
        info = await OpenInfo("ana@example.com", "Secret#123");
        await Phone.Do(() => info.PaymentMethodTappedCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route.EndsWith("/BillingShippingPage"));
        vm = await Phone.Read(Vm<BillingShippingViewModel>);
        await Phone.Until(() => Shows("XXXX1111") && Shows("99 Bank Rd"));
        Assert.Contains("Expires 2029-08", await Phone.Screen());
    }

    [Fact]
    public async Task Deleting_the_account_needs_the_mailed_code()
    {
        await Row(await OpenAccount(), "DeleteAccount");
        await Phone.Until(() => Phone.Route.EndsWith("/DeleteAccountPage"));
        var vm = await Phone.Read(Vm<DeleteAccountViewModel>);
        // "Confirm" mails a code and shows the code view. "Resend" then stores a new six-digit
        // code, which is the one the test uses.
        await Phone.Do(() => vm.ConfirmDeleteTappedCommand.ExecuteAsync("Confirm"));
        Assert.True(await Phone.Read(() => vm.ShowCodeView));
        var first = (string?)Customer("C1000")["auth_code"];
        await Phone.Do(() => vm.ConfirmDeleteTappedCommand.ExecuteAsync("Resend"));
        Assert.Equal("Authentication code sent successfully to your email address.", Phone.Alerts[^1].Message);
        var code = (string)Customer("C1000")["auth_code"]!;
        Assert.Matches("^[0-9]{6}$", code);

        // The request count is taken first, so the five-digit code can be shown to fail before any
        // request reaches the store.
        var calls = Store.Requests.Count;
        await Phone.Do(() => vm.AuthenticationCode = "12345");
        await Phone.Do(() => vm.VerifyAndDeleteAccountCommand.ExecuteAsync(null));
        Assert.Equal(("Authentication code must contain 6 digits", calls), (Phone.Alerts[^1].Message, Store.Requests.Count));
        // Picks a six-digit code that differs from the mailed one: 111111 if the mailed code is
        // 000000, otherwise 000000. The account must survive this attempt.
        await Phone.Do(() => vm.AuthenticationCode = code == "000000" ? "111111" : "000000");
        await Phone.Do(() => vm.VerifyAndDeleteAccountCommand.ExecuteAsync(null));
        Assert.Equal("The code you entered is not correct.", Phone.Alerts[^1].Message);
        Assert.NotNull(Store.Customer("C1000"));

        // Only the mailed code deletes the customer from the store, clears the stored customer ID
        // and ends on //LoginPage.
        await Phone.Do(() => vm.AuthenticationCode = code);
        await Phone.Do(() => vm.VerifyAndDeleteAccountCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route == "//LoginPage");
        Assert.Null(Store.Customer("C1000"));
        Assert.Null(await PrefText("CustomerID"));
    }

    [Fact]
    public async Task Support_opens_the_chat_and_the_browser_and_the_terms_their_pages()
    {
        await Row(await OpenAccount(), "Support");
        await Phone.Until(() => Phone.Route.EndsWith("/SupportPage"));
        var vm = await Phone.Read(Vm<SupportViewModel>);
        // Wellness and FAQ each open the browser, while customer support pushes ChatContainerPage,
        // whose chat address loads afterwards.
        await Phone.Do(() => vm.WellnessTappedCommand.ExecuteAsync(null));
        await Phone.Do(() => vm.FaqTappedCommand.ExecuteAsync(null));
        await Phone.Do(() => vm.CustomerSupportTappedCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route.EndsWith("/SupportPage/ChatContainerPage"));
        await Phone.Until(() => Vm<ChatContainerViewModel>().ChatUrl == "https://chat.calvanor.example/");

        // Two levels up from ChatContainerPage is AccountPage. Its view model is read again there
        // for the terms row.
        await Go("../..");
        await Row(await Phone.Read(Vm<AccountViewModel>), "TermsandConditions");
        await Phone.Until(() => Phone.Route.EndsWith("/AccTermsAndConditionsPage"));
        var terms = await Phone.Read(Vm<AccTermsAndConditionsViewModel>);
        await Phone.Do(() => terms.SubscriptionTcCommand.ExecuteAsync(null));
        await Phone.Do(() => terms.RewardsTcCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route.EndsWith("/AccTermsAndConditionsPage/RewardsTermsAndConditionsPage"));
        // The three addresses come from Wellness, FAQ and the subscription terms, in that order.
        // The rewards terms pushed a page instead, and the chat opened no browser.
        Assert.Equal(["https://www.supplementco.example/book-appointment/", "https://support.supplementco.example/hc/en-us",
            "https://www.supplementco.example/termsAndConditions.cfm"], Phone.OpenedUrls);
    }
}
