/*
 * Fetches a chat URL from the contact-info endpoint and publishes it through the observable
 * ChatUrl property, but only after a connectivity check passes. Failures show an alert and, except
 * when the device is offline, pop the current page off the navigation stack.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CalvaNor.ApiManager;
using CalvaNor.Models.ContactUs;

namespace CalvaNor.ViewModels.Chat
{
    public partial class ChatContainerViewModel : BaseViewModel
    {
        IApiManager _ApiManager;

        [ObservableProperty]
        string chatUrl;

        public ChatContainerViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;
        }

        /// <summary>
        /// ChatUrl changes only on the success path, so on every other path a bound view keeps the
        /// value it already had.
        /// </summary>
        internal async Task GetContactInfo()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    string customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    string dashboardUrl = Config.GetBaseUrl() + "contactinfo?contact=true";
                    ContactUsModel responseModel = await _ApiManager.GetApiAsync<ContactUsModel>(dashboardUrl, false);
                    // Both the HTTP status and the body's Success flag must hold; otherwise the
                    // server message in Data is shown and the page is closed.
                    if (responseModel.StatusCode == System.Net.HttpStatusCode.OK && responseModel.Success)
                    {
                        ChatUrl = responseModel.Data.ZendeskUrl;
                    }
                    else
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", responseModel.Data.Message, "OK");
                        await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PopAsync();
                    }
                }
                else
                {
                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception)
            {
                // Any exception lands here and closes the page, such as one thrown when the
                // response or its Data is null.
                await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PopAsync();
            }
        }
    }
}
