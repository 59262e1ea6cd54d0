/*
 * Builds a code-only page that lists supplements with quantity steppers and prices, plus a search
 * box, an empty-state panel and a bottom sheet laid over the content. The constructor resolves the
 * view model from the service container, builds the view tree and sets the view model as the
 * page's binding context. It then registers messenger handlers that show and open, or close and
 * hide, the sheet. Each time the page appears it asks the view model to load products into the
 * bound AllProducts list.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using CalvaNor.Models;
using CalvaNor.ViewModels.ShopAll;
using CommunityToolkit.Maui.Behaviors;
using FFImageLoading.Maui;
using Microsoft.Maui.Layouts;
using CalvaNor.CustomControls;
using CalvaNor.Helpers;
using CalvaNor.ViewModels;
using CalvaNor.Views.ViewComponents.BottomSheetControl;

namespace CalvaNor.Views.ShopAll;

#nullable disable

public partial class RecShopAllPage : ContentPage
{
	/// <summary>
	/// Resolved once in the constructor and reused by OnAppearing, so every appearance reloads
	/// through the same instance.
	/// </summary>
	private RecShopAllViewModel _RecShopAllViewModel;
	public RecShopAllPage()
	{
		// Must run first: it creates Sheet, which the next lines and both message handlers use, so
		// moving it later would leave Sheet null.
		InitializeComponent();

        _RecShopAllViewModel = IPlatformApplication.Current.Services.GetRequiredService<RecShopAllViewModel>();
		// Relative bindings built in InitializeComponent resolve against this view model. Bindings
		// whose source is the page reach it through the path "BindingContext.".
		this.BindingContext = _RecShopAllViewModel;

        // Sheet shares the full-size AbsoluteLayout with ParentLayout and is added after it, so it
        // sits on top; it stays hidden until an open message arrives.
        Sheet.IsVisible = false;
        // The weak messenger keeps only a weak reference to this page as recipient. The sheet is
        // made visible before it animates open, and on Android OpenSheet is awaited a second time
        // after the first call finishes.
        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
        {
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Sheet.OpenSheet();
            }
        });

        // The sheet is hidden only after CloseSheet completes.
        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
        {
            await Sheet.CloseSheet();
            Sheet.IsVisible = false;
        });


    }
    /// <summary>
    /// Runs each time the page appears, not only once, so the list reloads on every return to the
    /// page.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _RecShopAllViewModel.GetTopOrAllSupplements();
    }

    private StackLayout ParentLayout;
    private BottomSheet Sheet;

    /// <summary>
    /// Indexes the application's resources directly and casts the result. A missing key or a wrong
    /// type throws, unlike FindResource, which returns null.
    /// </summary>
    private static T GetResource<T>(string key) => (T)Application.Current.Resources[key];

    /// <summary>
    /// The root AbsoluteLayout holds ParentLayout (header, search, empty state, list) and the
    /// 300-high bottom sheet. The search behavior binds with the page as source and a
    /// "BindingContext." path. The list's two DataTriggers compare NoResultsView with the strings
    /// "true" and "false" to hide the list while the empty-state layout shows. The sheet content
    /// gets a bottom margin of 30 on iOS, 10 on Android and none elsewhere.
    /// </summary>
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
            Style = GetResource<Style>("RegularFont"),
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
        var searchBehavior = new EventToCommandBehavior<TextChangedEventArgs>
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
            ItemTemplate = CreateProductTemplate()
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
        closeButton.SetBinding(Button.CommandProperty, "CloseFilterCommand");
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

    /// <summary>
    /// Builds the row template for the ListView. Each row is a card holding a one-row grid: image,
    /// then name, description and Info link, then the stepper and prices.
    /// </summary>
    private DataTemplate CreateProductTemplate()
    {
        // The factory runs for each cell the list creates, so each row gets fresh views. Bindings
        // without a source resolve against that row's product item.
        return new DataTemplate(() =>
        {
            // FindResource returns null for a missing key; casting that null to Color gives a null
            // color rather than an exception.
            var card = new Frame
            {
                CornerRadius = 10,
                BackgroundColor = (Color)FindResource("White"),
                HasShadow = false,
                Margin = new Thickness(15, 10),
                Padding = new Thickness(10)
            };

            var grid = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(0, 5, 0, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Star widths 1 : 4 : 1.6 split the width in 6.6 parts; for 660 units the columns get
            // 100, 400 and 160.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.6, GridUnitType.Star) });

            // Product image
            var imageStack = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 0),
                Padding = new Thickness(0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(imageStack, 0);
            var productImage = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 50,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(0)
            };
            productImage.SetBinding(Image.SourceProperty, new Binding("ImagePath"));
            // CreateTap sends the page-level command and passes this row's item as the parameter,
            // so the view model knows which product was tapped.
            productImage.GestureRecognizers.Add(CreateTap("BindingContext.ProductImageTappedCommand"));
            imageStack.Children.Add(productImage);
            grid.Children.Add(imageStack);

            // Product name and description
            var detailStack = new StackLayout();
            Grid.SetColumn(detailStack, 1);
            var nameLabel = new Label
            {
                TextColor = (Color)FindResource("TitleTextColor"),
                Style = (Style)FindResource("BoldFont"),
                FontSize = 12
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("ProductName"));
            detailStack.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(0, -5, 0, 0),
                Padding = new Thickness(0),
                Style = (Style)FindResource("SemiBoldFont"),
                TextColor = (Color)FindResource("IconsTextColor"),
                FontSize = 10
            };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("TitleDesc1"));
            detailStack.Children.Add(descriptionLabel);

            var infoLabel = new Label
            {
                Text = "Info",
                TextDecorations = TextDecorations.Underline,
                TextColor = (Color)FindResource("BodyTextColor"),
                Style = (Style)FindResource("BoldFont"),
                FontSize = 10
            };
            // The Info link fires the same command as the image, so both taps have the same
            // effect.
            infoLabel.GestureRecognizers.Add(CreateTap("BindingContext.ProductImageTappedCommand"));
            detailStack.Children.Add(infoLabel);
            grid.Children.Add(detailStack);

            // Quantity stepper and prices
            var priceColumn = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(priceColumn, 2);

            var stepperStack = new StackLayout { Spacing = 0 };
            var stepperFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                CornerRadius = 14,
                HeightRequest = 30,
                HasShadow = false,
                WidthRequest = 90,
                BackgroundColor = Color.FromRgb(232, 239, 240)
            };
            var stepperRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var removeStack = new StackLayout
            {
                WidthRequest = 24,
                HeightRequest = 24,
                Padding = new Thickness(5, 3, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The minus area, the plus area below and the quantity label between them make up the
            // stepper. The quantity shown comes from the item's AddedQuantity, so the view model
            // has to update that value for the number to change.
            removeStack.GestureRecognizers.Add(CreateTap("BindingContext.RemoveTappedCommand"));
            removeStack.Children.Add(new Label
            {
                Text = "−",
                Margin = new Thickness(0),
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource("BoldFont"),
                TextColor = (Color)FindResource("IconsTextColor"),
                FontSize = 15
            });
            stepperRow.Children.Add(removeStack);

            var quantityStack = new StackLayout
            {
                WidthRequest = 18,
                HeightRequest = 18,
                Padding = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var quantityLabel = new Label
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource("BoldFont"),
                TextColor = (Color)FindResource("TitleTextColor"),
                FontSize = 12
            };
            // Binds the item's AddedQuantity.
            quantityLabel.SetBinding(Label.TextProperty, new Binding("AddedQuantity"));
            quantityStack.Children.Add(quantityLabel);
            stepperRow.Children.Add(quantityStack);

            var addStack = new StackLayout
            {
                WidthRequest = 24,
                HeightRequest = 24,
                Padding = new Thickness(3, 3, 2, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            addStack.GestureRecognizers.Add(CreateTap("BindingContext.AddTappedCommand"));
            addStack.Children.Add(new Label
            {
                Text = " +",
                Margin = new Thickness(0),
                Padding = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = (Color)FindResource("TitleTextColor"),
                Style = (Style)FindResource("BoldFont"),
                FontSize = 15
            });
            stepperRow.Children.Add(addStack);

            stepperFrame.Content = stepperRow;
            stepperStack.Children.Add(stepperFrame);
            priceColumn.Children.Add(stepperStack);

            var pricesStack = new StackLayout();

            // Shown when a discount applies: old price struck through, then the discounted price
            var discountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // These paired triggers show the label only when ShowDiscountValue matches "True" and
            // hide it on "False". For any other value neither setter applies and IsVisible keeps
            // its default of true.
            discountLabel.Triggers.Add(CreateVisibilityTrigger("True", true));
            discountLabel.Triggers.Add(CreateVisibilityTrigger("False", false));
            var discountText = new FormattedString();
            var oldPriceSpan = new Span
            {
                CharacterSpacing = 1,
                TextDecorations = TextDecorations.Strikethrough,
                TextColor = (Color)FindResource("TitleTextColor"),
                Style = (Style)FindResource("SemiBoldFont"),
                FontSize = 10
            };
            // The format places a dollar sign before the value's text, so a UnitPrice whose text
            // is 12.5 shows as "$12.5". Here it is struck through as the old price.
            oldPriceSpan.SetBinding(Span.TextProperty, new Binding("UnitPrice", stringFormat: "${0}"));
            discountText.Spans.Add(oldPriceSpan);
            // A plain slash separates the struck old price from the discounted price, for example
            // "$12.5/$10".
            discountText.Spans.Add(new Span { Text = "/" });
            var discountPriceSpan = new Span
            {
                TextDecorations = TextDecorations.None,
                TextColor = (Color)FindResource("TitleTextColor"),
                Style = (Style)FindResource("SemiBoldFont"),
                FontSize = 10
            };
            discountPriceSpan.SetBinding(Span.TextProperty, new Binding("ProdDiscountPriceUnit", stringFormat: "${0}"));
            discountText.Spans.Add(discountPriceSpan);
            discountLabel.FormattedText = discountText;
            pricesStack.Children.Add(discountLabel);

            // Shown without a discount: unit price only
            var priceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // These are the inverse of the discount triggers: this label shows on "False" and
            // hides on "True". Any other value leaves both labels visible.
            priceLabel.Triggers.Add(CreateVisibilityTrigger("False", true));
            priceLabel.Triggers.Add(CreateVisibilityTrigger("True", false));
            var priceText = new FormattedString();
            var unitPriceSpan = new Span
            {
                TextDecorations = TextDecorations.None,
                TextColor = (Color)FindResource("TitleTextColor"),
                Style = (Style)FindResource("SemiBoldFont"),
                FontSize = 10
            };
            unitPriceSpan.SetBinding(Span.TextProperty, new Binding("UnitPrice", stringFormat: "${0}"));
            priceText.Spans.Add(unitPriceSpan);
            priceLabel.FormattedText = priceText;
            pricesStack.Children.Add(priceLabel);

            priceColumn.Children.Add(pricesStack);
            grid.Children.Add(priceColumn);

            card.Content = grid;
            // ListView needs cells, so the card is wrapped in a ViewCell.
            return new ViewCell { View = card };
        });
    }

    /// <summary>
    /// The command binding uses the page as source with a "BindingContext." path, so it reaches the
    /// page's view model rather than the row item. The "." parameter binding passes the row's own
    /// binding context, which is the item.
    /// </summary>
    private TapGestureRecognizer CreateTap(string commandPath)
    {
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        return tap;
    }

    /// <summary>
    /// Creates a trigger that sets IsVisible to isVisible whenever ShowDiscountValue matches
    /// showDiscountValue.
    /// </summary>
    private static DataTrigger CreateVisibilityTrigger(string showDiscountValue, bool isVisible)
    {
        var trigger = new DataTrigger(typeof(Label))
        {
            Binding = new Binding("ShowDiscountValue"),
            Value = showDiscountValue
        };
        trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
        return trigger;
    }

    /// <summary>
    /// Looks in the page's own resources first, so a key defined there wins over the application's.
    /// Next it checks application resources, and returns null when neither has the key.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        // Application.Current is checked because it can be null; in that case the lookup returns
        // null.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
