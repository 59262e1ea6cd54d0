/*
 * Drives a subscription-management screen. It loads the customer's standing order, switches a set
 * of observable visibility flags to move the user between delay, cancel-reason, cancel and
 * reactivate views, and posts changes to the server. GetScheduledDate fills the shared
 * standingOrderData, the name and date fields and the calendar range. SubmitDateForChangeOrder and
 * PerformCancelOrder post changes and then call GetScheduledDate again to refresh the page. A
 * cancel from the main layout waits for a reasons popup and a messenger handler, while a
 * reactivation posts at once. ClickBack reads the same flags to choose whether to step back a view
 * or pop the page, and IsBusy stops the date-submit, cancel/reactivate and My Pack commands from
 * running twice at once.
 */
using System.Net;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CalvaNor.ApiManager;
using CalvaNor.Models;
using CalvaNor.Models.Discount;
using CalvaNor.Models.MessagingCenterModel;
using CalvaNor.Models.MyPack;
using CalvaNor.Models.ManageSubscription;
using CalvaNor.Models.AutoShip;
using CalvaNor.Views.CancellationReasonPopUp;
using CalvaNor.Views.MyPack;

namespace CalvaNor.ViewModels.ManageSubscription;

public partial class ManageSubscriptionViewModel : BaseViewModel
{
    #region Instances

    /// <summary>
    /// Injected in the constructor; every GET and POST in this class goes through it.
    /// </summary>
    private IApiManager _ApiManager;
    /// <summary>
    /// Null until a load returns AutoShip true. SubmitDateForChangeOrder reads its TrueOrderDate
    /// and LastDayOrderChange after a reload.
    /// </summary>
    StandingOrderData standingOrderData;
    int _ReorderPushDays = 0;
    /// <summary>
    /// When non-empty, ClickBack compares it with the nameof of a reason-view flag, shows that
    /// view, clears the field and stops there.
    /// </summary>
    string GoBackToView = string.Empty;
    /// <summary>
    /// Set when the delay-months view was opened through the "Delay" choice on the pre-main view,
    /// so that back returns to the pre-main view instead of the main cancel view.
    /// </summary>
    bool _ShowDelayView = false;
    /// <summary>
    /// Re-entry guard for the async commands. It is a plain property and raises no change
    /// notification.
    /// </summary>
    public bool IsBusy { get; set; }

    #endregion

    #region Properties

    /// <summary>
    /// To Manage the visibility of Views
    /// </summary>
    [ObservableProperty] bool showPreMainCancelView = true;
    /// <summary>
    /// Only ShowCallToCancelOrOnlyCancel sets these two flags, and it only ever sets them to true,
    /// so a later load never clears one that an earlier load set.
    /// </summary>
    [ObservableProperty] bool showCallToCancelButton;
    [ObservableProperty] bool showCancelButtonOnly;
    [ObservableProperty] bool showMainCancelView;
    [ObservableProperty] bool showPushedBackView;
    [ObservableProperty] bool showDelayMonthsView;
    [ObservableProperty] bool showTooExpensiveView;
    [ObservableProperty] bool showNotWorkingView;
    [ObservableProperty] bool showOtherView;
    [ObservableProperty] bool showReactivateView;
    [ObservableProperty] bool showAfterReactivationView;
    /// <summary>
    /// True only while the loaded standing order is on AutoShip. CancelShipment uses it to choose
    /// between the reasons popup and a direct request.
    /// </summary>
    [ObservableProperty] bool showMainLayout;

    /// <summary>
    /// Dialled by TappedCustomerCare and CallPersonaTapped.
    /// </summary>
    [ObservableProperty] string phoneNumber = "+18005550100";

    [ObservableProperty] string firstName;

    /// <summary>
    /// Set only when the server sends a non-blank SubscriptionDate. It is formatted with the full
    /// month name, the day and a four-digit year.
    /// </summary>
    [ObservableProperty] string subscriberSinceDate;

    /// <summary>
    /// WillShipOnDate and LastDayChangeDate are filled only after a successful date push, from the
    /// refreshed standingOrderData.
    /// </summary>
    [ObservableProperty] string willShipOnDate;

    [ObservableProperty] string lastDayChangeDate;

    [ObservableProperty] string monthsText;

    /// <summary>
    /// Calendar bounds. SetDates sets MinDate to tomorrow and MaxDate to the server's
    /// AllowedNextShipdateMove.
    /// </summary>
    [ObservableProperty] DateTime minDate;
    [ObservableProperty] DateTime maxDate;
    [ObservableProperty] DateTime selectedDateForCalendar;

    /// <summary>
    /// Set to the negation of the AutoShip flag after a successful subscription change: true after
    /// a cancel, false after a reactivation.
    /// </summary>
    [ObservableProperty] bool grayOutPages;

    #endregion

    #region Construction

    /// <summary>
    /// The constructor loads no data. GetScheduledDate must be called separately to fill the page.
    /// </summary>
    public ManageSubscriptionViewModel(IApiManager apiManager)
    {
        SetupHeader();
        _ApiManager = apiManager;


    }

    /// <summary>
    /// To setup Header
    /// </summary>
    private void SetupHeader()
    {
        ShowBackButton = true;
        BackLogoSource = "back";
        IsHeaderTextVisible = true;
        HeaderBgColor = Colors.Transparent;
        HeaderTextColor = Colors.Black;
        HeaderText = "Manage Subscription";
    }

    #endregion

    #region Apis

    /// <summary>
    /// To Get the Standing Order information i.e. to get next bill date
    /// </summary>
    internal async Task GetScheduledDate()
    {
        // Branches on connectivity, then on HTTP status, then on Success, then on AutoShip. Any
        // exception ends in the same generic sync alert.
        try
        {
            // When offline it only shows an alert and leaves every flag and field unchanged.
            if(Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
            {
                // The stored customer ID, or empty if none is stored, is appended to the query
                // string as it is.
                string CustomerIdEncrypted = Preferences.Default.Get("CustomerID", string.Empty);
                string url = Config.GetBaseUrl() + "getstandingorder?c_id=" + CustomerIdEncrypted + "&apiversion=2";

                var responseObject = await _ApiManager.GetApiAsync<StandingOrderModel>(url, false);
                if (responseObject.StatusCode == HttpStatusCode.OK)
                {
                    if (responseObject.Success)
                    {
                        // AutoShip true means an active subscription, so the main layout is shown
                        // and the response is kept for later reads.
                        if (responseObject.Data.AutoShip)
                        {
                            standingOrderData = responseObject.Data;
                            ShowMainLayout = true;

                            // If the reactivate view was showing when an active subscription
                            // loads, the reactivation has gone through. The page then moves to the
                            // after-reactivation view instead of the main layout.
                            if (ShowReactivateView)
                            {
                                ShowReactivateView = false;
                                ShowMainLayout = false;
                                ShowAfterReactivationView = true;
                            }
                        }
                        else
                        {
                            // No AutoShip: the page offers reactivation and hides the main layout
                            // and the other-reason view.
                            ShowMainLayout = false;
                            ShowOtherView = false;
                            ShowReactivateView = true;
                        }

                        // Set in both branches, so the name shows on the reactivate view too.
                        FirstName = responseObject.Data.FirstName;

                        if (!string.IsNullOrWhiteSpace(responseObject.Data.SubscriptionDate))
                        {
                            // Parsed with the invariant culture. A value that can't be parsed
                            // throws into the outer catch, which skips the button and date setup
                            // below.
                            SubscriberSinceDate = DateTime.Parse(responseObject.Data.SubscriptionDate, System.Globalization.CultureInfo.InvariantCulture).ToString("MMMM d, yyyy");
                        }

                        // Runs on every successful load, after the name and subscription date are
                        // set.
                        ShowCallToCancelOrOnlyCancel(responseObject.Data.CountryCode, responseObject.Data.StateCode);
                        SetDates(responseObject);
                    }
                    else
                    {
                        // A failed response whose message contains "Customer not found" offers to
                        // open the stored recommendations URL in the browser. Any other failure
                        // shows the sync alert.
                        if (responseObject.Data.ResponseMessage.Contains("Customer not found"))
                        {
                            var answer = await Application.Current.MainPage.DisplayAlert("", "Looks like you haven't placed an order with us. Would you like to place one?", "Yes", "No");
                            if (answer)
                            {
                                await Browser.OpenAsync(Preferences.Default.Get("RecommendataionsUrl", string.Empty));
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                        }
                    }
                }
                else
                {
                    // For a non-OK HTTP status, the server's Status text is shown as it is.
                    await Application.Current.MainPage.DisplayAlert("", responseObject.Status, "OK");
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

    private void SetDates(StandingOrderModel standingOrder)
    {
        try
        {
            _ReorderPushDays = standingOrder.Data.ReOrderPushDays;
            // Both dates are parsed before any property is assigned. If either parse fails, the
            // empty catch leaves MinDate, MaxDate and SelectedDateForCalendar as they were.
            DateTime nextProcessDate = Convert.ToDateTime(standingOrder.Data.TrueOrderDate, System.Globalization.CultureInfo.InvariantCulture);
            DateTime maxDate = Convert.ToDateTime(standingOrder.Data.AllowedNextShipdateMove, System.Globalization.CultureInfo.InvariantCulture);

            MinDate = DateTime.Today.AddDays(1);
            MaxDate = maxDate;
            // The date is preselected only when the true order date is after today. Otherwise
            // SelectedDateForCalendar keeps its earlier value, and SubmitDateForChangeOrder then
            // asks the user to tap a date.
            if (nextProcessDate > DateTime.Today)
            {

                SelectedDateForCalendar = DateTime.Parse(standingOrder.Data.TrueOrderDate, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// To show 'Call to Cancel' Button only if country is US and state code is not 6. Else only show Cancel Button
    /// </summary>
    private void ShowCallToCancelOrOnlyCancel(string countryCode, string stateCode)
    {
        // Three outcomes: US with state code "6" gives cancel only, any other US state gives
        // call-to-cancel, and any non-US country gives cancel only.
        if (countryCode.Equals("US"))
        {
            if (stateCode.Equals("6"))
            {
                ShowCancelButtonOnly = true;
            }
            else
            {
                ShowCallToCancelButton = true;
            }
        }
        else
        {
            ShowCancelButtonOnly = true;
        }
    }

    /// <summary>
    /// To proceed to cancel Autoship
    /// </summary>
    [RelayCommand]
    private void DelayOrCancelSubscription(object choice)
    {
        try
        {
            // The cast happens before ShowPreMainCancelView is cleared. A non-string choice lands
            // in the empty catch with the view unchanged.
            string type = (string)choice;
            ShowPreMainCancelView = false;

            if (type.Equals("Delay"))
            {
                // "Delay" reuses the NotTaking branch to show the delay-months view and records
                // the route for ClickBack. Any other value opens the main cancel view.
                ExecuteCancelOption("NotTaking");
                _ShowDelayView = true;

            }
            else
            {
                ShowMainCancelView = true;
            }
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// To show Cancelation reason views based on user clicked option
    /// </summary>
    private void ExecuteCancelOption(object x)
    {
        string choice = (string)x;
        // The main cancel view is hidden first, so an unmatched choice leaves only that change.
        ShowMainCancelView = false;
        switch (choice)
        {
            case "NotTaking":
                ShowDelayMonthsView = true;
                break;
            case "TooExpensive":
                ShowTooExpensiveView = true;
                break;
            case "NotWorking":
                ShowNotWorkingView = true;
                break;
            case "Other":
                ShowOtherView = true;
                break;
        }
    }

    /// <summary>
    /// To submit the date for next order(Delay Order)
    /// </summary>
    [RelayCommand]
    private async Task SubmitDateForChangeOrder()
    {
        try
        {
           
            // A second tap while a submit is running returns at once. IsBusy is not touched on
            // that path.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;


            if (Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
            {
                // A date is required to be after today. SetDates preselects only future dates, so
                // with no tap this check can fail.
                if (SelectedDateForCalendar > DateTime.Today)
                {
                    // Answering "No" ends the command without a request. IsBusy is still reset at
                    // the end.
                    var answer = await Application.Current.MainPage.DisplayAlert("", "Are you sure you want to push your next order to " + SelectedDateForCalendar.ToString("dd-MMM-yyyy") + "?", "Yes", "No");
                    if (answer)
                    {
                        string CustomerIdEncrypted = Preferences.Default.Get("CustomerID", string.Empty);
                        string url = Config.GetBaseUrl() + "postnextorderdate";
                        // The date is sent as month/day/year with the invariant culture.
                        // DateSelected, by contrast, posts its string as received.
                        ScheduleChangeRequestModel requestData = new ScheduleChangeRequestModel()
                        {
                            Cid = CustomerIdEncrypted.ToString(),
                            NextOrderDate = SelectedDateForCalendar.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture)
                        };


                        var responseObject = await _ApiManager.PostApiAsync<ScheduleChangeRequestModel, ScheduleModel>(requestData, url);


                        if (responseObject.StatusCode == HttpStatusCode.OK)
                        {
                            if (responseObject.Success)
                            {
                                // The page reloads before reading standingOrderData, so the
                                // confirmation dates come from the updated schedule.
                                await GetScheduledDate();
                                ShowDelayMonthsView = false;
                                ShowPushedBackView = true;

                                DateTime trueOrderDate = DateTime.Parse(standingOrderData.TrueOrderDate, System.Globalization.CultureInfo.InvariantCulture);
                                WillShipOnDate = trueOrderDate.ToString("MMMM d, yyyy");

                                DateTime lastDayOrderChange = DateTime.Parse(standingOrderData.LastDayOrderChange, System.Globalization.CultureInfo.InvariantCulture);
                                LastDayChangeDate = lastDayOrderChange.ToString("MMMM d, yyyy");
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("", "Sorry, looks like there was a problem. Please try again after sometime.", "OK");
                            }
                        }

                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", responseObject.Status, "OK");
                        }
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Please tap on a date to adjust your shipping schedule", "OK");
                }

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
            }
        }
        catch (Exception ex)
        {
            //in case of any error, continue on the same page
        }
        // Outside the try, so IsBusy is reset after every path except the early re-entry return.
        IsBusy = false;
    }

    /// <summary>
    /// To go back to Previous page
    /// </summary>
    [RelayCommand]
    private async Task DoneTapped()
    {
        // Shell's ".." route goes back one level.
        await Shell.Current.GoToAsync("..");
    }

    /// <summary>
    /// To make a call to customer care
    /// </summary>
    [RelayCommand]
    private void TappedCustomerCare()
    {
        try
        {
            // Failures are only written to the console. The user sees nothing.
            PhoneDialer.Open(PhoneNumber);
        }
        catch (Exception e)
        {
            Console.WriteLine("Exception in TappedCustomerCare::" + e.Message);
        }
    }

    /// <summary>
    /// To handle back tap on cancellation views
    /// </summary>
    public override async Task ClickBack()
    {
        try
        {

            // A pending GoBackToView wins over every other check. It reopens that view without
            // hiding anything else, then clears itself.
            if (!string.IsNullOrEmpty(GoBackToView))
            {

                if (GoBackToView.Equals(nameof(ShowTooExpensiveView)))
                {
                    ShowTooExpensiveView = true;
                }
                else if (GoBackToView.Equals(nameof(ShowNotWorkingView)))
                {
                    ShowNotWorkingView = true;
                }
                else if (GoBackToView.Equals(nameof(ShowOtherView)))
                {
                    ShowOtherView = true;
                }

                GoBackToView = string.Empty;
                return;

            }

            // The checks run in a fixed order, and the first flag that is set decides: pre-main
            // pops the page, main cancel goes back to pre-main, and both reactivation views pop to
            // the root.
            if (ShowPreMainCancelView)
            {
                await Application.Current.MainPage.Navigation.PopAsync();
                return;
            }

            if (ShowMainCancelView)
            {
                ShowMainCancelView = false;
                ShowPreMainCancelView = true;
                return;
            }

            if (ShowReactivateView)
            {
                await Application.Current.MainPage.Navigation.PopToRootAsync();
                return;
            }

            if (ShowAfterReactivationView)
            {
                await Application.Current.MainPage.Navigation.PopToRootAsync();
                return;
            }

            // A delay view reached through "Delay" goes back to pre-main. Reached any other way,
            // it falls through to the main cancel view at the end.
            if (ShowDelayMonthsView)
            {
                ShowDelayMonthsView = false;
                if (_ShowDelayView)
                {
                    _ShowDelayView = false;
                    ShowPreMainCancelView = true;
                    return;
                }
            }

            else if (ShowPushedBackView)
            {
                // The pushed-back view waits one second before popping the page.
                await Task.Delay(1000);
                await Application.Current.MainPage.Navigation.PopAsync();
                return;
            }

            else if (ShowTooExpensiveView)
            {
                ShowTooExpensiveView = false;
            }
            else if (ShowNotWorkingView)
            {
                ShowNotWorkingView = false;
            }
            else if (ShowOtherView)
            {
                ShowOtherView = false;
            }

            // Reached after hiding a non-Delay delay view or a reason view, or when no flag
            // matched. In every one of these cases the user lands on the main cancel view.
            ShowMainCancelView = true;
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// To proceed with cancelation further
    /// </summary>
    [RelayCommand]
    private void CancelOptionTapped(object x)
    {
        // Lets the view pass its reason key as the command parameter.
        ExecuteCancelOption(x);
    }

    /// <summary>
    /// To make a call to customer care to cancel the Autoship
    /// </summary>
    [RelayCommand]
    private async Task CallPersonaTapped()
    {
        try
        {
            // Null-argument and unsupported-feature errors show their own message. Any other
            // exception shows a generic alert.
            PhoneDialer.Open(PhoneNumber);
        }
        catch (ArgumentNullException ex)
        {
            await Application.Current.MainPage.DisplayAlert("", ex.Message, "OK");
        }
        catch (FeatureNotSupportedException ex)
        {
            await Application.Current.MainPage.DisplayAlert("", ex.Message, "OK");
        }
        catch (Exception ex)
        {
            await Application.Current.MainPage.DisplayAlert("", "There was some problem", "OK");
        }
    }

    /// <summary>
    /// To show book an appointment url
    /// </summary>
    [RelayCommand]
    private async Task BookAnAppointmentTapped()
    {
        // Opens a fixed external booking page in the system browser.
        await Browser.OpenAsync("https://booking.appointy.com/exampleadmin");
    }

    /// <summary>
    /// To show call to cancel or option view for US customers
    /// </summary>
    [RelayCommand]
    private async Task ShowCallToCancelOrOptions()
    {
        // The call-to-cancel flag is set only for US customers outside state "6". For them the
        // other-reason view is shown instead of a cancel request, and everyone else goes straight
        // to CancelShipment with false.
        if (ShowCallToCancelButton)
        {
            ResetView();
            ShowOtherView = true;
        }
        else
        {
            await CancelShipment(false);
        }
    }

    /// <summary>
    /// To reset all the views as per the cancel options
    /// </summary>
    private void ResetView()
    {
        // Does not touch ShowOtherView. Callers set it themselves afterwards.
        ShowMainCancelView = false;
        ShowDelayMonthsView = false;
        ShowNotWorkingView = false;
        ShowTooExpensiveView = false;
        ShowDelayMonthsView = false;
    }

    /// <summary>
    /// To cancel the Autoship
    /// </summary>
    /// <param name="AutoShip">true means to reactivate or if false then cancel the Autoship</param>
    private async Task CancelShipment(bool AutoShip)
    {
        // The shared guard also covers reactivation, since ReactivateSubscriptionTapped goes
        // through this method.
        if (IsBusy)
        {
            return;
        }

        IsBusy = true;

        // Stays null on the direct path, so PerformCancelOrder skips SubmitReasons there.
        SubmitCancellationReasonsModel reasonsModel = null;
        try
        {


            // The main layout shows only with an active AutoShip, so a cancel asks for reasons.
            // Reactivating from the reactivate view has ShowMainLayout false and posts directly.
            if (ShowMainLayout)
            {
                await GetCancellationReasonsAndShowPopUp();

                // The cancel request is not sent here. It runs later, when the reasons popup sends
                // ReasonsAndCommentMessage, and it carries the chosen reasons. IsBusy is cleared
                // as soon as the popup has been shown, not when the cancel finishes.
                // A popup closed without submitting leaves the last registration in place.
                WeakReferenceMessenger.Default.Unregister<ReasonsAndCommentMessage>(this);
                // The lambda captures the AutoShip argument, so the later request uses the value
                // from this call.
                WeakReferenceMessenger.Default.Register<ReasonsAndCommentMessage>(this, async (recipient, message) =>
                {
                    await PerformCancelOrder(message.CancellationReasons, AutoShip);
                });

            }
            else
            {
                // Removes any handler left from an earlier popup, so a stale reasons message can't
                // post a second request.
                WeakReferenceMessenger.Default.Unregister<ReasonsAndCommentMessage>(this);
                await PerformCancelOrder(reasonsModel, AutoShip);
            }

        }
        catch (Exception ex)
        {
            await Application.Current.MainPage.DisplayAlert("", "There was a problem: " + ex.Message, "OK");
        }

        // Reached after the catch as well, so an exception doesn't leave the commands blocked.
        IsBusy = false;
    }

    /// <summary>
    /// To Get List of Cancellation Reasons
    /// </summary>
    private async Task GetCancellationReasonsAndShowPopUp()
    {
        try
        {
            // The getlist=true query asks for the list of reasons.
            string url = Config.GetBaseUrl() + "autoshipcancellationreasons" + "?getlist=true";

            var cancellationReasonsResponse = await _ApiManager.GetApiAsync<CancellationReasonsModel>(url, false);

            // Only the Success flag is checked. On success the whole response is passed to the
            // popup page under the "ReasonsResponse" key.
            if (cancellationReasonsResponse.Success)
            {
                await Shell.Current.GoToAsync(nameof(CancellationReasonPopUpPage), true, new Dictionary<string, object>()
                    {
                        { "ReasonsResponse", cancellationReasonsResponse }
                    });
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "There was a problem", "OK");
            }
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// To Cancel the Autoship
    /// </summary>
    private async Task PerformCancelOrder(SubmitCancellationReasonsModel reasonsData, bool AutoShip)
    {
        try
        {

            // AutoShip true posts a reactivation and false posts a cancellation. Both use the same
            // endpoint and request shape.
            if (Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
            {

                AutoShipRequestModel requestData = new AutoShipRequestModel()
                {
                    Cid = Preferences.Default.Get("CustomerID", string.Empty),
                    Autoship = AutoShip
                };

                string url = Config.GetBaseUrl() + "subscription";


                var responseObject = await _ApiManager.PostApiAsync<AutoShipRequestModel, ScheduleModel>(requestData, url);


                if (responseObject.StatusCode == HttpStatusCode.OK)
                {
                    if (responseObject.Success)
                    {
                        GrayOutPages = !AutoShip;

                        // When the server returns a NextProcessedDate, CheckForPastOrder posts it
                        // as the next order date. That path reloads the schedule only if its own
                        // request reports success, while the else branch reloads directly.
                        if (!string.IsNullOrEmpty(responseObject.Data.NextProcessedDate))
                        {
                            await CheckForPastOrder(responseObject.Data.NextProcessedDate);
                        }

                        else
                        {
                            await GetScheduledDate();
                        }

                        // Reasons are sent only after the subscription change has succeeded, and
                        // only when the popup supplied them.
                        if (reasonsData != null)
                        {
                            await SubmitReasons(reasonsData);
                        }

                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", "Sorry, looks like there was a problem. Please try again after sometime.", "OK");
                    }
                }

                else
                {
                    await Application.Current.MainPage.DisplayAlert("", responseObject.Status, "OK");
                }

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
            }

        }
        catch (Exception ex)
        {
            //in case of any error, continue on the same page
            await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
        }

    }

    /// <summary>
    /// To submit the cancellation reason
    /// </summary>
    private async Task SubmitReasons(SubmitCancellationReasonsModel reasonsData)
    {

        try
        {
            string url = Config.GetBaseUrl() + "cancellationreasons";

            // Only a non-OK status is reported. The response body is not read, and exceptions are
            // swallowed.
            var responseObject = await _ApiManager.PostApiAsync<SubmitCancellationReasonsModel, SubmitCancellationReasonsModel>(reasonsData, url);

            if (responseObject.StatusCode != HttpStatusCode.OK)
            {
                await Application.Current.MainPage.DisplayAlert("", "There was a problem", "OK");
            }
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// To show an alert to user for past orders that needs to sent with next order
    /// </summary>
    private async Task CheckForPastOrder(string PastOrder)
    {
        // Also guarded by the caller, so an empty string never reaches DateSelected from here.
        if (!string.IsNullOrEmpty(PastOrder))
        {
            await DateSelected(PastOrder);
        }
    }

   

    /// <summary>
    /// To reactivate the cancelled subscription
    /// </summary>
    [RelayCommand]
    private async Task ReactivateSubscriptionTapped()
    {
        // Passing true makes PerformCancelOrder request reactivation.
        await CancelShipment(true);
    }

    /// <summary>
    /// To go to My Pack
    /// </summary>
    [RelayCommand]
    private async Task ViewMyOrderTapped()
    {
        try
        {
            // The same IsBusy guard as the other commands keeps a double tap from pushing My Pack
            // twice.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            // The after-reactivation view is hidden before navigating, so it isn't showing when
            // the user comes back.
            ShowAfterReactivationView = false;
            await Shell.Current.GoToAsync(nameof(MyPackPage));

        }
        catch (Exception ex)
        {
        }

        IsBusy = false;

    }

    /// <summary>
    /// To Submit the Change for next date for order processing
    /// </summary>
    private async Task DateSelected(string selectedDate)
    {
        // Posts the server-supplied date string as it is, with no calendar checks or confirmation.
        try
        {


            if (Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
            {
                string CustomerIdEncrypted = Preferences.Default.Get("CustomerID", string.Empty);
                ScheduleChangeRequestModel requestData = new ScheduleChangeRequestModel()
                {
                    Cid = CustomerIdEncrypted.ToString(),
                    NextOrderDate = selectedDate
                };

                string url = Config.GetBaseUrl() + "postnextorderdate";


                var responseObject = await _ApiManager.PostApiAsync<ScheduleChangeRequestModel, ScheduleModel>(requestData, url);


                if (responseObject.StatusCode == HttpStatusCode.OK)
                {
                    // Success here means the Status text equals "Success", not the Success flag.
                    // Only then is the server's message shown and the schedule reloaded.
                    if (responseObject.Status == "Success")
                    {
                        await Application.Current.MainPage.DisplayAlert("", responseObject.Data.Message, "OK");

                        await GetScheduledDate();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", "Sorry, looks like there was a problem. Please try again after sometime.", "OK");
                    }
                }
                else
                {
                    // For a non-OK HTTP status, the server's Status text is shown.
                    await Application.Current.MainPage.DisplayAlert("", responseObject.Status, "OK");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
            }

        }
        catch (Exception ex)
        {
            //in case of any error, continue on the same page
            await Application.Current.MainPage.DisplayAlert("", "There was a problem: " + ex.Message, "OK");
        }
    }



    /// <summary>
    /// To Go to delay orders page
    /// </summary>
    [RelayCommand]
    private void GotoDelayTapped()
    {
        // Leaves _ShowDelayView as it is. If it is false, back from this delay view goes to the
        // main cancel view.
        ResetView();
        ShowOtherView = false;
        ShowDelayMonthsView = true;
    }

    /// <summary>
    /// To apply the one time discount coupon code
    /// </summary>
    [RelayCommand]
    private async Task ApplyOneTimeDiscountTapped()
    {
        try
        {
            string url = Config.GetBaseUrl() + "CancelSubscriptionOneTimeDiscount";

            // Sends the stored customer ID with a fixed coupon literal.
            DiscountTooExpensiveRequestModel requestData = new DiscountTooExpensiveRequestModel()
            {
                Cid = Preferences.Default.Get("CustomerID", string.Empty),
                Coupon = "SUPERSAVE40APP"
            };


            var responseObject = await _ApiManager.PostApiAsync<DiscountTooExpensiveRequestModel, GenericResponseModel>(requestData, url);


            if (responseObject.StatusCode == HttpStatusCode.OK)
            {
                // On an OK status a bottom sheet is opened, and the server's message is put into
                // WhyWeAskText with ShowGotIt set. The Success flag isn't checked.
                WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());

                ShowGotIt = true;
                WhyWeAskText = responseObject.Data.Message;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "There was a problem", "OK");
            }
        }
        catch (Exception ex)
        {
            //in case of any error, continue on the same page
        }
    }
    #endregion

    [RelayCommand]
    private void CloseBottomSheet()
    {
        // Pairs with the OpenBottomSheetMessage sent in ApplyOneTimeDiscountTapped.
        WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
    }
}
