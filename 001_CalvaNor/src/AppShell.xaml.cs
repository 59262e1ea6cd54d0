/*
 * Builds the shell from its XAML and registers its pages as named routes, so Shell navigation can
 * create a page from a route string. Every route except the last is the page class's bare name
 * through nameof, such as "CreditsPage" for Views.Credits.CreditsPage. That matches the ViewsPopUp
 * and ViewsAddOn constants. Registration runs in the constructor, so an AppShell must exist before
 * anything navigates by these names. A route name must be unique across all namespaces.
 */
namespace CalvaNor;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        // Routing.RegisterRoute throws if a name already registered for one type is registered for
        // a different type. Two page classes with the same name in different namespaces therefore
        // cannot both be added this way. Registering the same name again for the same type, as a
        // second AppShell does, is accepted.
        Routing.RegisterRoute(nameof(Views.TermsAndConditions.TermsAndConditionsPage), typeof(Views.TermsAndConditions.TermsAndConditionsPage));
        Routing.RegisterRoute(nameof(Views.ForgotPassword.ForgotPasswordPage), typeof(Views.ForgotPassword.ForgotPasswordPage));
        Routing.RegisterRoute(nameof(Views.Assessment.KycPage), typeof(Views.Assessment.KycPage));
        Routing.RegisterRoute(nameof(Views.Assessment.AssessmentPage), typeof(Views.Assessment.AssessmentPage));
        Routing.RegisterRoute(nameof(Views.Medications.MedicationsAssessmentPage), typeof(Views.Medications.MedicationsAssessmentPage));
        Routing.RegisterRoute(nameof(Views.Recommendations.RecommendationsLoaderPage), typeof(Views.Recommendations.RecommendationsLoaderPage));
        Routing.RegisterRoute(nameof(Views.Recommendations.RecommendationsPage), typeof(Views.Recommendations.RecommendationsPage));
        Routing.RegisterRoute(nameof(Views.ShopAll.RecShopAllPage), typeof(Views.ShopAll.RecShopAllPage));
        Routing.RegisterRoute(nameof(Views.Checkout.CreateAccountPage), typeof(Views.Checkout.CreateAccountPage));
        // ViewsPopUp.MyPackPage holds this same string, "MyPackPage", as do the other ViewsPopUp
        // constants for their pages.
        Routing.RegisterRoute(nameof(Views.MyPack.MyPackPage), typeof(Views.MyPack.MyPackPage));
        Routing.RegisterRoute(nameof(Views.MyPack.ProductDisplayPage), typeof(Views.MyPack.ProductDisplayPage));
        Routing.RegisterRoute(nameof(Views.ShopAll.ShopAllPage), typeof(Views.ShopAll.ShopAllPage));
        Routing.RegisterRoute(nameof(Views.ChangeOrderDate.ChangeOrderDatePage), typeof(Views.ChangeOrderDate.ChangeOrderDatePage));
        Routing.RegisterRoute(nameof(Views.TermsAndConditions.RewardsTermsAndConditionsPage), typeof(Views.TermsAndConditions.RewardsTermsAndConditionsPage));
        Routing.RegisterRoute(nameof(Views.Account.AccountPage), typeof(Views.Account.AccountPage));
        Routing.RegisterRoute(nameof(Views.Account.AccountInfoPage), typeof(Views.Account.AccountInfoPage));
        Routing.RegisterRoute(nameof(Views.ChangePassword.ChangePasswordPage), typeof(Views.ChangePassword.ChangePasswordPage));
        // ViewsAddOn.CreditsPage holds this same route string.
        Routing.RegisterRoute(nameof(Views.Credits.CreditsPage), typeof(Views.Credits.CreditsPage));
        Routing.RegisterRoute(nameof(Views.DeleteAccount.DeleteAccountPage), typeof(Views.DeleteAccount.DeleteAccountPage));
        Routing.RegisterRoute(nameof(Views.Support.SupportPage), typeof(Views.Support.SupportPage));
        Routing.RegisterRoute(nameof(Views.Chat.ChatContainerPage), typeof(Views.Chat.ChatContainerPage));
        Routing.RegisterRoute(nameof(Views.TermsAndConditions.AccTermsAndConditionsPage), typeof(Views.TermsAndConditions.AccTermsAndConditionsPage));
        Routing.RegisterRoute(nameof(Views.ManageSubscription.ManageSubscriptionPage), typeof(Views.ManageSubscription.ManageSubscriptionPage));
        // This popup is registered as a route too, so it is opened by navigation like any page.
        Routing.RegisterRoute(nameof(Views.CancellationReasonPopUp.CancellationReasonPopUpPage), typeof(Views.CancellationReasonPopUp.CancellationReasonPopUpPage));
        Routing.RegisterRoute(nameof(Views.Explore.ExploreDetailPage), typeof(Views.Explore.ExploreDetailPage));
        // This is the only route taken from a constant instead of nameof. Navigation to this page
        // must use AppRoutes.BillingShippingPage, whose value happens to equal the class name.
        Routing.RegisterRoute(AppRoutes.BillingShippingPage, typeof(Views.BIllingShipping.BillingShippingPage));
    }
}
