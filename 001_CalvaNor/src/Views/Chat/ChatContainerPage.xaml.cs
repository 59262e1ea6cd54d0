/*
 * Chat page that resolves its view model from the app's service container, binds to it, and
 * reloads contact info whenever the page appears.
 */
using CalvaNor.ViewModels.Chat;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaNor.Views.Chat;

public partial class ChatContainerPage : ContentPage
{
	ChatContainerViewModel _ChatContainerViewModel;
    public ChatContainerPage()
	{
		InitializeComponent();
        // GetRequiredService throws if ChatContainerViewModel is not registered.
        _ChatContainerViewModel = IPlatformApplication.Current.Services.GetRequiredService<ChatContainerViewModel>();
        BindingContext = _ChatContainerViewModel;
    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Runs on every appearance, not just the first.
        await _ChatContainerViewModel.GetContactInfo();
    }
}
