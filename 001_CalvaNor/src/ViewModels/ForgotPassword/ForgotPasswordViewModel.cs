/*
 * Drives the forgot-password screen: the constructor styles the header, and the ForgotPassword
 * command checks for internet access, validates the typed email, then calls the forgetpassword
 * endpoint. The server's reply fills the bottom-sheet title and body, and an
 * OpenBottomSheetMessage is then sent through WeakReferenceMessenger to whichever recipient is
 * registered. CloseBottomSheet sends the matching close message. Network, validation and any
 * thrown error are reported with alerts instead of the sheet.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CalvaNor.ApiManager;
using CalvaNor.Models;
using CalvaNor.Models.Login;
using System.Text.RegularExpressions;

namespace CalvaNor.ViewModels.ForgotPassword
{
    public partial class ForgotPasswordViewModel : BaseViewModel
    {
        IApiManager _ApiManager;

        public ForgotPasswordViewModel(IApiManager apiManager)
        {
            SetHeader();
            _ApiManager = apiManager;
        }

        private void SetHeader()
        {
            ShowBackButton = true;
            BackLogoSource = "back";
            HeaderBgColor = Colors.Transparent;
            HeaderTextColor = Colors.Black;
        }

        #region PROPERTIES

        [ObservableProperty]
        string customerEmail = string.Empty;

        [ObservableProperty]
        string sheetMessageTitle;

        [ObservableProperty]
        string sheetMessageBody;

        #endregion

        #region COMMAND

        [RelayCommand]
        async Task ForgotPassword()
        {
            try
            {
                var email = CustomerEmail;
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    // An empty string means the email passed every check; any other value is the
                    // message to show.
                    string validationMessage = ValidateForgotPasswordEmail(email);
                    if (validationMessage.Equals(string.Empty))
                    {
                        var url = Config.GetBaseUrl() + "forgetpassword?email=" + Uri.EscapeDataString(CustomerEmail.Trim());
                        var result = await _ApiManager.GetApiAsync<LoginResponseModel>(url, false);
                        if (result.Success)
                        {
                            SheetMessageTitle = "Email sent!";
                        }
                        else
                        {
                            SheetMessageTitle = "Error!";
                        }
                        // The body comes from the server message in both the success and the error
                        // case. It is set before the open message is sent, so the sheet opens with
                        // its text already in place.
                        SheetMessageBody = result.Data.Message;
                        WeakReferenceMessenger.Default.Send<OpenBottomSheetMessage>(new OpenBottomSheetMessage());
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", validationMessage, "OK");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed request or a missing Data in the reply, ends
                // here with the same generic alert.
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        #region VALIDATION

        /// <summary>
        /// Checks run in order (blank, length, pattern), and only the first failing check's message
        /// is returned.
        /// </summary>
        private string ValidateForgotPasswordEmail(string emailId)
        {
            string validationMsg = string.Empty;

            if (!emailId.Trim().Equals(string.Empty))
            {
                // Length is counted before trimming, so surrounding spaces count: 200 characters
                // pass and 201 fail.
                if (emailId.Length <= 200)
                {
                    if (!Regex.IsMatch(emailId.Trim(), "^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$"))
                    {
                        validationMsg = "Please enter a valid email address";
                    }
                }
                else
                {
                    validationMsg = "Sorry, email address should be less than 200 characters.";
                }
            }
            else
            {
                validationMsg = "Please enter your email address";
            }

            return validationMsg;
        }

        #endregion 

        [RelayCommand]
        void CloseBottomSheet()
        {
            WeakReferenceMessenger.Default.Send<CloseBottomSheetMessage>(new CloseBottomSheetMessage());
        }

        #endregion
    }
}
