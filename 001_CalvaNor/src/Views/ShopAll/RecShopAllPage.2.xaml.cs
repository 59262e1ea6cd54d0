using CommunityToolkit.Maui.Behaviors;
using FFImageLoading.Maui;
using Microsoft.Maui.Layouts;
using CalvaNor.CustomControls;
using CalvaNor.Helpers;
using CalvaNor.ViewModels;
using CalvaNor.Views.ViewComponents.BottomSheetControl;
using CalvaNor.Views.ViewComponents.CalendarView;
using System.Runtime.InteropServices.JavaScript;

namespace CalvaNor.Views.ShopAll;

public partial class RecShopAllPage : ContentPage
{
    /// <summary>
    /// Root of the page body; the bottom sheet is layered over it in the same AbsoluteLayout, so
    /// the sheet must be added after it.
    /// </summary>
    private StackLayout ParentLayout;
    private BottomSheet Sheet;

    public RecShopAllPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Throws if the key is missing from the app resources or holds another type.
    /// </summary>
    private static T GetResource<T>(string key) => (T)Application.Current.Resources[key];

    private void InitializeComponent()
    {
        Title = "RecShopAllPage";
        Shell.SetNavBarIsVisible(this, false);
        BackgroundColor = GetResource<Color>("BackgroundPrimary");

        // Header with back arrow and title
        var backImage = new SvgCachedImage
        {
            Source = "arrow_light_blue_back",
            HeightRequest = 25,
            HorizontalOptions = LayoutOptions.Start
        };
        var backTap = new TapGestureRecognizer();
        backTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickBackCommand");
        backImage.GestureRecognizers.Add(backTap);

        var titleLabel = new Label
        {
            Text = "Add supplements",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            FontAttributes = FontAttributes.Bold,
            FontFamily = GetResource<string>("RegularFont"),
            FontSize = 24,
            TextColor = GetResource<Color>("TitleTextColor")
        };

        var header = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(15, 0)
        };
        header.Children.Add(backImage);
        header.Children.Add(titleLabel);

        // Search box
        var searchIcon = new SvgCachedImage
        {
            Source = "search_magnifying",
            HeightRequest = 20
        };

        var searchEntry = new CustomBorderlessEntry
        {
            Placeholder = "Search",
            FontSize = 16,
            HeightRequest = 34,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent
        };
        var searchBehavior = new EventToCommandBehavior
        {
            EventName = "TextChanged"
        };
        searchBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SearchCommand", source: this));
        searchEntry.Behaviors.Add(searchBehavior);

        var searchRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 5
        };
        searchRow.Children.Add(searchIcon);
        searchRow.Children.Add(searchEntry);

        var innerFrame = new Frame
        {
            HasShadow = false,
            BackgroundColor = GetResource<Color>("White"),
            CornerRadius = 5,
            Padding = new Thickness(5, 0, 5, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Content = searchRow
        };

        var innerFrameLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal
        };
        innerFrameLayout.Children.Add(innerFrame);

        var searchFrame = new Frame
        {
            HasShadow = false,
            CornerRadius = 15,
            HeightRequest = 34,
            Padding = new Thickness(10, 5),
            Margin = new Thickness(0, 8, 0, 10),
            BackgroundColor = GetResource<Color>("White"),
            Content = innerFrameLayout
        };

        var searchFrameLayout = new StackLayout();
        searchFrameLayout.Children.Add(searchFrame);

        var searchSection = new StackLayout
        {
            Padding = new Thickness(0, 0, 0, 0),
            Margin = new Thickness(15, 0)
        };
        searchSection.Children.Add(searchFrameLayout);

        // Empty state
        var noResultsLayout = new StackLayout
        {
            Margin = new Thickness(0, 20, 0, 0)
        };
        noResultsLayout.SetBinding(IsVisibleProperty, "NoResultsView");

        var emptyImage = new SvgCachedImage
        {
            Source = "empty_state",
            Aspect = Aspect.AspectFit,
            HeightRequest = 200
        };
        noResultsLayout.Children.Add(emptyImage);

        var noResultsLabel = new Label
        {
            Text = "No results found",
            Margin = new Thickness(0, 10, 0, 0),
            TextColor = GetResource<Color>("BodyTextColor"),
            FontSize = 18,
            HorizontalTextAlignment = TextAlignment.Center,
            Style = GetResource<Style>("BoldFont")
        };
        noResultsLayout.Children.Add(noResultsLabel);

        // Product list
        var listContainer = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent
        };
        listContainer.Triggers.Add(new DataTrigger(typeof(StackLayout))
        {
            Binding = new Binding("NoResultsView"),
            Value = "false",
            Setters = { new Setter { Property = IsVisibleProperty, Value = true } }
        });
        listContainer.Triggers.Add(new DataTrigger(typeof(StackLayout))
        {
            Binding = new Binding("NoResultsView"),
            Value = "true",
            Setters = { new Setter { Property = IsVisibleProperty, Value = false } }
        });

        var productList = new ListView
        {
            HasUnevenRows = true,
            SelectionMode = ListViewSelectionMode.None,
            SeparatorVisibility = SeparatorVisibility.None,
            ItemTemplate = new DataTemplate(LoadDataTemplate)
        };
        productList.SetBinding(ListView.ItemsSourceProperty, "AllProducts");
        listContainer.Children.Add(productList);

        ParentLayout = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = GetResource<Color>("BackgroundPrimary"),
            Spacing = new OnIdiom<double> { Phone = 10, Tablet = 20 }
        };
        AbsoluteLayout.SetLayoutBounds(ParentLayout, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(ParentLayout, AbsoluteLayoutFlags.All);
        ParentLayout.Children.Add(header);
        ParentLayout.Children.Add(searchSection);
        ParentLayout.Children.Add(noResultsLayout);
        ParentLayout.Children.Add(listContainer);

        // Bottom sheet
        var sheetContent = new StackLayout
        {
            BackgroundColor = GetResource<Color>("BackgroundPrimary"),
            Margin = DeviceInfo.Platform == DevicePlatform.iOS
                ? new Thickness(0, 0, 0, 30)
                : DeviceInfo.Platform == DevicePlatform.Android
                    ? new Thickness(0, 0, 0, 10)
                    : default
        };

        var handle = new BoxView
        {
            CornerRadius = new CornerRadius(2.5),
            BackgroundColor = Colors.Gray,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = 5,
            WidthRequest = 46
        };
        var handleGrid = new Grid();
        handleGrid.Children.Add(handle);
        sheetContent.Children.Add(handleGrid);

        var messageLabel = new Label
        {
            Margin = new Thickness(0, 10, 0, 10),
            TextColor = GetResource<Color>("TitleTextColor"),
            FontSize = 16,
            Style = GetResource<Style>("SemiBoldFont"),
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        messageLabel.SetBinding(Label.TextProperty, "SuccessMessage");
        sheetContent.Children.Add(messageLabel);

        var closeButton = new Button
        {
            Text = "Close",
            Style = GetResource<Style>("TertiaryOrangeButtonMedium"),
            Margin = new Thickness(0, 10, 0, 5)
        };
        closeButton.SetBinding(Button.CommandProperty, "CloseFilter");
        sheetContent.Children.Add(closeButton);

        Sheet = new BottomSheet
        {
            SheetBgColor = GetResource<Color>("BackgroundPrimary")
        };
        Sheet.SetValue(BottomSheet.SheetHeightProperty, 300d);
        AbsoluteLayout.SetLayoutBounds(Sheet, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(Sheet, AbsoluteLayoutFlags.SizeProportional);
        Sheet.SetValue(BottomSheet.SheetContentProperty, sheetContent);

        var root = new AbsoluteLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        root.Children.Add(ParentLayout);
        root.Children.Add(Sheet);

        Content = root;
    }
}
