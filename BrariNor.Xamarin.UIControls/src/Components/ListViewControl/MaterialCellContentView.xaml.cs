using LorleVo.Components.CircleAvatarControl;
using LorleVo.Components.DividerControl;
using LorleVo.Converters;
using LorleVo.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using System.ComponentModel;

namespace LorleVo.Components.ListViewControl
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MaterialCellContentView : ContentView
	{
		public MaterialCellContentView()
		{
			// InitializeComponent builds the XAML tree named "this", whose bindings read the
			// properties below, so values set on this view reach the child controls through those
			// bindings.
			InitializeComponent();
		}

		/// <summary>
		/// Header Text Bindable
		/// </summary>
		public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(propertyName: nameof(HeaderText), returnType: typeof(string), declaringType: typeof(MaterialCellContentView), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// header text (important text)
		/// </summary>
		public string HeaderText
		{
			// HeaderLabel shows only when stringToBool returns true for this text. It is limited
			// to one line with tail truncation.
			get { return (string)GetValue(HeaderTextProperty); }
			set { SetValue(HeaderTextProperty, value); }
		}

		/// <summary>
		/// Small header text bindable
		/// </summary>
		public static readonly BindableProperty SmallHeaderTextProperty = BindableProperty.Create(propertyName: nameof(SmallHeaderText), returnType: typeof(string), declaringType: typeof(MaterialCellContentView), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// Small header text, text displayed above HeaderText
		/// </summary>
		public string SmallHeaderText
		{
			// SmallHeaderLabel shows only when stringToBool returns true for this text. It is
			// limited to one line with tail truncation.
			get { return (string)GetValue(SmallHeaderTextProperty); }
			set { SetValue(SmallHeaderTextProperty, value); }
		}

		/// <summary>
		/// secondary text bindable
		/// </summary>
		public static readonly BindableProperty SecondaryTextProperty = BindableProperty.Create(propertyName: nameof(SecondaryText), returnType: typeof(string), declaringType: typeof(MaterialCellContentView), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// secondary text
		/// </summary>
		public string SecondaryText
		{
			get { return (string)GetValue(SecondaryTextProperty); }
			set { SetValue(SecondaryTextProperty, value); }
		}

		/// <summary>
		/// description text bindable
		/// </summary>
		public static readonly BindableProperty DescriptionTextProperty = BindableProperty.Create(propertyName: nameof(DescriptionText), returnType: typeof(string), declaringType: typeof(MaterialCellContentView), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// description text (display text, shows up with a opacity under the header text)
		/// </summary>
		public string DescriptionText
		{
			get { return (string)GetValue(DescriptionTextProperty); }
			set { SetValue(DescriptionTextProperty, value); }
		}

		/// <summary>
		/// description max lines bindable
		/// </summary>
		public static readonly BindableProperty DescriptionMaxLinesProperty = BindableProperty.Create(propertyName: nameof(DescriptionMaxLines), returnType: typeof(int), declaringType: typeof(MaterialCellContentView), defaultValue: 3, defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// maximum number of lines for description text.
		/// 
		/// note: platform specific text wrapping may occur, so this number
		/// may no be the same as the number of lines displayed on device.
		/// </summary>
		public int DescriptionMaxLines
		{
			// Bound directly to DescriptionLabel.MaxLines. The default is 3.
			get { return (int)GetValue(DescriptionMaxLinesProperty); }
			set { SetValue(DescriptionMaxLinesProperty, value); }
		}

		/// <summary>
		/// leading content type bindable
		/// </summary>
		public static readonly BindableProperty LeadingContentTypeProperty = BindableProperty.Create(propertyName: nameof(LeadingContentType), returnType: typeof(ListItemImageType), declaringType: typeof(MaterialCellContentView), defaultValue: ListItemImageType.AvatarImage, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// content type of leading content.
		/// 
		/// valid values:
		/// - AvatarImage -> Circle image with asset path source
		/// - RectangleImage -> Rectangle Shape Image w/h 100/56
		/// - SquareImage -> Square Image w/h 40/40
		/// </summary>
		public ListItemImageType LeadingContentType
		{
			// Each of the avatar, square and rectangle images passes its own ConverterParameter to
			// the same converter with this value, so the converter's result decides which one
			// shows. All three read LeadingImageSource.
			get { return (ListItemImageType)GetValue(LeadingContentTypeProperty); }
			set { SetValue(LeadingContentTypeProperty, value); }
		}

		/// <summary>
		/// Leading Image bindable
		/// </summary>
		public static readonly BindableProperty LeadingImageSourceProperty = BindableProperty.Create(propertyName: nameof(LeadingImageSource), returnType: typeof(string), declaringType: typeof(MaterialCellContentView), defaultValue: string.Empty, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// path to image asset.
		/// 
		/// valid paths:
		/// - valid UWP/WPF path -> schemaUri("MainIcon.png")
		/// - iOS Path -> MainIcon.7.png
		/// - Android Path -> Images/MainIcon.png
		/// </summary>
		public string LeadingImageSource
		{
			// The whole leading column, avatar included, is shown only when stringToBool returns
			// true for this value. AvatarText alone therefore shows no avatar.
			get { return (string)GetValue(LeadingImageSourceProperty); }
			set { SetValue(LeadingImageSourceProperty, value); }
		}

		/// <summary>
		/// Trailing Image bindable
		/// </summary>
		public static readonly BindableProperty TrailingImageSourceProperty = BindableProperty.Create(propertyName: nameof(TrailingImageSource), returnType: typeof(string), declaringType: typeof(MaterialCellContentView), defaultValue: string.Empty, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// path to image asset.
		/// 
		/// valid paths:
		/// - valid UWP/WPF path -> schemaUri("MainIcon.png")
		/// - iOS Path -> MainIcon.7.png
		/// - Android Path -> Images/MainIcon.png
		/// </summary>
		public string TrailingImageSource
		{
			// TrailingImage and TrailingLabel share grid column 2. This value drives both: the
			// image through stringToBool, the label through inverseStringToBool.
			get { return (string)GetValue(TrailingImageSourceProperty); }
			set { SetValue(TrailingImageSourceProperty, value); }
		}

		/// <summary>
		/// circle avatar text bindable
		/// </summary>
		public static readonly BindableProperty AvatarTextProperty = BindableProperty.Create(propertyName: nameof(AvatarText), returnType: typeof(string), declaringType: typeof(MaterialCellContentView), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// text displayed in the circle avatar
		/// </summary>
		public string AvatarText
		{
			// Shown only when the leading column is visible and LeadingContentType selects the
			// avatar. The binding is TwoWay, so the avatar can write back to this property.
			get { return (string)GetValue(AvatarTextProperty); }
			set
			{
				SetValue(AvatarTextProperty, value);
			}
		}

		/// <summary>
		/// Trailing cell text
		/// </summary>
		public static readonly BindableProperty TrailingTextProperty = BindableProperty.Create(propertyName: nameof(TrailingText), returnType: typeof(string), declaringType: typeof(MaterialCellContentView), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// Text displayed in right end side of the control.
		/// 
		/// Note: Visible if and only if TrailingImageSource is set to "".
		/// </summary>
		public string TrailingText
		{
			// Setting this alone does not show it. The label's visibility depends only on
			// TrailingImageSource passing inverseStringToBool.
			get { return (string)GetValue(TrailingTextProperty); }
			set { SetValue(TrailingTextProperty, value); }
		}

		/// <summary>
		/// divider visibility bindable
		/// </summary>
		public static readonly BindableProperty IsDividerVisibleProperty = BindableProperty.Create(propertyName: nameof(IsDividerVisible), returnType: typeof(bool), declaringType: typeof(MaterialCellContentView), defaultValue: true, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// set to true to list item divider, or false to let hide it
		/// </summary>
		public bool IsDividerVisible
		{
			// Controls the DividerComponent of height 1 below the row grid. The default is true,
			// so every row shows a divider unless this is set to false.
			get { return (bool)GetValue(IsDividerVisibleProperty); }
			set { SetValue(IsDividerVisibleProperty, value); }
		}
	}
}
