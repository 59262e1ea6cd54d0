/*
 * Loads one supplement's details from the server into bindable properties for a product page and
 * lets the user add that product with a POST, reporting the outcome in a bottom sheet opened by a
 * message. GetSupplementData has to run first, because it stores the product id that
 * AddProductClicked later sends. AddProductClicked fills SuccessMessage, SubTotalText and
 * TaxMessage before it sends OpenBottomSheetMessage, so the sheet finds the values already set.
 * OpenFilter and CloseFilter close that sheet with a message, and OpenFilter also navigates back.
 * Server errors and thrown exceptions are shown as alerts rather than passed to the caller.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CalvaNor.ApiManager;
using CalvaNor.Models;
using CalvaNor.Models.MyPack;
using System.Net;

namespace CalvaNor.ViewModels.MyPack
{
    public partial class ProductDisplayViewModel: BaseViewModel
    {
        /// <summary>
        /// Each [ObservableProperty] field gets a generated property with a capitalised name
        /// (keyBenefit1 becomes KeyBenefit1) that raises change notifications, so the code assigns
        /// the properties, not the fields, to keep bindings updated.
        /// </summary>
        [ObservableProperty]
        private string keyBenefit1;
        [ObservableProperty]
        private string keyBenefit2;
        [ObservableProperty]
        private string keyBenefit3;
        [ObservableProperty]
        private string heroQuote;
        [ObservableProperty]
        private string heroImage;
        [ObservableProperty]
        private string pillImage;
        [ObservableProperty]
        private string productPrice;
        [ObservableProperty]
        private string productName;
        [ObservableProperty]
        private string isRightForYou1;
        [ObservableProperty]
        private string isRightForYou2;
        [ObservableProperty]
        private string isRightForYou3;
        [ObservableProperty]
        private string isRightForYouInfo1;
        [ObservableProperty]
        private string isRightForYouInfo2;
        [ObservableProperty]
        private string isRightForYouInfo3;
        [ObservableProperty]
        private string dni1;
        [ObservableProperty]
        private string dni2;
        [ObservableProperty]
        private string dni3;
        [ObservableProperty]
        private string dniHeader1;
        [ObservableProperty]
        private string dniHeader2;
        [ObservableProperty]
        private string dniHeader3;
        [ObservableProperty]
        private string howItWorks;
        [ObservableProperty]
        private string whenToTakeIt;
        [ObservableProperty]
        private string researchSays;
        [ObservableProperty]
        private string howToTakeIt;
        [ObservableProperty]
        private string supplementFactsImage;
        [ObservableProperty]
        private string pillGraphImg;
        /// <summary>
        /// Set from the showAddBtn argument of GetSupplementData, never from the server response.
        /// </summary>
        [ObservableProperty]
        private bool addToCartButton;
        /// <summary>
        /// True only after an add that returned OK with Success true; both failure paths set it to
        /// false.
        /// </summary>
        [ObservableProperty]
        private bool taxMessage;
        [ObservableProperty]
        private string successMessage;
        [ObservableProperty]
        private string subTotalText;
        /// <summary>
        /// Holds the uniqueId passed to GetSupplementData and is sent as NdcCode by
        /// AddProductClicked, so it stays null until GetSupplementData has run.
        /// </summary>
        [ObservableProperty]
        private string productUniqueId;

        private IApiManager _ApiManager;

        /// <summary>
        /// A plain property with no change notification; its only job here is to stop
        /// AddProductClicked from running twice at once.
        /// </summary>
        public bool IsBusy { get; set; }


        public ProductDisplayViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;
        }

        /// <summary>
        /// Sets the header state inherited from the base class: back button on, menu and right nav
        /// hidden, transparent background, and black title text equal to pillName.
        /// </summary>
        private void SetHeader(string pillName)
        {
            ShowDummyBackButton = false;
            ShowBackButton = true;
            ShowMenuButton = false;
            BackLogoSource = "back";
            HeaderBgColor = Colors.Transparent;
            HeaderTextColor = Colors.Black;
            HeaderText = pillName;
            IsHeaderTextVisible = true;
            ShowRightNavMenu = false;

        }
        /// <summary>
        /// The header, id and button flag are set before the connectivity check, so they apply even
        /// when offline or when the request fails. The content fields are copied only when the
        /// status is OK and Success is true; otherwise they keep their earlier values.
        /// </summary>
        public async Task GetSupplementData(string uniqueId, string pillName, bool showAddBtn)
        {
            try
            {
                SetHeader(pillName);
                ProductUniqueId = uniqueId;
                AddToCartButton = showAddBtn;
                // Without internet access the method returns with no alert and no request.
                if (Microsoft.Maui.Networking.Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    // uniqueId is appended to the query string as it is.
                    string url = Config.GetBaseUrl() + "supplement?ndckey=" + uniqueId;
                    var response = await _ApiManager.GetApiAsync<KCDetailsModel>(url, false);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        if (response.Success == true)
                        {
                            this.KeyBenefit1 = response.Data.KeyBenefit1;
                            this.KeyBenefit2 = response.Data.KeyBenefit2;
                            this.KeyBenefit3 = response.Data.KeyBenefit3;
                            this.HeroQuote = response.Data.HeroQuote;
                            this.HeroImage = response.Data.HeroImage;
                            this.PillImage = response.Data.PillImage;
                            this.ProductPrice = response.Data.Price;
                            this.ProductName = response.Data.Name;
                            this.IsRightForYou1 = response.Data.IsRightForYou1;
                            this.IsRightForYou2 = response.Data.IsRightForYou2;
                            this.IsRightForYou3 = response.Data.IsRightForYou3;
                            this.IsRightForYouInfo1 = response.Data.IsRightForYouInfo1;
                            this.IsRightForYouInfo2 = response.Data.IsRightForYouInfo2;
                            this.IsRightForYouInfo3 = response.Data.IsRightForYouInfo3;
                            this.Dni1 = response.Data.Dni1;
                            this.Dni2 = response.Data.Dni2;
                            this.Dni3 = response.Data.Dni3;
                            this.DniHeader1 = response.Data.DniHeader1;
                            this.DniHeader2 = response.Data.DniHeader2;
                            this.DniHeader3 = response.Data.DniHeader3;
                            this.HowItWorks = response.Data.HowItWorks;
                            this.WhenToTakeIt = response.Data.WhenToTakeIt;
                            this.ResearchSays = response.Data.ResearchSays;
                            this.HowToTakeIt = response.Data.HowToTakeIt;
                            this.SupplementFactsImage = response.Data.SupplementFactsImage;
                            this.PillGraphImg = response.Data.PillGraphImg;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the request or from reading response.Data lands here.
                // Properties assigned before the failure keep their new values.
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        /// <summary>
        /// The generator exposes this method as AddProductClickedCommand for binding.
        /// </summary>
        [RelayCommand]
        private async Task AddProductClicked(object obj)
        {
            // The check and the assignment run before the first await, so a second tap during a
            // request returns at once.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                if (Microsoft.Maui.Networking.Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    // If no customer id was ever stored, the empty string is sent as Cid.
                    var CID = Preferences.Default.Get("CustomerID",string.Empty);

                    AddRemoveProtocolSuppRequest AddRemoveProtocolSuppRequest = new AddRemoveProtocolSuppRequest()
                    {
                        Cid = CID,
                        NdcCode = ProductUniqueId
                    };
                    AddRemoveProtocolSuppResponse response = null;

                    string endpoint = Config.GetBaseUrl() + "addsupplement";

                    // The request pairs the stored customer id with the product id that
                    // GetSupplementData saved.
                    response = await _ApiManager.PostApiAsync<AddRemoveProtocolSuppRequest, AddRemoveProtocolSuppResponse>(AddRemoveProtocolSuppRequest, endpoint);

                    // On a non-OK status TaxMessage and SubTotalText are reset, so no values from
                    // the previous attempt stay.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Response is dereferenced for StatusCode above, so a null response
                        // reaches the catch, which shows the sync alert instead of the sheet.
                        if (response.Success == true && response is not null)
                        {
                                // On success the sheet shows DisplayOrderValueMessage as the
                                // subtotal line.
                                TaxMessage = true;
                                SuccessMessage = response.ResponseMessage;
                                SubTotalText = response.DisplayOrderValueMessage;
                            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                        }
                        else
                        {
                                // With OK status but Success not true, the sheet still opens, and
                                // SubMessage replaces the order value text.
                                TaxMessage = false;
                                SuccessMessage = response.ResponseMessage;
                                SubTotalText = response.SubMessage;
                            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                        }
                    }
                    else
                    {
                            // On a non-OK status the sheet shows response.Status as its message.
                            TaxMessage = false;
                            SubTotalText = string.Empty;
                            SuccessMessage = response.Status;
                            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                    }
                }
                else
                {
                    // Unlike GetSupplementData, this path tells the user when there is no network.
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
            // Runs after both the try and the catch, so the guard is released after an alert as
            // well.
            IsBusy = false;
        }

        /// <summary>
        /// Closes the sheet first, then awaits two ".." navigations in order, popping two pages off
        /// the Shell stack.
        /// </summary>
        [RelayCommand]
        private async Task OpenFilter()
        {
            WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
            await Shell.Current.GoToAsync("..");
            await Shell.Current.GoToAsync("..");
        }

        [RelayCommand]
        private void CloseFilter()
        {
            // Only closes the sheet; the user stays on this page.
            WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
        }
    }
}
