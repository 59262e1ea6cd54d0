using FFImageLoading.Maui;
using Microsoft.Maui.Controls.Shapes;
using CalvaNor.GlobalResources;
using CalvaNor.Interfaces;
using CalvaNor.ViewModels.Explore;
using CalvaNor.ViewModels.VideoDetailsModal;
using CalvaNor.ViewModels.ArticleDetailsModal;

namespace CalvaNor.Views.Explore;
public partial class ExplorePage : ContentPage
{
        /// <summary>
        /// Code-behind only builds the XAML-defined view; screen logic lives elsewhere.
        /// </summary>
        public ExplorePage()
        {
            // Must run first so named XAML elements exist before any later use.
            InitializeComponent();
        }
}
