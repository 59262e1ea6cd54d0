/*
 * Drives a progress screen that shows a calendar of daily completion percentages, today's pack
 * figures, reminder times and a bottom sheet for a tapped day or an earned reward. Each loader
 * builds a GET URL from the base URL, the stored customer id and query values, calls the injected
 * IApiManager, and copies the response into observable properties the view binds to. Tapping a day
 * loads that date's packs into the properties ending in 1 and opens the sheet through
 * WeakReferenceMessenger. Selecting a pack posts it, refreshes today's figures when the date is
 * not past, shows a milestone sheet or closes the sheet, then reloads the monthly calendar. The
 * IsBusy flag keeps DayTapped and PostPackDetails from starting while either is in flight.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Plugin.Maui.Calendar.Models;
using Plugin.Maui.Calendar.Shared.Models;
using CalvaNor.ApiManager;
using CalvaNor.Models;
using CalvaNor.Models.Progress;
using CalvaNor.Views.TermsAndConditions;
#nullable disable
namespace CalvaNor.ViewModels.Progress;

public partial class ProgressViewModel : BaseViewModel
{

    /// <summary>
    /// Lower bound of selectable calendar days; the constructor sets a fallback that
    /// GetMonthlyProgressAsync replaces.
    /// </summary>
    [ObservableProperty]
    private DateTime minDate;

    /// <summary>
    /// Upper bound, fixed to the day this view model is constructed, so it does not move if the app
    /// stays open past midnight.
    /// </summary>
    [ObservableProperty]
    private DateTime maxDate;

    [ObservableProperty]
    private bool showFirstOrderShippedMessage;

    /// <summary>
    /// Calendar markers keyed by date; it starts as the same instance as _eventCollection, which
    /// BuildProgressEvents relies on.
    /// </summary>
    [ObservableProperty]
    private EventCollection events;

    /// <summary>
    /// Placeholder shown whenever a slot has no reminder time; GetReminderTime writes the same text
    /// back when the server reports the slot turned off.
    /// </summary>
    [ObservableProperty]
    private string amReminderDisplayTime = "-Not Set-";

    [ObservableProperty]
    private string pmReminderDisplayTime = "-Not Set-";

    [ObservableProperty]
    private string nightReminderDisplayTime = "-Not Set-";

    /// <summary>
    /// Progress and distribution values for today's AM, PM and Night packs, written only by
    /// GetUserPacks.
    /// </summary>
    [ObservableProperty]
    private int aMProgress;

    [ObservableProperty]
    private int pMProgress;

    [ObservableProperty]
    private int nightProgress;

    [ObservableProperty]
    private int aMDistribution;

    [ObservableProperty]
    private int pMDistribution;

    [ObservableProperty]
    private int nightDistribution;

    /// <summary>
    /// Default reward texts; PostPackDetails overwrites them for milestones in subgroup B or D, and
    /// the subtitle it sets for B equals this default.
    /// </summary>
    [ObservableProperty]
    private string progressGoldTitle = "Go for gold";

    [ObservableProperty]
    private string progressGoldSubTitle = "Take your vitamins 14 days in a row and earn $5 in account credits!";

    /// <summary>
    /// The tapped day as yyyy-MM-dd, later sent as PackDate by SelectedPackClicked;
    /// UserSelectedDate holds the same day in display form.
    /// </summary>
    [ObservableProperty]
    private string userSelectedDay;

    [ObservableProperty]
    private string userSelectedDate;

    /// <summary>
    /// Same figures as AMProgress and its siblings but for the tapped day, written only by
    /// DayTapped, so the sheet can show another day without touching today's values.
    /// </summary>
    [ObservableProperty]
    private int aMProgress1;

    [ObservableProperty]
    private int pMProgress1;

    [ObservableProperty]
    private int nightProgress1;

    [ObservableProperty]
    private int aMDistribution1;

    [ObservableProperty]
    private int pMDistribution1;

    [ObservableProperty]
    private int nightDistribution1;

    /// <summary>
    /// Four flags choosing what the shared bottom sheet shows; ResetBottomViews clears all of them
    /// before one is set.
    /// </summary>
    [ObservableProperty]
    private bool showPacksView;

    [ObservableProperty]
    private bool achivementBottomShow;

    [ObservableProperty]
    private bool showTurnOnOffReminders;

    [ObservableProperty]
    private bool showRemindersModifiedView;

    /// <summary>
    /// Per-slot spinners shown while a pack post runs; ResetLoaders clears all three when
    /// PostPackDetails ends.
    /// </summary>
    [ObservableProperty]
    private bool showAMProgressLoader;

    [ObservableProperty]
    private bool showPMProgressLoader;

    [ObservableProperty]
    private bool showNightProgressLoader;

    /// <summary>
    /// Heading and message of the milestone sheet, copied from the submit response.
    /// </summary>
    [ObservableProperty]
    private string title;

    [ObservableProperty]
    private string displayMessage;
    /// <summary>
    /// Plain auto-property with no change notification, used only as a re-entry gate for DayTapped
    /// and PostPackDetails.
    /// </summary>
    public bool IsBusy { get; set; }


    readonly IApiManager _ApiManager;
    private EventCollection _eventCollection;
    /// <summary>
    /// Events and _eventCollection begin as one object, so clearing Events in BuildProgressEvents
    /// empties the collection the loop then refills.
    /// </summary>
    public ProgressViewModel(IApiManager apiManager)
    {
        _ApiManager = apiManager;
        _eventCollection = new EventCollection();
        Events = _eventCollection;
        MinDate = new DateTime(2023, 5, 1);
        MaxDate = DateTime.Today;
        SetHeader();
    }

    /// <summary>
    /// Configures the shared header from the base class: a transparent bar with black "Progress"
    /// text, a placeholder back button and no menu buttons.
    /// </summary>
    private void SetHeader()
    {
        ShowDummyBackButton = true;
        ShowBackButton = false;
        ShowMenuButton = false;
        BackLogoSource = "back";
        HeaderBgColor = Colors.Transparent;
        HeaderTextColor = Colors.Black;
        HeaderText = "Progress";
        IsHeaderTextVisible = true;
        ShowRightNavMenu = false;
    }
    /// <summary>
    /// Loads pack figures for currentDate into today's properties; the date goes into the dt query
    /// value unchanged, so callers pass yyyy-MM-dd. Values change only when the status is OK and
    /// Success is set; without internet an alert is shown instead.
    /// </summary>
    internal async Task GetUserPacks(string currentDate)
    {
        try
        {
            string Id = Preferences.Default.Get("CustomerID", string.Empty);
            var getPackDetailsUrl = Config.GetBaseUrl() + "GetPackDetails?c_id=" + Id + "&dt=" + currentDate;
            

            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                ProgressGetPacksModel responseFromApi = await _ApiManager.GetApiAsync<ProgressGetPacksModel>(getPackDetailsUrl, false);
                if (responseFromApi.StatusCode == HttpStatusCode.OK)
                {
                    if (responseFromApi.Success)
                    {
                        // A null value converts to 0; a failing conversion throws into the catch,
                        // leaving the remaining properties at their previous values.
                        AMProgress = Convert.ToInt32(responseFromApi.PillProgress.AMPROGRESS);
                        PMProgress = Convert.ToInt32(responseFromApi.PillProgress.PMPROGRESS);
                        NightProgress = Convert.ToInt32(responseFromApi.PillProgress.NIGHTPROGRESS);
                        AMDistribution = Convert.ToInt32(responseFromApi.PillDistribution.AMDISTRIBUTION);
                        PMDistribution = Convert.ToInt32(responseFromApi.PillDistribution.PMDISTRIBUTION);
                        NightDistribution = Convert.ToInt32(responseFromApi.PillDistribution.NIGHTDISTRIBUTION);
                    }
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
    /// Fetches the current year's daily percentages and rebuilds the calendar; unlike the other
    /// loaders it checks neither connectivity nor status code, only Success, and passes true as the
    /// second GetApiAsync argument.
    /// </summary>
    public async Task GetMonthlyProgressAsync()
    {
        try
        {
            var Id = Preferences.Default.Get("CustomerID", string.Empty);
            var getMonthlyProgressUrl = Config.GetBaseUrl() + "GetMonthlyProgress?c_id=" + Id + "&year=" + DateTime.Today.Year;
            var responseFromApi = await _ApiManager.GetApiAsync<GetMonthlyProgressResponseModel>(getMonthlyProgressUrl, true);
            var result = responseFromApi;
            if (result.Success)
            {
                // An empty list leaves the existing markers in place instead of clearing them.
                if (result.ProgressData.Count > 0)
                {


                    // The rebuild is queued on the main thread because the calendar binds to
                    // Events; being queued, MinDate and the shipped flag below can be set before
                    // the markers change.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        BuildProgressEvents(result.ProgressData);
                    });


                }
                // The server's start date replaces the constructor's fallback lower bound.
                // Parsed the same on every device, whatever its culture.
                MinDate = DateTime.Parse(result.CalendarStartDate, System.Globalization.CultureInfo.InvariantCulture);
                ShowFirstOrderShippedMessage = result.IsFirstPackageShipped;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Replaces all markers with one EventModel per day, carrying only that day's percentage. Dates
    /// are parsed with the invariant culture; a parse failure stops the loop after Events was
    /// cleared, leaving only the days added so far.
    /// </summary>
    private void BuildProgressEvents(List<CalvaNor.Models.Progress.ProgressData> progressData)
    {
        try
        {

            //Clearing Events from Event Collection
            Events.Clear();
            
            foreach (var item in progressData)
            {
                _eventCollection.Add(DateTime.Parse(item.ProgressDate, System.Globalization.CultureInfo.InvariantCulture), new List<EventModel>() {
                    new EventModel()
                    {
                        Name = string.Empty,
                        Description = string.Empty,
                        Percentage = item.ProgressPercent,
                    }
                });
            }

            Events = _eventCollection;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Fills the three reminder labels: each shows the server's time string unless that slot's
    /// TurnedOff flag is set, in which case the placeholder is restored. Nothing changes when
    /// Success is false or the call throws.
    /// </summary>
    internal async Task GetReminderTime()
    {
        try
        {
            var Id = Preferences.Default.Get("CustomerID", string.Empty);
            var getMonthlyProgressUrl = Config.GetBaseUrl() + "getReminderTime?c_id=" + Id;
            var responseFromApi = await _ApiManager.GetApiAsync<ReminderResponseTimeModel>(getMonthlyProgressUrl, false);

            if (responseFromApi.Success)
            {
                if (!responseFromApi.ReminderTimeData.AmTurnedOff)
                {
                    AmReminderDisplayTime = responseFromApi.ReminderTimeData.Am; // Set the AM reminder display time
                }
                else
                {
                    AmReminderDisplayTime = "-Not Set-";

                }

                if (!responseFromApi.ReminderTimeData.PmTurnedOff)
                {
                    PmReminderDisplayTime = responseFromApi.ReminderTimeData.Pm; // Set the PM reminder display time
                }
                else
                {
                    PmReminderDisplayTime = "-Not Set-";
                }

                if (!responseFromApi.ReminderTimeData.NightTurnedOff)
                {
                    NightReminderDisplayTime = responseFromApi.ReminderTimeData.Night; // Set the Night reminder display time
                }
                else
                {
                    NightReminderDisplayTime = "-Not Set-";
                }
            }
        }
        catch (Exception)
        {
        }
    }



    /// <summary>
    /// Bound to the calendar's day tap; the parameter must be a boxed DateTime, otherwise the cast
    /// throws, the catch swallows it and the tap does nothing.
    /// </summary>
    [RelayCommand]
    async Task DayTapped(object currentDate)
    {
        if (IsBusy)
            return;
        IsBusy = true;
        try
        {
            DateTime selectedDate = (DateTime)currentDate;
            // Full month name, day without a leading zero and four-digit year, formatted with the
            // current culture.
            var formattedDate = selectedDate.ToString("MMMM d, yyyy");

            var Id = Preferences.Default.Get("CustomerID", string.Empty);

           
        
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                // Sent as yyyy-MM-dd, the same form stored in UserSelectedDay and parsed back with
                // ParseExact in PostPackDetails.
                var getPackDetailsUrl = Config.GetBaseUrl() + "GetPackDetails?c_id=" + Id + "&dt=" + selectedDate.ToString("yyyy-MM-dd");
                ProgressGetPacksModel responseFromApi = await _ApiManager.GetApiAsync<ProgressGetPacksModel>(getPackDetailsUrl, false);
                if (responseFromApi.StatusCode == HttpStatusCode.OK)
                {
                    if (responseFromApi.Success)
                    {
                        // Successful retrieval of data
                        UserSelectedDay = selectedDate.ToString("yyyy-MM-dd");
                        UserSelectedDate = formattedDate;
                        AMProgress1 = Convert.ToInt32(responseFromApi.PillProgress.AMPROGRESS);
                        PMProgress1 = Convert.ToInt32(responseFromApi.PillProgress.PMPROGRESS);
                        NightProgress1 = Convert.ToInt32(responseFromApi.PillProgress.NIGHTPROGRESS);
                        AMDistribution1 = Convert.ToInt32(responseFromApi.PillDistribution.AMDISTRIBUTION);
                        PMDistribution1 = Convert.ToInt32(responseFromApi.PillDistribution.PMDISTRIBUTION);
                        NightDistribution1 = Convert.ToInt32(responseFromApi.PillDistribution.NIGHTDISTRIBUTION);
                        // Other sheet contents are hidden first so only the packs view is visible
                        // when the sheet opens.
                        ResetBottomViews();
                        ShowPacksView = true;
                        // Sending the message to open bottom sheet
                        WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                    }
                    else
                    {
                        // A reply that fails but has status OK shows the server's own message
                        // rather than the generic sync text.
                        await Application.Current.MainPage.DisplayAlert("", responseFromApi.ResponseMessage, "OK");
                    }
                }
                else
                {

                    await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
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
        // Reached after every outcome, including a caught exception, so later taps are accepted
        // again.
        IsBusy = false;
    }

    private void ResetBottomViews()
    {
        ShowRemindersModifiedView = false; ShowTurnOnOffReminders = false; ShowPacksView = false; AchivementBottomShow = false;
    }

    /// <summary>
    /// Posts a slot for the day shown in the sheet; the parameter is the slot name as a string.
    /// </summary>
    [RelayCommand]
    async Task SelectedPackClicked(object parameter)
    {
        string packName = (string)parameter;
        string currentDate = UserSelectedDay;
        await PostPackDetails(packName, currentDate);
    }

    /// <summary>
    /// Submits one slot of a day's pack and refreshes the screen from the result, keeping the
    /// spinner of that slot visible until the end of the method.
    /// </summary>
    private async Task PostPackDetails(string parameter, string currentDate)
    {

        try
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                string packName = parameter;
                var Id = Preferences.Default.Get("CustomerID", string.Empty);
                PostPackProgressModel packItem = new PostPackProgressModel()
                {
                    CId = Id,
                    PackDate = currentDate,
                    PackName = packName
                };

                // Comparison is ordinal and case-sensitive; any name other than AM or PM,
                // lowercase "am" included, shows the Night spinner.
                if (packName.Equals("AM"))
                {
                    ShowAMProgressLoader = true;
                }
                else if (packName.Equals("PM"))
                {
                    ShowPMProgressLoader = true;
                }
                else
                {
                    ShowNightProgressLoader = true;
                }

                var postPackDetailsUrl = Config.GetBaseUrl() + "submitPackProgress";

                PackProgressResponseModel response =
                    await _ApiManager.PostApiAsync<PostPackProgressModel, PackProgressResponseModel>(packItem, postPackDetailsUrl);

                if (response.Success)
                {
                    // Handle success
                    string currentDateTimeStr = DateTime.Now.ToString("yyyy-MM-dd");
                    // currentDate must be exactly yyyy-MM-dd; otherwise ParseExact throws and the
                    // catch shows the sync alert even though the post itself succeeded.
                    DateTime parsedDate = DateTime.ParseExact(currentDate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // Today's figures reload only for today or a later date; posting for yesterday
                    // makes parsedDate less than Today and skips the refresh. The reload uses
                    // DateTime.Now's date, not currentDate.
                    if (!(parsedDate < DateTime.Today))
                    {
                        await GetUserPacks(currentDateTimeStr);
                    }
                   
                   // Stored first name, empty when none is saved, inserted into the congratulation
                   // title.
                   var firstName = Preferences.Default.Get("FirstName", string.Empty);

                    // When MilestoneAchieved equals 1 the achievement sheet opens; a subgroup
                    // other than B or D keeps whatever gold texts were set last.
                    if (response.PackProgressResponseData.MilestoneAchieved.Equals(1))
                    {
                        if (response.PackProgressResponseData.ProgressSubgroup.Equals("B"))
                        {
                            ProgressGoldTitle = "Congrats, " + firstName + "! \n You earned $5 off!";
                            ProgressGoldSubTitle = "Take your vitamins 14 days in a row and earn $5 in account credits!";
                        }
                        else if (response.PackProgressResponseData.ProgressSubgroup.Equals("D"))
                        {
                            ProgressGoldTitle = "Congrats, " + firstName + "! \n You earned $10 off!";
                            ProgressGoldSubTitle = "You have successfully completed 28 days and earned a $10 credit! Woohoo!";
                        }
                        ResetBottomViews();
                        AchivementBottomShow = true;
                        // Sending the message to open bottom sheet
                        WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
                        Title = response.PackProgressResponseData.Title;
                        DisplayMessage = response.PackProgressResponseData.DisplayMessage;

                    }
                    else
                    {
                        // Without a milestone the sheet is closed, for example after posting from
                        // a tapped day.
                        WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
                    }
                    // Monthly markers reload after every successful post so the calendar shows the
                    // new percentage.
                    await GetMonthlyProgressAsync();


                }
                else
                {
                    Console.WriteLine(response.Success);
                    await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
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

        // Runs after success, failure, no network or a caught exception; the early return for a
        // busy call skips it, leaving the running call's flag and spinners untouched.
        IsBusy = false;
        ResetLoaders();



    }

    private void ResetLoaders()
    {
        ShowAMProgressLoader = false;
        ShowPMProgressLoader = false;
        ShowNightProgressLoader = false;
    }

    /// <summary>
    /// Same flow as SelectedPackClicked but for today's date, so a successful post also reloads
    /// today's figures through GetUserPacks.
    /// </summary>
    [RelayCommand]
    async Task TodayPackSelected(object parameter)
    {
        string packName = (string)parameter;
        string currentDate = DateTime.Today.ToString("yyyy-MM-dd");
        await PostPackDetails(packName, currentDate);
        
    }

    /// <summary>
    /// Closes the bottom sheet by message rather than by changing the view flags.
    /// </summary>
    [RelayCommand]
    void CloseFilter()
    {

        WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
    }

    /// <summary>
    /// Navigates by route name, so the page must be registered with Shell routing under its class
    /// name.
    /// </summary>
    [RelayCommand]
    private async Task ShowTermsPage()
    {
        await Shell.Current.GoToAsync(nameof(RewardsTermsAndConditionsPage));
    }
}
