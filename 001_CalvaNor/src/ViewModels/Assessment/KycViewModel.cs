/*
 * Drives a step-by-step sign-up wizard that shows one input step at a time and, on the last step,
 * either signs the customer up or offers to resume earlier work. Each step is a boolean view flag.
 * ShowNext moves forward through the flags and NavigateBack moves back, and both pick the current
 * step by testing the flags in a fixed order. The email step checks connectivity, validates the
 * address and queries the advisor-check endpoint. The response leads either straight to
 * SubmitKycDetails or to a popup whose buttons reach AdvisorCheckButtonTapped. SubmitKycDetails
 * posts the collected name, gender, birth date and email, then stores the returned customer ID in
 * Preferences and resets the static Config assessment settings to the "Default" flow.
 */
using System;
using System.Collections.Generic;
using CalvaNor.ApiManager;
using CalvaNor.Helpers;
using System.Text.RegularExpressions;
using CalvaNor.Models.Assessment;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;

namespace CalvaNor.ViewModels.Assessment
{
    public partial class KycViewModel:BaseViewModel
    {
        /// <summary>
        /// Injected through the constructor; used for the advisor-check GET and the signup POST.
        /// </summary>
        private readonly IApiManager _ApiManager;
        #region Screen Instances
        /// <summary>
        /// Starts true, so the wizard opens on the name step; every other step flag starts false
        /// and is switched on by ShowNext or NavigateBack.
        /// </summary>
        [ObservableProperty]
        private bool showNameView = true;
        #endregion

        [ObservableProperty]
        private string customerName;
        [ObservableProperty]
        private bool showAlertMessage;
        [ObservableProperty]
        private bool showSexView;
        [ObservableProperty]
        private string gender;
        [ObservableProperty]
        private bool enableNextButton;
        [ObservableProperty]
        private bool showNiceToMeetView;
        [ObservableProperty]
        private bool showBirthdayView;
        [ObservableProperty]
        private bool showEmailView;
        [ObservableProperty]
        private string customerEmail;
        [ObservableProperty]
        private bool showWeightView;
        [ObservableProperty]
        private bool showHeightView;
        /// <summary>
        /// Defaults to 1 January 1980 until the user picks a date; signup sends its year as an
        /// answer and the full date as yyyyMMdd.
        /// </summary>
        [ObservableProperty]
        private DateTime birthDate = new DateTime(1980, 1, 1);
        /// <summary>
        /// Written by SetMinimumBirthDate as a culture-formatted date string, not a DateTime.
        /// </summary>
        [ObservableProperty]
        private string maxBirthDate;
        [ObservableProperty]
        private DateTime minimumBirthDate;
        /// <summary>
        /// Filled only when the advisor check returns MaxQuestionId; otherwise it keeps its earlier
        /// value, which is 0 on a fresh instance.
        /// </summary>
        [ObservableProperty]
        private int maxQuestionID;

        /// <summary>
        /// Resource names that CheckBoxClicked switches between the checked and unchecked images.
        /// </summary>
        [ObservableProperty]
        private string femaleRadioImage = "assessment_radiobutton_unchecked";
        [ObservableProperty]
        private string maleRadioImage = "assessment_radiobutton_unchecked";
        [ObservableProperty]
        private string undefinedRadioImage = "assessment_radiobutton_unchecked";

        public KycViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;
        }

        /// <summary>
        /// "Forward" advances one step and any other value goes back. The first true flag in the
        /// else-if chain decides the step, so the chain's order matters.
        /// </summary>
        [RelayCommand]
        private async Task ShowNext(string direction)
        {
            if (direction.Equals("Forward"))
            {
                // A blank or whitespace-only name shows the alert and leaves the user on the name
                // step.
                if (ShowNameView)
                {
                    if (!String.IsNullOrWhiteSpace(CustomerName))
                    {
                        ShowAlertMessage = false;

                        ShowNameView = false;
                        ShowSexView = true;
                        // Next starts enabled on the sex step only if a gender was already chosen,
                        // for example after coming back from a later step.
                        if (String.IsNullOrWhiteSpace(Gender))
                        {
                            EnableNextButton = false;
                        }
                        else
                        {
                            EnableNextButton = true;
                        }
                    }
                    else
                    {
                        ShowAlertMessage = true;
                    }
                }
                else if (ShowNiceToMeetView)
                {
                    ShowNiceToMeetView = false;
                    ShowSexView = true;
                    if (String.IsNullOrWhiteSpace(Gender))
                    {
                        EnableNextButton = false;
                    }
                    else
                    {
                        EnableNextButton = true;
                    }
                }
                else if (ShowSexView)
                {
                    // The picker bounds are set here, before the birthday step becomes visible.
                    SetMinimumBirthDate();
                    ShowSexView = false;
                    ShowBirthdayView = true;
                }
                else if (ShowBirthdayView)
                {
                    ShowBirthdayView = false;
                    ShowEmailView = true;
                    // Same rule as for gender: Next is enabled only if an email was already typed.
                    if (String.IsNullOrWhiteSpace(CustomerEmail))
                    {
                        EnableNextButton = false;
                    }
                    else
                    {
                        EnableNextButton = true;
                    }
                }
                else if (ShowWeightView)
                {
                    ShowWeightView = false;
                    ShowHeightView = true;
                    EnableNextButton = false;
                }
                else if (ShowHeightView)
                {
                    ShowHeightView = false;
                    ShowEmailView = true;
                }
                else if (ShowEmailView)
                {
                    // Without internet access the user only gets an alert and stays on the email
                    // step. With access, a valid address hands control to the advisor check, and
                    // an invalid one shows the inline alert.
                    if (Microsoft.Maui.Networking.Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                    {
                        if (IsValidEmail(CustomerEmail))
                        {
                            await CheckIfAdvisorAlreadyTaken(CustomerEmail);
                        }
                        else
                        {
                            ShowAlertMessage = true;
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                    }

                }
            }
            else
            {
                await NavigateBack();
            }

        }

        /// <summary>
        /// The reply is handled in three ways. If Success and TakenAdvisor are both false, signup
        /// runs at once and opens the assessment. If both are true, a popup is built. Any other
        /// pairing, such as Success true with TakenAdvisor false, shows the generic server alert.
        /// Any exception, including a null response, is shown as its message.
        /// </summary>
        private async Task CheckIfAdvisorAlreadyTaken(string customerEmail)
        {
            try
            {
                // The email and gender go into the query string exactly as they stand.
                string  endpoint = Config.GetBaseUrl() + "advisorcheck?email=" + customerEmail+ "&gender=" + Gender;
                AdvisorCheckResponseModel AdvisorCheckResponseData = await _ApiManager.GetApiAsync<AdvisorCheckResponseModel>(endpoint, false);
                if (!AdvisorCheckResponseData.Success && !AdvisorCheckResponseData.AdvisorCheckData.TakenAdvisor)
                {
                    await SubmitKycDetails(true);
                    return;
                }
                else if (AdvisorCheckResponseData.Success && AdvisorCheckResponseData.AdvisorCheckData.TakenAdvisor)
                {
                    // A one-button popup. Its button text must stay identical to the string that
                    // ExecuteCloseWhyWeAskPopup compares against, or the browser branch never
                    // runs.
                    if (AdvisorCheckResponseData.AdvisorCheckData.RedirectWeb)
                    {
                        ShowWhyWeAsk = true;
                        WhyWeAskText = "Your health and wellness is of the utmost importance to us. For this reason, please continue the assessment from our website as we are still building a full app experience.";
                        WhyWeAskTitle = AdvisorCheckResponseData.AdvisorCheckData.Title;
                        ShowWhyWeAskYesNo = false;
                        ShowGotIt = true;
                        WhyWeAskSingleButtonText = "OPEN VITAPLAN IN BROWSER";
                    }
                    else
                    {
                        // A yes/no popup whose title, text and button labels come from the server.
                        // The taps are handled by AdvisorCheckButtonTapped, which compares the
                        // passed text with fixed strings.
                        ShowWhyWeAsk = true;
                        WhyWeAskText = AdvisorCheckResponseData.AdvisorCheckData.Message;
                        WhyWeAskTitle = AdvisorCheckResponseData.AdvisorCheckData.Title;
                        WhyWeAskNoButton = AdvisorCheckResponseData.AdvisorCheckData.NoButton;
                        WhyWeAskYesButton = AdvisorCheckResponseData.AdvisorCheckData.YesButton;
                        ShowWhyWeAskYesNo = true;
                        if (AdvisorCheckResponseData.AdvisorCheckData.MaxQuestionId.HasValue)
                        {
                            MaxQuestionID = AdvisorCheckResponseData.AdvisorCheckData.MaxQuestionId.Value;
                        }
                        ShowGotIt = false;
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                }
            }
            catch(Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Returns true only when the signup response reports Success. A failed response or any
        /// exception shows the generic alert and returns false. GoToAssessmentPage lets callers
        /// skip the built-in navigation and choose their own destination.
        /// </summary>
        private async Task<bool> SubmitKycDetails(bool GoToAssessmentPage)
        {
            // A new or resumed assessment loads its question, whatever back move came before.
            Config.CanNavigateBack = false;
            try
            {
                // Four answers: the gender, the birth year and two fixed "0" answers. Each uses
                // the same number as both its question ID and its answer ID.
                List<Dataset> datasetList = new List<Dataset>() {
                        new Dataset(){
                            Answer = this.Gender,
                            QuestionAnswerId = 1020,
                            QuestionId = 1020
                        },
                        new Dataset(){
                            Answer = this.BirthDate.Year.ToString(),
                            QuestionAnswerId = 1030,
                            QuestionId = 1030
                        },
                        new Dataset(){
                            Answer = "0",
                            QuestionAnswerId = 1040,
                            QuestionId = 1040
                        },
                        new Dataset(){
                            Answer = "0",
                            QuestionAnswerId = 1050,
                            QuestionId = 1050
                        }
                    };
                // The request object is also serialized into Preferences on success, so its fields
                // are what later reads of "SignupData" will see.
                SignupRequestModel signupRequestData = new SignupRequestModel()
                {
                    FirstName = this.CustomerName,
                    Gender = this.Gender,
                    Dob = this.BirthDate.ToString("yyyyMMdd"),
                    Email = this.CustomerEmail,
                    SendOffer = false,
                    Age = DateTime.Now.Year - this.BirthDate.Year - (DateTime.Today < this.BirthDate.AddYears(DateTime.Now.Year - this.BirthDate.Year) ? 1 : 0),
                    Dataset = datasetList
                };

                string endpoint = Config.GetBaseUrl() + "signup";
                SignupResponseModel signupResponseData = await _ApiManager.PostApiAsync<SignupRequestModel, SignupResponseModel>(signupRequestData, endpoint);
                if (signupResponseData.Success)
                {
                    // The stored "CustomerID" is read back by ExecuteCloseWhyWeAskPopup to build
                    // the browser address.
                    Preferences.Default.Set("CustomerID", signupResponseData.Data.Cid);
                    Preferences.Default.Set("SignupData", JsonConvert.SerializeObject(signupRequestData));
                    Preferences.Default.Set("HasStartedAssessment", true);
                    // A new assessment starts in the default flow, whatever flow the last one switched to.
                    Config.AssessmentApiEndpoint = AssessmentConfig.Config["Default"].ApiEndpoint;
                    Config.AssessmentChannelId = AssessmentConfig.Config["Default"].ChannelId;
                    Config.StartingQuestionId = AssessmentConfig.Config["Default"].StartingQuestionId;
                    // Only the callers that pass true navigate here; the others decide where to go
                    // after checking the return value.
                    if (GoToAssessmentPage)
                    {
                        await Shell.Current.GoToAsync("AssessmentPage");
                    }
                    return true;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
            return false;
        }

        /// <summary>
        /// The parameter is cast to string. A failed cast, or any other exception, ends the command
        /// with no message, and text that matches no label does nothing.
        /// </summary>
        [RelayCommand]
        private async Task AdvisorCheckButtonTapped(object x)
        {
            try
            {
                string clickedButtonText = (string)x;
                if (clickedButtonText.Equals("See Recommendations"))
                {
                    // SubmitKycDetails catches its own exceptions and tells whether signup
                    // succeeded; only then does this navigation run.
                    if (await SubmitKycDetails(false))
                        await Shell.Current.GoToAsync("RecommendationsPage");
                }
                else if (clickedButtonText.Equals("Retake Assessment"))
                {
                    // Signup resets the starting question to the default, so this retake begins
                    // from the first question.
                    await SubmitKycDetails(true);
                }
                else if (clickedButtonText.Equals("Continue Previous Assessment"))
                {
                    // Signup must run first because it overwrites Config.StartingQuestionId with
                    // the default. Setting MaxQuestionID afterwards is what makes the assessment
                    // resume where the user stopped; reversing the order would restart it.
                    if (!await SubmitKycDetails(false))
                        return;
                    Config.StartingQuestionId = MaxQuestionID;
                    await Shell.Current.GoToAsync("AssessmentPage");
                }
                else if (clickedButtonText.Equals("Continue Assessment"))
                {
                    await SubmitKycDetails(true);
                }
            }
            catch (Exception)
            {
            }
        }

        public bool IsValidEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email.Trim(), "^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$");
        }

        /// <summary>
        /// MaxBirthDate holds the date 18 years before today, and MinimumBirthDate is fixed at 1
        /// January 1900.
        /// </summary>
        private void SetMinimumBirthDate()
        {
            DateTime currentDate = DateTime.Today;
            DateTime previousDate = currentDate.AddYears(-18);
            MaxBirthDate = previousDate.Date.ToString();
            MinimumBirthDate = new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// Undoes one ShowNext step by checking the flags in the same order. On the name step it
        /// pops the page instead, and in every case it ends with Next enabled.
        /// </summary>
        public async Task NavigateBack()
        {
            if (ShowNameView)
            {
                await Shell.Current.GoToAsync("..", true);
            }
            else if (ShowNiceToMeetView)
            {
                ShowNameView = true;
                ShowNiceToMeetView = false;
            }
            else if (ShowSexView)
            {
                ShowNameView = true;
                ShowSexView = false;
            }
            else if (ShowBirthdayView)
            {
                ShowSexView = true;
                ShowBirthdayView = false;
                EnableNextButton = true;
            }
            else if (ShowWeightView)
            {
                ShowBirthdayView = true;
                ShowWeightView = false;
            }
            else if (ShowHeightView)
            {
                ShowWeightView = true;
                ShowHeightView = false;
            }
            else if (ShowEmailView)
            {
                // The email step returns to the birthday step, matching the forward path that goes
                // from birthday straight to email.
                ShowBirthdayView = true;
                ShowEmailView = false;
            }
            EnableNextButton = true;
        }

        /// <summary>
        /// The check runs on the trimmed text, so leading or trailing spaces pass untouched. Any
        /// other non-letter, including an inner space, triggers the alert and the stripping.
        /// </summary>
        [RelayCommand]
        private void NameTextChanged(object obj)
        {
            TextChangedEventArgs args = (TextChangedEventArgs)obj;
            // Next follows the raw new text: any non-empty value enables it, and clearing the
            // field disables it.
            if (args.NewTextValue.Length > 0)
            {
                if (!Regex.IsMatch(args.NewTextValue.Trim(), "^[a-zA-Z]+$"))
                {
                    // The alert is not awaited, so the name is rewritten while the alert is still
                    // showing.
                    Application.Current.MainPage.DisplayAlert("", "Please enter english characters only.", "OK");
                    // Only the characters that are not letters are dropped, for example "An3n"
                    // becomes "Ann".
                    CustomerName = Regex.Replace(args.NewTextValue, "[^a-zA-Z]", "");
                }
                EnableNextButton = true;
            }
            else
            {
                EnableNextButton = false;
            }
        }

        /// <summary>
        /// Any edit hides the invalid-email alert; Next is enabled whenever the field is not empty.
        /// </summary>
        [RelayCommand]
        private void EmailTextChanged(object x)
        {
            ShowAlertMessage = false;
            TextChangedEventArgs args = (TextChangedEventArgs)x;
            if (args.NewTextValue.Length > 0)
            {
                EnableNextButton = true;
            }
            else
            {
                EnableNextButton = false;
            }
        }

        private void ResetSexRadioImages()
        {
            MaleRadioImage = "assessment_radiobutton_unchecked";
            FemaleRadioImage = "assessment_radiobutton_unchecked";
            UndefinedRadioImage = "assessment_radiobutton_unchecked";
        }

        /// <summary>
        /// "Female" and "Male" map to "F" and "M", and any other value maps to "U". All three
        /// images are reset before one is checked, so only one appears selected.
        /// </summary>
        [RelayCommand]
        private async Task CheckBoxClicked(object x)
        {
            string recievedValue = (string)x;
            if (recievedValue.Equals("Female"))
            {
                ResetSexRadioImages();
                Gender = "F";
                FemaleRadioImage = "assessment_radiobutton_checked";
            }
            else if (recievedValue.Equals("Male"))
            {
                ResetSexRadioImages();
                Gender = "M";
                MaleRadioImage = "assessment_radiobutton_checked";
            }
            else
            {
                ResetSexRadioImages();
                Gender = "U";
                UndefinedRadioImage = "assessment_radiobutton_checked";
            }

            EnableNextButton = true;
            // Choosing a sex advances at once; on the sex step this sets the picker bounds and
            // opens the birthday step.
            await ShowNext("Forward");
        }

        /// <summary>
        /// Always opens the popup first. The key chooses the text, and a null or unknown key gets
        /// the general text.
        /// </summary>
        [RelayCommand]
        private async Task ClickWhyWeAsk(object x)
        {
            ShowWhyWeAsk = true;
            string receivedValue = x as string;
            if (receivedValue != null)
            {
                switch (receivedValue)
                {
                    case "name":
                        WhyWeAskText = "Welcome! Let's get to know each other. We're Vitaplan and our experts are here to take the guesswork out of vitamins for you.";
                        break;
                    case "sex":
                        WhyWeAskText = "Your sex at birth can affect your nutritional needs.";
                        break;
                    case "weight":
                        WhyWeAskText = "Understanding this helps us tailor recommendations precisely to your body’s needs.";
                        break;
                    case "birthday":
                        WhyWeAskText = "Your age can affect your nutritional requirements.";
                        break;
                    case "email":
                        // The email key opens the privacy page in the browser and closes the popup
                        // instead of setting text.
                        await Microsoft.Maui.ApplicationModel.Browser.Default.OpenAsync(new Uri("https://www.vitaplan.example/privacy-policy.cfm"));
                        ShowWhyWeAsk = false;
                        break;
                    default:
                        WhyWeAskText = "Understanding this helps us tailor recommendations precisely to your body’s needs.";
                        break;
                }
            }
            else
            {
                WhyWeAskText = "Understanding this helps us tailor recommendations precisely to your body’s needs.";
            }
        }

        /// <summary>
        /// Compares the tapped text with the label set for the web-redirect popup. On a match it
        /// opens the advisor page with the stored customer ID, removes the stored sign-up keys and
        /// pops the page; any other text goes to the base handling.
        /// </summary>
        public override async void ExecuteCloseWhyWeAskPopup(object x) 
        {
            if (((string)x).Equals("OPEN VITAPLAN IN BROWSER"))
            {
                string url = $"https://www.vitaplan.example/advisor/home.cfm?cid={Preferences.Get("CustomerID", string.Empty)}";
                await Browser.Default.OpenAsync(url);
                // The keys are removed only after the browser call returns, so the address above
                // still contains the customer ID.
                Preferences.Remove("CustomerID");
                Preferences.Remove("IsTermsAndConditionAccepted");
                Preferences.Remove("AppPromocode");
                Preferences.Remove("SignupData");
                Preferences.Remove("HasStartedAssessment");
                await Shell.Current.GoToAsync("..", true);
            }
            else
            {
                base.ExecuteCloseWhyWeAskPopup(x);
            }
        }

        /// <summary>
        /// Opens the terms page in the external browser; any failure is only written to the
        /// console.
        /// </summary>
        [RelayCommand]
        private async Task OpenTermsAndConditions()
        {
            try
            {
                await Browser.OpenAsync("https://www.vitaplan.example/termsAndConditions.cfm", BrowserLaunchMode.External);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
