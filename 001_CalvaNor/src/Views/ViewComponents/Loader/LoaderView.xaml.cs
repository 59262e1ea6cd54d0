/*
 * Loader overlay with a dimmed backdrop.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace CalvaNor.Views.ViewComponents.Loader;

public partial class LoaderView : ContentView
{
    public LoaderView()
    {
        InitializeComponent();
        // Must run after InitializeComponent creates BG; black at half opacity dims whatever lies
        // behind.
        BG.BackgroundColor = new Color(0, 0, 0, 0.5f);
    }
}
