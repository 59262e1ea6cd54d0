/*
 * Drives the terms acceptance screen. Each tap on the checkbox swaps its image and switches the
 * agree flag on or off. Accepting only acts while that flag is on: it stores the acceptance in
 * preferences, moves to the home route and clears the earlier pages from the navigation stack.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CalvaNor.Utility.Interfaces;

namespace CalvaNor.ViewModels.TermsAndConditions;

public partial class TermsAndConditionsViewModel : BaseViewModel
{
    [ObservableProperty]
    FileImageSource _checkBoxImg;

    [ObservableProperty]
    bool agreeBtnEnabled;

    [ObservableProperty]
    double acceptBtnOpacity;

    public TermsAndConditionsViewModel()
    {
        CheckBoxImg = new FileImageSource { File = "assessment_checkbox_unchecked" };
    }

    [RelayCommand]
    async Task AcceptedClicked()
    {
        if (AgreeBtnEnabled)
        {
            Preferences.Default.Set("IsTermsAndConditionAccepted", true);
            await Shell.Current.GoToAsync("//HomePage");

            var pageStack = Shell.Current.Navigation.NavigationStack.ToList();

            // The loop stops one short of the end, so the page that is now shown stays and only
            // the pages under it are removed.
            for (var i = 0; i < pageStack.Count - 1; i++)
            {
                Shell.Current.Navigation.RemovePage(pageStack[i]);
            }
        }
    }

    [RelayCommand]
    void CheckBoxClicked()
    {
        try
        {
            // Whether the box is ticked is read from the image file name, so these names must
            // match the ones set in the constructor.
            if (CheckBoxImg.File.Equals("assessment_checkbox_unchecked"))
            {
                CheckBoxImg.File = "assessment_checkbox_checked";
                AgreeBtnEnabled = true;
            }
            else
            {
                CheckBoxImg.File = "assessment_checkbox_unchecked";
                AgreeBtnEnabled = false;
            }
        }
        catch (Exception)
        {
        }
    }
}
