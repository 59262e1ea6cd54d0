/*
 * Runs a question-by-question assessment. Each question is fetched from the server, its options
 * are filtered by the user's gender and age, the user's choices are tracked and checked, and the
 * answers are posted back. Posting leads either to loading the next question or to leaving for the
 * medications page. GetAdvisorQuestions fills QuestionId, AnswersOptions and the input type; the
 * radio and checkbox commands then edit AnswerList. SubmitAdvisorQuestions sends that list, clears
 * it and calls GetAdvisorQuestions again, so a question must be loaded before any option command
 * runs. The endpoint, channel and starting question live in Config, which ChangeAssessmentConfig
 * and ClickAssessmentBack can switch partway through.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CalvaNor.ApiManager;
using CalvaNor.Helpers;
using CalvaNor.Models.Assessment;

namespace CalvaNor.ViewModels.Assessment
{
    public partial class AssessmentViewModel : BaseViewModel
    {
        #region Private Members

        private readonly IApiManager _ApiManager;
        /// <summary>
        /// Set from both the question fetch and the answer post; the post's value decides whether
        /// another question is loaded.
        /// </summary>
        private bool IsLastQuestion;
        /// <summary>
        /// When true, ResetOtherOptions clears every radio option before a new pick, because a
        /// question reached by going back arrives with server-checked options.
        /// </summary>
        private bool IsNavigatingBack;
        /// <summary>
        /// Advice text of the loaded question, kept until ClickWhyWeAsk copies it into the visible
        /// panel.
        /// </summary>
        private string _WhyWeAskText;
        /// <summary>
        /// Answers chosen for the loaded question only; it is cleared before the next question
        /// loads and rebuilt from checked options when going back.
        /// </summary>
        private ObservableCollection<Answer> AnswerList;
        private bool IsCheckedOnce;

        #endregion

        #region Public Properties

        [ObservableProperty]
        private bool isCheckBoxEnabled;

        [ObservableProperty]
        private int questionId;

        [ObservableProperty]
        private string questionText;

        [ObservableProperty]
        private float setProgress;

        [ObservableProperty]
        private bool isCheckBox;

        [ObservableProperty]
        private bool isRadioButton;
        
        /// <summary>
        /// Replaced as a whole by SetAnswers on each load, so bindings see a new collection rather
        /// than edits to the old one.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<AnswerOption> answersOptions;

        [ObservableProperty]
        private bool enableNextButton;

        #endregion

        #region Constructors

        public AssessmentViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;
            AnswerList = new ObservableCollection<Answer>();
        }

        #endregion

        #region Internal Methods

        internal async Task<AssessmentModel> GetAdvisorQuestions(string questionId, string gender, string age, bool shouldNavigateBack)
        {
            AssessmentModel responseContent = new AssessmentModel();

            // When offline, an alert is shown and the empty model created above is returned
            // without any request being made.
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var url = string.Empty;
                    // Going back calls a separate backward endpoint with the current question id.
                    // Otherwise the configured endpoint is used, and a ChangeAssessmentConfig
                    // switch takes effect here.
                    if (shouldNavigateBack)
                    {
                        url = "advisorBackWard";
                    }
                    else
                    {
                        url = Config.AssessmentApiEndpoint;
                    }

                    // If no customer id is stored, an empty c_id is sent.
                    var customerId = Preferences.Default.Get("CustomerID", string.Empty);
                    string baseUrl = Config.GetBaseUrl() + url + "?question_id=" + questionId + "&gender=" + gender + "&age=" + age + "&c_id=" + customerId + "&chn=" + Config.AssessmentChannelId;

                    responseContent = await _ApiManager.GetApiAsync<AssessmentModel>(baseUrl, false);

                    IsLastQuestion = responseContent.QuestionModel.LastQuestion;
                    IsCheckBoxEnabled = true;
                    IsNavigatingBack = shouldNavigateBack;
                    QuestionId = responseContent.QuestionModel.QuestionId;
                    // The question text is wrapped in a styled HTML body, so the bound view must
                    // render HTML rather than plain text.
                    QuestionText = "<body style=\"font-family:OpenSansBold; font-size:18px; color:#12284C; line-height: 1.5; text-align: center;\">" + responseContent.QuestionModel.QuestionDesc + "</body>";
                    SetAnswers(gender.Trim(), age.Trim(), new ObservableCollection<AnswerOption>(responseContent.QuestionModel.AnswerOptions));
                    // Both counts are floats, so sequence 3 of 10 gives 0.3.
                    SetProgress = responseContent.QuestionModel.CurrentSequence / responseContent.QuestionModel.TotalCount;
                    // The why-we-ask link is shown only when the server sends non-blank advice;
                    // blank advice leaves the previous _WhyWeAskText in place, but the link is
                    // hidden.
                    if (!string.IsNullOrWhiteSpace(responseContent.QuestionModel.SageAdvise))
                    {
                        ShowWhyWeAskLabel = true;
                        _WhyWeAskText = responseContent.QuestionModel.SageAdvise;
                    }
                    else
                    {
                        ShowWhyWeAskLabel = false;
                    }

                    // The match is exact and case-sensitive. Any input type other than "CHECKBOX",
                    // including "checkbox", is shown as radio buttons.
                    if (responseContent.QuestionModel.QuestionInputType.Equals("CHECKBOX"))
                    {
                        IsCheckBox = true;
                        IsRadioButton = false;
                    }
                    else
                    {
                        IsCheckBox = false;
                        IsRadioButton = true;
                    }

                    // Going back returns a question with the earlier answers already marked.
                    // AnswerList is rebuilt from them so that Next and the three-answer limit see
                    // what is on screen.
                    if (IsNavigatingBack)
                    {
                        AnswerList.Clear();
                        foreach (var option in AnswersOptions)
                        {
                            if (option.AnswerChecked)
                            {
                                // ActualAnswer is one character taken at the trimmed id's length
                                // minus one. For example, "Q12B " trims to length 4, and index 3
                                // gives "B".
                                Answer answer = new Answer()
                                {
                                    QuestionAnswerId = option.AnswerId.Trim(),
                                    ActualAnswer = option.AnswerId[option.AnswerId.Trim().Length - 1].ToString()
                                };
                                AnswerList.Add(answer);
                            }
                        }

                        await CheckAnswerList(AnswerList);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only reported. Question fields already assigned before the
                    // failure keep their new values.
                    await App.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                }
            }
            else
            {
                await App.Current.MainPage.DisplayAlert("Alert", "Please check your network connectivity", "OK");
            }

            // Cleared on every exit path, including offline and after a caught exception.
            IsCheckedOnce = false;
            return responseContent;
        }

        /// <summary>
        /// Mutates the given collection and then publishes it. If the age fails to parse, the
        /// exception is swallowed and AnswersOptions keeps the previous question's list.
        /// </summary>
        private void SetAnswers(string gender, string age, ObservableCollection<AnswerOption> answerOptions)
        {
            try
            {
                // Filter Activity answers
                if (QuestionId == 1077)
                {
                    var complete_age = Convert.ToInt32(age);
                    // Only "M" counts as male; any other gender takes the second branch. For
                    // example, a male aged 60 loses H and G, a non-male aged 30 loses C, and
                    // anyone under 18 keeps every option.
                    if (gender.Equals("M"))
                    {
                        if (complete_age > 17 && complete_age < 55)
                        {
                            foreach (var option in new ObservableCollection<string>() { "C", "H", "G" })
                            {
                                // A value absent from the list yields null from FirstOrDefault,
                                // and Remove(null) just returns false, so missing letters are
                                // skipped.
                                answerOptions.Remove(answerOptions.Where(item => item.AnswerValue.Equals(option)).FirstOrDefault());
                            }
                        }
                        else if(complete_age >  54)
                        {
                            foreach (var option in new ObservableCollection<string>() { "H", "G" })
                            {
                                answerOptions.Remove(answerOptions.Where(item => item.AnswerValue.Equals(option)).FirstOrDefault());
                            }
                        }
                    }
                    else
                    {
                        if (complete_age > 17 && complete_age < 55)
                        {
                            foreach (var option in new ObservableCollection<string>() { "C" })
                            {
                                answerOptions.Remove(answerOptions.Where(item => item.AnswerValue.Equals(option)).FirstOrDefault());
                            }
                        }
                    }
                    
                }

                AnswersOptions = answerOptions;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets EnableNextButton from the answer count. Empty disables Next, and most questions
        /// enable it once any answer exists.
        /// </summary>
        private async Task CheckAnswerList(ObservableCollection<Answer> answerList)
        {
            if (answerList.Count == 0)
            {
                EnableNextButton = false;
            }
            else if (QuestionId == 1078 || QuestionId == 426000 || QuestionId == 61200)
            {
                if (answerList.Count <= 3)
                {
                    EnableNextButton = true;
                }
                else if (answerList.Contains(answerList.Where(x => x.ActualAnswer.Equals("z", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault()))
                {
                    EnableNextButton = true;
                }
                else
                {
                    EnableNextButton = false;
                    await App.Current.MainPage.DisplayAlert("", "Sorry, you can select a maximum of 3 concerns only. Thank you!", "OK");
                }
            }
            else
            {
                EnableNextButton = true;
            }

            IsCheckedOnce = false;
        }

        // Why We Ask Events
        [RelayCommand]
        private void ClickWhyWeAsk(object x)
        {
            // Shows the advice stored by the last successful question load, under the fixed title.
            ShowWhyWeAsk = true;
            ShowWhyWeAskHeading = true;
            WhyWeAskTitle = "Why we ask";
            WhyWeAskText = _WhyWeAskText;
        }

        [RelayCommand]
        public async Task ClickAssessmentBack()
        {
            // For these four ids, back leaves the assessment page instead of asking the server for
            // the previous question.
            if (QuestionId == 1077 || QuestionId == 414000 || QuestionId == 61000 || QuestionId == 60500)
            {
                await AppShell.Current.GoToAsync("..", true);
            }
            else if (QuestionId == 119000)
            {
                // Restores the "Default" config entry and reloads its starting question going
                // forward. This undoes a switch made by ChangeAssessmentConfig.
                Config.AssessmentApiEndpoint = AssessmentConfig.Config["Default"].ApiEndpoint;
                Config.AssessmentChannelId = AssessmentConfig.Config["Default"].ChannelId;
                Config.StartingQuestionId = AssessmentConfig.Config["Default"].StartingQuestionId;
                await GetAdvisorQuestions(Config.StartingQuestionId.ToString(), GetSignUpData.Gender, GetSignUpData.Age.ToString(), false);
            }
            else
            {
                await GetAdvisorQuestions(QuestionId.ToString(), GetSignUpData.Gender, GetSignUpData.Age.ToString(), true);
                // Set again here so that back mode holds even when the fetch failed before
                // assigning it.
                IsNavigatingBack = true;
            }
        }

        // Option Events
        [RelayCommand]
        private async Task RadioClicked(object x)
        {
            try
            {
                // This clears the other radios only in back mode. A normal first pick needs no
                // clearing, because a submitted answer moves straight to the next question.
                ResetOtherOptions("Radio");
                var answerOption = (AnswerOption)x;
                answerOption.RadioImage = "assessment_radiobutton_checked";
                // Matches when the trimmed answer id contains any listed string. The stored
                // customer, promo code, sign-up and assessment-started values are then removed,
                // and the user is sent back to login.
                if (Constants.ForbiddenAnswerOptions.Any(answerOption.AnswerId.Trim().Contains))
                {
                    Preferences.Default.Remove("CustomerID");
                    Preferences.Default.Remove("AppPromocode");
                    Preferences.Default.Remove("SignupData");
                    Preferences.Default.Remove("HasStartedAssessment");
                    await AppShell.Current.GoToAsync("///LoginPage");
                }
                else if (Constants.PregnantAnswerOptions.Any(answerOption.AnswerId.Trim().Contains))
                {
                    ShowWhyWeAsk = true;
                    ShowWhyWeAskHeading = true;
                    WhyWeAskTitle = "Pregnant or nursing";
                    WhyWeAskText = "Your health and wellness is of the utmost importance to us. For this reason, please continue the assessment from our website as we are still building a full prenatal and postnatal app experience.";
                    WhyWeAskSingleButtonText = "OPEN VITAMORA IN BROWSER";
                    // The pregnancy choice is shown unchecked again and is neither recorded nor
                    // submitted.
                    answerOption.RadioImage = "assessment_radiobutton_unchecked";
                }
                else
                {
                    Answer answer = new Answer()
                    {
                        QuestionAnswerId = answerOption.AnswerId.Trim(),
                        ActualAnswer = answerOption.AnswerId[answerOption.AnswerId.Trim().Length - 1].ToString()
                    };
                    // A radio question has one answer: any pre-checked on coming back is replaced.
                    AnswerList.Clear();
                    AnswerList.Add(answer);
                    // A radio choice is submitted at once, with no Next press. The check that
                    // follows decides the button state for whatever question is on screen
                    // afterwards.
                    await SubmitAdvisorQuestions(AnswerList.ToList());
                    await CheckAnswerList(AnswerList);
                }                
            }
            catch (Exception ex)
            {
            }
        }

        [RelayCommand]
        private async Task CheckBoxClicked(object obj)
        {
            try
            {
                var answerOption = (AnswerOption)obj;
                Answer answer = new Answer()
                {
                    QuestionAnswerId = answerOption.AnswerId.Trim(),
                    ActualAnswer = answerOption.AnswerId[answerOption.AnswerId.Trim().Length - 1].ToString()
                };
                // "z" works as an exclusive choice. Every other answer and checkbox is cleared,
                // the "z" answer is added alone, and it is submitted immediately.
                if (answerOption.AnswerValue.Equals("z", StringComparison.CurrentCultureIgnoreCase))
                {
                    AnswerList.Clear();
                    ResetOtherOptions("Checkbox");
                    // Once the list has been cleared, CheckIfAnswerExists finds nothing to remove
                    // and returns false, so this submit runs unless an exception occurred.
                    if (!CheckIfAnswerExists(answer, answerOption))
                    {
                        await SubmitAdvisorQuestions(AnswerList.ToList());
                    }
                }
                else
                {
                    CheckIfAnswerExists(answer, answerOption);
                }
            }
            catch (Exception ex)
            {
            }
            
            // Runs even after a swallowed exception, so the Next button always reflects the
            // current AnswerList.
            await CheckAnswerList(AnswerList);
        }

        /// <summary>
        /// "Radio" resets radio images only in back mode, while "Checkbox" always unchecks every
        /// option. Any other type string does nothing.
        /// </summary>
        private void ResetOtherOptions(string type)
        {
            if (IsNavigatingBack && type.Equals("Radio"))
            {
                foreach (var item in AnswersOptions)
                {
                    item.AnswerChecked = false;
                    item.RadioImage = "assessment_radiobutton_unchecked";
                }
            }
            else if (type.Equals("Checkbox"))
            {
                foreach (var item in AnswersOptions)
                {
                    item.AnswerChecked = false;
                    item.CheckBoxImage = "assessment_checkbox_unchecked";
                }
            }
        }

        /// <summary>
        /// Toggles one checkbox answer and returns true only when an existing answer was removed.
        /// An add or an exception returns false.
        /// </summary>
        private bool CheckIfAnswerExists(Answer answer, AnswerOption selectedOption)
        {
            try
            {
                if (AnswerList.Any(item => item.QuestionAnswerId == answer.QuestionAnswerId))
                {
                    Answer obj = AnswerList.First(e => e.QuestionAnswerId == answer.QuestionAnswerId);
                    AnswerList.Remove(obj);
                    selectedOption.AnswerChecked = false;
                    selectedOption.CheckBoxImage = "assessment_checkbox_unchecked";
                    return true;
                }
                else
                {
                    // Picking a normal option while "z" is selected drops "z" and clears every
                    // checkbox image. The chosen option's image is then set back to checked just
                    // below.
                    if (AnswerList.Contains(AnswerList.Where(x => x.ActualAnswer.Equals("z", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault()))
                    {
                        Answer obj = AnswerList.First(e => e.ActualAnswer.Equals("z", StringComparison.CurrentCultureIgnoreCase));
                        AnswerList.Remove(obj);
                        ResetOtherOptions("Checkbox");
                    }

                    // Limit this question to 3 concerns
                    if (!(QuestionId == 61200 && AnswerList.Count == 3))
                    {
                        selectedOption.CheckBoxImage = "assessment_checkbox_checked";
                        AnswerList.Add(answer);
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #region Service Methods

        /// <summary>
        /// Returns the response only when another question was loaded. Finishing the assessment, a
        /// failed response, being offline and exceptions all return null after navigating or
        /// alerting.
        /// </summary>
        internal async Task<AnswerResponseModel> SubmitAdvisorQuestions(List<Answer> answers)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    AnswerRequestModel answerRequestModel = new AnswerRequestModel()
                    {
                        QuestionId = QuestionId.ToString(),
                        Answers = answers,
                        Cid = Preferences.Default.Get("CustomerID", string.Empty),
                        Chn = Config.AssessmentChannelId,
                        Gender = GetSignUpData.Gender
                    };
                    string url = Config.GetBaseUrl() + "advisoranswersnew";
                    var response = await _ApiManager.PostApiAsync<AnswerRequestModel, AnswerResponseModel>(answerRequestModel, url);

                    if (response.Success)
                    {
                        IsLastQuestion = response.Data.Progress.LastQuestion;

                        // Runs before the last-question check, so a matching first answer switches
                        // Config even when this was the final question.
                        var changeAssessmentConfig = ChangeAssessmentConfig(answerRequestModel);
                        if (!IsLastQuestion)
                        {
                            AnswerList.Clear();

                            var currentQuestion = 0;
                            // After a config switch, the next question is the new flow's starting
                            // id, not the server's reported current question.
                            if (changeAssessmentConfig)
                            {
                                currentQuestion = Config.StartingQuestionId;
                            }
                            else
                            {
                                currentQuestion = response.Data.Progress.CurrentQuestion;
                            }

                            await GetAdvisorQuestions(currentQuestion.ToString(), GetSignUpData.Gender, GetSignUpData.Age.ToString(), false);

                            return response;
                        }
                        else
                        {
                            // The final answer leaves for the medications page with
                            // IsFromUserLogin false; AnswerList is not cleared on this path.
                            await AppShell.Current.GoToAsync("MedicationsAssessmentPage", true, new Dictionary<string, object>
                            {
                                { "IsFromUserLogin", false }
                            });
                        }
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

            return null;
        }

        /// <summary>
        /// Looks only at the first answer. If its id is a key in AssessmentConfig.Config, that
        /// entry's endpoint, channel and starting question are copied into Config and true is
        /// returned. An empty answer list returns false.
        /// </summary>
        private bool ChangeAssessmentConfig(AnswerRequestModel answerRequestModel)
        {
            try
            {
                foreach (var item in answerRequestModel.Answers)
                {
                    if (AssessmentConfig.Config.ContainsKey(item.QuestionAnswerId))
                    {
                        Config.AssessmentApiEndpoint = AssessmentConfig.Config[item.QuestionAnswerId].ApiEndpoint;
                        Config.AssessmentChannelId = AssessmentConfig.Config[item.QuestionAnswerId].ChannelId;
                        Config.StartingQuestionId = AssessmentConfig.Config[item.QuestionAnswerId].StartingQuestionId;
                        return true;
                    }

                    //Purpose is to get only the first item in the list of answers, so break here.
                    break;
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }

        [RelayCommand]
        private async Task Next(object obj)
        {
            // Submits whatever AnswerList holds; on success it is cleared and the next question's
            // state is loaded inside this call.
            await SubmitAdvisorQuestions(AnswerList.ToList());
            // Checked after the awaited submit: off once the next question has cleared the
            // answers, still on after a failed submit so the same answers can be sent again.
            await CheckAnswerList(AnswerList);
        }

        #endregion

        [RelayCommand]
        private void OpenAnswerInfoPopUp(object x)
        {
            try
            {
                var answerOption = (AnswerOption)x;
                // Options with blank information open nothing. Otherwise the panel shows only the
                // option's text, with no heading.
                if (!string.IsNullOrWhiteSpace(answerOption.AnswerInformation))
                {
                    ShowWhyWeAskHeading = false;
                    ShowWhyWeAsk = true;
                    WhyWeAskSingleButtonText = "Got it!";
                    WhyWeAskText = answerOption.AnswerInformation;
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
