/*
 * Drives a two-step account deletion screen. ConfirmDeleteTapped asks the server to email an
 * authentication code and, for the "Confirm" choice, swaps the confirm view for the code entry
 * view by flipping ShowConfirmView and ShowCodeView. VerifyAndDeleteAccount checks the entered
 * code locally with ValidateCode, verifies it with the server and, only if that succeeds, posts
 * the same request to the removal endpoint. A full success sends the user to the login route,
 * trims the navigation stack and removes stored customer preferences; failures end in an alert.
 * KeepAccountTapped navigates back.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using CalvaNor.ApiManager;
using CalvaNor.Models;
using CalvaNor.Models.DeleteAccount;
using Application = Microsoft.Maui.Controls.Application;

namespace CalvaNor.ViewModels.DeleteAccount
{
    public partial class DeleteAccountViewModel : BaseViewModel
    {
        /// <summary>
        /// Injected API client shared by both server-calling commands.
        /// </summary>
        readonly IApiManager _IApiManager;

        #region Variables

        /// <summary>
        /// Starts true so the confirm view is visible first; ConfirmDeleteTapped is the only place
        /// that hides it.
        /// </summary>
        [ObservableProperty] 
        bool showConfirmView = true;

        [ObservableProperty] 
        bool showCodeView;

        /// <summary>
        /// Bound to the code entry; read by VerifyAndDeleteAccount both for validation and,
        /// trimmed, as the request's AuthCode.
        /// </summary>
        [ObservableProperty] 
        string authenticationCode;
        #endregion
        public DeleteAccountViewModel(IApiManager apiManager)
        {
            SetHeader();
            _IApiManager = apiManager;
        }

        private void SetHeader()
        {
            try
            {
                //Section for Toolbar
                ShowBackButton = true;
                BackLogoSource = "back";
                IsHeaderTextVisible = true;
                HeaderBgColor = Colors.Transparent;
                HeaderTextColor = Colors.Black;
                HeaderText = "Delete Account";
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// RelayCommand generates ConfirmDeleteTappedCommand, whose parameter arrives here as
        /// choice.
        /// </summary>
        [RelayCommand]
        private async Task ConfirmDeleteTapped(object choice)
        {
            try
            {
                // The command parameter is expected to be a string. Anything else throws here and
                // lands in the catch, which shows the sync alert.
                string Choice = (string)choice;

                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    //Code to fetch authentication code
                    var CustomerID = Preferences.Default.Get(nameof(App.SetPreferences.CustomerID), string.Empty);
                    string url = Config.GetBaseUrl() + "sendauthentication?c_id=" + CustomerID;
                    GenericResponseModel response = await _IApiManager.GetApiAsync<GenericResponseModel>(url);

                    // Success is judged by an exact match on the server's message text, so any
                    // change in wording or case falls into the generic sync alert below.
                    if (response != null && response.Data.Message.Equals("Authentication code sent successfully to your email address."))
                    {
                        if (Choice.Equals("Confirm"))
                        {
                            ShowConfirmView = false;
                            ShowCodeView = true;
                        }
                        else
                        {
                            // A choice other than "Confirm" still triggers the email request, then
                            // only shows the server message and keeps the current view, so the
                            // same command can resend a code.
                            await Application.Current.MainPage.DisplayAlert("", response.Data.Message, "OK");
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
                    await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }

            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        /// <summary>
        /// RelayCommand generates VerifyAndDeleteAccountCommand.
        /// </summary>
        [RelayCommand]
        private async Task VerifyAndDeleteAccount()
        {
            try
            {
                // Local validation runs before the connectivity check, so a malformed code is
                // reported even when offline.
                string status = ValidateCode(AuthenticationCode);
                if (!status.Equals("Pass"))
                {
                    await Application.Current.MainPage.DisplayAlert("", status, "OK");
                    return;
                }
                

                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    
                    var CustomerID = Preferences.Default.Get(nameof(App.SetPreferences.CustomerID), string.Empty);
                    string url = Config.GetBaseUrl() + "verifyauthentication";
                    DeleteAccRequestModel deleteAccRequestModel = new DeleteAccRequestModel
                    {
                        Cid = CustomerID,
                        AuthCode = AuthenticationCode.Trim()
                    };
                    // The request carries the stored customer id and the trimmed code; the same
                    // object is reused for the removal call, so both endpoints receive identical
                    // bodies.
                    GenericResponseModel response = await _IApiManager.PostApiAsync<DeleteAccRequestModel, GenericResponseModel>(deleteAccRequestModel, url);

                    if (response != null && response.Data.Message.Equals("Authentication verified successfully"))
                    {
                        // Removal is attempted only after the server confirms the code with its
                        // exact success message.
                        string delurl = Config.GetBaseUrl() + "removeuseraccount";
                        GenericResponseModel Delresponse = await _IApiManager.PostApiAsync<DeleteAccRequestModel, GenericResponseModel>(deleteAccRequestModel, delurl);
                        if(Delresponse != null && Delresponse.Data.Message.Equals("Customer data has been deleted successfully."))
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert",
                            "Your data will be deleted in 5 weeks. If you already have an order being processed, it will be fulfilled", "OK");

                            // The triple slash makes LoginPage an absolute route, replacing the
                            // current Shell navigation rather than pushing onto it.
                            await Shell.Current.GoToAsync("///LoginPage");

                            if (Shell.Current.Navigation != null)
                            {
                                // Every page except the top one is removed; with a stack of [A, B,
                                // C], Take(2) yields A and B, so only C stays. An empty stack
                                // gives Take(-1), which yields nothing.
                                var stack = Shell.Current.Navigation.NavigationStack.ToList().Take(Shell.Current.Navigation.NavigationStack.Count - 1).ToList();

                                for (int i = 0; i < stack.Count; i++)
                                {
                                    Shell.Current.Navigation.RemovePage(stack[i]);
                                }
                            }

                            // These five keys are cleared only on the full success path, after
                            // navigation; any earlier failure leaves them stored.
                            Preferences.Default.Remove(nameof(App.SetPreferences.CustomerID));
                            Preferences.Default.Remove(nameof(App.SetPreferences.IsTermsAndConditionAccepted));
                            Preferences.Default.Remove(nameof(App.SetPreferences.Email));
                            Preferences.Default.Remove(nameof(App.SetPreferences.FirstName));
                            Preferences.Default.Remove(nameof(App.SetPreferences.SignupData));
                        }
                        else
                        {
                            // Reached when the code verified but removal did not report success;
                            // the server's message is shown as is.
                            await Application.Current.MainPage.DisplayAlert("", Delresponse.Data.Message, "OK");
                        }
                        
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", response.Data.Message, "OK");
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

        //Code to validate the authentication code
        private string ValidateCode(string authenticationCode)
        {
            // Returns the literal "Pass" or a user-facing message, checking blank input, then
            // non-digits, then length. For example "12a456" gives the digits message, "12345" the
            // six-digit message and "123456" passes. The caller compares against "Pass", so that
            // string must match on both sides.
            try
            {

            if (!string.IsNullOrWhiteSpace(authenticationCode))
            {
                // The pattern accepts zero or more digits, so the blank check above is what
                // rejects empty input; in .NET, \d also matches non-ASCII Unicode digits.
                Regex regex = new Regex(@"^[\d]*$");
                if (regex.IsMatch(authenticationCode))
                {
                    //Authentication code should contain 6 digits
                    if (authenticationCode.Length == 6)
                    {
                        return "Pass";
                    }
                    else
                    {
                        return "Authentication code must contain 6 digits";
                    }


                }
                else
                {
                    return "Authentication code can contain only digits";
                }
            }
            else
            {
                return "Please enter a valid authentication code";
            }
            }
            catch(Exception ex)
            {
                return "Something went wrong, please try again after some time.";
            }

        }

        [RelayCommand]
        private async Task KeepAccountTapped()
        {
            // ".." goes back one level in Shell navigation without calling the server.
            await Shell.Current.GoToAsync("..");
        }

    }
}
