using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using CalvaNor.CustomControls;
using CalvaNor.Views.ViewComponents.BottomSheetControl;

namespace CalvaNor.Views.Explore;

public partial class ExplorePage : global::Microsoft.Maui.Controls.ContentPage
{
    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    [MemberNotNull(nameof(@this))]
    [MemberNotNull(nameof(Sheet))]
    private void InitializeComponent()
    {
        var sheet = new BottomSheet();
        var absoluteView = new AbsoluteLayout();

        var nameScope = global::Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this)
            ?? new global::Microsoft.Maui.Controls.Internals.NameScope();
        global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("this", this);
        StyleId ??= "this";
        nameScope.RegisterName("Sheet", sheet);
        sheet.StyleId ??= "Sheet";
        @this = this;
        Sheet = sheet;

        Title = "ExplorePage";
        Shell.SetNavBarIsVisible(this, false);
        BackgroundColor = (Color)FindStaticResource("BackgroundPrimary");

        DataTrigger SelectionTrigger(string selectedValue, string styleKey) => new DataTrigger(typeof(Button))
        {
            Binding = new Binding("ButtonSelectedValue"),
            Value = selectedValue,
            Setters = { new Setter { Property = VisualElement.StyleProperty, Value = FindStaticResource(styleKey) } },
        };

        DataTrigger NoResultsTrigger(Type targetType, string noResultsValue, bool isVisible) => new DataTrigger(targetType)
        {
            Binding = new Binding("ShowNoResultsView"),
            Value = noResultsValue,
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible } },
        };

        Frame SearchBox(string searchCommandPath)
        {
            var searchBorder = new Frame
            {
                HasShadow = false,
                CornerRadius = 15,
                HeightRequest = 40,
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = (Color)FindStaticResource("White"),
            };
            var padding = new OnPlatform<Thickness>
            {
                Platforms =
                {
                    new On { Platform = new List<string>(1) { "iOS" }, Value = new Thickness(10, 5) },
                    new On { Platform = new List<string>(1) { "Android" }, Value = new Thickness(0) },
                },
            };
            searchBorder.Padding = (Thickness)padding;

            var searchControlStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            searchControlStack.Children.Add(new Image
            {
                Source = "search_magnifying",
                HeightRequest = 15,
                WidthRequest = 15,
            });

            var searchEntry = new CustomBorderlessEntry
            {
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                Placeholder = "Search",
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            searchEntry.SetBinding(Entry.TextProperty, "SearchedText");
            var searchBehavior = new EventToCommandBehavior<TextChangedEventArgs> { EventName = "TextChanged" };
            searchBehavior.SetBinding(EventToCommandBehavior.CommandProperty, searchCommandPath);
            searchEntry.Behaviors.Add(searchBehavior);
            searchControlStack.Children.Add(searchEntry);

            searchBorder.Content = searchControlStack;
            return searchBorder;
        }

        StackLayout FilterRow(double chipPadding, string selectedFilterPath, string showClearFilterPath)
        {
            var filterStackRow = new StackLayout { Orientation = StackOrientation.Horizontal };

            var filterChip = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(chipPadding),
                HeightRequest = 28,
                CornerRadius = 16,
                BackgroundColor = (Color)FindStaticResource("BackgroundTertiary"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            var selectedFilterName = new Label
            {
                FontSize = 14,
                Style = (Style)FindStaticResource("SemiBoldFont"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            selectedFilterName.SetBinding(Label.TextProperty, selectedFilterPath);
            filterChip.Content = selectedFilterName;
            filterStackRow.Children.Add(filterChip);

            var clearFilter = new Label
            {
                Text = "Clear Filter",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)FindStaticResource("MediumFont"),
                TextColor = (Color)FindStaticResource("TitleTextColor"),
                FontSize = 12,
            };
            clearFilter.SetBinding(VisualElement.IsVisibleProperty, showClearFilterPath);
            var clearFilterTap = new TapGestureRecognizer();
            clearFilterTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClearFilterCommand");
            clearFilter.GestureRecognizers.Add(clearFilterTap);
            filterStackRow.Children.Add(clearFilter);

            var filterImage = new Image
            {
                Source = "filter",
                HeightRequest = 28,
            };
            var openFilterTap = new TapGestureRecognizer();
            openFilterTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenFilterCommand");
            filterImage.GestureRecognizers.Add(openFilterTap);
            filterStackRow.Children.Add(filterImage);

            return filterStackRow;
        }

        StackLayout NoResultsView()
        {
            var noResultsView = new StackLayout { Margin = new Thickness(0, 20, 0, 0) };
            noResultsView.SetBinding(VisualElement.IsVisibleProperty, "ShowNoResultsView");
            noResultsView.Children.Add(new Image
            {
                Source = "empty_state",
                Aspect = Aspect.AspectFit,
                HeightRequest = 200,
            });
            noResultsView.Children.Add(new Label
            {
                Text = "No results found",
                Margin = new Thickness(0, 10, 0, 0),
                TextColor = (Color)FindStaticResource("BodyTextColor"),
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindStaticResource("BoldFont"),
            });
            return noResultsView;
        }

        var container = new StackLayout
        {
            Padding = new Thickness(20, 10, 20, 0),
            BackgroundColor = (Color)FindStaticResource("BackgroundPrimary"),
        };
        AbsoluteLayout.SetLayoutBounds(container, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(container, AbsoluteLayoutFlags.All);

        // Articles / videos switch
        var topMenu = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5 };

        var articlesButton = new Button { Text = "Articles" };
        articlesButton.SetBinding(Button.CommandProperty, "ShowArticlesCommand");
        articlesButton.Triggers.Add(SelectionTrigger("true", "UnSelectedButton"));
        articlesButton.Triggers.Add(SelectionTrigger("false", "SelectedButton"));
        topMenu.Children.Add(articlesButton);

        var videosButton = new Button { Text = "Videos" };
        videosButton.SetBinding(Button.CommandProperty, "ShowVideosCommand");
        videosButton.Triggers.Add(SelectionTrigger("false", "UnSelectedButton"));
        videosButton.Triggers.Add(SelectionTrigger("true", "SelectedButton"));
        topMenu.Children.Add(videosButton);

        container.Children.Add(topMenu);

        // Articles
        var articlesView = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
        articlesView.SetBinding(VisualElement.IsVisibleProperty, "ShowArticlesView");
        articlesView.Children.Add(SearchBox("ArticlesSearchCommand"));

        var articlesFilterFrame = new Frame
        {
            HasShadow = false,
            Padding = new Thickness(0),
            CornerRadius = 10,
            Margin = new Thickness(0, 10, 0, 0),
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        var articlesFilterStack = new StackLayout
        {
            Padding = new Thickness(10),
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        articlesFilterStack.Children.Add(FilterRow(4, "ArticlesSelectedFilterAttribute", "ShowClearFilterArticles"));

        var articlesScroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
        var articlesList = new StackLayout
        {
            Margin = new Thickness(0, 10, 0, 0),
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        articlesList.SetBinding(BindableLayout.ItemsSourceProperty, "ArticlesList");
        articlesList.Triggers.Add(NoResultsTrigger(typeof(StackLayout), "True", false));
        articlesList.Triggers.Add(NoResultsTrigger(typeof(StackLayout), "False", true));
        var articlesTemplate = new DataTemplate();
        articlesTemplate.LoadTemplate = new ArticleItemTemplate
        {
            root = this,
        }.LoadDataTemplate;
        BindableLayout.SetItemTemplate(articlesList, articlesTemplate);
        articlesScroll.Content = articlesList;
        articlesFilterStack.Children.Add(articlesScroll);

        articlesFilterStack.Children.Add(NoResultsView());
        articlesFilterFrame.Content = articlesFilterStack;
        articlesView.Children.Add(articlesFilterFrame);
        container.Children.Add(articlesView);

        // Videos
        var videosView = new StackLayout();
        videosView.SetBinding(VisualElement.IsVisibleProperty, "ShowVideoView");
        videosView.Children.Add(SearchBox("VideoSearchCommand"));

        var videoFilterFrame = new Frame
        {
            HasShadow = false,
            Padding = new Thickness(0),
            CornerRadius = 10,
            Margin = new Thickness(0, 10, 0, 0),
        };
        var videoFilterStack = new StackLayout { Padding = new Thickness(10) };
        videoFilterStack.Children.Add(FilterRow(5, "VideoSelectedFilterAttribute", "ShowClearFilter"));

        var videoCollection = new CollectionView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            RemainingItemsThreshold = 1,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.None,
            Margin = new Thickness(0, 10, 0, 0),
        };
        videoCollection.SetBinding(ItemsView.ItemsSourceProperty, "VideosList");
        videoCollection.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "LoadMoreVideoDataCommand");
        videoCollection.Triggers.Add(NoResultsTrigger(typeof(CollectionView), "True", false));
        videoCollection.Triggers.Add(NoResultsTrigger(typeof(CollectionView), "False", true));
        var videoTemplate = new DataTemplate();
        videoTemplate.LoadTemplate = new VideoItemTemplate
        {
            root = this,
        }.LoadDataTemplate;
        videoCollection.ItemTemplate = videoTemplate;
        videoFilterStack.Children.Add(videoCollection);

        videoFilterStack.Children.Add(NoResultsView());

        var activityIndicator = new ActivityIndicator { HeightRequest = 20 };
        activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowActivityIndicator");
        activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "ShowActivityIndicator");
        videoFilterStack.Children.Add(activityIndicator);

        videoFilterFrame.Content = videoFilterStack;
        videosView.Children.Add(videoFilterFrame);
        container.Children.Add(videosView);

        absoluteView.Children.Add(container);

        // Filter bottom sheet
        sheet.SheetBgColor = (Color)FindStaticResource("BackgroundPrimary");
        sheet.SetValue(BottomSheet.SheetHeightProperty, 300d);
        AbsoluteLayout.SetLayoutBounds(sheet, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(sheet, AbsoluteLayoutFlags.SizeProportional);

        var bottomSheetContainer = new StackLayout
        {
            BackgroundColor = (Color)FindStaticResource("BackgroundPrimary"),
            VerticalOptions = LayoutOptions.FillAndExpand,
        };

        var sheetDragControl = new Grid();
        sheetDragControl.Children.Add(new BoxView
        {
            CornerRadius = new CornerRadius(2.5),
            Color = Colors.Gray,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = 5,
            WidthRequest = 40,
        });
        bottomSheetContainer.Children.Add(sheetDragControl);

        var selectedFilterTitle = new Label
        {
            Margin = new Thickness(0, 10, 0, 0),
            TextColor = (Color)FindStaticResource("TitleTextColor"),
            FontSize = 22,
            Style = (Style)FindStaticResource("SemiBoldFont"),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
        };
        selectedFilterTitle.SetBinding(Label.TextProperty, new Binding("ViewName", stringFormat: "Show me {0} about"));
        bottomSheetContainer.Children.Add(selectedFilterTitle);

        var sheetContainer = new Grid
        {
            RowSpacing = 10,
            ColumnSpacing = 5,
            Margin = new Thickness(0, 10, 0, 0),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
            },
        };

        void AddFilterButton(int row, int column, string text, string stylePath, string commandParameter)
        {
            var filterButton = new Button { Text = text, CommandParameter = commandParameter };
            Grid.SetRow(filterButton, row);
            Grid.SetColumn(filterButton, column);
            filterButton.SetBinding(VisualElement.StyleProperty, stylePath);
            filterButton.SetBinding(Button.CommandProperty, "FilterItemTappedCommand");
            sheetContainer.Children.Add(filterButton);
        }

        AddFilterButton(0, 0, "View all", "ViewAllButtonStyle", "ViewAll");
        AddFilterButton(0, 1, "Weight management", "WeightManagementButtonStyle", "WeightManagement");
        AddFilterButton(1, 0, "Energy", "EnergyButtonStyle", "Energy");
        AddFilterButton(1, 1, "Stress", "StressButtonStyle", "Stress");
        AddFilterButton(2, 0, "Digestion", "DigestionButtonStyle", "Digestion");
        AddFilterButton(2, 1, "Hair skin & nails", "HSNButtonStyle", "HSN");
        bottomSheetContainer.Children.Add(sheetContainer);

        var applyFiltersButton = new Button
        {
            Text = "Apply filters",
            Style = (Style)FindStaticResource("PrimaryOrangeButtonMedium"),
            Margin = new Thickness(0, 10, 0, 0),
        };
        applyFiltersButton.SetBinding(Button.CommandProperty, "ApplyFiltersCommand");
        bottomSheetContainer.Children.Add(applyFiltersButton);

        var closeFilterButton = new Button
        {
            Text = "Close",
            Style = (Style)FindStaticResource("TertiaryOrangeButtonMedium"),
            Margin = new Thickness(0, 10, 0, 20),
        };
        closeFilterButton.SetBinding(Button.CommandProperty, "CloseFilterCommand");
        bottomSheetContainer.Children.Add(closeFilterButton);

        bottomSheetContainer.Children.Add(new BoxView
        {
            HeightRequest = 50,
            Color = Colors.Transparent,
        });

        sheet.SetValue(BottomSheet.SheetContentProperty, bottomSheetContainer);
        absoluteView.Children.Add(sheet);

        Content = absoluteView;
    }

    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        throw new KeyNotFoundException($"No static resource found for key \"{key}\".");
    }

    private ExplorePage @this;
    private BottomSheet Sheet;

    static TapGestureRecognizer Tap(ExplorePage root, string command)
    {
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + command, source: root));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        return tap;
    }

    static View Card(ExplorePage root, string command, string image, string title, string detail)
    {
        var picture = new Image { HeightRequest = 80, WidthRequest = 80, Aspect = Aspect.AspectFill };
        picture.SetBinding(Image.SourceProperty, image);
        var name = new Label { Style = (Style)root.FindStaticResource("SemiBoldFont"), FontSize = 14 };
        name.SetBinding(Label.TextProperty, title);
        var more = new Label { Style = (Style)root.FindStaticResource("RegularFontOrange"), FontSize = 12 };
        more.SetBinding(Label.TextProperty, detail);
        var card = new Frame
        {
            HasShadow = false,
            Margin = new Thickness(0, 0, 0, 10),
            Padding = new Thickness(10),
            Content = new HorizontalStackLayout { Spacing = 10, Children = { picture, new StackLayout { Children = { name, more } } } },
        };
        card.GestureRecognizers.Add(Tap(root, command));
        return card;
    }

    /// <summary>An article row: its image, title and reading time; a tap opens it.</summary>
    sealed class ArticleItemTemplate
    {
        public ExplorePage root;

        public object LoadDataTemplate() => Card(root, "ArticleTappedCommand", "ImageUrl", "Title", "MinuteRead");
    }

    /// <summary>A video row: its picture, name and length in seconds; a tap opens it.</summary>
    sealed class VideoItemTemplate
    {
        public ExplorePage root;

        public object LoadDataTemplate() => Card(root, "VideoTappedCommand", "Pictures.BaseLink", "Name", "Duration");
    }
}
