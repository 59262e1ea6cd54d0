/*
 * Binds the page to a view model taken from the app's service container and, when the page appears
 * without back navigation allowed, loads advisor questions using the saved signup gender and age
 * and a starting question id.
 */
using System;
using Microsoft.Maui.Controls;

using Microsoft.Maui.Controls.Xaml;
using CalvaNor;
using CalvaNor.ViewModels;
using CalvaNor.Models.Assessment;
using Newtonsoft.Json;
using CalvaNor.ViewModels.Assessment;

namespace CalvaNor.Views.Assessment;
/// <summary>
/// This class is for Loading Assessmet Questions Page
/// </summary>
public partial class AssessmentPage : ContentPage
{
    AssessmentViewModel _AssessmentViewModel;
    public AssessmentPage()
    {
        InitializeComponent();
        // GetRequiredService throws if AssessmentViewModel is not registered.
        _AssessmentViewModel = IPlatformApplication.Current.Services.GetRequiredService<AssessmentViewModel>();

        this.BindingContext = _AssessmentViewModel;
        // Alpha 0.5 makes BG a half-transparent black layer.
        BG.BackgroundColor = new Color(0,0,0,0.5f);
    }
    protected async override void OnAppearing()
    {
        base.OnAppearing();
        // Questions load only when CanNavigateBack is false; otherwise the view model keeps its
        // current questions.
        if(!Config.CanNavigateBack)
        {
            // With no saved "SignupData", this is an empty string and the question is asked with
            // no gender or age.
            var signupData = Preferences.Default.Get("SignupData", string.Empty);
            var signupRequest = JsonConvert.DeserializeObject<SignupRequestModel>(signupData) ?? new SignupRequestModel { Gender = string.Empty };
            string questionId;
            // A StartingQuestionId of 0 selects the fixed id 59999 instead.
            if (Config.StartingQuestionId == 0)
            {
                questionId = 59999.ToString();
            }
            else
            {
                questionId = Convert.ToString(Config.StartingQuestionId);
            }
            await _AssessmentViewModel.GetAdvisorQuestions(questionId, signupRequest.Gender, signupRequest.Age.ToString(), false);
        }
        
    }
}
