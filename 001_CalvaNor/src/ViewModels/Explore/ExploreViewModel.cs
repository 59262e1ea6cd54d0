/*
 * Backs the Explore screen, which shows either articles from the app's own API or Vimeo videos,
 * with topic filters and a text search over each list. Filter taps go through FilterItemTapped,
 * which marks one button style, clears the list for the visible view and refetches through
 * GetExploreArticles or GetVideos. Switching views calls ClearFilter, which takes the same path
 * with "ViewAll". Each list keeps an unfiltered collection beside the bound one, and the search
 * commands rebuild the bound list from it on each text change. GetVideos records the last-page
 * query, and LoadMoreVideoData asks for the next library page until that page is reached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using CalvaNor.ApiManager;
using CalvaNor.Models.Explore;
using Newtonsoft.Json;
using CalvaNor.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;

namespace CalvaNor.ViewModels.Explore
{
    public partial class ExploreViewModel : BaseViewModel
    {
        /// <summary>
        /// Used for every fetch; set once in the constructor.
        /// </summary>
        private IApiManager _ApiManager; 

        [ObservableProperty]
        bool showArticlesView = true;

        /// <summary>
        /// Bound article list; search and fetches assign a new collection instead of changing this
        /// one, so the generated property raises its change notification.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<Article> articlesList;

        /// <summary>
        /// Full result of the last article fetch; searches filter from it, so clearing the search
        /// text brings back every article.
        /// </summary>
        ObservableCollection<Article> ArticlesListUnfiltered;

        [ObservableProperty]
        ObservableCollection<Datum> videosList;

        ObservableCollection<Datum> VideosListFiltered;

        /// <summary>
        /// After a video fetch this refers to the same collection object as VideosList, not a copy,
        /// so later adds to VideosList also show up here.
        /// </summary>
        ObservableCollection<Datum> VideosListUnfiltered;

        /// <summary>
        /// Holds the most recent article search result; null until the first non-empty search.
        /// </summary>
        ObservableCollection<Article> ArticlesListFiltered;

        [ObservableProperty]
        bool showVideoView = false;

        /// <summary>
        /// Shared by the article and video searches.
        /// </summary>
        [ObservableProperty]
        bool showNoResultsView;

        [ObservableProperty]
        bool buttonSelectedValue = false;

        /// <summary>
        /// View All starts selected and the other buttons unselected, matching the initial "View
        /// All" article filter.
        /// </summary>
        [ObservableProperty]
        Style viewAllButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterSelectedButton"];

        [ObservableProperty]
        Style weightManagementButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];

        [ObservableProperty]
        Style energyButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];

        [ObservableProperty]
        Style stressButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];

        [ObservableProperty]
        Style hSNButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];

        [ObservableProperty]
        Style digestionButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];

        [ObservableProperty]
        string viewName = "articles";

        [ObservableProperty]
        string searchedText;


        /// <summary>
        /// True while a video folder filter is active; LoadMoreVideoData returns early while it is
        /// set.
        /// </summary>
        [ObservableProperty]
        bool showClearFilter = false;

        /// <summary>
        /// The article counterpart of ShowClearFilter; it has no effect on paging.
        /// </summary>
        [ObservableProperty]
        bool showClearFilterArticles = false;

        [ObservableProperty]
        string articlesSelectedFilterAttribute = "View All";

        /// <summary>
        /// Null until the first filter tap in the video view.
        /// </summary>
        [ObservableProperty]
        string videoSelectedFilterAttribute;

        /// <summary>
        /// Query part of the last-page link from the latest video fetch, such as "?page=7"; while
        /// it is empty, the paging parse fails and nothing more loads.
        /// </summary>
        string finalPageUrl = string.Empty;

        /// <summary>
        /// Also acts as the busy flag that keeps page loads from overlapping.
        /// </summary>
        [ObservableProperty]
        bool showActivityIndicator;

        /// <summary>
        /// Number of the highest library page appended so far.
        /// </summary>
        int videoPage = 1;


        /// <summary>
        /// Starts every bound and unfiltered list empty, so bindings and the Clear calls in
        /// FilterItemTapped find a collection before the first fetch.
        /// </summary>
        public ExploreViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;
            ArticlesList = new ObservableCollection<Article>();
            VideosList = new ObservableCollection<Datum>();
            ArticlesListUnfiltered = new ObservableCollection<Article>();
            VideosListUnfiltered = new ObservableCollection<Datum>();
        }

        /// <summary>
        /// Fetches articles, optionally for one concern sent as a "concern" query value; for
        /// example, "energy" gives "getArticlesbyConcern?concern=energy" after the base URL. On
        /// success, the bound and unfiltered lists become separate collections of the same
        /// articles. On an unsuccessful response, both are left as they were. A null response or a
        /// null Articles value throws into the catch, which shows the sync alert.
        /// </summary>
        internal async Task GetExploreArticles(string healthConcern = null)
        {
            try
            {
                // When offline, nothing is requested and only the network alert is shown.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {

                    string customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    string url = Config.GetBaseUrl() + "getArticlesbyConcern";


                    if (!string.IsNullOrEmpty(healthConcern))
                    {
                        url = url + "?concern=" + healthConcern;
                    }

                    var exploreArticlesResponse = await _ApiManager.GetApiAsync<ArticlesModel>(url, true);
                    if (exploreArticlesResponse.Success)
                    {
                        ArticlesList = new ObservableCollection<Article>(exploreArticlesResponse.Articles);
                        ArticlesListUnfiltered = new ObservableCollection<Article>(exploreArticlesResponse.Articles);
                    }
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");

                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        /// <summary>
        /// Checks connectivity only and shows the network alert when offline; any exception is
        /// swallowed.
        /// </summary>
        internal async Task GetArticles()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    await App.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");

                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Loads videos either for one Vimeo folder or for one page of the whole library. pageNo is
        /// a full query such as "?page=2" and is used only when folderId is empty. A null pageNo
        /// adds nothing to the string, so the first library request ends at the all-videos path.
        /// </summary>
        internal async Task GetVideos(string folderId = null, string pageNo = null)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {

                    string customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    string url = Constants.VimeoBaseUrl + Constants.VimeoUsersPath;
                    if (string.IsNullOrEmpty(folderId))
                    {
                        url = url + Constants.VimeoGetAllVideos + pageNo;
                    }
                    else
                    {
                        // Folder requests carry no page query, so a folder load is a single
                        // request that paging never extends.
                        url = url + Constants.VimeoGetVideosForFolder + folderId + Constants.VimeoGetAllVideos;
                    }

                    var videoResponse = await _ApiManager.GetApiAsync<VideosModel>(url, true);
                    // A null response shows the sync alert below; a null VideoData throws into the
                    // catch instead.
                    if (videoResponse != null)
                    {
                        // A first page starts the list again, so a reload, or a second load
                        // still under way, does not repeat it.
                        if (pageNo == null)
                        {
                            videoPage = 1;
                            VideosList.Clear();
                        }
                        // Pages are appended rather than replacing the list, which is what lets
                        // LoadMoreVideoData grow it page by page.
                        foreach(var data in videoResponse.VideoData)
                        {
                            VideosList.Add(data);
                        }  
                        VideosListUnfiltered = VideosList;
                        // Keeps only the query part of the last-page link, from the '?' on. For
                        // example, "/videos?page=7" gives "?page=7". If Paging.Last has no '?',
                        // IndexOf returns -1 and Substring throws into the catch below, which shows
                        // the sync alert.
                        finalPageUrl = videoResponse.Paging.Last.Substring(videoResponse.Paging.Last.IndexOf('?'));
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                    }
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }


        /// <summary>Adds the next page of the whole library; finalPageUrl holds "?page=last".</summary>
        [RelayCommand]
        async Task LoadMoreVideoData()
        {
            // Returns when a load is running, a folder filter is shown, finalPageUrl isn't a
            // number once "?page=" is removed, or the last page is already loaded. For example,
            // with finalPageUrl "?page=7" and videoPage 3 the guard passes, and the pre-increment
            // sends "?page=4" with videoPage already set to 4 while the request runs.
            if (ShowActivityIndicator || ShowClearFilter || !int.TryParse(finalPageUrl.Replace("?page=", ""), out int lastPage) || videoPage >= lastPage)
                return;
            // Set before the await, so a second call made during the fetch returns at the guard.
            ShowActivityIndicator = true;
            await GetVideos(null, "?page=" + ++videoPage);
            ShowActivityIndicator = false;
        }

        /// <summary>
        /// Sets the view flags before ClearFilter because its "ViewAll" path reloads whichever view
        /// ShowVideoView selects. ClearFilter's task is not awaited, so this returns before the
        /// reload finishes.
        /// </summary>
        [RelayCommand]
        void ShowArticles()
        {
            ButtonSelectedValue = false;
            ShowArticlesView = true;
            ShowVideoView = false;
            ViewName = "articles";
            SearchedText = string.Empty;
            ClearFilter();
        }

        /// <summary>
        /// Mirrors ShowArticles for the video view; the flags must change first so that ClearFilter
        /// reloads videos.
        /// </summary>
        [RelayCommand]
        void ShowVideos()
        {
            ButtonSelectedValue = true;
            ShowArticlesView = false;
            ShowVideoView = true;
            ViewName = "videos";
            SearchedText = string.Empty;
            ClearFilter();
        }


        /// <summary>
        /// The cast means a parameter that isn't a string throws out of the command. Each tap first
        /// unselects every button, then marks the tapped one and reloads only the visible view. A
        /// string that matches no case leaves all buttons unselected and loads nothing. Each
        /// clear-filter flag is set only after its fetch completes.
        /// </summary>
        [RelayCommand]
        async Task FilterItemTapped(object x)
        {
            var selectedFilter = (string)x;
            // Through its message, this also closes the filter bottom sheet on every tap.
            ResetFilterButtonStyles();
            switch (selectedFilter)
            {
                case "ViewAll":
                    ViewAllButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterSelectedButton"];
                    if (ShowVideoView)
                    {
                        VideoSelectedFilterAttribute = "View All";
                        // Clearing before the fetch leaves the list empty while the request runs,
                        // and still empty if it fails.
                        VideosList.Clear();
                        await GetVideos(null, null);
                        // Clearing this flag after a View All load lets LoadMoreVideoData page
                        // again.
                        ShowClearFilter = false;
                    }
                    else
                    {
                        ArticlesSelectedFilterAttribute = "View All";
                        ArticlesList.Clear();
                        // Both are cleared because ArticlesList and ArticlesListUnfiltered are
                        // separate collections.
                        ArticlesListUnfiltered.Clear();
                        await GetExploreArticles();
                        ShowClearFilterArticles = false;
                    }

                    break;

                case "WeightManagement":
                    WeightManagementButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterSelectedButton"];
                    if (ShowVideoView)
                    {
                        VideoSelectedFilterAttribute = "Weight Management";
                        VideosList.Clear();
                        await GetVideos(Constants.VimeoWeightManagementFolder, null);
                        // Blocks library paging while folder results are shown.
                        ShowClearFilter = true;
                    }
                    else
                    {
                        ArticlesSelectedFilterAttribute = "Weight Management";
                        ArticlesList.Clear();
                        ArticlesListUnfiltered.Clear();
                        await GetExploreArticles("weightmanagement");
                        ShowClearFilterArticles = true;
                    }
                    break;
                case "Energy":
                    EnergyButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterSelectedButton"];
                    if (ShowVideoView)
                    {
                        VideoSelectedFilterAttribute = "Energy";
                        VideosList.Clear();
                        await GetVideos(Constants.VimeoEnergyFolder, null);
                        ShowClearFilter = true;
                    }
                    else
                    {
                        ArticlesSelectedFilterAttribute = "Energy";
                        ArticlesList.Clear();
                        ArticlesListUnfiltered.Clear();
                        await GetExploreArticles("energy");
                        ShowClearFilterArticles = true;
                    }
                    break;
                case "Stress":
                    StressButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterSelectedButton"];
                    if (ShowVideoView)
                    {
                        VideoSelectedFilterAttribute = "Stress";
                        VideosList.Clear();
                        await GetVideos(Constants.VimeoStressFolder, null);
                        ShowClearFilter = true;
                    }
                    else
                    {
                        ArticlesSelectedFilterAttribute = "Stress";
                        ArticlesList.Clear();
                        ArticlesListUnfiltered.Clear();
                        await GetExploreArticles("stress");
                        ShowClearFilterArticles = true;
                    }
                    break;
                case "Digestion":
                    DigestionButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterSelectedButton"];
                    if (ShowVideoView)
                    {
                        VideoSelectedFilterAttribute = "Digestion";
                        VideosList.Clear();
                        await GetVideos(Constants.VimeoDigestionFolder, null);
                        ShowClearFilter = true;
                    }
                    else
                    {
                        ArticlesSelectedFilterAttribute = "Digestion";
                        ArticlesList.Clear();
                        ArticlesListUnfiltered.Clear();
                        await GetExploreArticles("digestion");
                        ShowClearFilterArticles = true;
                    }
                    break;
                case "HSN":
                    HSNButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterSelectedButton"];
                    if (ShowVideoView)
                    {
                        VideoSelectedFilterAttribute = "Hair Skin & Nails";
                        VideosList.Clear();
                       
                            await GetVideos(Constants.VimeoHSNFolder, null);
                        ShowClearFilter = true;
                       
                    }
                    else
                    {
                        ArticlesSelectedFilterAttribute = "Hair Skin & Nails";
                        ArticlesList.Clear();
                        ArticlesListUnfiltered.Clear();
                        await GetExploreArticles("hsn");

                        ShowClearFilterArticles = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Besides unselecting all six filter buttons, this sends CloseBottomSheetMessage.
        /// </summary>
        private void ResetFilterButtonStyles()
        {
            ViewAllButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];
            WeightManagementButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];
            EnergyButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];
            StressButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];
            DigestionButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];
            HSNButtonStyle = (Style)Microsoft.Maui.Controls.Application.Current.Resources["FilterUnSelectedButton"];
            WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
        }

        [RelayCommand]
        void OpenFilter()
        {
            // The view that receives this message opens the filter sheet; nothing here waits for
            // it.
            WeakReferenceMessenger.Default.Send(new OpenBottomSheetMessage());
        }

        /// <summary>
        /// Reuses the View All branch, reloading the unfiltered list for the visible view.
        /// </summary>
        [RelayCommand]
        async Task ClearFilter()
        {
            await FilterItemTapped("ViewAll");
        }


        [RelayCommand]
        void CloseFilter()
        {
            WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
        }

        /// <summary>
        /// Only closes the sheet; each filter already took effect when it was tapped.
        /// </summary>
        [RelayCommand]
        void ApplyFilters()
        {
            WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
        }


        /// <summary>
        /// Opens ExploreDetailPage with the article URL and title and isArticle true. An obj that
        /// isn't an Article throws InvalidCastException, which is caught and written to the
        /// console.
        /// </summary>
        [RelayCommand]
        async Task ArticleTapped(object obj)
        {
            try
            {
                Article item = (Article)obj;
                var param = new Dictionary<string, object>
                                    {
                                        { "ItemUrl", item.ArticleUrl },
                                        { "ItemName", item.Title },
                                        {"VideoId", null},
                                        { "isArticle", true }

                                    };

                await Shell.Current.GoToAsync("ExploreDetailPage", true, param);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same navigation as ArticleTapped, but passes the video's PlayerEmbedUrl and Name with
        /// isArticle false.
        /// </summary>
        [RelayCommand]
        async Task VideoTapped(object obj)
        {
            try
            {
                Datum item = (Datum)obj;
                var param = new Dictionary<string, object>
                                    {
                                        { "ItemUrl", item.PlayerEmbedUrl },
                                        { "ItemName", item.Name },
                                        { "VideoId", null },
                                        { "isArticle", false }

                                    };
                await Shell.Current.GoToAsync("ExploreDetailPage", true, param);
               
               
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Filters VideosListUnfiltered by a case-insensitive substring match on Name; for example,
        /// "stress" matches "Managing Stress". An argument that isn't TextChangedEventArgs makes e
        /// null. The exception that follows, like one from a null Name, is swallowed and leaves the
        /// list unchanged.
        /// </summary>
        [RelayCommand]
        private void VideoSearch(object obj)
        {
            try
            {
                TextChangedEventArgs e = obj as TextChangedEventArgs;
                // Empty text restores the unfiltered collection and hides the no-results view.
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    ShowNoResultsView = false;
                    VideosList = VideosListUnfiltered;
                }
                else
                {
                    VideosListFiltered = new ObservableCollection<Datum>(VideosListUnfiltered.Where(x => x.Name.ToLower().Contains((e.NewTextValue).ToLower())));

                    VideosList = VideosListFiltered;

                    if (VideosList.Count == 0)
                    {
                        ShowNoResultsView = true;
                    }
                    else
                    {
                        ShowNoResultsView = false;
                    }
                }
            }

            catch (Exception exc)
            {

            }
        }
        /// <summary>
        /// Same search as VideoSearch, matched on Title against ArticlesListUnfiltered; it sets the
        /// same ShowNoResultsView flag.
        /// </summary>
        [RelayCommand]
        private void ArticlesSearch(object obj)
        {
            try
            {
                var e = obj as TextChangedEventArgs;
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    ShowNoResultsView = false;
                    ArticlesList = ArticlesListUnfiltered;
                }
                else
                {
                    ArticlesListFiltered = new ObservableCollection<Article>(ArticlesListUnfiltered.Where(x => x.Title.ToLower().Contains((e.NewTextValue).ToLower())));

                    ArticlesList = ArticlesListFiltered;

                    if (ArticlesList.Count == 0)
                    {
                        ShowNoResultsView = true;
                    }
                    else
                    {
                        ShowNoResultsView = false;
                    }
                }
            }
            catch (Exception exc)
            {

            }
        }

    }
}
