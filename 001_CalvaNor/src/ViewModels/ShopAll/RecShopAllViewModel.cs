using CalvaNor.ApiManager;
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
    string UserSelection;

    [ObservableProperty]
    ObservableCollection<Product> allProducts;

    [ObservableProperty]
    Color topSellingUnderline;

    [ObservableProperty]
    Color allSellingUnderline;

    [ObservableProperty]
    bool noResultsView;

    public RecShopAllViewModel(IApiManager apiManager)
    {
        _ApiManager = apiManager;
        UserSelection = "AllSupplements";
    }

    internal async Task GetTopOrAllSupplements()
    {
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
            return;
        }

        try
        {
            // Locale is split on "-" and the last part is taken as the country code, so "en-US"
            // gives "US"; a locale with no dash sends the whole string.
            var s2 = IPlatformApplication.Current.Services.GetRequiredService<ILocaleService>().GetDeviceLocale().Split("-");
            // Missing customer ID or promo code is sent as an empty query value rather than
            // omitted.
            string url = Config.GetBaseUrl() + $"getallshoppingcartsupplements?c_id={Preferences.Default.Get("CustomerID", string.Empty)}&countrycode={s2.LastOrDefault()}&coupon={Preferences.Default.Get("AppPromocode", string.Empty)}";
            var response = await _ApiManager.GetApiAsync<ShoppingSupplementResponseModel>(url, false);

            // Unfiltered list keeps the full catalogue so switching tabs never needs another
            // request.
            _AllProductsUnFiltered = new ObservableCollection<Product>(response.Data.Products);
            // Best sellers are shown first, then replaced by the full list when the selection is
            // all supplements, which it always is from construction.
            AllProducts = new ObservableCollection<Product>(_AllProductsUnFiltered.Where(x => x.BestSeller == true));
            if (UserSelection.Equals("AllSupplements"))
            {
                ExecuteShowAllSupplementsClicked();
            }
        }
        catch (Exception)
        {
        }
    }

    void ExecuteShowAllSupplementsClicked()
    {
        // Assigns the same instance, so the displayed list and the unfiltered copy are one
        // collection.
        AllProducts = _AllProductsUnFiltered;
        TopSellingUnderline = Colors.Transparent;
        AllSellingUnderline = (Color)Application.Current.Resources["HyperLinkBlue"];
    }
}
