using Microsoft.Maui.Devices;
using CalvaNor.ViewModel.Home;

namespace CalvaNor.Views.Home;

public partial class HomePage : ContentPage
{
}
