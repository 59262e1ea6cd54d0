/*
 * View model for a change-password form with three password entries, each having its own
 * visibility toggle, error flag, error text and border color. The entry checks run when a field
 * loses focus and run again from the submit command, so a field never touched is still checked.
 * The change is posted only when all three error flags are false. The request carries the stored
 * customer ID, the old password and the confirmation, and the reply's message or status is shown
 * in an alert. The constructor fills the header properties inherited from BaseViewModel.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using CalvaNor.ApiManager;
using CalvaNor.Models.ChangePassword;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace CalvaNor.ViewModels.ChangePassword
{
    public partial class ChangePasswordViewModel : BaseViewModel
    {
        #region Fields
        private IApiManager _ApiManager;
        [ObservableProperty] bool isBusy;
        /// <summary>
        /// These three flags are true while the matching field fails its check, and submit needs
        /// all of them false.
        /// </summary>
        [ObservableProperty] bool currentPasswordBool;
        [ObservableProperty] bool newPasswordBool;
        [ObservableProperty] bool confirmPassBool;

        /// <summary>
        /// Each icon name is kept paired with its masking flag by PassVisibilityToggle:
        /// "closed_eye" goes with masking on.
        /// </summary>
        [ObservableProperty] string currentPassIcon = "closed_eye";
        [ObservableProperty] string newPasswordIcon = "closed_eye";
        [ObservableProperty] string confirmPassIcon = "closed_eye";
        [ObservableProperty] bool currentPassMasking = true;
        [ObservableProperty] bool newPassMasking = true;
        [ObservableProperty] bool confirmPassMasking = true;

        [ObservableProperty] string oldPassword;
        [ObservableProperty] string newPassword;
        [ObservableProperty] string confirmNewPassword;

        /// <summary>
        /// Error text is only written on failure and is left as it is when the field passes, so the
        /// flag, not the text, tells whether a field currently fails.
        /// </summary>
        [ObservableProperty] string currentPasswordError;
        [ObservableProperty] string newPasswordError;
        [ObservableProperty] string confirmPassError;

        [ObservableProperty] Color oldPassBorderColor = Colors.Transparent;
        [ObservableProperty] Color newPassBorderColor = Colors.Transparent;
        [ObservableProperty] Color confirmPassBorderColor = Colors.Transparent;
        #endregion

        #region Commands
        /// <summary>
        /// The lambda reads NewPassword when the command runs, so the comparison uses the current
        /// new password. A new Command is built on every read of this property.
        /// </summary>
        public ICommand ConfirmPassUnfocused => new Command((z) => ExecuteConfirmPassUnfocused(z, NewPassword));

        [RelayCommand]
        void PassVisibilityToggle(object x)
        {
            // A non-string parameter throws here. A string matching none of the cases changes
            // nothing.
            var param = (string)x;
            switch (param)
            {
                case "CurrentPassword":
                    // Any icon value other than "open_eye" counts as hidden, so this toggle
                    // reveals the text.
                    if (CurrentPassIcon.Equals("open_eye"))
                    {
                        CurrentPassIcon = "closed_eye";
                        CurrentPassMasking = true;
                    }
                    else
                    {
                        CurrentPassIcon = "open_eye";
                        CurrentPassMasking = false;
                    }
                    break;
                case "NewPassword":
                    if (NewPasswordIcon.Equals("open_eye"))
                    {
                        NewPasswordIcon = "closed_eye";
                        NewPassMasking = true;
                    }
                    else
                    {
                        NewPasswordIcon = "open_eye";
                        NewPassMasking = false;
                    }
                    break;
                case "ConfirmPassword":
                    if (ConfirmPassIcon.Equals("open_eye"))
                    {
                        ConfirmPassIcon = "closed_eye";
                        ConfirmPassMasking = true;
                    }
                    else
                    {
                        ConfirmPassIcon = "open_eye";
                        ConfirmPassMasking = false;
                    }
                    break;
            }
        }

        [RelayCommand]
        async Task SubmitPasswordClicked()
        {
            // Each field is checked as on leaving it, so one never left is checked too. The
            // change is sent only when all three error flags are clear; otherwise the fields show
            // their errors.
            OldPassUnfocused(OldPassword);
            // If NewPassword is null, the empty check sets the flag and then the regex throws,
            // which is caught, so the flag stays true.
            NewPassUnfocused(NewPassword);
            // Null becomes empty because calling Equals on null would throw and be swallowed,
            // leaving the flag as it was. An untouched confirmation then fails against a non-empty
            // new password.
            ExecuteConfirmPassUnfocused(ConfirmNewPassword ?? string.Empty, NewPassword);
            if (CurrentPasswordBool.Equals(false) && NewPasswordBool.Equals(false) && ConfirmPassBool.Equals(false))
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    // The customer ID falls back to an empty string when none is stored, and it is
                    // still sent.
                    var cid = Preferences.Default.Get("CustomerID", string.Empty);
                    string getApiBaseUrl = Config.GetBaseUrl();
                    string changePasswordUrl = getApiBaseUrl + "reset";
                    // The confirmation is sent as the new password; it equals NewPassword here
                    // because the match check passed.
                    var changePasswordRequestModel = new ChangePasswordRequestModel
                    {
                        Cid = cid,
                        OldPassword = OldPassword,
                        NewPassword = ConfirmNewPassword
                    };
                    ChangePasswordResponseModel changePasswordResponseModel = await _ApiManager.PostApiAsync<ChangePasswordRequestModel, ChangePasswordResponseModel>(changePasswordRequestModel, changePasswordUrl);
                    // Only HTTP 200 counts as success; any other status shows the response's
                    // Status text. Clearing the fields does not rerun validation.
                    if (changePasswordResponseModel.StatusCode == HttpStatusCode.OK)
                    {
                        OldPassword = string.Empty;
                        NewPassword = string.Empty;
                        ConfirmNewPassword = string.Empty;
                        await App.Current.MainPage.DisplayAlert("", changePasswordResponseModel.Data.Message, "OK");
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("", changePasswordResponseModel.Status, "OK");
                    }
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                }
            }
        }

        [RelayCommand]
        void OldPassUnfocused(object obj)
        {
            try
            {
                // Whitespace-only input counts as empty.
                if (string.IsNullOrWhiteSpace((string)obj))
                {
                    CurrentPasswordBool = true;
                    CurrentPasswordError = "Please enter current password";
                    OldPassBorderColor = Colors.Red;
                }
                else
                {
                    CurrentPasswordBool = false;
                    OldPassBorderColor = Colors.Transparent;
                }
            }
            catch (Exception ex)
            {

            }
        }

        [RelayCommand]
        void NewPassUnfocused(object obj)
        {
            // The pattern needs at least 8 characters, including one ASCII uppercase letter, one
            // lowercase letter, one digit and one of #?!@$%^&*-. For example "Abcdef1!" passes,
            // while "abcdef1!" fails for lack of an uppercase letter.
            var regex = new Regex(@"^(?=.*?[A-Z])(?=.*?[a-z])(?=.*?[0-9])(?=.*?[#?!@$%^&*-]).{8,}$");
            try
            {
                string newPassword = (string)obj;
                if (string.IsNullOrWhiteSpace(newPassword))
                {
                    // The border is not set here; only the pattern branch below sets it.
                    NewPasswordBool = true;
                    NewPasswordError = "Please enter New password";
                }
                else
                {
                    NewPasswordBool = false;
                }

                // This check overrides the empty one above. For "" the empty message is replaced
                // by the rule message, so "Please enter New password" survives only for null,
                // where the regex throws.
                if (!regex.IsMatch(newPassword))
                {
                    NewPasswordBool = true;
                    NewPasswordError = "Please enter minimum 8 characters,at least one uppercase letter,one lowercase letter,one number,one special character";
                    NewPassBorderColor = Colors.Red;
                }
                else
                {
                    NewPasswordBool = false;
                    NewPassBorderColor = Colors.Transparent;
                }
            }
            catch (Exception ex)
            {

            }
        }

        void ExecuteConfirmPassUnfocused(object obj, string newPassword)
        {
            try
            {
                // The comparison is exact and case-sensitive. A null entry throws, the exception
                // is caught, and the flag and border are left unchanged.
                if (!(((string)obj).Equals(newPassword)))
                {
                    ConfirmPassBool = true;
                    ConfirmPassError = "Passwords do not match.";
                    ConfirmPassBorderColor = Colors.Red;
                }
                else
                {
                    ConfirmPassBool = false;
                    ConfirmPassBorderColor = Colors.Transparent;
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Constructor
        public ChangePasswordViewModel(IApiManager apiManager)
        {
            // Sets the BaseViewModel header to a back button, transparent background and black
            // "Change Password" title.
            SetHeader();
            _ApiManager = apiManager;
        }
        #endregion

        #region void

        void SetHeader()
        {
            try
            {
                ShowBackButton = true;
                BackLogoSource = "back";
                IsHeaderTextVisible = true;
                HeaderBgColor = Colors.Transparent;
                HeaderTextColor = Colors.Black;
                HeaderText = "Change Password";

            }
            catch (Exception ex)
            {

            }
        }
        #endregion
    }
}
