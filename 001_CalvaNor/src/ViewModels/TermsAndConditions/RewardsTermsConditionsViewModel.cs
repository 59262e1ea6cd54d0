/*
 * Sets the shared header for the rewards terms page to show a back button and a black title on a
 * transparent background.
 */
namespace CalvaNor.ViewModels.TermsAndConditions;

public class RewardsTermsConditionsViewModel : BaseViewModel
{
    public RewardsTermsConditionsViewModel()
    {
        SetHeader();
    }

    void SetHeader()
    {
        try
        {
            ShowBackButton = true;
            BackLogoSource = "back";
            IsHeaderTextVisible = true;
            HeaderBgColor = Colors.Transparent;
            HeaderTextColor = Colors.Black;
            HeaderText = "Rewards Terms & Conditions";
        }
        catch (Exception)
        {
        }
    }
}
