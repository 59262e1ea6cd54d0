/*
 * View model for the My Pack screen. It loads the customer's order status and standing order from
 * the API into bindable properties, and handles commands to add or remove products, track an order
 * and navigate. GetOrderData and GetStandingOrderData each read the stored customer id from
 * Preferences, call IApiManager and fill the properties. The add and remove commands post a
 * request and, on success, rerun GetStandingOrderData so the totals refresh before a bottom sheet
 * is opened through WeakReferenceMessenger. The cancelled-subscription text in GetOrderData uses
 * FirstName, which this class sets only in GetStandingOrderData, so the name appears only if that
 * call ran first.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using CalvaNor.ApiManager;
using CalvaNor.Models;
using CalvaNor.Models.Misc;
using CalvaNor.Models.MyPack;
using System.Collections.ObjectModel;
using System.Net;

namespace CalvaNor.ViewModels.MyPack
{
    public partial class MyPackViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// Injected through the constructor and used for every GET and POST in this class.
        /// </summary>
        private readonly IApiManager _ApiManager;
        #endregion

        #region Properties
        [ObservableProperty]
        #region Order status data
        string orderStatusHead;

        [ObservableProperty]
        string orderStatusBody;

        [ObservableProperty]
        string orderTrackingUrl;

        [ObservableProperty]
        string trackingIcon;

        /// <summary>
        /// Set to true when the order status reports no autoship; nothing in this class sets it
        /// back to false.
        /// </summary>
        [ObservableProperty]
        bool showReactivateBtn = false;

        [ObservableProperty]
        string firstName;
        #endregion

        #region [Next order data]
        [ObservableProperty]
        ObservableCollection<PillModel> listStandingOrderPill;

        /// <summary>
        /// True when the standing order response carries a product list, false when it carries
        /// protocols instead, so the view can choose which layout to show.
        /// </summary>
        [ObservableProperty]
        bool isNewLogic;

        [ObservableProperty]
        string customerCareTimings;

        [ObservableProperty]
        ObservableCollection<ProtocolModel> listStandingOrderProtocol;

        [ObservableProperty]
        bool showNextSkeletonView = false;

        [ObservableProperty]
        bool showNextOrderView = false;

        /// <summary>
        /// True when the standing order has autoship turned off; the same value is also saved to
        /// Preferences.
        /// </summary>
        [ObservableProperty]
        bool grayOutPages = false;

        [ObservableProperty]
        string subTotal;

        [ObservableProperty]
        string discountAmt;

        [ObservableProperty]
        string total;

        [ObservableProperty]
        string subTotalText;

        /// <summary>
        /// Shared guard for the add, remove and product-image commands, so only one of them runs at
        /// a time.
        /// </summary>
        [ObservableProperty]
        bool isBusy = false;
        #endregion

        /// <summary>
        /// True after a successful add or remove, false after a rejected one; it is set just before
        /// the bottom sheet opens.
        /// </summary>
        [ObservableProperty]
        bool taxMessage = false;

        [ObservableProperty]
        string successMessage;
        #endregion

        #region Ctor
        /// <summary>
        /// Header setup does not use the API manager, so running it before the assignment is
        /// harmless.
        /// </summary>
        public MyPackViewModel(IApiManager apiManager)
        {
            SetHeader();
            _ApiManager = apiManager;
        }
        #endregion

        #region Methods
        void SetHeader()
        {
            ShowDummyBackButton = false;
            ShowBackButton = true;
            ShowMenuButton = false;
            BackLogoSource = "back";
            HeaderBgColor = Colors.Transparent;
            HeaderTextColor = Colors.Black;
            HeaderText = "My Pack";
            IsHeaderTextVisible = true;
            ShowRightNavMenu = false;
        }

        /// <summary>
        /// Get order status
        /// </summary>
        /// <returns></returns>
        public async Task GetOrderData()
        {
            try
            {
                // Without internet access the method does nothing, and the status properties keep
                // their previous values.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var customerId = Preferences.Default.Get(Constants.KeyCustomerID, string.Empty);
                    string url = $"{Config.GetBaseUrl()}getNextCurrentOrderStatus?c_id={customerId}";
                    var response = await _ApiManager.GetApiAsync<OrderStatusModel>(url, false);

                    if (response.StatusCode == HttpStatusCode.OK && response.Success)
                    {
                        var dataModel = response.OrderStatusData;

                        // With autoship on, the server's text is shown, and the icon is the truck
                        // when a tracking URL exists or the calendar when it doesn't. With
                        // autoship off, fixed cancelled-subscription text is used and the
                        // reactivate button is shown.
                        if (dataModel.Autoship)
                        {
                            OrderStatusHead = dataModel.OrderStatusTextBold;
                            OrderStatusBody = dataModel.OrderStatusCaption;
                            OrderTrackingUrl = dataModel.LastOrderTrackingUrl;

                            if (!string.IsNullOrEmpty(dataModel.LastOrderTrackingUrl))
                                TrackingIcon = "truck_time";
                            else
                                TrackingIcon = "calendar";
                        }
                        else
                        {
                            ShowReactivateBtn = true;
                            // FirstName comes from the standing order response, so it may still be
                            // null here, which interpolates as an empty string.
                            OrderStatusHead = $"{FirstName} your subscription is cancelled";
                            OrderStatusBody = "No further payment charges will occur. You will receive any order that was invoice previous to the cancel date.\n\nWhen you are ready to get back to the #dailypack, you can reactivate your subscription any time.";
                            OrderTrackingUrl = string.Empty;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
            }
        }
        #endregion

        #region Next order methods
        internal async Task GetStandingOrderData()
        {
            try
            {
                // Only the successful branch below clears the skeleton. On non-OK, offline or
                // exception paths it stays visible while an alert is shown.
                ShowNextSkeletonView = true;

                var customerId = Preferences.Default.Get(Constants.KeyCustomerID, string.Empty);

                string url = $"{Config.GetBaseUrl()}getstandingorder?c_id={customerId}&apiversion=2";

                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var response = await _ApiManager.GetApiAsync<StandingOrderModel>(url, false);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        if (response.Success)
                        {
                            #region Products
                            // A non-null Products list selects the product layout. Otherwise the
                            // protocol list and customer care timings are used.
                            if (response.Data.Products != null)
                            {
                                IsNewLogic = true;
                                // Copies the products into a new ObservableCollection, replacing
                                // the bound collection as a whole rather than editing it in place.
                                ListStandingOrderPill = [.. response.Data.Products];
                            }
                            else
                            {
                                IsNewLogic = false;
                                // Trim is called on the server value directly, so a null here
                                // throws, and the catch shows the generic sync alert.
                                CustomerCareTimings = response.Data.CustomerCareTimings.Trim();
                                ListStandingOrderProtocol = [.. response.Data.Protocols];
                            }
                            #endregion
                            
                            ShowNextSkeletonView = false;
                            ShowNextOrderView = true;
                            // Gray-out is the inverse of AutoShip, so AutoShip false gives
                            // GrayOutPages true.
                            GrayOutPages = response.Data.AutoShip ? false : true;

                            // The care timings, gray-out flag and channel are persisted so other
                            // screens can read them without another call.
                            Preferences.Default.Set(Constants.KeyCustomerCareTimings, response.Data.CustomerCareTimings.Trim());
                            Preferences.Default.Set(Constants.KeyShouldGrayOutPages, GrayOutPages);
                            Preferences.Default.Set(Constants.KeyShouldGrayOutPages, GrayOutPages);

                            Preferences.Default.Set(Constants.KeyChannelId, response.Data.Channel.ToString());

                            // Only the subtotal gets a "$" prefix here, so a subtotal of 49.99
                            // becomes "$49.99"; the discount and total are shown as the server
                            // sends them.
                            SubTotal = "$" + response.Data.Subtotal;
                            DiscountAmt = response.Data.DiscountAmount;
                            Total = response.Data.TotalAmount;   
                            SubTotalText = "Your next order will be $" + response.Data.TotalAmount;

                            FirstName = response.Data.FirstName;

                            if (!string.IsNullOrEmpty(response.Data.LastDayOrderChange))
                            {
                                if (DateTime.Parse(response.Data.LastDayOrderChange, System.Globalization.CultureInfo.InvariantCulture) > DateTime.Now)
                                    return;
                            }
                        }
                    }
                    else
                    {
                        // A non-OK HTTP status shows the response's Status text in an alert.
                        await Application.Current.MainPage.DisplayAlert("", response.Status, "OK");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        [RelayCommand]
        void DropDownIconTapped(object obj)
        {
            try
            {
                // A non-ProtocolModel argument throws InvalidCastException and is only logged.
                // Flipping Expanded toggles the protocol's expanded state.
                var protocol = (ProtocolModel)obj;
                protocol.Expanded = !protocol.Expanded;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ex in ExecuteDropDownTapped:: {ex.Message}");
            }
        }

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
                    var customerId = Preferences.Default.Get(Constants.KeyCustomerID, string.Empty);
                    string url = $"{Config.GetBaseUrl()}addsupplement";

                    // Each tap adds exactly one unit of the pill, identified by its UniqueId sent
                    // as the NDC code together with its protocol.
                    AddRemoveProtocolSuppRequest addRemoveProtocolSuppRequest = new()
                    {
                        Cid = customerId,
                        NdcCode = pill.UniqueId,
                        Quantity = 1,
                        ProtocolId = pill.ProtocolId
                    };

                    var response = await _ApiManager.PostApiAsync<AddRemoveProtocolSuppRequest, AddRemoveProtocolSuppResponse>(addRemoveProtocolSuppRequest, url);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        if (response.Success && response != null)
                        {
                            // The standing order is reloaded before the message is set, so totals
                            // and SubTotalText reflect the change when the bottom sheet opens.
                            await GetStandingOrderData();
                            TaxMessage = true;
                            SuccessMessage = response.ResponseMessage;
                            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                        }
                        else
                        {
                            TaxMessage = false;
                            SuccessMessage = response.ResponseMessage;
                            // On rejection the bottom sheet shows the server's SubMessage in place
                            // of the next-order total text.
                            SubTotalText = response.SubMessage;
                            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", response.Status, "OK");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            // Reached after success, after any handled failure and after an exception, so the
            // guard is released in all of those cases.
            IsBusy = false;
        }

        [RelayCommand]
        async Task RemoveProductTapped(object obj)
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                var pill = (PillModel)obj;

                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var customerId = Preferences.Default.Get(Constants.KeyCustomerID, string.Empty);
                    string url = $"{Config.GetBaseUrl()}removesupplement";

                    // Same request shape as the add command, posted to the remove endpoint, so
                    // each tap removes one unit.
                    AddRemoveProtocolSuppRequest addRemoveProtocolSuppRequest = new ()
                    {
                        Cid = customerId,
                        NdcCode = pill.UniqueId,
                        Quantity = 1,
                        ProtocolId = pill.ProtocolId
                    };

                    var response = await _ApiManager.PostApiAsync<AddRemoveProtocolSuppRequest, AddRemoveProtocolSuppResponse>(addRemoveProtocolSuppRequest, url);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        if (response.Success && response != null)
                        {
                            await GetStandingOrderData();
                            TaxMessage = true;
                            SuccessMessage = response.ResponseMessage;
                            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                        }
                        else
                        {
                            TaxMessage = false;
                            SuccessMessage = response.ResponseMessage;
                            // Unlike the add path, a rejected removal shows fixed retry text and
                            // also raises an alert with the server message on top of the bottom
                            // sheet.
                            SubTotalText = "Something went wrong. Please try again.";
                            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());

                            await Application.Current.MainPage.DisplayAlert("", response.ResponseMessage, "OK");
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", response.Status, "OK");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            IsBusy = false;
        }

        [RelayCommand]
        void CloseBottomSheet()
        {
            // Only sends CloseBottomSheetMessage; closing the sheet is left to whichever recipient
            // is registered for that message.
            WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
        }

        #region Track Order and bottom sheet subscribe tapped
        [RelayCommand]
        async Task TrackOrderTapped(object parameter)
        {
            try
            {
                var url = (string)parameter;

                // An empty or null URL is ignored. A non-string parameter fails the cast and is
                // only logged.
                if (!string.IsNullOrEmpty(url))
                    await Browser.OpenAsync(url, BrowserLaunchMode.External);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ex in ExecuteTrackOrderTappedCommand:: {ex.Message}");
            }
        }

        [RelayCommand]
        async Task ReactivateSubscription()
        {
            // Routes to the subscription management page by its Shell route name.
            await Shell.Current.GoToAsync("ManageSubscriptionPage");
        }
        #endregion

        [RelayCommand]
        async Task ProductImageTapped(object obj)
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                var pill = (PillModel)obj;

                var uniqueId = pill.UniqueId;

                // The product page receives the pill's id and name, with ShowAddBtn passed as
                // false.
                var param = new Dictionary<string, object>
                {
                    { "UniqueId", uniqueId },
                    { "PillName", pill.PillName },
                    { "ShowAddBtn" ,false }
                };

                // The IsBusy guard keeps repeated taps from pushing the product page more than
                // once while navigation is in progress.
                await Shell.Current.GoToAsync($"ProductDisplayPage", true, param);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            IsBusy = false;
        }

        [RelayCommand]
        async Task GoToShopAll() => await Shell.Current.GoToAsync($"ShopAllPage");
        #endregion
    }
}
