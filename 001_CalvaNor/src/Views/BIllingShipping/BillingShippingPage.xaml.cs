/*
 * Shows a page whose bottom sheet opens and closes in response to messenger messages. On each
 * appearance, it passes the query-supplied selection to the view model and then runs four loads at
 * once.
 */
using CommunityToolkit.Mvvm.Messaging;
using CalvaNor.Models;
using CalvaNor.ViewModels.BillingShipping;

namespace CalvaNor.Views.BIllingShipping;


[QueryProperty(nameof(PageSelection), nameof(PageSelection))]
public partial class BillingShippingPage : ContentPage
{
    private BillingShippingViewModel _BillingShippingViewModel;
    public string PageSelection { get; set; }
    public BillingShippingPage()
    {
        InitializeComponent();
        // The view model comes from the app's service container, not from the constructor.
        _BillingShippingViewModel = IPlatformApplication.Current.Services.GetRequiredService<BillingShippingViewModel>();
        this.BindingContext = _BillingShippingViewModel;
        Sheet.IsVisible = false;
        // The messenger holds this page weakly as recipient, so the registration does not keep the
        // page alive.
        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
        {
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();
            // On Android the sheet is opened a second time after the first open completes.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Sheet.OpenSheet();
            }
        });
        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
        {
            await Sheet.CloseSheet();
            // The sheet is hidden only after the close call finishes.
            Sheet.IsVisible = false;
        });
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The selection is set before any of the loads start.
        _BillingShippingViewModel.SetPageSelection(PageSelection);
        var GetBillShipDetails = _BillingShippingViewModel.GetPayBillShipDetails();
        var GetCountriesData = _BillingShippingViewModel.GetCountriesData();
        var GetContactInfo = _BillingShippingViewModel.GetContactInfo();
        var CheckProfile = _BillingShippingViewModel.CheckUserProfileInPersona();
        // All four tasks are already running, so they overlap. If one fails, the wait still lasts
        // until all four finish.
        await Task.WhenAll(GetBillShipDetails,GetCountriesData,GetContactInfo,CheckProfile);
    }
}
