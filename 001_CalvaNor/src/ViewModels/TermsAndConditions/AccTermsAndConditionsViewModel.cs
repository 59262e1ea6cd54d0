/*
 * Sets up the header for the terms screen and offers two links. One opens the subscription terms
 * web page, and the other moves to the rewards terms page inside the app.
 */
using CommunityToolkit.Mvvm.Input;
using CalvaNor.Utility.Interfaces;

namespace CalvaNor.ViewModels.TermsAndConditions;

public partial class AccTermsAndConditionsViewModel : BaseViewModel
{
    public AccTermsAndConditionsViewModel()
    {
        SetHeader();
    }

    void SetHeader()
    {
        try
        {
            ShowBackButton = true;
            BackLogoSource = "back";
            IsHeaderTextVisible = true;
            HeaderBgColor = Colors.Transparent;
            HeaderTextColor = Colors.Black;
            HeaderText = "Terms & Conditions";
        }
        catch (Exception)
        {
        }
    }

    [RelayCommand]
    async Task SubscriptionTc()
    {
        // BrowserLaunchMode.External hands the page to the system browser app rather than showing
        // it inside the app.
        await Browser.Default.OpenAsync("https://www.supplementco.example/termsAndConditions.cfm", BrowserLaunchMode.External);
    }

    [RelayCommand]
    async Task RewardsTc()
    {
        // The route is built from the page's type name, so it only resolves if the page was
        // registered under that name.
        await Shell.Current.GoToAsync($"{nameof(Views.TermsAndConditions.RewardsTermsAndConditionsPage)}");

    }
}
