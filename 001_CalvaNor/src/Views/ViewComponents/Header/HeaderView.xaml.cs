/*
 * Code-behind for a header content view whose layout is declared in XAML.
 */
namespace CalvaNor.Views.ViewComponents.Header;

public partial class HeaderView : ContentView
{
	public HeaderView()
	{
		// Builds the child elements declared in the XAML markup.
		InitializeComponent();
	}
}
