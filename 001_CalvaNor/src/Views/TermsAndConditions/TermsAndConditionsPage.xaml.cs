/*
 * Shows the terms page in a web view bound to a view model from the app's service container,
 * cancelling every other navigation and opening that link in the system browser instead.
 */
using CalvaNor.ViewModels.TermsAndConditions;

namespace CalvaNor.Views.TermsAndConditions;

public partial class TermsAndConditionsPage : ContentPage
{
    private readonly TermsAndConditionsViewModel _TermsAndConditionsViewModel;
    public TermsAndConditionsPage()
	{
		InitializeComponent();
        webview.Source = "https://www.supplementplans.example/TermsAndConditions.cfm";
        webview.Navigating += WebView_Navigating;
        // Throws if the view model is not registered.
        _TermsAndConditionsViewModel = IPlatformApplication.Current.Services.GetRequiredService<TermsAndConditionsViewModel>();
        BindingContext = _TermsAndConditionsViewModel;
    }
    private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
    {
        // The comparison is exact and case-sensitive, so any added query or fragment counts as
        // another page.
        if (!e.Url.Equals("https://www.supplementplans.example/TermsAndConditions.cfm"))
        {
            // Prevent the WebView from navigating to the clicked URL
            e.Cancel = true;

            // Navigation is already cancelled, so a failed browser launch is ignored and the page
            // stays put.
            try
            {
                // Open the URL in the device's default web browser
                await Browser.OpenAsync(e.Url);
            }
            catch (Exception)
            {
            }
        }
    }
}
