/*
 * Loads the customer's supplement catalogue from the server, keeps the full list and shows either
 * a filtered view or the whole list, and adds or removes single items in the cart.
 * GetTopOrAllSupplements has to run first, because it fills the unfiltered list that Search and
 * the all-supplements view read from. Search narrows that list by product name. The add and remove
 * commands post to the server and change the product's shown quantity when the call succeeds. They
 * then open a bottom sheet that shows the server's message, and CloseFilter sends the message that
 * closes it.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CalvaNor.ApiManager;
using CalvaNor.Models;
using CalvaNor.Models.MyPack;
using CalvaNor.Models.Recommendations;
using CalvaNor.Models.ShopAll;
using CalvaNor.Utility.Interfaces;

namespace CalvaNor.ViewModels.ShopAll;

public partial class RecShopAllViewModel : BaseViewModel
{
    IApiManager _ApiManager;
    ObservableCollection<Product> _AllProducts;
    ObservableCollection<Product> _AllProductsUnFiltered;
    ObservableCollection<Product> _AllSupplementsListFiltered;
    /// <summary>
    /// Chooses which list is shown after loading; the constructor starts it at "AllSupplements".
    /// </summary>
    string UserSelection;

    [ObservableProperty]
    ObservableCollection<Product> allProducts;

    [ObservableProperty]
    Color topSellingUnderline;

    [ObservableProperty]
    Color allSellingUnderline;

    [ObservableProperty]
    bool noResultsView;

    [ObservableProperty]
    string successMessage;

    public RecShopAllViewModel(IApiManager apiManager)
    {
        _ApiManager = apiManager;
        UserSelection = "AllSupplements";
    }

    internal async Task GetTopOrAllSupplements()
    {
        // Without internet access the user gets an alert and nothing is loaded, so the lists keep
        // whatever they held before.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
            return;
        }

        try
        {
            // A locale such as "en-US" splits into "en" and "US", and the last part, "US", becomes
            // the country code; a locale without a hyphen is passed whole.
            var localeParts = IPlatformApplication.Current.Services.GetRequiredService<ILocaleService>().GetDeviceLocale().Split("-");
            // Customer ID and promo code come from preferences and fall back to empty strings when
            // they were never stored.
            string url = Config.GetBaseUrl() + $"getallshoppingcartsupplements?c_id={Preferences.Default.Get("CustomerID", string.Empty)}&countrycode={localeParts.LastOrDefault()}&coupon={Preferences.Default.Get("AppPromocode", string.Empty)}";
            var response = await _ApiManager.GetApiAsync<ShoppingSupplementResponseModel>(url, false);

            // Any failure here, including a response without data, lands in the catch below and
            // shows the sync alert instead.
            _AllProductsUnFiltered = new ObservableCollection<Product>(response.Data.Products);
            // Best sellers are shown first; the check below can replace them with the full list.
            AllProducts = new ObservableCollection<Product>(_AllProductsUnFiltered.Where(x => x.BestSeller == true));
            if (UserSelection.Equals("AllSupplements"))
            {
                ExecuteShowAllSupplementsClicked();
            }
        }
        catch (Exception)
        {
            await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
        }
    }

    void ExecuteShowAllSupplementsClicked()
    {
        // The shown list becomes the same collection as the unfiltered one, not a copy, and the
        // underline colours mark the "all" tab as active.
        AllProducts = _AllProductsUnFiltered;
        TopSellingUnderline = Colors.Transparent;
        AllSellingUnderline = (Color)Application.Current.Resources["HyperLinkBlue"];
    }

    [RelayCommand]
    void Search(TextChangedEventArgs args)
    {
        // Matching is a case-insensitive substring test on the trimmed text, so "  vit " finds
        // "Vitamin D", and blank text matches every product.
        AllProducts = new ObservableCollection<Product>(_AllProductsUnFiltered.Where(x => x.ProductName.Contains(args.NewTextValue.Trim(), StringComparison.OrdinalIgnoreCase)));
        NoResultsView = AllProducts.Count == 0;
    }

    [RelayCommand]
    Task AddTapped(Product product) => ChangeQuantity(product, "addsupplement", 1);

    [RelayCommand]
    Task RemoveTapped(Product product) => ChangeQuantity(product, "removesupplement", -1);

    /// <summary>Adds or removes one of the product in the cart; the sheet shows the server's message.</summary>
    async Task ChangeQuantity(Product product, string endpoint, int change)
    {
        try
        {
            var request = new AddRemoveProtocolSuppRequest
            {
                Cid = Preferences.Default.Get("CustomerID", string.Empty),
                NdcCode = product.UniqueId,
                Quantity = 1
            };
            var response = await _ApiManager.PostApiAsync<AddRemoveProtocolSuppRequest, AddRemoveProtocolSuppResponse>(request, Config.GetBaseUrl() + endpoint);
            if (response.Success)
            {
                // The quantity is kept as text; it is parsed, changed by one and kept at zero or
                // more, so "2" plus one gives "3" and "0" minus one stays "0".
                product.AddedQuantity = Math.Max(0, Convert.ToInt32(product.AddedQuantity) + change).ToString();
            }
            // The server's message is shown whether or not the change succeeded.
            SuccessMessage = response.ResponseMessage;
            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
        }
        catch (Exception)
        {
        }
    }

    [RelayCommand]
    async Task ProductImageTapped(Product product)
    {
        // The product's ID and name, plus a flag to show the add button, are passed to the detail
        // page as navigation parameters.
        await Shell.Current.GoToAsync("ProductDisplayPage", true, new Dictionary<string, object>
        {
            ["UniqueId"] = product.UniqueId,
            ["PillName"] = product.ProductName,
            ["ShowAddBtn"] = true
        });
    }

    [RelayCommand]
    void CloseFilter()
    {
        WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
    }
}
