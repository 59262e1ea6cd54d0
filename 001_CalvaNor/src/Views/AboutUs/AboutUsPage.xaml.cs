/*
 * Resolves the view model from the app's service container, binds the page to it, and has it load
 * the promo code and banner message each time the page appears.
 */
using Microsoft.Extensions.DependencyInjection;
using CalvaNor.ViewModels.AboutUs;

namespace CalvaNor.Views.AboutUs;

public partial class AboutUsPage : ContentPage
{
    private AboutUsViewModel _AboutUsViewModel;

    public AboutUsPage()
	{
        InitializeComponent();
        // GetRequiredService throws if AboutUsViewModel is not registered.
        _AboutUsViewModel = IPlatformApplication.Current.Services.GetRequiredService<AboutUsViewModel>();
        BindingContext = _AboutUsViewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // This runs on every appearance, not only the first, so the data is fetched again on each
        // return to the page.
        await _AboutUsViewModel.GetAppPromoCodeAndBannerMessage();

    }
}
