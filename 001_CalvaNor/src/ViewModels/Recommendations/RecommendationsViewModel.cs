/*
 * Backs a recommendations screen: it fetches recommended items and cart totals for the stored
 * customer, exposes them as bindable properties, and turns taps into cart API calls.
 * GetRecommendationsAsync is the central refresh. Each add or remove command that succeeds calls
 * it again so lists and prices match the server, then sets SuccessMessage and sends
 * OpenBottomSheetMessage so the view can show the result. The server answers in one of two shapes,
 * and IsNewLogic tells the view whether ListRecommededProducts (single pills) or
 * RecommendedProducts (grouped protocols) was filled. The customer id and applied promo code come
 * from Preferences, and CheckCustomerStandingOrder can relabel the next button, which stops Next
 * from navigating.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Graphics.Text;
using CalvaNor.ApiManager;
using CalvaNor.Models;
using CalvaNor.Models.AddRemoveProtocol;
using CalvaNor.Models.Misc;
using CalvaNor.Models.MyPack;
using CalvaNor.Models.Recommendations;

namespace CalvaNor.ViewModels.Recommendations
{
    public partial class RecommendationsViewModel : BaseViewModel
    {
        /// <summary>
        /// Gateway for every GET and POST here; callers read StatusCode, Success and Data off its
        /// typed responses.
        /// </summary>
        IApiManager _ApiManager;
        /// <summary>
        /// Read once in the constructor and used only in the two GET URLs. The POST commands read
        /// "CustomerID" from Preferences again at call time, so a later change to that preference
        /// reaches the posts but not the fetches.
        /// </summary>
        string CustomerId;
        /// <summary>
        /// Re-entry guard shared by the two pill commands and the image tap, so one of them running
        /// blocks the other two. A tap that arrives while it is set returns before touching it, and
        /// the running call clears it.
        /// </summary>
        bool IsBusy;


        /// <summary>
        /// Text for the bottom sheet. It is set just before OpenBottomSheetMessage is sent, so the
        /// sheet opens with the current message.
        /// </summary>
        [ObservableProperty]
        string successMessage;

        /// <summary>
        /// True while a fetch runs. It is cleared only when the server returns Success, so it stays
        /// true after a failure, an exception or a missing connection.
        /// </summary>
        [ObservableProperty]
        bool showNextSkeletonView;
        [ObservableProperty]
        bool isNewLogic;

        /// <summary>
        /// Also acts as a state flag: Next compares it with "UPDATE MY NEXT ORDER" and navigates
        /// only for other values.
        /// </summary>
        [ObservableProperty]
        string nextButtonText = "Checkout";

        [ObservableProperty]
        ObservableCollection<PillModel> listRecommededProducts;
        [ObservableProperty]
        ObservableCollection<RecommendedProtocols> recommendedProducts;

        [ObservableProperty]
        string customerFirstName;

        /// <summary>
        /// The total divided by 28 and formatted per day; see GetRecommendationsAsync.
        /// </summary>
        [ObservableProperty]
        String perDayPrice;

        [ObservableProperty]
        string subTotal;

        [ObservableProperty]
        string discountAmt;

        [ObservableProperty]
        string discountCartMsg;

        [ObservableProperty]
        string total;

        /// <summary>
        /// False only when the server's discount string is exactly "0" or "0.00", and true for any
        /// other string.
        /// </summary>
        [ObservableProperty]
        bool isDiscountAvaliable;

        [ObservableProperty]
        string couponApplyBtnText;

        /// <summary>
        /// Resolved from application resources when the object is built, so the key must already
        /// exist in Application.Current.Resources. The commands below swap it with the "Disabled"
        /// variant.
        /// </summary>
        [ObservableProperty]
        Microsoft.Maui.Controls.Style applyCouponBtnStyle = (Microsoft.Maui.Controls.Style)Microsoft.Maui.Controls.Application.Current.Resources["PrimaryOrangeButtonSmall"];

        [ObservableProperty]
        string enteredCouponCode;

        /// <summary>
        /// Restores the applied promo code from Preferences. When a code is stored, the apply
        /// button starts as "Applied" with the disabled style. Otherwise CouponApplyBtnText stays
        /// null until the user edits or focuses the entry.
        /// </summary>
        public RecommendationsViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;

            CustomerId = Preferences.Default.Get("CustomerID", string.Empty);

            EnteredCouponCode = Preferences.Default.Get("AppPromocode", string.Empty);
            if (!string.IsNullOrWhiteSpace(EnteredCouponCode))
            {
                CouponApplyBtnText = "Applied";
                ApplyCouponBtnStyle = (Microsoft.Maui.Controls.Style)Microsoft.Maui.Controls.Application.Current.Resources["PrimaryOrangeButtonSmallDisabled"];
            }

        }

        /// <summary>
        /// Asks the server whether the customer has a standing order. Only the exact message "User
        /// has standing order" relabels the next button, and any other successful answer keeps
        /// "Checkout". A non-OK status or an exception shows the generic sync alert, and a missing
        /// connection shows the connectivity alert.
        /// </summary>
        internal async Task CheckCustomerStandingOrder()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    // The customer id is appended as the raw query value.
                    string url = Config.GetBaseUrl() + "checkcustomerstandingorder?c_id=" + CustomerId;
                    var response = await _ApiManager.GetApiAsync<GenericResponseModel>(url, false);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        if (response.Success)
                        {
                            if (response.Data.Message.Equals("User has standing order"))
                            {
                                NextButtonText = "UPDATE MY NEXT ORDER";
                            }
                        }
                    }
                    else
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                    }
                }
                else
                {
                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        /// <summary>
        /// Main refresh, called directly and after each successful cart change. It fills one of two
        /// collections depending on the response shape, then derives the price strings from the
        /// server's totals.
        /// </summary>
        internal async Task GetRecommendationsAsync()
        {
            try
            {
                ShowNextSkeletonView = true;
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    string url = string.Empty;
                    // The coupon comes from Preferences on each call rather than from
                    // EnteredCouponCode, so only a saved code affects pricing and typed text does
                    // not.
                    var promoCode = Preferences.Default.Get("AppPromocode", string.Empty);
                    if (!string.IsNullOrWhiteSpace(promoCode))
                    {
                        url = Config.GetBaseUrl() + "getrecommendedprotocols?c_id=" + CustomerId + "&coupon=" + promoCode;
                    }
                    else
                    {
                        url = Config.GetBaseUrl() + "getrecommendedprotocols?c_id=" + CustomerId;
                    }

                    GetRecommendationsResponse apiResponse = await _ApiManager.GetApiAsync<GetRecommendationsResponse>(url, false);
                    // Only Success is tested here, while the pill commands also check the HTTP
                    // status.
                    if (apiResponse.Success)
                    {
                        // Only the branch taken replaces its collection; the other one keeps
                        // whatever it held from an earlier fetch.
                        if (apiResponse.Data.IsNewLogicResponse)
                        {
                            IsNewLogic = true;
                            ListRecommededProducts = new ObservableCollection<PillModel>(apiResponse.Data.Products);
                        }
                        else
                        {
                            IsNewLogic = false;
                            RecommendedProducts = new ObservableCollection<RecommendedProtocols>(apiResponse.Data.Protocols);
                        }
                        CustomerFirstName = apiResponse.Data.FirstName;

                        // TotalAmount arrives as a string and is parsed with invariant culture,
                        // treating the total as covering 28 days: "56.00" parses to 56, 56 / 28
                        // gives 2, shown as "$2.00/Day".
                        var result = Convert.ToDouble(apiResponse.Data.TotalAmount, System.Globalization.CultureInfo.InvariantCulture) / 28;
                        PerDayPrice = "$" + string.Format("{0:0.00}", result) + "/Day";
                        SubTotal = apiResponse.Data.SubTotal;

                        DiscountAmt = apiResponse.Data.DiscountAmount;
                        // A cart message "10% off" becomes "Discount(10% off)".
                        DiscountCartMsg = "Discount(" + apiResponse.Data.DiscountCartMessage + ")";

                        Total = "$" + apiResponse.Data.TotalAmount;

                        ShowNextSkeletonView = false;

                        // This is a string comparison, not a numeric one.
                        if (apiResponse.Data.DiscountAmount != "0" && apiResponse.Data.DiscountAmount != "0.00")
                        {
                            IsDiscountAvaliable = true;
                        }
                        else
                        {
                            IsDiscountAvaliable = false;
                        }

                    }
                    else
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                    }
                }
                else
                {
                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        /// <summary>
        /// Sets the shared Config.CanNavigateBack flag before popping one level off the Shell
        /// stack.
        /// </summary>
        [RelayCommand]
        async Task ClickRecommendationsBack()
        {
            Config.CanNavigateBack = true;
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// Removes one pill (Quantity 1) from its recommendation through "removesupplement". The
        /// pill's UniqueId is sent as NdcCode together with its ProtocolId.
        /// </summary>
        [RelayCommand]
        async Task RemoveProtocolTapped(object obj)
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                // The command parameter must be a PillModel; any other object throws here and is
                // only logged.
                var pill = (PillModel)obj;

                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    string customerId = Preferences.Default.Get("CustomerID", string.Empty);

                    string url = Config.GetBaseUrl() + "removesupplement";

                    AddRemoveProtocolSuppRequest addRemoveRequestModel = new AddRemoveProtocolSuppRequest
                    {
                        Cid = customerId,
                        NdcCode = pill.UniqueId,
                        Quantity = 1,
                        ProtocolId = pill.ProtocolId
                    };

                    var getResponse = await _ApiManager.PostApiAsync<AddRemoveProtocolSuppRequest, AddRemoveProtocolSuppResponse>(addRemoveRequestModel, url);
                    // A non-OK status shows the response's Status text, while an OK status with
                    // Success false shows ResponseMessage instead.
                    if (getResponse.StatusCode == HttpStatusCode.OK)
                    {
                        if (getResponse.Success && getResponse != null)
                        {
                            // After a successful add or remove the prices reload and the bottom
                            // sheet shows the server's message, as for the protocol cart commands.
                            await GetRecommendationsAsync();
                            SuccessMessage = getResponse.ResponseMessage;
                            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                        }
                        else
                        {
                            await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", getResponse.ResponseMessage, "OK");
                        }
                    }
                    else
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", getResponse.Status, "OK");
                    }
                }
                else
                {
                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so the user sees no alert; the flag below is still
                // cleared.
                Console.WriteLine(ex.ToString());
            }
            // Sits outside the try so it runs after both normal completion and a caught exception.
            IsBusy = false;
        }

        /// <summary>
        /// Same flow as RemoveProtocolTapped but posts to "addrecommendprotocol"; the two share the
        /// request model and the IsBusy guard.
        /// </summary>
        [RelayCommand]
        async Task AddProductTapped(object obj)
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                var pill = (PillModel)obj;

                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    string customerId = Preferences.Default.Get("CustomerID", string.Empty);

                    string url = Config.GetBaseUrl() + "addrecommendprotocol";

                    AddRemoveProtocolSuppRequest addRemoveRequestModel = new AddRemoveProtocolSuppRequest
                    {
                        Cid = customerId,
                        NdcCode = pill.UniqueId,
                        Quantity = 1,
                        ProtocolId = pill.ProtocolId
                    };

                    var getResponse = await _ApiManager.PostApiAsync<AddRemoveProtocolSuppRequest, AddRemoveProtocolSuppResponse>(addRemoveRequestModel, url);
                    if (getResponse.StatusCode == HttpStatusCode.OK)
                    {
                        if (getResponse.Success && getResponse != null)
                        {
                            // The refresh completes before the message is set, so the bottom sheet
                            // opens over updated prices.
                            await GetRecommendationsAsync();
                            SuccessMessage = getResponse.ResponseMessage;
                            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                        }
                        else
                        {
                            await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", getResponse.ResponseMessage, "OK");
                        }
                    }
                    else
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", getResponse.Status, "OK");
                    }
                }
                else
                {
                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            IsBusy = false;
        }

        /// <summary>
        /// Opens the product page with the pill's id and name and ShowAddBtn set to true. IsBusy
        /// keeps a double tap from pushing the page twice.
        /// </summary>
        [RelayCommand]
        async Task ProductImageTapped(object obj)
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                var pill = (PillModel)obj;
                // Parameters are passed as a Shell navigation dictionary, so ShowAddBtn arrives as
                // a bool rather than as query text.
                await Shell.Current.GoToAsync($"ProductDisplayPage", true, new Dictionary<string, object>()
                {
                    ["UniqueId"] = pill.UniqueId,
                    ["PillName"] = pill.PillName,
                    ["ShowAddBtn"] = true
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Bound to the entry's TextChanged, so the parameter must be TextChangedEventArgs.
        /// Non-empty text is stored in upper case, so "save10" becomes "SAVE10". Clearing the entry
        /// resets the button to "Apply" with the enabled style.
        /// </summary>
        [RelayCommand]
        void CouponTextChanged(object obj)
        {
            try
            {
                var args = (Microsoft.Maui.Controls.TextChangedEventArgs)obj;
                if (args.NewTextValue.Length > 0)
                {
                    EnteredCouponCode = args.NewTextValue.ToUpper();
                }
                else
                {
                    CouponApplyBtnText = "Apply";
                    ApplyCouponBtnStyle = (Microsoft.Maui.Controls.Style)Microsoft.Maui.Controls.Application.Current.Resources["PrimaryOrangeButtonSmall"];
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Gaining focus resets the button to "Apply" with the enabled style, even after a code was
        /// applied. Losing focus changes nothing.
        /// </summary>
        [RelayCommand]
        void CouponTextFocused(object obj)
        {
            try
            {
                var args = (Microsoft.Maui.Controls.FocusEventArgs)obj;
                if (args.IsFocused)
                {
                    ApplyCouponBtnStyle = (Microsoft.Maui.Controls.Style)Microsoft.Maui.Controls.Application.Current.Resources["PrimaryOrangeButtonSmall"];
                    CouponApplyBtnText = "Apply";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Plain navigation with no busy guard and no error handling.
        /// </summary>
        [RelayCommand]
        async Task ShowShopAllTapped(object obj)
        {
            await Shell.Current.GoToAsync($"RecShopAllPage");
        }

        /// <summary>
        /// Flips Expanded on a grouped protocol so its pills show or hide. The parameter must be a
        /// RecommendedProtocols; a wrong type is logged and ignored.
        /// </summary>
        [RelayCommand]
        void DropDownIconTapped(object obj)
        {
            try
            {
                var prod = (RecommendedProtocols)obj;
                prod.Expanded = !prod.Expanded;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Ex in ExecuteDropDownTapped:: " + ex.Message);
            }
        }


        /// <summary>
        /// Removes a whole protocol from the cart. An exception from the cast is swallowed here
        /// without logging or an alert.
        /// </summary>
        [RelayCommand]
        async Task RemoveCompleteProduct(object prod)
        {
            try
            {
                RecommendedProtocols protocol = (RecommendedProtocols)prod;
                await PerformProductRemoval(false, protocol);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Posts the protocol id to "removecartprotocol". Both outcomes show the server's message
        /// in the bottom sheet, but only success reloads the recommendations.
        /// </summary>
        private async Task PerformProductRemoval(bool removeIndividual, RecommendedProtocols products)
        {
            try
            {
                AddRemoveProtocolFromCartRequestModel addRemoveRequestModel = new AddRemoveProtocolFromCartRequestModel
                {
                    Cid = Preferences.Default.Get("CustomerID", string.Empty),
                    ProtocolId = products.ProtocolId
                };

                string url = Config.GetBaseUrl() + "removecartprotocol";

                AddRemoveProtocolFromCartResponseModel response = await _ApiManager.PostApiAsync<AddRemoveProtocolFromCartRequestModel, AddRemoveProtocolFromCartResponseModel>(addRemoveRequestModel, url);
                // There is no StatusCode check here. Both branches read Data.Message, so Data must
                // be present even when Success is false.
                if (response.Success)
                {
                    await GetRecommendationsAsync();
                    SuccessMessage = response.Data.Message;
                    WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                }
                else
                {
                    SuccessMessage = response.Data.Message;
                    WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                }

            }
            catch (Exception ex)
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }
        /// <summary>
        /// Dismisses the bottom sheet by sending a message that the view handles.
        /// </summary>
        [RelayCommand]
        private void CloseFilter()
        {
            WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
        }

        /// <summary>
        /// Protocol-level counterpart of AddProductTapped. It posts the whole protocol to
        /// "addcartprotocol" without the IsBusy guard and reports the result through the bottom
        /// sheet either way.
        /// </summary>
        [RelayCommand]
        private async Task AddProtocolTapped(object protocol)
        {
            try
            {
                RecommendedProtocols recommendedProtocol = (RecommendedProtocols)protocol;
                AddRemoveProtocolFromCartRequestModel addRemoveRequestModel = new AddRemoveProtocolFromCartRequestModel
                {
                    Cid = Preferences.Default.Get("CustomerID", string.Empty),
                    ProtocolId = recommendedProtocol.ProtocolId
                };

                string url = Config.GetBaseUrl() + "addcartprotocol";

                AddRemoveProtocolFromCartResponseModel response = await _ApiManager.PostApiAsync<AddRemoveProtocolFromCartRequestModel, AddRemoveProtocolFromCartResponseModel>(addRemoveRequestModel, url);
                if (response.Success)
                {
                    await GetRecommendationsAsync();
                    SuccessMessage = response.Data.Message;
                    WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                }
                else
                {
                    SuccessMessage = response.Data.Message;
                    WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                }
            }
            catch (Exception ex)
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        /// <summary>
        /// Goes to account creation only while the button reads something other than "UPDATE MY
        /// NEXT ORDER". After CheckCustomerStandingOrder sets that label, the command does nothing.
        /// </summary>
        [RelayCommand]
        async Task Next()
        {
            if (!NextButtonText.Equals("UPDATE MY NEXT ORDER"))
            {
                await Shell.Current.GoToAsync($"CreateAccountPage");
            }
        }

    }
}
