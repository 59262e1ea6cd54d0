/*
 * Hosts the subscription management screen, binding it to a view model from the app's service
 * container and showing or hiding a bottom sheet when messages arrive through the default
 * weak-reference messenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using CalvaNor.Models;
using CalvaNor.ViewModels.ManageSubscription;
using CalvaNor.Views.ViewComponents.BottomSheetControl;

namespace CalvaNor.Views.ManageSubscription;

public partial class ManageSubscriptionPage : ContentPage
{
    private ManageSubscriptionViewModel _ManageSubscriptionViewModel;

	public ManageSubscriptionPage()
	{
        InitializeComponent();
        _ManageSubscriptionViewModel = IPlatformApplication.Current.Services.GetRequiredService<ManageSubscriptionViewModel>();
        BindingContext = _ManageSubscriptionViewModel;

        // The sheet stays hidden until an open message arrives.
        Sheet.IsVisible = false;

        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
        {
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();

            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Sheet.OpenSheet();

            }

        });

        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
        {
            await Sheet.CloseSheet();

            // The sheet is hidden only after the awaited close, so it stays visible while it
            // closes.
            Sheet.IsVisible = false;
        });

    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        
        // Runs on every appearance, so the scheduled date is reloaded each time the page is shown
        // again.
        await _ManageSubscriptionViewModel.GetScheduledDate();
    }
}
