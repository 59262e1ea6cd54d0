/*
 * Counts button taps, shows the total on the button and announces it to screen readers.
 */
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.Controls;

namespace CalvaNor;

public partial class MainPage : ContentPage
{
	int count = 0;

	public MainPage()
	{
        InitializeComponent();
    }

    private void OnCounterClicked(object? sender, EventArgs e)
	{
		count++;

		// Singular wording only on the first tap.
		if (count == 1)
			CounterBtn.Text = $"Clicked {count} time";
		else
			CounterBtn.Text = $"Clicked {count} times";

		SemanticScreenReader.Announce(CounterBtn.Text);
	}
}
