/*
 * Drives a screen where the user picks the medications they take, or says they take none, and
 * submits that choice as assessment answers. GetMedications loads the full catalogue and shows its
 * first ten entries. SearchMedication narrows the shown list by name prefix, and the checkbox
 * commands add or remove entries in SelectedMedications. The catalogue kept in
 * MedicationsUnflitered is what the search and selection commands fall back to, so they rely on
 * GetMedications having filled it. Next posts the selection, then asks for fresh recommendations,
 * and navigates only when both calls report success; where it goes depends on how GetMedications
 * was called.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using CalvaNor.ApiManager;
using CalvaNor.Models.Assessment;
using CalvaNor.Models.Medications;
using CalvaNor.Models.Recommendations;

namespace CalvaNor.ViewModels.Medications
{
    public partial class MedicationsAssessmentViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// Supplied by the constructor; every network call on this screen goes through it, so a
        /// null here fails inside the catch blocks, which show the sync alert.
        /// </summary>
        IApiManager _ApiManager;

        /// <summary>
        /// Full catalogue from the last successful load; the empty-search and empty-selection paths
        /// rebuild the shown list from its first ten entries.
        /// </summary>
        ObservableCollection<Medication> MedicationsUnflitered;
        /// <summary>
        /// When set, searches filter within this collection instead of the full catalogue, and the
        /// no-results flag is left as it was.
        /// </summary>
        ObservableCollection<Medication> MedicationsFlitered;
        /// <summary>
        /// Result of the latest search; ticking the none-of-these box resets the per-item checkbox
        /// images of its checked entries.
        /// </summary>
        ObservableCollection<Medication> MedicationsSearchFlitered;

        /// <summary>
        /// True while SearchMedication runs. CheckBoxClicked skips its toggle while it is set, then
        /// clears it, so a checkbox command that runs in that state only re-checks the selection.
        /// </summary>
        bool IsAlphabetTapped = false;
        /// <summary>
        /// Set by GetMedications for a logged-in user; makes Next return to the previous page
        /// instead of opening the recommendations loader.
        /// </summary>
        bool IsFromCustomerPortal = false;

        #endregion

        #region Observable
        /// <summary>
        /// The toolkit generates a notifying public property for each field below, named with a
        /// capital first letter; the code sets those properties so the view updates.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<Medication> medicationsList;
        [ObservableProperty]
        private bool showNoResults;
        [ObservableProperty]
        private bool enableNextButton;
        [ObservableProperty]
        private ObservableCollection<Medication> selectedMedications;

        /// <summary>
        /// Image name of the none-of-these box; NotTakingMedsCheckBoxTapped reads this string
        /// itself as that box's state.
        /// </summary>
        [ObservableProperty]
        private string checkBoxImage = "assessment_checkbox_unchecked";
        [ObservableProperty]
        string searchText;

        [ObservableProperty]
        private bool isNotTakingMedsCheckBoxChecked;

        [ObservableProperty]
        private bool showMedicineList = true;

        [ObservableProperty]
        private string nextButtonText = "Next";

        /// <summary>
        /// Sent as the question id with the answers in Next.
        /// </summary>
        [ObservableProperty]
        string questionId = "4800";
        #endregion

        public MedicationsAssessmentViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;

            // Created here rather than on load, so the checkbox commands and Next can use it
            // before any medications arrive.
            SelectedMedications = new ObservableCollection<Medication>();
        }

        #region Methods
        internal async Task GetMedications(bool isFromUserLogin)
        {
            // A logged-in user is updating existing answers, so the button says so and Next later
            // returns instead of moving on.
            if (isFromUserLogin)
            {
                NextButtonText = "Update Medications";
                IsFromCustomerPortal = isFromUserLogin;
            }

            MedicationsResponseModel model = new MedicationsResponseModel();
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {

                try
                {
                    string RequestUrl = Config.GetBaseUrl() + "getmedications?list=true";
                    // A null model shows the sync alert. A model whose Data is null throws in the
                    // next lines and the catch shows the same alert.
                    model = await _ApiManager.GetApiAsync<MedicationsResponseModel>(RequestUrl, false);
                    if (model != null)
                    {
                        // The whole catalogue is kept for searching, but only the first ten are
                        // shown; a 500-item response still lists ten until the user types.
                        MedicationsUnflitered = new ObservableCollection<Medication>(model.Data.Medications);
                        MedicationsList = new ObservableCollection<Medication>(model.Data.Medications.Take(10));
                        ShowMedicineList = true;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                    }
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Please check your network connectivity", "OK");
            }
        }

        [RelayCommand]
        void SearchMedication(object obj)
        {
            try
            {
                IsAlphabetTapped = true;
                // The command parameter must be the entry's text-changed arguments; any other
                // object fails the cast and lands in the catch.
                var model = (Microsoft.Maui.Controls.TextChangedEventArgs)obj;
                if (model.NewTextValue.Length >= 1)
                {
                    ShowMedicineList = true;
                    if (MedicationsFlitered != null)
                    {
                        // Matching is a case-insensitive prefix test: typing "asp" keeps "Aspirin"
                        // but not "Baby aspirin".
                        MedicationsSearchFlitered = new ObservableCollection<Medication>(MedicationsFlitered.Where(y => y.MedicationName.ToLower().StartsWith(model.NewTextValue.ToLower())));
                        MedicationsList = MedicationsSearchFlitered;
                    }
                    else
                    {
                        MedicationsSearchFlitered = new ObservableCollection<Medication>(MedicationsUnflitered.Where(y => y.MedicationName.ToLower().StartsWith(model.NewTextValue.ToLower())));
                        // An empty result hides the list and shows the no-results message instead
                        // of an empty list.
                        if (MedicationsSearchFlitered.Count > 0)
                        {
                            ShowMedicineList = true;
                            ShowNoResults = false;
                            MedicationsList = MedicationsSearchFlitered;
                        }
                        else
                        {
                            ShowMedicineList = false;
                            ShowNoResults = true;
                        }
                    }
                }
                else if (string.IsNullOrEmpty(model.NewTextValue))
                {
                    // Only an empty string gets here, since a null text throws at the length
                    // check; clearing the box restores the first ten catalogue entries.
                    ShowMedicineList = true;
                    ShowNoResults = false;
                    MedicationsList = new ObservableCollection<Medication>(MedicationsUnflitered.Take(10));
                }
                IsAlphabetTapped = false;
            }
            catch (System.Exception ex)
            {
                // Resetting here keeps a failed search from blocking later checkbox taps.
                IsAlphabetTapped = false;
            }
        }

        [RelayCommand]
        void CheckBoxClicked(object obj)
        {
            try
            {
                if (!IsAlphabetTapped)
                {
                    var medication = (Medication)obj;

                    // Tapping a selected entry removes it and tapping any other adds it; Contains
                    // matches by the equality defined for Medication.
                    if (SelectedMedications.Contains(medication))
                    {
                        SelectedMedications.Remove(medication);
                    }
                    else
                    {
                        // Choosing a medication unticks the none-of-these box, enables Next and
                        // clears the search text.
                        CheckBoxImage = "assessment_checkbox_unchecked";
                        EnableNextButton = true;
                        SelectedMedications.Add(medication);
                        SearchText = string.Empty;
                    }
                }

                IsAlphabetTapped = false;
                // Runs even when the toggle was skipped, so the button and list state follow the
                // current selection.
                CheckAnswerList(SelectedMedications);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// With at least one selection the not-taking flag is cleared and Next enabled; with none,
        /// the shown list goes back to the first ten catalogue entries and Next stays as it was.
        /// </summary>
        private void CheckAnswerList(ObservableCollection<Medication> selectedMedications)
        {
            if (selectedMedications.Count > 0)
            {
                IsNotTakingMedsCheckBoxChecked = false;
                EnableNextButton = true;
            }
            else
            {
                ShowMedicineList = true;
                MedicationsList = new ObservableCollection<Medication>(MedicationsUnflitered.Take(10));
            }
        }

        [RelayCommand]
        void RemoveSelectedMedicine(object x)
        {
            // Reuses the toggle, so passing a selected medication takes it out of the selection.
            CheckBoxClicked(x);
        }

        [RelayCommand]
        async Task Next()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    List<Answer> medicationRequest = new List<Answer>();

                    // Each selected medication becomes one answer carrying its id and name; with
                    // nothing selected, as after ticking none-of-these, the list is sent empty.
                    foreach (var item in SelectedMedications)
                    {
                        Answer answer = new Answer()
                        {
                            QuestionAnswerId = item.MedicationId,
                            ActualAnswer = item.MedicationName
                        };
                        medicationRequest.Add(answer);
                    }

                    // The customer id falls back to an empty string when none is stored in
                    // preferences.
                    AnswerRequestModel model = new AnswerRequestModel()
                    {
                        QuestionId = QuestionId.ToString(),
                        Answers = medicationRequest,
                        Cid = Preferences.Default.Get("CustomerID", string.Empty),
                        Chn = Config.AssessmentChannelId,
                        Gender = GetSignUpData.Gender
                        
                    };
                    string medicationRequestUrl = Config.GetBaseUrl() + "advisoranswersnew";
                    AnswerResponseModel doneResponse = await _ApiManager.PostApiAsync<AnswerRequestModel, AnswerResponseModel>(model, medicationRequestUrl);
                    // Recommendations are refreshed only after the answers are saved, so they are
                    // built from the new answers. A null response throws into the catch, which
                    // shows the sync alert.
                    if (doneResponse.Success)
                    {

                        GetRecommendationRequest request = new GetRecommendationRequest()
                        {
                            Cid = Preferences.Default.Get("CustomerID", string.Empty),
                            Channel = Config.AssessmentChannelId
                        };

                        string getRecommendationUrl = Config.GetBaseUrl() + "recommendedproducts";
                        var response = await _ApiManager.PostApiAsync<GetRecommendationRequest, GetRecommendationsResponseModel>(request, getRecommendationUrl);
                        if (response.Success)
                        {
                            // A user from the customer portal goes back to where they came from;
                            // the assessment flow moves on to the loader page.
                            if (IsFromCustomerPortal)
                            {
                                await Shell.Current.GoToAsync("..");
                            }
                            else
                            {
                                // The shared back-navigation flag is cleared before the loader
                                // opens; ClickMedicationsBack sets it again on its own path.
                                Config.CanNavigateBack = false;
                                await Shell.Current.GoToAsync("RecommendationsLoaderPage");
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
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
            catch (System.Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        [RelayCommand]
        void ClickWhyWeAsk()
        {
            ShowWhyWeAsk = true;
            WhyWeAskText = "This info is really important, as some supplements can interfere with prescription medications. If you get to checkout and don’t see a supplement you wanted, we may have removed it to avoid an interaction with your prescriptions.";
        }

        [RelayCommand]
        async Task ClickMedicationsBack()
        {
            // Sets the shared back-navigation flag that Next clears before showing the loader.
            Config.CanNavigateBack = true;
            await Shell.Current.GoToAsync("..");
        }

        [RelayCommand]
        void NotTakingMedsCheckBoxTapped()
        {
            // The image name is the box's state: "unchecked" turns it on, anything else turns it
            // off and disables Next.
            if (CheckBoxImage.Equals("assessment_checkbox_unchecked"))
            {
                CheckBoxImage = "assessment_checkbox_checked";
                EnableNextButton = true;

                // Ticking none-of-these discards the selection and the search text. When a search
                // has run, checked images in its results are also reset, so the list shows no
                // leftover ticks; otherwise the selection is cleared only if it has entries.
                if (MedicationsSearchFlitered != null)
                {
                    foreach (var item in MedicationsSearchFlitered?.Where(y => y.CheckBoxImage.Equals("assessment_checkbox_checked")))
                    {
                        item.CheckBoxImage = "assessment_checkbox_unchecked";
                    }
                    SearchText = string.Empty;
                    SelectedMedications.Clear();
                }
                else if (SelectedMedications.Count > 0)
                {
                    SearchText = string.Empty;
                    SelectedMedications.Clear();
                }
            }
            else
            {
                CheckBoxImage = "assessment_checkbox_unchecked";
                EnableNextButton = false;
            }
        }
        #endregion
    }
}
