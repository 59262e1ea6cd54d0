/*
 * Builds the page's whole view tree in code: a header, a scrolling column with an order status
 * card, two item lists, loading placeholders and a totals grid, then a Shop All button, with a
 * bottom sheet layered over everything in an AbsoluteLayout. Dynamic values and commands come from
 * bindings against the page's BindingContext. The nested pill and protocol templates share the Tap
 * helper, so a tap inside a row reaches a command on the page's context.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using CalvaNor.Views.ViewComponents.BottomSheetControl;
using CalvaNor.Views.ViewComponents.Header;

namespace CalvaNor.Views.MyPack;

public partial class MyPackPage : global::Microsoft.Maui.Controls.ContentPage
{
	/// <summary>
	/// Resource casts an application-level resource by key, so Application.Current must exist when
	/// this runs; MemberNotNull tells the compiler both fields are set on return.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	[global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(@this))]
	[global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(Sheet))]
	private void InitializeComponent()
	{
		static T Resource<T>(string key) => (T)Application.Current!.Resources[key];

		var sheet = new BottomSheet();
		@this = this;
		Sheet = sheet;

		Title = "MyPackPage";
		Shell.SetNavBarIsVisible(this, false);
		BackgroundColor = Resource<Color>("BackgroundPrimary");

		// Order status card
		var trackingIcon = new Image
		{
			VerticalOptions = LayoutOptions.StartAndExpand,
			HeightRequest = 50
		};
		trackingIcon.SetBinding(Image.SourceProperty, "TrackingIcon");

		var orderStatusHead = new Label
		{
			FontAttributes = FontAttributes.Bold,
			TextColor = Resource<Color>("TitleTextColor"),
			FontSize = 14
		};
		orderStatusHead.SetBinding(Label.TextProperty, "OrderStatusHead");
		var trackOrderTap = new TapGestureRecognizer();
		trackOrderTap.SetBinding(TapGestureRecognizer.CommandProperty, "TrackOrderTappedCommand");
		trackOrderTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "OrderTrackingUrl");
		orderStatusHead.GestureRecognizers.Add(trackOrderTap);

		var orderStatusBody = new Label
		{
			Padding = new Thickness(0, 0, 0, 0),
			Margin = new Thickness(0, 0, 0, 0),
			TextColor = Resource<Color>("IconsTextColor"),
			FontSize = 12
		};
		orderStatusBody.SetBinding(Label.TextProperty, "OrderStatusBody");

		var reactivateButton = new Button
		{
			Text = "Reactivate Subscription",
			FontSize = 14,
			Margin = new Thickness(0, 20, 0, 0),
			Padding = new Thickness(10, 0, 10, 0),
			Style = Resource<Style>("PrimaryOrangeButtonSmall"),
			HorizontalOptions = LayoutOptions.CenterAndExpand
		};
		reactivateButton.SetBinding(Button.CommandProperty, "ReactivateSubscriptionCommand");
		reactivateButton.SetBinding(VisualElement.IsVisibleProperty, "ShowReactivateBtn");

		var orderStatusLayout = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.StartAndExpand,
			Spacing = 5,
			Margin = new Thickness(0, 5, 0, 0),
			Children = { orderStatusHead, orderStatusBody, reactivateButton }
		};

		var orderStatusFrame = new Frame
		{
			CornerRadius = 10,
			BackgroundColor = Resource<Color>("White"),
			HasShadow = false,
			Padding = new Thickness(10),
			Margin = new Thickness(0, 10, 0, 0),
			Content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0),
				Spacing = 5,
				Children = { trackingIcon, orderStatusLayout }
			}
		};

		var orderStatusCard = new StackLayout
		{
			Margin = new Thickness(0, 0, 0, 10),
			Children = { orderStatusFrame }
		};

		// Protocol items (old logic)
		var protocolList = new StackLayout();
		protocolList.SetBinding(BindableLayout.ItemsSourceProperty, "ListStandingOrderProtocol");
		BindableLayout.SetItemTemplate(protocolList, new DataTemplate(new ProtocolItemTemplate { root = this }.LoadDataTemplate));

		var protocolLayout = new StackLayout { Children = { protocolList } };
		protocolLayout.Triggers.Add(new DataTrigger(typeof(StackLayout))
		{
			Binding = new Binding("IsNewLogic"),
			Value = "false",
			Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
		});
		protocolLayout.Triggers.Add(new DataTrigger(typeof(StackLayout))
		{
			Binding = new Binding("IsNewLogic"),
			Value = "true",
			Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
		});

		// Pill items (new logic)
		var pillList = new StackLayout { Spacing = 0 };
		pillList.SetBinding(BindableLayout.ItemsSourceProperty, "ListStandingOrderPill");
		BindableLayout.SetItemTemplate(pillList, new DataTemplate(new PillItemTemplate { root = this }.LoadDataTemplate));

		var pillLayout = new StackLayout { Spacing = 0, Children = { pillList } };
		pillLayout.Triggers.Add(new DataTrigger(typeof(StackLayout))
		{
			Binding = new Binding("IsNewLogic"),
			Value = "true",
			Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
		});
		pillLayout.Triggers.Add(new DataTrigger(typeof(StackLayout))
		{
			Binding = new Binding("IsNewLogic"),
			Value = "false",
			Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
		});

		// Loading placeholders
		Frame SkeletonFrame() => new Frame
		{
			CornerRadius = 10,
			BackgroundColor = Resource<Color>("White"),
			HasShadow = false,
			HeightRequest = 60,
			Margin = new Thickness(0, 0, 0, 5),
			Padding = new Thickness(20),
			Content = new BoxView
			{
				Color = new Color(0.89411765f, 0.90588236f, 0.90588236f, 1f),
				HeightRequest = 10,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(10, 5)
			}
		};

		var skeletonLayout = new StackLayout
		{
			Children = { SkeletonFrame(), SkeletonFrame(), SkeletonFrame(), SkeletonFrame(), SkeletonFrame() }
		};
		skeletonLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowNextSkeletonView");

		// Totals
		Label SummaryLabel(int row, int column, string style, double fontSize)
		{
			var label = new Label
			{
				Style = Resource<Style>(style),
				HorizontalTextAlignment = TextAlignment.End,
				TextColor = Resource<Color>("TitleTextColor"),
				FontSize = fontSize
			};
			Grid.SetRow(label, row);
			Grid.SetColumn(label, column);
			return label;
		}

		var subtotalCaption = SummaryLabel(0, 0, "MediumFont", 14);
		subtotalCaption.Text = "Subtotal";
		var subtotalValue = SummaryLabel(0, 1, "MediumFont", 14);
		subtotalValue.SetBinding(Label.TextProperty, "SubTotal");
		var discountCaption = SummaryLabel(1, 0, "MediumFont", 14);
		discountCaption.Text = "Discount";
		var discountValue = SummaryLabel(1, 1, "MediumFont", 14);
		discountValue.SetBinding(Label.TextProperty, "DiscountAmt", stringFormat: "${0}");

		var separator = new BoxView
		{
			Color = new Color(0f, 0f, 0f, 1f),
			HeightRequest = 1
		};
		Grid.SetRow(separator, 2);
		Grid.SetColumn(separator, 0);
		Grid.SetColumnSpan(separator, 2);

		var totalCaption = SummaryLabel(3, 0, "BoldFont", 16);
		totalCaption.Text = "Total";
		var totalValue = SummaryLabel(3, 1, "BoldFont", 16);
		totalValue.SetBinding(Label.TextProperty, "Total", stringFormat: "${0}");

		var totalsGrid = new Grid
		{
			RowSpacing = 5,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star)
			},
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star)
			},
			Children = { subtotalCaption, subtotalValue, discountCaption, discountValue, separator, totalCaption, totalValue }
		};

		var shippingNote = new Label
		{
			Padding = new Thickness(0, 20, 0, 0),
			FontSize = 14,
			HorizontalOptions = LayoutOptions.End,
			FormattedText = new FormattedString
			{
				Spans =
				{
					new Span
					{
						Text = "Shipping and",
						Style = Resource<Style>("MediumFont"),
						FontSize = 14,
						TextColor = Resource<Color>("TitleTextColor")
					},
					new Span
					{
						Text = " taxes",
						Style = Resource<Style>("BoldFont"),
						FontSize = 14,
						TextColor = Resource<Color>("TitleTextColor")
					},
					new Span
					{
						Text = " not included",
						Style = Resource<Style>("MediumFont"),
						FontSize = 14,
						TextColor = Resource<Color>("TitleTextColor")
					}
				}
			}
		};

		var totalsLayout = new StackLayout
		{
			HorizontalOptions = LayoutOptions.End,
			Margin = new Thickness(0, 10, 0, 20),
			Children = { totalsGrid, shippingNote }
		};

		var scrollView = new ScrollView
		{
			Margin = new Thickness(0, 10, 0, 0),
			VerticalOptions = LayoutOptions.FillAndExpand,
			Content = new StackLayout
			{
				Margin = new Thickness(20, 0, 20, 0),
				Children = { orderStatusCard, protocolLayout, pillLayout, skeletonLayout, totalsLayout }
			}
		};

		// Shop all
		var shopAllButton = new Button
		{
			Text = "Shop All",
			Style = Resource<Style>("TertiaryOrangeButtonBig")
		};
		shopAllButton.SetBinding(Button.CommandProperty, "GoToShopAllCommand");

		var shopAllLayout = new StackLayout
		{
			Margin = new Thickness(20, 15, 20, 5),
			BackgroundColor = Colors.Transparent,
			Children = { shopAllButton }
		};

		var mainLayout = new StackLayout
		{
			Margin = new Thickness(0, 10, 0, 0),
			Children = { new HeaderView(), scrollView, shopAllLayout }
		};
		AbsoluteLayout.SetLayoutBounds(mainLayout, new Rect(0d, 0d, 1d, 1d));
		AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

		// Bottom sheet
		sheet.SheetBgColor = Resource<Color>("BackgroundPrimary");
		sheet.SetValue(BottomSheet.SheetHeightProperty, 300d);
		AbsoluteLayout.SetLayoutBounds(sheet, new Rect(0d, 0d, 1d, 1d));
		AbsoluteLayout.SetLayoutFlags(sheet, AbsoluteLayoutFlags.SizeProportional);

		var handle = new BoxView
		{
			CornerRadius = new CornerRadius(2.5),
			BackgroundColor = Colors.Gray,
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Start,
			HeightRequest = 5,
			WidthRequest = 40
		};

		var successMessage = new Label
		{
			Margin = new Thickness(0, 10, 0, 10),
			TextColor = Resource<Color>("TitleTextColor"),
			FontSize = 16,
			Style = Resource<Style>("SemiBoldFont"),
			HorizontalTextAlignment = TextAlignment.Center
		};
		successMessage.SetBinding(Label.TextProperty, "SuccessMessage");

		var subTotalText = new Label
		{
			FontSize = 12,
			HorizontalTextAlignment = TextAlignment.Center
		};
		subTotalText.SetBinding(Label.TextProperty, "SubTotalText");

		var taxMessage = new Label
		{
			Text = "Shipping and taxes not included",
			FontSize = 12,
			HorizontalOptions = LayoutOptions.CenterAndExpand
		};
		taxMessage.SetBinding(VisualElement.IsVisibleProperty, "TaxMessage");

		var closeButton = new Button
		{
			Text = "Close",
			Style = Resource<Style>("TertiaryOrangeButtonMedium"),
			Margin = new Thickness(0, 10, 0, 5)
		};
		closeButton.SetBinding(Button.CommandProperty, "CloseBottomSheetCommand");

		var sheetContent = new StackLayout
		{
			BackgroundColor = Resource<Color>("BackgroundPrimary"),
			Margin = DeviceInfo.Platform == DevicePlatform.iOS ? new Thickness(0, 0, 0, 30)
				: DeviceInfo.Platform == DevicePlatform.Android ? new Thickness(0, 0, 0, 10)
				: default,
			Children = { new Grid { Children = { handle } }, successMessage, subTotalText, taxMessage, closeButton }
		};
		sheet.SetValue(BottomSheet.SheetContentProperty, sheetContent);

		Content = new AbsoluteLayout
		{
			Children = { mainLayout, sheet }
		};
	}

	/// <summary>
	/// Holds the page itself.
	/// </summary>
	private MyPackPage @this;
	private BottomSheet Sheet;

	/// <summary>
	/// A row's BindingContext is its item, so the command is looked up on root's BindingContext
	/// instead; for example "AddProductTappedCommand" binds to
	/// root.BindingContext.AddProductTappedCommand.
	/// </summary>
	static TapGestureRecognizer Tap(MyPackPage root, string command)
	{
		var tap = new TapGestureRecognizer();
		tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + command, source: root));
		// "." passes the row's own item as the command parameter.
		tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		return tap;
	}

	/// <summary>A pill of the pack: its image (opens its details), name, quantity, and - and +.</summary>
	sealed class PillItemTemplate
	{
		internal MyPackPage root;

		/// <summary>
		/// BindableLayout calls this once per item; root must be set first, since every Tap binds
		/// to it.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var image = new Image { HeightRequest = 40, WidthRequest = 40 };
			image.SetBinding(Image.SourceProperty, nameof(Models.Misc.PillModel.ImagePath));
			image.GestureRecognizers.Add(Tap(root, "ProductImageTappedCommand"));
			var name = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };
			name.SetBinding(Label.TextProperty, nameof(Models.Misc.PillModel.PillName));
			var remove = new Label { Text = "-", FontSize = 20, Padding = new Thickness(10, 0) };
			remove.GestureRecognizers.Add(Tap(root, "RemoveProductTappedCommand"));
			var quantity = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };
			quantity.SetBinding(Label.TextProperty, nameof(Models.Misc.PillModel.Quantity));
			var add = new Label { Text = "+", FontSize = 20, Padding = new Thickness(10, 0) };
			add.GestureRecognizers.Add(Tap(root, "AddProductTappedCommand"));
			return new HorizontalStackLayout { Spacing = 5, Padding = new Thickness(0, 5), Children = { image, name, remove, quantity, add } };
		}
	}

	/// <summary>A protocol of the pack: its name and, once expanded, its pills.</summary>
	sealed class ProtocolItemTemplate
	{
		internal MyPackPage root;

		internal object LoadDataTemplate()
		{
			var name = new Label { FontAttributes = FontAttributes.Bold, FontSize = 16 };
			name.SetBinding(Label.TextProperty, nameof(Models.Misc.ProtocolModel.ProtocolName));
			var expander = new Image { HeightRequest = 16 };
			expander.SetBinding(Image.SourceProperty, nameof(Models.Misc.ProtocolModel.ExpanderIcon));
			expander.GestureRecognizers.Add(Tap(root, "DropDownIconTappedCommand"));
			var pills = new StackLayout();
			// Pills show only while the protocol's Expanded is true; they reuse PillItemTemplate
			// with the same root, so their taps reach the page's commands too.
			pills.SetBinding(VisualElement.IsVisibleProperty, nameof(Models.Misc.ProtocolModel.Expanded));
			pills.SetBinding(BindableLayout.ItemsSourceProperty, nameof(Models.Misc.ProtocolModel.Products));
			BindableLayout.SetItemTemplate(pills, new DataTemplate(new PillItemTemplate { root = root }.LoadDataTemplate));
			return new StackLayout { Children = { new HorizontalStackLayout { Spacing = 10, Children = { name, expander } }, pills } };
		}
	}
}
