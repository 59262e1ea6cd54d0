/*
 * Backs a shop screen that loads a supplement catalogue, its categories and a customer's remaining
 * recommendations from the server, then lets the user filter, search, add items and open a product
 * page. GetAllSupplements fills two separate collections: AllSupplementsListUnfiltered stays as
 * the master copy, and AllSupplementsList is what is shown. Category taps and search replace
 * AllSupplementsList with subsets of the master. Filtering needs GetAllCatagoryList and the master
 * list loaded first, or its command throws and the catch returns silently. Boolean flags pick the
 * visible panel, and messenger messages open or close a bottom sheet.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Net;
using System.Text.Json;
using CalvaNor.ApiManager;
using CalvaNor.Helpers;
using CalvaNor.Models;
using CalvaNor.ViewModels;
using CalvaNor.ViewModels.Account;

using CalvaNor.ViewModels.MyPack;
using CalvaNor.Views.MyPack;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using CommunityToolkit.Mvvm.Messaging;
using CalvaNor.Models.MyPack;
using CalvaNor.Models.Misc;
using CalvaNor.Models.ShopAll;

namespace CalvaNor.ViewModels.ShopAll
{
    public partial class ShopAllViewModel : BaseViewModel
    {
        /// <summary>
        /// Injected in the constructor; every server call in this class goes through it.
        /// </summary>
        IApiManager _ApiManager;
        /// <summary>
        /// Holds the result of the last non-empty search; only Search writes it, and a match puts
        /// this same instance on screen.
        /// </summary>
        private ObservableCollection<Supplement>? AllSupplementsListFiltered;

        [ObservableProperty]
        bool noResultsView;

        [ObservableProperty]
        bool showShopAllView = true;

        [ObservableProperty]
        bool showAlsoRecommendedView;

        /// <summary>
        /// The list on screen; filtering and search replace it with a new or existing collection
        /// rather than editing it in place.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<Supplement> allSupplementsList;

        /// <summary>
        /// Master copy from the last successful catalogue load; category filtering and search
        /// always start from it, so narrowing never compounds.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<Supplement> allSupplementsListUnfiltered;

        /// <summary>
        /// Set only by GetRemainingRecommendations when the server answers OK but with Success
        /// false.
        /// </summary>
        [ObservableProperty]
        bool noResultsViewRR;

        [ObservableProperty]
        ObservableCollection<ProtocolModel> remainingProtocolsList;

        /// <summary>
        /// Filled by ExecuteShowCategoriesPopup; while it is still null, the loop in
        /// FilterItemTapped throws and the catch returns silently.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<Category> getAllCatagoryList;

        [ObservableProperty]
        bool showFullAlsoRecommendedView;

        [ObservableProperty]
        bool showFullShopAllView;

        /// <summary>
        /// Starts as "All" and is reset to it by the Shop All button; a category tap sets it to
        /// that category's name whether or not any products match.
        /// </summary>
        [ObservableProperty]
        string catagoryName = "All";

        [ObservableProperty]
        bool buttonSelectedValue;

        [ObservableProperty]
        bool productCategory;

        [ObservableProperty]
        bool showSuccessPopup;

        [ObservableProperty]
        bool showFilterPopup;

        [ObservableProperty]
        bool taxMessage;

        [ObservableProperty]
        string successMessage;

        [ObservableProperty]
        string subTotalText;
        /// <summary>
        /// Plain auto-property guarding AddProductClicked and ProductImageTapped together, so an
        /// add in progress also blocks opening a product page and the other way round; this
        /// declaration raises no change notification.
        /// </summary>
        public bool IsBusy { get; set; }

        /// <summary>
        /// Only stores the API manager and sets view state; no data is loaded here, so a caller
        /// must invoke the internal load methods.
        /// </summary>
        public ShopAllViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;
            ShowFullShopAllView = true;
            SetHeader();


        }


        /// <summary>
        /// Sets header properties inherited from the base view model; any exception is only written
        /// to the console.
        /// </summary>
        void SetHeader()
        {
            try
            {
                ShowBackButton = true;
                BackLogoSource = "back";
                IsHeaderTextVisible = true;
                HeaderBgColor = Colors.Transparent;
                HeaderTextColor = Colors.Black;
                HeaderText = "Shop";
            }
            catch (Exception er)
            {
                Console.WriteLine(er);
            }
        }
        /// <summary>
        /// Builds the filter category list. Example: if the server returns three categories, the
        /// list becomes "Shop All" at index 0, "Also recommended" at index 1 and the three after
        /// it, five items; when ChannelId is "66" or "230" the recommended entry is skipped and
        /// there are four.
        /// </summary>
        internal async Task ExecuteShowCategoriesPopup()
        {
            try
            {               
                var apiRequest = Config.GetBaseUrl() + "getcategories";
                SupplementCategoriesResponseModel apiResponse = await _ApiManager.GetApiAsync<SupplementCategoriesResponseModel>(apiRequest, false);

                // apiResponse is dereferenced for StatusCode before the null check, so a null
                // response goes to the catch, which shows the sync alert. The else branch covers
                // only a non-OK status. When the status is OK but Success is false, the category
                // list is left unchanged and no message is shown.
                if (apiResponse.StatusCode == HttpStatusCode.OK && apiResponse != null)
                {                   
                    if (apiResponse.Success)
                    {
                        GetAllCatagoryList = new ObservableCollection<Category>(apiResponse.Categories);
                        // Shop All starts with the selected style, matching the unfiltered list
                        // shown after load; FilterItemTapped later moves the style.
                        GetAllCatagoryList.Insert(0, new Category { CategoryName = "Shop All", ImagePath = string.Empty, ButtonStyle = (Style)Application.Current.Resources["SelectedButton"] });

                        // Read with an empty default, so a missing preference matches neither
                        // excluded value and keeps the Also recommended entry.
                        string channelId = Preferences.Default.Get<string>("ChannelId", string.Empty);                       
                        if (channelId != "66" && channelId != "230")
                        {
                            GetAllCatagoryList.Insert(1, new Category { CategoryName = "Also recommended", ImagePath = string.Empty });
                        }
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", apiResponse.Status, "OK");
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }
        /// <summary>
        /// Loads the catalogue for the stored customer id. With an OK status but Success false,
        /// nothing on screen changes and no message is shown.
        /// </summary>
        internal async Task GetAllSupplements()
        {
            try
            {
                // Checked only before the request starts; a connection lost during the request
                // ends in the catch.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {

                    string custId = Preferences.Default.Get<string>("CustomerID", string.Empty);
                    var apiRequest = Config.GetBaseUrl() + "getallsupplements?c_id=" + custId;
                    AllSupplementsResponse apiResponse = await _ApiManager.GetApiAsync<AllSupplementsResponse>(apiRequest, false);
                    if (apiResponse.StatusCode == HttpStatusCode.OK)
                    {
                        if (apiResponse.Success)
                        {
                            NoResultsView = false;
                            ShowShopAllView = true;
                            ShowAlsoRecommendedView = false;

                            // A null Supplements list makes the ObservableCollection constructor
                            // throw, which lands in the catch and shows the sync alert.
                            AllSupplementsList = new ObservableCollection<Supplement>(apiResponse.Supplements!);
                            // A second, separate collection, so replacing AllSupplementsList later
                            // leaves this master copy intact.
                            AllSupplementsListUnfiltered = new ObservableCollection<Supplement> (AllSupplementsList);
                        }
                    }
                    else
                    {
                        NoResultsView = true;
                        ShowShopAllView = false;
                        ShowAlsoRecommendedView = false;
                        await Application.Current.MainPage.DisplayAlert("", apiResponse.Status, "OK");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception) 
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        /// <summary>
        /// Loads protocols the customer has not yet taken. Unlike the other loads, any exception
        /// here is swallowed with no alert, so a failure leaves the previous state visible.
        /// </summary>
        internal async Task GetRemainingRecommendations()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    string custId = Preferences.Default.Get<string>("CustomerID", string.Empty);
                    var apiRequest = Config.GetBaseUrl() + "remainingrecommendations?c_id=" + custId;
                    RemainingRecommendationsResponseModel apiResponse = await _ApiManager.GetApiAsync<RemainingRecommendationsResponseModel>(apiRequest, false);
                    if (apiResponse.StatusCode == HttpStatusCode.OK)
                    {
                        if (apiResponse.Success)
                        {
                            NoResultsViewRR = false;
                            NoResultsView = false;
                            ShowShopAllView = false;
                            ShowAlsoRecommendedView = true;
                            RemainingProtocolsList = new ObservableCollection<ProtocolModel>(apiResponse.Protocols);
                        }
                        else
                        {
                            // An unsuccessful answer hides every panel and shows only the
                            // recommendations empty state.
                            NoResultsViewRR = true;
                            NoResultsView = false;
                            ShowShopAllView = false;
                            ShowAlsoRecommendedView = false;
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", apiResponse.Status, "OK");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles a category tap. Every category button first gets the unselected style and only
        /// the tapped one gets the selected style at the end, so on a normal finish exactly one
        /// stays highlighted.
        /// </summary>
        [RelayCommand]
        private void FilterItemTapped(object x)
        {
            try
            {
                foreach (var listCategory in GetAllCatagoryList)
                {                                       
                    listCategory.ButtonStyle = (Style)Application.Current.Resources["UnSelectedButton"];
                }
                // A non-Category argument throws here after the styles are already cleared, and
                // the catch returns without restoring them or closing the sheet.
                var filterItem = (Category)x;

                if (filterItem.CategoryName.Equals("Shop All"))
                {
                    CatagoryName = "All";
                    // Shows the master collection instance itself rather than a copy.
                    AllSupplementsList = AllSupplementsListUnfiltered;
                    NoResultsView = false;
                    ShowShopAllView = true;
                    ShowAlsoRecommendedView = false;
                    ShowFullShopAllView = true;
                    ShowFullAlsoRecommendedView = false;
                    ButtonSelectedValue = false;
                    ProductCategory = true;
                    ShowShopAllView = true;
                    ShowAlsoRecommendedView = false;
                }
                else if (filterItem.CategoryName.Equals("Also recommended"))
                {
                    // Switches to the recommendations panel; AllSupplementsList and CatagoryName
                    // keep their last values.
                    ShowFullShopAllView = false;
                    ShowFullAlsoRecommendedView = true;
                    ButtonSelectedValue = true;
                    ProductCategory = false;
                    NoResultsView = false;
                    ShowShopAllView = false;
                    ShowAlsoRecommendedView = true;
                }
                else
                {
                    ShowFullShopAllView = true;
                    ShowFullAlsoRecommendedView = false;
                    ButtonSelectedValue = false;
                    ProductCategory = true;
                    ShowShopAllView = true;
                    ShowAlsoRecommendedView = false;
                    // Exact, case-sensitive match against each product's category names. The query
                    // is deferred: Count() runs it once and the collection constructor runs it
                    // again.
                    var FilteredProducts = AllSupplementsListUnfiltered.Where(w => w.Categories.Any(r => r.Equals(filterItem.CategoryName)));
                    if (FilteredProducts.Count() > 0)
                    {
                        CatagoryName = filterItem.CategoryName;
                        NoResultsView = false;
                        ShowShopAllView = true;
                        ShowAlsoRecommendedView = false;
                        AllSupplementsList = new ObservableCollection<Supplement>(FilteredProducts);
                    }
                    else
                    {
                        // The category name is still set when nothing matches, alongside the empty
                        // state.
                        CatagoryName = filterItem.CategoryName;
                        NoResultsView = true;
                        ShowShopAllView = false;
                        ShowAlsoRecommendedView = false;
                    }
                }
                filterItem.ButtonStyle = (Style)Application.Current.Resources["SelectedButton"];
                // Reached only when no exception occurred, so the sheet closes after a completed
                // selection.
                CloseFilter();
            }
            catch (Exception) 
            {
            }
        }
        
        /// <summary>
        /// Whichever recipient is registered for the message closes the sheet; this view model
        /// keeps no reference to it.
        /// </summary>
        [RelayCommand]
        private void CloseFilter()
        {
            WeakReferenceMessenger.Default.Send<CloseBottomSheetMessage>(new CloseBottomSheetMessage());
        }
        
        /// <summary>
        /// Switches the shared bottom sheet to its filter content before asking it to open, the
        /// reverse of what AddProductClicked sets.
        /// </summary>
        [RelayCommand]
        private void OpenFilter(object obj)
        {
            ShowSuccessPopup = false;
            ShowFilterPopup = true;
            WeakReferenceMessenger.Default.Send<OpenBottomSheetMessage>(new OpenBottomSheetMessage());
           
        }
        
        /// <summary>
        /// Adds one supplement for the stored customer id. The item's own ShowLoader spins while
        /// the request runs, and a second tap on any item returns at once while IsBusy is set.
        /// </summary>
        [RelayCommand]
        private async Task AddProductClicked(object obj)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            var data= (Supplement)obj;
            data.ShowLoader = true;
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    string custId = Preferences.Default.Get<string>("CustomerID", string.Empty);
                    AddRemoveProtocolSuppRequest apiParameter = new AddRemoveProtocolSuppRequest()
                    {
                        Cid = custId,
                        NdcCode = data.UniqueId,
                    };

                    AddRemoveProtocolSuppResponse apiResponse = null;

                    var apiRequest = Config.GetBaseUrl() + "addsupplement";                            
                    // If this call throws, the catch shows the sync alert, no sheet opens, and the
                    // code below still clears the loader and IsBusy.
                    apiResponse = await _ApiManager.PostApiAsync<AddRemoveProtocolSuppRequest, AddRemoveProtocolSuppResponse>(apiParameter, apiRequest);

                    if (apiResponse.StatusCode == HttpStatusCode.OK)
                    {
                        if (apiResponse.Success && apiResponse != null)
                        {                            
                            // Changes only this item's status; the catalogue is not reloaded.
                            data.ProductStatus = "Added";
                            TaxMessage = true;
                            SuccessMessage = apiResponse.ResponseMessage;
                            // On success the subtitle is the order value message; on an
                            // unsuccessful answer it is SubMessage instead.
                            SubTotalText = apiResponse.DisplayOrderValueMessage;
                            
                            WeakReferenceMessenger.Default.Send<OpenBottomSheetMessage>(new OpenBottomSheetMessage());

                        }
                        else
                        {
                            TaxMessage = false;
                            SuccessMessage = apiResponse.ResponseMessage;
                            SubTotalText = apiResponse.SubMessage;
                            
                            WeakReferenceMessenger.Default.Send<OpenBottomSheetMessage>(new OpenBottomSheetMessage());
                        }
                    }
                    else
                    {
                        // TaxMessage and SubTotalText are reset, so the sheet shows no values left
                        // over from an earlier add.
                        TaxMessage = false;
                        SubTotalText = string.Empty;
                        SuccessMessage = apiResponse.Status;                        
                        WeakReferenceMessenger.Default.Send<OpenBottomSheetMessage>(new OpenBottomSheetMessage());
                    }
                    // Runs after each of the three server outcomes, so the sheet opened above
                    // shows the add result rather than the filter.
                    ShowSuccessPopup = true;
                    ShowFilterPopup = false;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
            // Both lines run after success, failure or a caught exception, so the item loader
            // and the busy flag are always released, except when the cast above throws.
            data.ShowLoader = false;
            IsBusy = false;
        }
        
        /// <summary>
        /// Filters by product name as the user types. Both sides are lowercased, so typing "MAG"
        /// matches "Magnesium". Matching always starts from the master list, so a search replaces
        /// any active category filter.
        /// </summary>
        [RelayCommand]
        private void Search(object obj)
        {
            try
            {                
                // An argument of any other type throws here and is swallowed, leaving the list as
                // it was.
                var item = (Microsoft.Maui.Controls.TextChangedEventArgs)obj;
                if (string.IsNullOrEmpty(item.NewTextValue))
                {                   
                    // Clearing the search box assigns the same collection instance as the
                    // unfiltered list, and shows it in place of a "no results" state from the last
                    // keystroke.
                    AllSupplementsList = AllSupplementsListUnfiltered;
                    NoResultsView = false;
                    ShowShopAllView = true;
                }
                else
                {                    
                    // A product with a null name makes ToLower throw here, and the catch leaves
                    // the previous list on screen.
                    AllSupplementsListFiltered = new ObservableCollection<Supplement> (AllSupplementsListUnfiltered.Where(x => x.ProductName.ToLower().Contains((item.NewTextValue.ToLower()))));
                    if (AllSupplementsListFiltered.Count > 0)
                    {
                        NoResultsView = false;
                        ShowFullShopAllView = true;
                        ShowFullAlsoRecommendedView = false;
                        ButtonSelectedValue = false;
                        ProductCategory = true;
                        ShowShopAllView = true;
                        ShowAlsoRecommendedView = false;
                        AllSupplementsList = AllSupplementsListFiltered;
                    }
                    else
                    {
                        // Search never changes CatagoryName, so it keeps its last value in this
                        // empty state.
                        NoResultsView = true;
                        ShowShopAllView = false;
                        ShowAlsoRecommendedView = false;
                    }
                }
            }
            catch (Exception) 
            {
            }
        }
        
        /// <summary>
        /// Opens the product page, passing the id, the name and a flag that enables its add button
        /// as navigation parameters. IsBusy is cleared only after GoToAsync completes, so repeat
        /// taps during the transition are ignored.
        /// </summary>
        [RelayCommand]
        private async Task ProductImageTapped(object obj)
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                var data = (Supplement)obj;              
                await Shell.Current.GoToAsync("ProductDisplayPage", true, new Dictionary<string, object>
                {
                    { "UniqueId",  data.UniqueId },
                    { "PillName", data.ProductName},
                    { "ShowAddBtn", true }
                 });
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Outside the try, so the flag is released even when the cast or the navigation
            // throws.
            IsBusy = false;
        }
    }
}
