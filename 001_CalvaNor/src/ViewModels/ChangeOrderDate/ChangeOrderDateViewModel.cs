/*
 * Lets the user move the next standing-order date to a day inside an allowed window and posts the
 * choice to the server. GetScheduledDate fetches the standing order, and SetDates derives MinDate,
 * MaxDate and the calendar's initial selection from it. DayTapped records the tapped day.
 * SubmitDateForChangeOrder posts that day as MM/dd/yyyy, then refetches the order and navigates
 * back on success. Both commands share the IsBusy flag, so a call that arrives while another is
 * running returns at once.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CalvaNor.Models.ChangeOrderDate;
using CalvaNor.Models.MyPack;

namespace CalvaNor.ViewModels.ChangeOrderDate
{
    public partial class ChangeOrderDateViewModel : BaseViewModel
    {
        int _ReorderPushDays;
        /// <summary>
        /// Holds the last tapped day. Until a day is tapped it is default(DateTime).
        /// </summary>
        DateTime DateSelectedForChangeOrder;

        [ObservableProperty]
        DateTime minDate;

        [ObservableProperty]
        DateTime maxDate;

        [ObservableProperty]
        string selectedDateForCalendar;

        /// <summary>
        /// A plain property with no change notification, used only as a re-entry guard by the two
        /// commands.
        /// </summary>
        public bool IsBusy { get; set; }

        public ChangeOrderDateViewModel(ApiManager.IApiManager apiManager)
        {
            _ApiManager = apiManager;
            SetHeader();
        }

        private ApiManager.IApiManager? _ApiManager;

        private void SetHeader()
        {
            try
            {
                ShowBackButton = true;
                BackLogoSource = "back";
                IsHeaderTextVisible = true;
                HeaderBgColor = Colors.Transparent;
                HeaderTextColor = Colors.Black;
                HeaderText = "Change Order Date";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        internal async Task GetScheduledDate()
        {
            // Falls back to an empty customer id when none is saved, and the request is still
            // sent.
            string customerId = Preferences.Default.Get("CustomerID", string.Empty);
            string BaseUrl = Config.GetBaseUrl();
            string URL = BaseUrl + "getstandingorder?c_id=" + customerId + "&apiversion=2";
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var response = await _ApiManager.GetApiAsync<StandingOrderModel>(URL, false);
                // A non-OK status shows the server's Status text. An OK reply with Success false
                // returns silently and leaves the dates unchanged.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    if (response.Success)
                    {
                        SetDates(response);
                    }
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("", response.Status, "OK");
                return;
            }
            await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
        }

        private void SetDates(StandingOrderModel standingOrder)
        {
            try
            {
                _ReorderPushDays = standingOrder.Data.ReOrderPushDays;
                // Parsed the same on every device; if it fails, the catch swallows it before any
                // date is set.
                var trueOrderDate = Convert.ToDateTime(standingOrder.Data.TrueOrderDate, System.Globalization.CultureInfo.InvariantCulture);
                SelectedDateForCalendar = standingOrder.Data.TrueOrderDate;

                // The window runs from tomorrow to 28 days after the later of today and the true
                // order date. If the true order date is 10 days ahead, MaxDate is 38 days from
                // today. If it is today or past, MaxDate is today plus 28.
                MinDate = DateTime.Today.AddDays(1);

                if (trueOrderDate > DateTime.Today)
                {
                    MaxDate = trueOrderDate.AddDays(28);
                    return;
                }
                MaxDate = DateTime.Today.AddDays(28);
            }
            catch (Exception ex)
            {

            }
        }

        [RelayCommand]
        async Task SubmitDateForChangeOrder()
        {
            try
            {
                // Drops taps while a submit is in flight. The early return leaves IsBusy set,
                // because the other call still owns it.
                if (IsBusy) return;
                IsBusy = true;
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    string customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    string BaseUrl = Config.GetBaseUrl();
                    string URL = BaseUrl + "postnextorderdate";
                    // Invariant culture keeps the slash-separated format fixed whatever the
                    // device's region settings are.
                    var postValuesRequest = new ScheduleChangeRequestModel { Cid = customerId, NextOrderDate = DateSelectedForChangeOrder.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) };

                    var response = await _ApiManager.PostApiAsync<ScheduleChangeRequestModel, ChangeOrderDateModel>(postValuesRequest, URL);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        if (response.Success)
                        {
                            await Application.Current.MainPage.DisplayAlert("", response.Data.Message, "OK");
                            // Refreshes MinDate and MaxDate from the server's new state before
                            // leaving the page.
                            await GetScheduledDate();
                            await Shell.Current.GoToAsync("..");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Sorry, looks like there was a problem. Please try again after sometime.", "OK");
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

            }
            // Reached after the try or the catch, so an exception during the post doesn't leave
            // the flag stuck at true.
            IsBusy = false;
        }

        [RelayCommand]
        void DayTapped(object x)
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;

                // A parameter that isn't a boxed DateTime throws InvalidCastException. The catch
                // swallows it, and the previously selected day stays in place.
                DateSelectedForChangeOrder = (DateTime)x;
            }
            catch (Exception ex)
            {

            }
            IsBusy = false;
        }
    }
}
