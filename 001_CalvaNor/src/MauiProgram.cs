using CalvaNor.CustomControls;
using CommunityToolkit.Maui;
using FFImageLoading.Maui;
using Microsoft.Maui.Handlers;
#if ANDROID
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
#endif

namespace CalvaNor;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
        {
            // Order of the chain matters: the image-loading and toolkit extensions register onto
            // the builder before fonts and handlers are added.
            var builder = MauiApp
                          .CreateBuilder()
                          .UseMauiApp<App>()
                          .UseFFImageLoading()
                          .UseMauiCommunityToolkit()
                          .ConfigureFonts(fonts =>
                          {
                              // The second argument is the alias used as FontFamily in XAML;
                              // renaming an alias breaks every style that refers to it.
                              fonts.AddFont("OpenSans-Regular.ttf",  "OpenSansRegular");
                              fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");

                              // Each weight is its own file with its own alias, so a style picks
                              // the weight by alias rather than by FontAttributes.
                              fonts.AddFont("SF-Pro-Text-Bold.otf", "SFProBold");
                              fonts.AddFont("SF-Pro-Text-Medium.otf", "SFProMedium");
                              fonts.AddFont("SF-Pro-Text-Regular.otf", "SFProRegular");
                              fonts.AddFont("SF-Pro-Text-Semibold.otf", "SFProSemiBold");
                              fonts.AddFont("SF-Pro-Text-Heavy.otf", "SFProHeavy");
                          }).ConfigureMauiHandlers((handlers) => {

                          // Every CustomBorderlessEntry is rendered by this handler; without the
                          // mapping it would fall back to no handler for that type.
                          handlers.AddHandler(typeof(CustomBorderlessEntry), typeof(CustomBorderlessEntryHandler));

                          });


#if ANDROID
            // This changes the global Picker mapper, so every Picker in the app loses its native
            // underline and background, not just the ones on one page.
            PickerHandler.Mapper.AppendToMapping("Picker", (handler, view) =>
            {
                // Clearing the background drawable removes the default underline; the colour and
                // tint below keep it from reappearing as a tinted line.
                handler.PlatformView.Background = null;
                handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Microsoft.Maui.Graphics.Colors.Transparent.ToAndroid());
            });
#endif

            // One ApiManager and one HTTP handler are shared by the whole app, so any state they
            // hold lives across pages.
            builder.Services.AddSingleton<ApiManager.IApiManager, ApiManager.ApiManager>();
            builder.Services.AddSingleton<Utility.Interfaces.IHttpHandler, Utility.HttpClientHandler>();
            builder.Services.AddSingleton<Utility.Interfaces.ILocaleService, Utility.LocaleService>();


            // Pages and view models are transient: each resolution builds a fresh instance, so
            // nothing on a page survives navigating away unless it is stored elsewhere.
            builder.Services.AddTransient<Views.AboutUs.AboutUsPage>();
            builder.Services.AddTransient<ViewModels.AboutUs.AboutUsViewModel>();

            builder.Services.AddTransient<Views.Login.LoginPage>();
            builder.Services.AddTransient<ViewModels.Login.LoginViewModel>();

            builder.Services.AddTransient<Views.Home.HomePage>();
            builder.Services.AddTransient<ViewModels.Home.HomeViewModel>();

            builder.Services.AddTransient<Views.ForgotPassword.ForgotPasswordPage>();
            builder.Services.AddTransient<ViewModels.ForgotPassword.ForgotPasswordViewModel>();

            builder.Services.AddTransient<Views.Account.AccountPage>();
            builder.Services.AddTransient<ViewModels.Account.AccountViewModel>();

            builder.Services.AddTransient<Views.Account.AccountInfoPage>();
            builder.Services.AddTransient<ViewModels.Account.AccountInfoViewModel>();

            builder.Services.AddTransient<Views.Progress.ProgressPage>();
            builder.Services.AddTransient<ViewModels.Progress.ProgressViewModel>();

            builder.Services.AddTransient<Views.MyPack.MyPackPage>();
            builder.Services.AddTransient<ViewModels.MyPack.MyPackViewModel>();

            builder.Services.AddTransient<Views.MyPack.ProductDisplayPage>();
            builder.Services.AddTransient<ViewModels.MyPack.ProductDisplayViewModel>();

            builder.Services.AddTransient<Views.Credits.CreditsPage>();
            builder.Services.AddTransient<ViewModels.Credits.CreditsViewModel>();

            builder.Services.AddTransient<Views.ChangePassword.ChangePasswordPage>();
            builder.Services.AddTransient<ViewModels.ChangePassword.ChangePasswordViewModel>();

            builder.Services.AddTransient<Views.Support.SupportPage>();
            builder.Services.AddTransient<ViewModels.Support.SupportViewModel>();

            builder.Services.AddTransient<Views.TermsAndConditions.AccTermsAndConditionsPage>();
            builder.Services.AddTransient<ViewModels.TermsAndConditions.AccTermsAndConditionsViewModel>();

            builder.Services.AddTransient<Views.TermsAndConditions.RewardsTermsAndConditionsPage>();
            builder.Services.AddTransient<ViewModels.TermsAndConditions.RewardsTermsConditionsViewModel>();

            builder.Services.AddTransient<Views.DeleteAccount.DeleteAccountPage>();
            builder.Services.AddTransient<ViewModels.DeleteAccount.DeleteAccountViewModel>();

            builder.Services.AddTransient<Views.Chat.ChatContainerPage>();
            builder.Services.AddTransient<ViewModels.Chat.ChatContainerViewModel>();

            builder.Services.AddTransient<Views.Explore.ExplorePage>();
            builder.Services.AddTransient<ViewModels.Explore.ExploreViewModel>();

            builder.Services.AddTransient<Views.Explore.ExploreDetailPage>();
            builder.Services.AddTransient<ViewModels.Explore.ExploreDetailViewModel>();

            builder.Services.AddTransient<Views.ManageSubscription.ManageSubscriptionPage>();
            builder.Services.AddTransient<ViewModels.ManageSubscription.ManageSubscriptionViewModel>();

            builder.Services.AddTransient<Views.TermsAndConditions.TermsAndConditionsPage>();
            builder.Services.AddTransient<ViewModels.TermsAndConditions.TermsAndConditionsViewModel>();

            builder.Services.AddTransient<Views.Assessment.KycPage>();
            builder.Services.AddTransient<ViewModels.Assessment.KycViewModel>();

            builder.Services.AddTransient<Views.Assessment.AssessmentPage>();
            builder.Services.AddTransient<ViewModels.Assessment.AssessmentViewModel>();

            builder.Services.AddTransient<Views.Medications.MedicationsAssessmentPage>();
            builder.Services.AddTransient<ViewModels.Medications.MedicationsAssessmentViewModel>();
            
            builder.Services.AddTransient<Views.Recommendations.RecommendationsPage>();
            builder.Services.AddTransient<ViewModels.Recommendations.RecommendationsViewModel>();

            // This page is registered without its own view model, unlike the rest.
            builder.Services.AddTransient<Views.Recommendations.RecommendationsLoaderPage>();
            
            builder.Services.AddTransient<Views.ChangeOrderDate.ChangeOrderDatePage>();
            builder.Services.AddTransient<ViewModels.ChangeOrderDate.ChangeOrderDateViewModel>();
            
            builder.Services.AddTransient<Views.BIllingShipping.BillingShippingPage>();
            builder.Services.AddTransient<ViewModels.BillingShipping.BillingShippingViewModel>();

            builder.Services.AddTransient<Views.ShopAll.ShopAllPage>();
            builder.Services.AddTransient<ViewModels.ShopAll.ShopAllViewModel>();

            builder.Services.AddTransient<Views.ShopAll.RecShopAllPage>();
            builder.Services.AddTransient<ViewModels.ShopAll.RecShopAllViewModel>();

            builder.Services.AddTransient<Views.Checkout.CreateAccountPage>();
            builder.Services.AddTransient<ViewModels.Checkout.CreateAccountViewModel>();
            
            builder.Services.AddTransient<Views.CancellationReasonPopUp.CancellationReasonPopUpPage>();
            builder.Services.AddTransient<ViewModels.CancellationReasonPopUp.CancellationPopUpViewModel>();

            // Registrations after Build have no effect, so every service must be added above.
            return builder.Build();
        }
}
