/*
 * Groups the app's fixed strings into nested static classes so that screens and commands share one
 * spelling of each. These cover account-menu command parameters, dialog button labels, image
 * names, page titles, preference keys, a route parameter name and marketing text. AppRoutes,
 * ViewsPopUp and ViewsAddOn hold route names. ViewsPopUp and ViewsAddOn use nameof, so each value
 * is its constant's own name, such as "CreditsPage", the same string AppShell registers for that
 * page.
 */
namespace CalvaNor
{
    public static class AppConstants
    {
        /// <summary>The CommandParameter of each row of the account menu.</summary>
        public static class AccountActions
        {
            /// <summary>
            /// Each value is spelled exactly as its member name. A menu row whose CommandParameter
            /// differs in spelling or case matches none of them.
            /// </summary>
            public const string AccountInfo = "AccountInfo";
            public const string MyPack = "MyPack";
            public const string ManageSubscription = "ManageSubscription";
            public const string ChangeOrderDate = "ChangeOrderDate";
            public const string ReferAFriend = "ReferAFriend";
            public const string Support = "Support";
            public const string TermsandConditions = "TermsandConditions";
            public const string PrivacyPolicy = "PrivacyPolicy";
            public const string DeleteAccount = "DeleteAccount";
        }

        public static class Buttons
        {
            public const string Yes = "Yes";
            public const string No = "No";
            public const string OK = "OK";
        }

        public static class ImageSources
        {
            /// <summary>
            /// These copy constants from Helpers.ImageHelper, which must themselves be const for
            /// these lines to compile. A change there flows through to these.
            /// </summary>
            public const string WelcomeScreen1Img = Helpers.ImageHelper.WelcomeScreen1;
            public const string WelcomeScreen2Img = Helpers.ImageHelper.WelcomeScreen2;
            public const string WelcomeScreen3Img = Helpers.ImageHelper.WelcomeScreen3;
        }

        public static class PageNames
        {
            public const string Account = "Account";
            /// <summary>
            /// This title has a space, so it is not the route ViewsPopUp.AccountInfoPage,
            /// "AccountInfoPage". Do not use one in place of the other.
            /// </summary>
            public const string AccountInfo = "Account Info";
        }

        public static class PrefKeys
        {
            /// <summary>
            /// These values equal the names of the App.SetPreferences members, so nameof of a
            /// member and the constant here address the same stored preference.
            /// </summary>
            public const string CustomerID = "CustomerID";
            public const string Email = "Email";
            public const string FirstName = "FirstName";
            public const string SignupData = "SignupData";
        }

        public static class RouteParams
        {
            public const string PageSelection = "PageSelection";
        }

        public static class TextConstants
        {
            public const string PerfectlyPersonalized = "Perfectly personalized vitamins";
            public const string BuildDailyHabits = "Build healthy daily habits";
        }
    }

    public static class AppRoutes
    {
        /// <summary>
        /// AppShell registers the billing page under this string, so navigating by this constant
        /// reaches that page.
        /// </summary>
        public const string BillingShippingPage = "BillingShippingPage";
    }

    /// <summary>Route names of the pages pushed from the account screens.</summary>
    public static class ViewsPopUp
    {
        /// <summary>
        /// nameof gives the bare identifier, so each value equals the route AppShell registers with
        /// nameof of the page class. Renaming a constant without renaming its page class breaks
        /// navigation to it.
        /// </summary>
        public const string AccountInfoPage = nameof(AccountInfoPage);
        public const string MyPackPage = nameof(MyPackPage);
        public const string ManageSubscriptionPage = nameof(ManageSubscriptionPage);
        public const string ChangeOrderDatePage = nameof(ChangeOrderDatePage);
        public const string SupportPage = nameof(SupportPage);
        public const string AccTermsAndConditionsPage = nameof(AccTermsAndConditionsPage);
        public const string DeleteAccountPage = nameof(DeleteAccountPage);
        public const string ChangePasswordPage = nameof(ChangePasswordPage);
    }

    public static class ViewsAddOn
    {
        public const string CreditsPage = nameof(CreditsPage);
    }
}
