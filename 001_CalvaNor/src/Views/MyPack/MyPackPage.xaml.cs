/*
 * The page gets its view model from the app's service container and binds to it, and it shows or
 * hides a bottom sheet when open or close messages arrive through the weak-reference messenger.
 * Each time the page appears it loads standing-order data and then order data, awaiting each in
 * turn.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using CalvaNor.Models;
using CalvaNor.ViewModels.MyPack;
using CalvaNor.Views.ViewComponents.BottomSheetControl;

namespace CalvaNor.Views.MyPack;
public partial class MyPackPage : ContentPage
{
    private MyPackViewModel _MyPackViewModel;
    public MyPackPage()
    {
        InitializeComponent();
        _MyPackViewModel = IPlatformApplication.Current.Services.GetRequiredService<MyPackViewModel>();
        BindingContext = _MyPackViewModel;
        Sheet.IsVisible = false;

        #region Register Messages
        // The sheet is made visible before OpenSheet is awaited, and on Android OpenSheet is
        // awaited a second time after the first call completes.
        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
        {
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Sheet.OpenSheet();
            }
        });

        // The sheet is hidden only after CloseSheet completes, so it stays visible while it
        // closes.
        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
        {
            await Sheet.CloseSheet();
            Sheet.IsVisible = false;
        });
        #endregion
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The standing order loads first: the order status of a cancelled subscription names the
        // customer, whose first name comes with the standing order.
        await _MyPackViewModel.GetStandingOrderData();
        await _MyPackViewModel.GetOrderData();
    }
}
