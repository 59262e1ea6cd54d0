/*
 * Shows the rewards terms page in an embedded web view and hands any navigation away from it to
 * the system browser.
 */
using CalvaNor.ViewModels.TermsAndConditions;

namespace CalvaNor.Views.TermsAndConditions;

public partial class RewardsTermsAndConditionsPage
{
    private RewardsTermsConditionsViewModel _RewardsTermsConditionsViewModel;

    public RewardsTermsAndConditionsPage(RewardsTermsConditionsViewModel rewardsTermsConditionsViewModel)
    {
        InitializeComponent();
        _RewardsTermsConditionsViewModel = rewardsTermsConditionsViewModel;
        BindingContext = rewardsTermsConditionsViewModel;

        webview.Source = "https://www.calvanor.com/rewards/rewards-tremsandconditions.cfm";
        webview.HeightRequest = DeviceDisplay.MainDisplayInfo.Height;
        webview.Navigating += WebView_Navigating;
    }

    async void WebView_Navigating(object? sender, WebNavigatingEventArgs e)
    {
        // Only an exact string match keeps loading in the web view; any other URL, even the same
        // page with a fragment, is cancelled here.
        if (!e.Url.Equals("https://www.calvanor.com/rewards/rewards-tremsandconditions.cfm"))
        {
            e.Cancel = true;
            try
            {
                // If opening the browser fails, the exception is caught and ignored, so the tap
                // does nothing.
                await Browser.OpenAsync(e.Url, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
            }
        }
    }
}
