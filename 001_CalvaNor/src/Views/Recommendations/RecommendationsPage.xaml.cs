/*
 * Shows recommendations bound to a view model from the app's service container, and opens or
 * closes a bottom sheet when messages arrive through the weak-reference messenger. On each
 * appearance, a skeleton placeholder covers the standing-order check and the recommendations load.
 */
using CalvaNor.Models;
using CalvaNor.ViewModels.Recommendations;
using Microsoft.Maui.Devices;
using Microsoft.Extensions.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;

namespace CalvaNor.Views.Recommendations;

public partial class RecommendationsPage : ContentPage
{
    RecommendationsViewModel _RecommendationsViewModel;

    public RecommendationsPage()
    {
        InitializeComponent();
        _RecommendationsViewModel = IPlatformApplication.Current.Services.GetRequiredService<RecommendationsViewModel>();
        BindingContext = _RecommendationsViewModel;

        // The sheet stays hidden until an open message arrives, and closing hides it only after
        // the close finishes.
        Sheet.IsVisible = false;

        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
        {
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();

            // On Android the open call is awaited a second time after the first completes.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Sheet.OpenSheet();
            }
        });

        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
        {
            await Sheet.CloseSheet();
            Sheet.IsVisible = false;
        });
    }

    protected async override void OnAppearing()
    {
        // The placeholder is shown before both awaits and is hidden only after both loads finish.
        ShowNextSkeletonView.IsVisible = true;

        base.OnAppearing();
        await _RecommendationsViewModel.CheckCustomerStandingOrder();

        await _RecommendationsViewModel.GetRecommendationsAsync();
        ShowNextSkeletonView.IsVisible = false;
    }

    private sealed partial class PageScope
    {
        internal sealed partial class ScopeItem
        {
            public ScopeItem()
            {
            }
        }
    }
}
