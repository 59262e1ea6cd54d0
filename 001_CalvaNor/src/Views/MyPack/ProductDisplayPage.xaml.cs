/*
 * Shows supplement details for an item reached by Shell navigation and hosts a bottom sheet that
 * opens and closes on messages. Query parameters fill UniqueId, PillName and ShowAddBtn, and the
 * view model loads data with them after navigation.
 */
using CommunityToolkit.Mvvm.Messaging;
using CalvaNor.Models;
using CalvaNor.ViewModels.MyPack;

namespace CalvaNor.Views.MyPack;

[QueryProperty(nameof(UniqueId), "UniqueId")]
[QueryProperty(nameof(PillName), "PillName")]
[QueryProperty(nameof(ShowAddBtn), "ShowAddBtn")]
public partial class ProductDisplayPage : ContentPage
{
    private ProductDisplayViewModel _ProductDisplayViewModel;

	public string UniqueId {get;set;}
	public string PillName {get;set;}
	public bool ShowAddBtn {get;set;}

    public ProductDisplayPage(ProductDisplayViewModel productDisplayViewModel)
	{		
        InitializeComponent();
		_ProductDisplayViewModel = productDisplayViewModel;
        BindingContext = _ProductDisplayViewModel; 
        // The sheet stays hidden until an open message arrives.
        Sheet.IsVisible = false;

        // The page is the recipient, and the weak reference lets it be collected without
        // unregistering.
        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
        {
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();

            //On Android the sheet needs a second open call before the menu options show.
            if(DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Sheet.OpenSheet();
            }
        });

        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
        {
            await Sheet.CloseSheet();
            // The sheet is hidden only after the awaited close finishes, so it doesn't vanish
            // mid-close.
            Sheet.IsVisible = false;
        });
    }

    protected override async void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);

        // With an empty or missing id, nothing is loaded.
        if(!string.IsNullOrEmpty(UniqueId))
        {
            await _ProductDisplayViewModel.GetSupplementData(UniqueId, PillName, ShowAddBtn);
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        
    }
}
