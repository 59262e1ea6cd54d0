/*
 * Home-screen view model that loads per-customer content from the API and exposes it as bindable
 * properties, with relay commands that navigate through Shell to other pages. Each fetch method
 * follows the same path: check connectivity, read the stored customer ID, build a URL from
 * Config.GetBaseUrl plus an endpoint and a c_id query, await ApiManager.GetApiAsync, then set
 * properties or show an alert. The fetch methods are independent of one another, and nothing in
 * the class calls them. DDVideoTapped reads state that only GetDailyDoseVideos fills, so the
 * daily-dose fetch must succeed before that command sends useful values.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using CalvaNor.ApiManager;
using CalvaNor.Models.Home;
using Article = CalvaNor.Models.Explore.Article;
using ArticlesModel = CalvaNor.Models.Explore.ArticlesModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace CalvaNor.ViewModels.Home
{
    public partial class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned once in the constructor and shared by every fetch method.
        /// </summary>
        IApiManager ApiManager;
        public HomeViewModel(IApiManager apiManager)
        {
            ApiManager = apiManager;
            // Preferences returns "Dear customer" when no FirstName is stored. The value is read
            // only here, so a later change to the preference shows up only in a new instance.
            FirstName = Preferences.Default.Get("FirstName", "Dear customer");
        }

        /// <summary>
        /// ObservableProperty generates a VideoList property that raises change notifications.
        /// Assigning a new collection replaces the list as a whole rather than editing it item by
        /// item.
        /// </summary>
        [ObservableProperty]
        public ObservableCollection<Video> videoList;
        [ObservableProperty]
        ObservableCollection<Article>? articlesList;
        /// <summary>
        /// Only CheckIfCustomerHasSecondOrder sets this flag, and it stays false until that call
        /// succeeds.
        /// </summary>
        [ObservableProperty]
        bool showKeepTrackView;
        [ObservableProperty]
        string? tipName;
        [ObservableProperty]
        string? tipMessage;
        [ObservableProperty]
        string? firstName;
        /// <summary>
        /// The DD properties are filled together by GetDailyDoseVideos. Their generated names keep
        /// the capitals, for example DDVideoTitle.
        /// </summary>
        [ObservableProperty]
        string? dDVideoTitle;
        [ObservableProperty]
        string? dDAuthorImage;
        [ObservableProperty]
        string? dDAuthorName;
        [ObservableProperty]
        string? dDHealthConcern;
        [ObservableProperty]
        string? dDVideoDuration;
        [ObservableProperty]
        string? dDVideoImg;
        [ObservableProperty]
        string? dDVideoUrl;
        /// <summary>
        /// Not observable, since only DDVideoTapped reads it. It stays empty until a daily-dose
        /// load succeeds.
        /// </summary>
        string _dDVideoId = string.Empty;

        [RelayCommand]
        async Task OpenAccountTapped()
        {
            // This relative route pushes onto the current navigation stack, whereas the "//"
            // routes below navigate to an absolute route.
            await Shell.Current.GoToAsync("AccountPage");
        }

        internal async Task GetHomePageVideos()
        {
            try
            {
                // Only NetworkAccess.Internet counts as online. Every other access state shows the
                // connectivity alert and sends no request.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    // With no stored CustomerID the fallback is an empty string, so the URL ends
                    // in "c_id=" with no value. The ID is concatenated without escaping.
                    var customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    var url = Config.GetBaseUrl() + "getHealthConcernsVideos?c_id=" + customerId;
                    var healthConcernResponse = await ApiManager.GetApiAsync<VideosModel>(url, false);
                    // This method checks only the Success flag, while the other fetch methods
                    // first compare StatusCode with OK.
                    if (healthConcernResponse.Success)
                    {
                        // If Videos is null, the ObservableCollection constructor throws
                        // ArgumentNullException, and the catch below turns that into the generic
                        // alert.
                        VideoList = new ObservableCollection<Video>(healthConcernResponse.Videos);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("",
                            "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                    }
                }
                else
                {
                    // Show error if no internet
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception)
            {
                // The catch swallows every exception from the request and the parsing, so a
                // caller's await completes normally unless the alert itself fails.
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        internal async Task CheckIfCustomerHasSecondOrder()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    var url = Config.GetBaseUrl() + "getHealthConcernsVideos?c_id=" + customerId;
                    var healthConcernResponse = await ApiManager.GetApiAsync<SecondOrderModel>(url, false);
                    // There are two levels of checking: the HTTP status first, then the Success
                    // flag in the body. A non-OK status shows the server's Status text as the
                    // alert message.
                    if (healthConcernResponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The && short-circuits, so SecondOrderModelData is read only when Success
                        // is true. For example, Success true with IsFirstOrder true shows the
                        // keep-track view, and any other combination hides it.
                        if (healthConcernResponse.Success && healthConcernResponse.SecondOrderModelData.IsFirstOrder)
                        {
                            ShowKeepTrackView = true;
                        }
                        else
                        {
                            ShowKeepTrackView = false;
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", healthConcernResponse.Status, "OK");
                    }
                }
                else
                {
                    // Show error if no internet
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        internal async Task GetTipOfWeek()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    var url = Config.GetBaseUrl() + "getTipOfWeak?c_id=" + customerId;
                    var healthConcernResponse = await ApiManager.GetApiAsync<TipOfWeekModel>(url, false);
                    if (healthConcernResponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        if (healthConcernResponse.Success)
                        {
                            // A successful response takes both tip texts from TipofWeekData.
                            TipName = healthConcernResponse.TipofWeekData.TipName;
                            TipMessage = healthConcernResponse.TipofWeekData.TipMessage;
                        }
                        else
                        {
                            // When Success is false, a fixed greeting fills both tip properties
                            // instead of showing an alert.
                            TipName = "Hello!";
                            TipMessage = "Thank you for being a customer! We will get you more tips soon.";
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", healthConcernResponse.Status, "OK");
                    }
                }
                else
                {
                    // Show error if no internet
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        internal async Task GetHomePageArticles()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    var url = Config.GetBaseUrl() + "getArticles?c_id=" + customerId;
                    var healthConcernResponse = await ApiManager.GetApiAsync<ArticlesModel>(url, false);
                    if (healthConcernResponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        if (healthConcernResponse.Success)
                        {
                            // ArticlesList is nullable and stays null until the first successful
                            // load, so bindings see no list before then.
                            ArticlesList = new ObservableCollection<Article>(healthConcernResponse.Articles);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("",
                                 "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", healthConcernResponse.Status, "OK");
                    }
                }
                else
                {
                    // Show error if no internet
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        internal async Task GetDailyDoseVideos()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    var url = Config.GetBaseUrl() + "getuserDailyDosagevideo?c_id=" + customerId;
                    var healthConcernResponse = await ApiManager.GetApiAsync<DailyDoseVideoModel>(url, false);
                    // There is no else branch here. A non-OK status leaves all DD properties and
                    // _dDVideoId as they were and shows no alert.
                    if (healthConcernResponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        if (healthConcernResponse.Success)
                        {
                            DDVideoTitle = healthConcernResponse.DailyDoseVideoData.Title;
                            DDHealthConcern = healthConcernResponse.DailyDoseVideoData.HealthConcern;
                            DDVideoDuration = healthConcernResponse.DailyDoseVideoData.DosageVideoDuration;
                            DDVideoUrl = healthConcernResponse.DailyDoseVideoData.DosageVideoUrl;
                            DDAuthorImage = healthConcernResponse.DailyDoseVideoData.AuthorImage;
                            DDAuthorName = healthConcernResponse.DailyDoseVideoData.AuthorName;
                            DDVideoImg = healthConcernResponse.DailyDoseVideoData.VideoImage;
                            // DosageVideoId is stored as a string, and DDVideoTapped passes it as
                            // the "VideoId" parameter.
                            _dDVideoId = healthConcernResponse.DailyDoseVideoData.DosageVideoId.ToString();
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("",
                                "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                        }
                    }
                }
                else
                {
                    // Show error if no internet
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        [RelayCommand]
        async Task OpenProgress()
        {
            // The "//" absolute route replaces the navigation stack with ProgressPage rather than
            // pushing onto it.
            await Shell.Current.GoToAsync("//ProgressPage");
        }

        [RelayCommand]
        async Task OpenMyPack()
        {
            await Shell.Current.GoToAsync("MyPackPage");
        }

        [RelayCommand]
        async Task OpenChat()
        {
            // This is an absolute route like OpenProgress, so it does not return to this page
            // through back navigation.
            await Shell.Current.GoToAsync("//ChatContainerPage");
        }

        [RelayCommand]
        async Task OpenExplore(string list)
        {
            // The command parameter is appended unencoded as a query value. For example, "videos"
            // gives "//ExplorePage?list=videos".
            await Shell.Current.GoToAsync("//ExplorePage?list=" + list);
        }
        [RelayCommand]
        async Task DDVideoTapped(object obj)
        {
            // The obj parameter is unused and the values come from the DD properties. Before
            // GetDailyDoseVideos succeeds, ItemUrl and ItemName are null and VideoId is an empty
            // string.
            var p = new Dictionary<string, object>
            {
                { "ItemUrl", DDVideoUrl },
                { "ItemName",DDVideoTitle },
                { "VideoId", _dDVideoId },
                { "isArticle", false }
            };
            // This overload animates the push and passes the dictionary as navigation parameters,
            // so values are not squeezed into the route string. The three tap commands send the
            // same four keys.
            await Shell.Current.GoToAsync("ExploreDetailPage", true, p);
        }

        [RelayCommand]
        async Task ArticleTapped(object obj)
        {
            // A command parameter that is not an Article throws InvalidCastException, and this
            // method has no catch.
            var item = (Article)obj;
            // Articles carry a null VideoId, and isArticle true marks the item kind for the detail
            // page.
            var p = new Dictionary<string, object>
            {
                { "ItemUrl", item.ArticleUrl },
                { "ItemName", item.Title },
                { "VideoId", null },
                { "isArticle", true }
            };
            await Shell.Current.GoToAsync("ExploreDetailPage", true, p);
        }

        [RelayCommand]
        async Task VideoTapped(object obj)
        {
            // The same cast rule applies to Video. Here VideoId is passed with whatever type
            // Video.VideoId has, while DDVideoTapped always passes a string.
            var item = (Video)obj;
            var p = new Dictionary<string, object>
            {
                { "ItemUrl", item.VideoUrl },
                { "ItemName", item.Title },
                { "VideoId", item.VideoId },
                { "isArticle", false }
            };
            await Shell.Current.GoToAsync("ExploreDetailPage", true, p);
        }

    }
}
