/*
 * Backs the account credits page: the constructor fills the shared header fields from
 * BaseViewModel, and GetContactInfo and GetCredits each check connectivity, fetch one endpoint
 * through the injected IApiManager and publish the result through generated observable properties.
 * GetContactInfo turns the returned markup into an HtmlWebViewSource for HtmlSource and pops the
 * page when it fails. GetCredits fills UpcomingCreditList and ShowUpcomingList. Errors are
 * reported through alerts on Application.Current.MainPage rather than rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using CalvaNor.ApiManager;
using CalvaNor.Models.Credits;
using Application = Microsoft.Maui.Controls.Application;
using CalvaNor.Models.ContactUs;

namespace CalvaNor.ViewModels.Credits
{
    public partial class CreditsViewModel : BaseViewModel
    {
        /// <summary>
        /// Injected API client used for every request here; assigned once in the constructor.
        /// </summary>
        readonly IApiManager _ApiManager;

        #region Variables

        /// <summary>
        /// Generated HtmlSource property; set only after a successful contact info response, so it
        /// stays null until then.
        /// </summary>
        [ObservableProperty] 
        private WebViewSource htmlSource;

        /// <summary>
        /// Stays false until GetCredits receives at least one transaction; nothing here sets it
        /// back to false.
        /// </summary>
        [ObservableProperty] 
        bool showUpcomingList;

        /// <summary>
        /// Replaced as a whole collection rather than filled in place, so the bound list refreshes
        /// through the property change notification.
        /// </summary>
        [ObservableProperty] 
        ObservableCollection<Transaction> upcomingCreditList;
        #endregion
        public CreditsViewModel(IApiManager apiManager)
        {
            SetHeader();
            _ApiManager = apiManager;
        }

        /// <summary>
        /// Only sets header properties inherited from BaseViewModel; the empty catch lets
        /// construction continue even if one of these setters throws.
        /// </summary>
        private void SetHeader()
        {
            try
            {
                //Section for Toolbar
                ShowBackButton = true;
                BackLogoSource = "back";
                IsHeaderTextVisible = true;
                HeaderText = "Account credits";
                HeaderBgColor = Colors.Transparent;
                HeaderTextColor = Colors.Black;
            }
            catch (Exception ex)
            {

            }
        }
        
        internal async Task GetContactInfo()
        {
            try
            {
                // Without internet only an alert is shown and the page stays open, unlike the
                // failure paths below, which also pop it.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var CustomerID = Preferences.Default.Get(nameof(App.SetPreferences.CustomerID), string.Empty);
                    string url = Config.GetBaseUrl() + "contactinfo" +"?contact=true";

                    ContactUsModel response = await _ApiManager.GetApiAsync<ContactUsModel>(url);
                    // The response is read without a null check, so a null result throws into the
                    // catch, which shows the sync alert and pops the page.
                    if (response.StatusCode == HttpStatusCode.OK && response.Success)
                    {
                        HtmlWebViewSource finalStr = new HtmlWebViewSource();
                        // Backslashes are stripped from the FriendBuy markup before it reaches the
                        // web view, so a value like <a href=\"x\"> becomes <a href="x">.
                        var formattedHtml = response.Data.FriendBuy.Replace(@"\", "");
                        finalStr.Html = formattedHtml;
                        HtmlSource = finalStr;
                    }
                    else
                    {
                        // A response that arrives but is not OK or not Success shows the server's
                        // own message, then leaves the page.
                        await Application.Current.MainPage.DisplayAlert("", response.Data.Message, "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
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
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }
        

        internal async Task GetCredits()
        {
            try
            {

                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var CustomerID = Preferences.Default.Get(nameof(App.SetPreferences.CustomerID), string.Empty);
                    // The customer id comes from preferences; if none is stored, the empty default
                    // makes the query end in c_id=.
                    string url = Config.GetBaseUrl() + "getcustomercredits" + "?c_id=" + CustomerID;

                    CreditsResponseModel response = await _ApiManager.GetApiAsync<CreditsResponseModel>(url);
                    // Only the HTTP status is checked here, unlike GetContactInfo, which also
                    // requires Success.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The null-conditional makes a null list compare as false, so both a null
                        // and an empty list leave the flag and the current collection untouched.
                        if(response.Transactions?.Count > 0)
                        {
                            ShowUpcomingList = true;
                            // The predicate on the next line assigns true and returns it, so
                            // FirstOrDefault stops at the first transaction and only that item
                            // gets ShowWillApplyLabel set; with three transactions, only index 0
                            // is flagged.
                            ObservableCollection<Transaction> applicationForms =
                            new ObservableCollection<Transaction>(response.Transactions);

                            //Logic -> For the first item, we have to always show the Will apply label
                            applicationForms.FirstOrDefault(x => x.ShowWillApplyLabel = true);
                            UpcomingCreditList = applicationForms;

                        }
                        else
                        {
                            //No record found. We are not showing anything as we have no record to show the user.
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("",
                            "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!",
                            "OK");
                    }
                }
                else
                {
                    // No connectivity shows the same sync message as a server failure, not a
                    // network message.
                    await Application.Current.MainPage.DisplayAlert("",
                        "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!",
                        "OK");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }



    }
}
