using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using CalvaNor.Models;
using CalvaNor.ViewModels.ShopAll;

namespace CalvaNor.Views.ShopAll;

public partial class RecShopAllPage : ContentPage
{
	private RecShopAllViewModel _RecShopAllViewModel;
	public RecShopAllPage()
	{
		InitializeComponent();

        _RecShopAllViewModel = IPlatformApplication.Current.Services.GetRequiredService<RecShopAllViewModel>();
		this.BindingContext = _RecShopAllViewModel;

        // Hidden until an open message arrives; the open handler shows it before animating, the
        // close handler hides it after closing.
        Sheet.IsVisible = false;
        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
        {
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // On Android the sheet is opened a second time after the first call completes;
                // removing this changes how the panel opens on that platform.
                await Sheet.OpenSheet();
            }
        });

        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
        {
            await Sheet.CloseSheet();
            Sheet.IsVisible = false;
        });


    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Supplements reload on every appearance, not only on construction.
        await _RecShopAllViewModel.GetTopOrAllSupplements();
    }
}
