/*
 * Sets up the support screen's header and offers three commands. Two of them open web pages in the
 * browser, and the third moves to the chat page inside the Shell.
 */
using CommunityToolkit.Mvvm.Input;
using CalvaNor.Utility.Interfaces;

namespace CalvaNor.ViewModels.Support;

public partial class SupportViewModel : BaseViewModel
{
    public SupportViewModel()
    {
        SetHeader();
    }

    void SetHeader()
    {
        try
        {
            // The header properties come from BaseViewModel and are set once at construction: a
            // back button and a black title on a transparent background.
            ShowBackButton = true;
            BackLogoSource = "back";
            IsHeaderTextVisible = true;
            HeaderBgColor = Colors.Transparent;
            HeaderTextColor = Colors.Black;
            HeaderText = "Support";
        }
        catch (Exception)
        {
        }
    }

    [RelayCommand]
    async Task WellnessTapped()
    {
        await Browser.Default.OpenAsync("https://www.supplementco.example/book-appointment/");
    }

    [RelayCommand]
    async Task CustomerSupportTapped()
    {
        await Shell.Current.GoToAsync($"{nameof(Views.Chat.ChatContainerPage)}");
    }

    [RelayCommand]
    async Task FaqTapped()
    {
        await Browser.Default.OpenAsync("https://support.supplementco.example/hc/en-us");
    }
}
