/*
 * Builds the medication-assessment screen entirely in code and binds it to a
 * MedicationsAssessmentViewModel taken from the app's service container. Each time the page
 * appears, it asks the view model to load medications, passing IsFromUserLogin. Typing in the
 * search box raises SearchMedicationCommand. The nested template classes build the result rows,
 * selected chips and selected rows, and send taps back to view-model commands with the tapped item
 * as parameter. A "Why we ask" popup sits in the same AbsoluteLayout as the main content and is
 * shown through ShowWhyWeAsk.
 */
namespace CalvaNor.Views.Medications;

using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Layouts;
using CalvaNor.CustomControls;
using CalvaNor.ViewModels;
using CalvaNor.ViewModels.Medications;

/// <summary>
/// Represents the MedicationsAssessmentPage. The page provides many functionalities.
/// This page inherits from  ContentPage.
/// </summary>
[QueryProperty(nameof(IsFromUserLogin), nameof(IsFromUserLogin))]
public partial class MedicationsAssessmentPage : ContentPage
{
    /// <summary>
    /// These fields are filled, and registered by name, in InitializeComponent.
    /// </summary>
    private StackLayout ParentLayout;
    private Grid AlphabetsGrid;
    private CustomBorderlessEntry SearchEntry;
    private StackLayout BG;
    private readonly MedicationsAssessmentViewModel vm;

    /// <summary>Set by the page that opens this one: true when it is opened from the account.</summary>
    public bool IsFromUserLogin { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="MedicationsAssessmentPage" /> class.
    /// </summary>
    public MedicationsAssessmentPage()
    {
        this.InitializeComponent();
        // The binding context is set after the view tree is built, so every path-based binding in
        // it resolves against this view model.
        BindingContext = vm = IPlatformApplication.Current.Services.GetRequiredService<MedicationsAssessmentViewModel>();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // This runs on every appearance, so returning to the page reloads the list.
        await vm.GetMedications(IsFromUserLogin);
    }

    /// <summary>
    /// The resource indexer throws if the key is absent, and the cast throws if the stored value is
    /// not a T.
    /// </summary>
    private static T GetResource<T>(string key) => (T)Application.Current.Resources[key];

    /// <summary>
    /// The overlay BG is added after ParentLayout, so it draws on top. Both use proportional bounds
    /// 0,0,1,1, which fill the whole page.
    /// </summary>
    private void InitializeComponent()
    {
        INameScope nameScope = new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("this", this);

        this.Title = "MedicationsAssessmentPage";
        Shell.SetNavBarIsVisible(this, false);
        this.BackgroundColor = GetResource<Color>("BackgroundPrimary");

        var rootLayout = new AbsoluteLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = GetResource<Color>("BackgroundPrimary"),
        };

        this.ParentLayout = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(20),
            Spacing = new OnIdiom<double> { Phone = 20, Tablet = 20 },
        };
        AbsoluteLayout.SetLayoutBounds(this.ParentLayout, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(this.ParentLayout, AbsoluteLayoutFlags.All);
        nameScope.RegisterName("ParentLayout", this.ParentLayout);

        // Header with back arrow and logo
        var headerLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

        var backImage = new Image
        {
            Source = "arrow_light_blue_back",
            HeightRequest = 25,
            HorizontalOptions = LayoutOptions.Start,
        };
        var backTap = new TapGestureRecognizer();
        backTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickMedicationsBackCommand");
        backImage.GestureRecognizers.Add(backTap);
        headerLayout.Children.Add(backImage);

        var logoImage = new Image
        {
            Source = "persona_logo_headonly",
            HeightRequest = 30,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Margin = new Thickness(0, 10, 0, 0),
        };
        headerLayout.Children.Add(logoImage);
        this.ParentLayout.Children.Add(headerLayout);

        var scrollView = new ScrollView
        {
            Padding = new Thickness(0),
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        var contentLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };

        var titleLabel = new Label
        {
            Text = "What medications are you currently taking?",
            FontFamily = "SFProBold",
            FontSize = 24,
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = GetResource<Color>("TitleTextColor"),
            Padding = new Thickness(0),
        };
        contentLayout.Children.Add(titleLabel);

        var whyWeAskLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            Text = "Why we ask?",
            TextDecorations = TextDecorations.Underline,
            FontSize = 16,
            TextColor = GetResource<Color>("Orange"),
            FontFamily = "OpenSansBold",
            Margin = new Thickness(0, 10, 0, 0),
        };
        var whyWeAskTap = new TapGestureRecognizer();
        whyWeAskTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickWhyWeAskCommand");
        whyWeAskLabel.GestureRecognizers.Add(whyWeAskTap);
        contentLayout.Children.Add(whyWeAskLabel);

        var alphabetsLayout = new StackLayout
        {
            BackgroundColor = Color.FromRgb(0xF2, 0xF5, 0xFB),
            Padding = new Thickness(-30, 0, -30, 0),
            IsVisible = false,
        };
        this.AlphabetsGrid = new Grid
        {
            Padding = new Thickness(30, 0, 30, 0),
            BackgroundColor = Color.FromRgb(0xF2, 0xF5, 0xFB),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
            },
        };
        nameScope.RegisterName("AlphabetsGrid", this.AlphabetsGrid);
        alphabetsLayout.Children.Add(this.AlphabetsGrid);
        contentLayout.Children.Add(alphabetsLayout);

        var medicationNameLabel = new Label
        {
            Text = "Medication name",
            TextColor = GetResource<Color>("TitleTextColor"),
            FontSize = 18,
            Margin = new Thickness(0, 20, 0, 0),
            Style = GetResource<Style>("SemiBoldFont"),
        };
        contentLayout.Children.Add(medicationNameLabel);

        // Search box
        var searchLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            BackgroundColor = Colors.Transparent,
            Padding = new Thickness(10, 10, 10, 0),
            Spacing = 5,
        };
        searchLayout.Children.Add(new Image
        {
            Source = "search_magnifying",
            HeightRequest = 20,
            WidthRequest = 20,
        });

        this.SearchEntry = new CustomBorderlessEntry
        {
            Placeholder = "e.g. Metformin",
            Style = GetResource<Style>("RegularFont"),
            FontSize = 18,
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent,
        };
        this.SearchEntry.SetBinding(Entry.TextProperty, "SearchText");
        var textChangedBehavior = new EventToCommandBehavior<TextChangedEventArgs> { EventName = "TextChanged" };
        textChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SearchMedicationCommand", source: this));
        this.SearchEntry.Behaviors.Add(textChangedBehavior);
        nameScope.RegisterName("SearchEntry", this.SearchEntry);
        searchLayout.Children.Add(this.SearchEntry);
        contentLayout.Children.Add(searchLayout);

        contentLayout.Children.Add(new BoxView
        {
            HeightRequest = 1,
            BackgroundColor = GetResource<Color>("TitleTextColor"),
        });

        // Search results
        var medicationsListView = new ListView
        {
            Margin = new Thickness(0, 5, 0, 0),
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = 250,
            HasUnevenRows = true,
            SeparatorVisibility = SeparatorVisibility.None,
            SelectionMode = ListViewSelectionMode.None,
            BackgroundColor = Colors.Transparent,
        };
        medicationsListView.SetBinding(VisualElement.IsVisibleProperty, "ShowMedicineList");
        medicationsListView.SetBinding(ListView.ItemsSourceProperty, "MedicationsList");
        var medicationsTemplate = new DataTemplate();
        medicationsTemplate.LoadTemplate = new MedicationItemTemplate
        {
            root = this,
        }.LoadDataTemplate;
        medicationsListView.ItemTemplate = medicationsTemplate;
        contentLayout.Children.Add(medicationsListView);

        // No results hint
        var noResultsLayout = new StackLayout { Spacing = 5 };
        noResultsLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowNoResults");

        var noResultsTitleLayout = new StackLayout();
        noResultsTitleLayout.Children.Add(new Label
        {
            Text = "Sorry, we couldn't find that medication.",
            TextColor = Colors.Red,
            Style = GetResource<Style>("SemiBoldFont"),
            FontSize = 16,
        });
        noResultsLayout.Children.Add(noResultsTitleLayout);

        var noResultsTipsLayout = new StackLayout
        {
            Margin = new Thickness(10, 0, 0, 0),
            Spacing = 5,
        };
        noResultsTipsLayout.Children.Add(new Label
        {
            Text = "• Check the spelling",
            Style = GetResource<Style>("RegularFont"),
            TextColor = GetResource<Color>("TitleTextColor"),
            FontSize = 16,
        });
        noResultsTipsLayout.Children.Add(new Label
        {
            Text = "• Enter only one medication at a time",
            Style = GetResource<Style>("RegularFont"),
            TextColor = GetResource<Color>("TitleTextColor"),
            FontSize = 16,
        });
        noResultsLayout.Children.Add(noResultsTipsLayout);
        contentLayout.Children.Add(noResultsLayout);

        // Selected medications
        var selectedMedicationsLayout = new FlexLayout
        {
            Wrap = FlexWrap.Wrap,
            Margin = new Thickness(0, 10, 0, 0),
        };
        selectedMedicationsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "SelectedMedications");
        var selectedMedicationsTemplate = new DataTemplate();
        selectedMedicationsTemplate.LoadTemplate = new SelectedMedicationChipTemplate
        {
            root = this,
        }.LoadDataTemplate;
        BindableLayout.SetItemTemplate(selectedMedicationsLayout, selectedMedicationsTemplate);
        contentLayout.Children.Add(selectedMedicationsLayout);

        var selectedMedicationsListView = new ListView
        {
            IsVisible = false,
            HeightRequest = 300,
            HasUnevenRows = true,
            SeparatorVisibility = SeparatorVisibility.None,
            SelectionMode = ListViewSelectionMode.None,
            BackgroundColor = Colors.White,
        };
        selectedMedicationsListView.SetBinding(ListView.ItemsSourceProperty, "SelectedMedications");
        var selectedMedicationsListTemplate = new DataTemplate();
        selectedMedicationsListTemplate.LoadTemplate = new SelectedMedicationItemTemplate
        {
            root = this,
        }.LoadDataTemplate;
        selectedMedicationsListView.ItemTemplate = selectedMedicationsListTemplate;
        contentLayout.Children.Add(selectedMedicationsListView);

        // Not taking any medications check box
        var notTakingMedsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
        var notTakingMedsTap = new TapGestureRecognizer();
        notTakingMedsTap.SetBinding(TapGestureRecognizer.CommandProperty, "NotTakingMedsCheckBoxTappedCommand");
        notTakingMedsLayout.GestureRecognizers.Add(notTakingMedsTap);

        var checkBoxImage = new Image
        {
            HeightRequest = 30,
            WidthRequest = 30,
        };
        checkBoxImage.SetBinding(Image.SourceProperty, "CheckBoxImage");
        var checkBoxTap = new TapGestureRecognizer();
        checkBoxTap.SetBinding(TapGestureRecognizer.CommandProperty, "NotTakingMedsCheckBoxTappedCommand");
        checkBoxImage.GestureRecognizers.Add(checkBoxTap);
        notTakingMedsLayout.Children.Add(checkBoxImage);

        notTakingMedsLayout.Children.Add(new Label
        {
            Text = "I'm not currently taking any prescription medications",
            Style = GetResource<Style>("RegularFont"),
            TextColor = GetResource<Color>("TitleTextColor"),
            FontSize = 18,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
        });
        contentLayout.Children.Add(notTakingMedsLayout);

        var nextButton = new Button
        {
            Style = GetResource<Style>("PrimaryOrangeButtonBig"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.EndAndExpand,
            Margin = new Thickness(0, 20, 0, 0),
        };
        nextButton.SetBinding(Button.TextProperty, "NextButtonText");
        nextButton.SetBinding(Button.CommandProperty, "NextCommand");
        nextButton.SetBinding(VisualElement.IsVisibleProperty, "EnableNextButton");
        contentLayout.Children.Add(nextButton);

        scrollView.Content = contentLayout;
        this.ParentLayout.Children.Add(scrollView);
        rootLayout.Children.Add(this.ParentLayout);

        // Why we ask popup
        this.BG = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(30),
        };
        this.BG.SetBinding(VisualElement.IsVisibleProperty, "ShowWhyWeAsk");
        AbsoluteLayout.SetLayoutBounds(this.BG, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(this.BG, AbsoluteLayoutFlags.All);
        nameScope.RegisterName("BG", this.BG);

        var popupFrame = new Frame
        {
            HasShadow = false,
            CornerRadius = 10,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            BackgroundColor = Colors.White,
        };
        var popupLayout = new StackLayout { Spacing = 20 };

        popupLayout.Children.Add(new Label
        {
            Text = "Why we ask",
            HorizontalOptions = LayoutOptions.Center,
            TextColor = GetResource<Color>("TitleTextColor"),
            FontSize = 24,
            FontAttributes = FontAttributes.Bold,
            Style = GetResource<Style>("RegularFont"),
        });

        var whyWeAskTextLabel = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            FontSize = 18,
            TextColor = GetResource<Color>("TitleTextColor"),
            Style = GetResource<Style>("RegularFont"),
        };
        whyWeAskTextLabel.SetBinding(Label.TextProperty, "WhyWeAskText");
        popupLayout.Children.Add(whyWeAskTextLabel);

        var gotItButton = new Button
        {
            Text = "Got it!",
            WidthRequest = 200,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Style = GetResource<Style>("PrimaryOrangeButtonBig"),
        };
        gotItButton.SetBinding(Button.CommandProperty, "CloseWhyWeAskPopup");
        popupLayout.Children.Add(gotItButton);

        popupFrame.Content = popupLayout;
        this.BG.Children.Add(popupFrame);
        rootLayout.Children.Add(this.BG);

        this.Content = rootLayout;
    }

    /// <summary>A row of the medications list: its check image and name; a tap picks it.</summary>
    private sealed class MedicationItemTemplate
    {
        /// <summary>
        /// This must be set before the template loads, because Tap binds the command through it.
        /// </summary>
        public MedicationsAssessmentPage root;

        public object LoadDataTemplate()
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, Padding = new Thickness(0, 5) };
            var image = new Image { HeightRequest = 24, WidthRequest = 24 };
            image.SetBinding(Image.SourceProperty, nameof(Models.Medications.Medication.CheckBoxImage));
            var name = new Label { Style = GetResource<Style>("RegularFont"), FontSize = 16, VerticalOptions = LayoutOptions.Center };
            name.SetBinding(Label.TextProperty, nameof(Models.Medications.Medication.MedicationName));
            row.Children.Add(image);
            row.Children.Add(name);
            // Inside a cell the binding context is the Medication item. The command is therefore
            // reached through the page's BindingContext.
            row.GestureRecognizers.Add(Tap(root, "BindingContext.CheckBoxClickedCommand"));
            return new ViewCell { View = row };
        }
    }

    /// <summary>A chip of a picked medication; a tap removes it.</summary>
    private sealed class SelectedMedicationChipTemplate
    {
        public MedicationsAssessmentPage root;

        public object LoadDataTemplate()
        {
            var chip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, Padding = new Thickness(10, 5), Margin = new Thickness(0, 0, 5, 5) };
            var name = new Label { TextColor = GetResource<Color>("TitleTextColor"), FontSize = 14 };
            name.SetBinding(Label.TextProperty, nameof(Models.Medications.Medication.MedicationName));
            chip.Children.Add(name);
            chip.Children.Add(new Image { Source = "close", HeightRequest = 12, WidthRequest = 12 });
            chip.GestureRecognizers.Add(Tap(root, "BindingContext.RemoveSelectedMedicineCommand"));
            return chip;
        }
    }

    /// <summary>A row of the picked medications list; a tap removes it.</summary>
    private sealed class SelectedMedicationItemTemplate
    {
        public MedicationsAssessmentPage root;

        public object LoadDataTemplate()
        {
            var name = new Label { FontSize = 16, Padding = new Thickness(10, 5) };
            name.SetBinding(Label.TextProperty, nameof(Models.Medications.Medication.MedicationName));
            name.GestureRecognizers.Add(Tap(root, "BindingContext.RemoveSelectedMedicineCommand"));
            return new ViewCell { View = name };
        }
    }

    private static TapGestureRecognizer Tap(MedicationsAssessmentPage root, string command)
    {
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(command, source: root));
        // The path "." passes the cell's own item, such as the tapped Medication, as the command
        // parameter.
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        return tap;
    }
}
