using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CalvaNor.Views.Recommendations
{
    [XamlFilePath("Views/Recommendations/RecommendationsPage.xaml")]
    public partial class RecommendationsPage : ContentPage
    {
        private sealed partial class PageScope
        {
            internal sealed partial class ScopeItem
            {
                /// <summary>
                /// Declared explicitly so a parameterless constructor still exists if another
                /// partial part adds constructors with parameters.
                /// </summary>
                public ScopeItem()
                {
                }
            }
        }
    }
}
